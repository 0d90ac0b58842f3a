/*
 * Streams a bending tunnel of LevelBlock objects toward the player. Each frame it moves the active
 * blocks back by the distance travelled and destroys those left behind. It then asks the current
 * LevelSection for new blocks until the generated front reaches tunnelLength. StartGame has to run
 * before play generation: it picks the level's section list, seeds Random and colours obstacles.
 * The running zOffset, bendAmp and bendFreq are published as global shader values, so bent
 * geometry and objects placed through CalcOffset agree. Start has to run before Reset, StartGame
 * or Update, because it gathers the sections and the player.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelnoLia
{
    namespace TunnelRush
    {

        public class LevelManager : MonoBehaviour
        {
            [Tooltip("Visible length of the tunnel")]
            public float tunnelLength = 500f;

            [Tooltip("How 'bendy' is the tunnel")]
            public float bendFreq = 0.1f;

            [Tooltip("How large are the bends in the tunnel")]
            public float bendAmp = 10f;
            /// <summary>
            /// Index of the first level that play loops back to once the level number runs past the
            /// available levels; it must be below levels.Length or StartGame's wrap loop never
            /// ends.
            /// </summary>
            public int repeatFromLevel;
            /// <summary>
            /// Must hold at least one colour when levels are used, since StartGame takes the level
            /// index modulo its length.
            /// </summary>
            public Color[] levelColors;

            private LevelSection[] allSections;
            private LevelSection[] levelSections;
            private LevelSection menuSection;
            private LevelParent[] levels;
            private List<LevelBlock> activeBlocks;
            private int currentSectionIdx;
            /// <summary>
            /// Z where the next block will be placed, relative to the player: it falls by the
            /// distance moved each frame and rises by each generated block's length.
            /// </summary>
            private float currentZ;
            /// <summary>
            /// Distance travelled since the last Reset; it is the phase that scrolls the bend in
            /// CalcOffset and the shaders.
            /// </summary>
            private float zOffset;
            private Vector3 cameraOffset;
            private bool useLevels;

            private bool enableGeneration = true;

            private PlayerControl player;

            /// <summary>
            /// Set in Start; the EnableGeneration setter writes through it rather than through the
            /// object it is called on.
            /// </summary>
            private static LevelManager instance;

            public float TotalDistance
            {
                get { return zOffset; }
            }

            public float BendAmplitude
            {
                get { return bendAmp; }
            }

            public float TunnelLength
            {
                get { return tunnelLength; }
            }

            public Vector3 CameraOffset
            {
                get { return cameraOffset; }
            }

            public bool EnableGeneration
            {
                set { instance.enableGeneration = value; }
                get
                {
                    return enableGeneration;
                }
            }


            void Start()
            {
                instance = this;

                allSections = GetComponentsInChildren<LevelSection>();
                levels = GetComponentsInChildren<LevelParent>();

                player = GameObject.FindObjectOfType<PlayerControl>();
                activeBlocks = new List<LevelBlock>();

                // The first child section is reserved for the menu tunnel; non-level play starts
                // at index 1 and wraps back to 1.
                menuSection = allSections[0];

                useLevels = true;


                //initialise sections
                for (int i = 0; i < allSections.Length; i++)
                {
                    allSections[i].Initialise();
                }

                // Fog runs from 70% of the tunnel length to its end, e.g. 350 to 500 with the
                // defaults, hiding blocks as they appear at the far end.
                RenderSettings.fogStartDistance = 0.7f * tunnelLength;
                RenderSettings.fogEndDistance = tunnelLength;
                RenderSettings.fog = true;

                enableGeneration = true;
            }

            void OnDestroy()
            {
                // Puts the global bend values back to neutral so shared materials stop being bent
                // once this manager is gone.
                Shader.SetGlobalFloat("_ZOffset", 0f);
                Shader.SetGlobalFloat("_Bend", 0f);
                Shader.SetGlobalFloat("_BendFreq", 1f);
                Shader.SetGlobalVector("_CameraOffset", Vector3.zero);
            }

            /// <summary>
            /// Clears distance and progress, resets every section's block counter and destroys all
            /// generated blocks; StartGame calls it first.
            /// </summary>
            public void Reset()
            {
                currentZ = 0f;
                zOffset = 0f;
                currentSectionIdx = 0;
                enableGeneration = true;

                for (int i = 0; i < allSections.Length; i++)
                {
                    allSections[i].Reset();
                }

                for (int i = 0; i < activeBlocks.Count; i++)
                {
                    Destroy(activeBlocks[i].gameObject);
                }
                activeBlocks.Clear();
            }

            public void StartGame()
            {
                Reset();

                if (useLevels)
                {
                    currentSectionIdx = 0;

                    //start a new level section
                    //use difference in seeds between levels and days to help prevent repetitive gameplay
                    int currentLevelIdx = Mathf.Max(0, GameManager.CurrentLevel - 1);

                    //get level data - repeat once we run out
                    int levelIdx = currentLevelIdx;
                    // Wraps the level index back by levels.Length - repeatFromLevel per pass, e.g.
                    // with 5 levels and repeatFromLevel 2, index 6 becomes 3 and index 8 becomes 5
                    // then 2.
                    while (levelIdx >= levels.Length)
                    {
                        levelIdx -= levels.Length - repeatFromLevel;
                    }

                    // The same level on the same day gets the same seed and so the same layout;
                    // casting Ticks to int keeps only its low 32 bits.
                    int seed = 10000 * currentLevelIdx + (int)System.DateTime.Today.Ticks;
                    Debug.Log("Setting Seed " + seed);
                    Random.InitState(seed);

                    //set obstacle colors
                    int colorIdx = currentLevelIdx % levelColors.Length;
                    Color col = levelColors[colorIdx];

                    Debug.Log("Setting Level Sections " + levelIdx);
                    levelSections = levels[levelIdx].Sections;
                    for (int i = 0; i < levelSections.Length; i++)
                    {
                        levelSections[i].SetObstacleColor(col);
                    }
                    // Only the first section starts here; Update starts each later one when the
                    // previous section completes.
                    levelSections[0].StartSection();

                    GameManager.ShowInfo("Level " + (currentLevelIdx + 1));
                }
                else
                {
                    currentSectionIdx = 1;
                    allSections[currentSectionIdx].StartSection();
                }
            }


            /// <summary>
            /// Sideways bend of the tunnel at zPos relative to the player, built from sines at four
            /// frequencies and scaled by bendAmp. Adding zOffset makes the curve scroll as the
            /// player advances. Where zPos + zOffset is 0, all sines are 0, giving x = 1 and y = 0,
            /// so the result is (10, 0, 0) with the default bendAmp.
            /// </summary>
            public Vector3 CalcOffset(float zPos)
            {
                float z = 0.01f * bendFreq * (zPos + zOffset);
                float a = Mathf.Sin(z);
                float b = Mathf.Sin(z * 1.77f);
                float c = Mathf.Sin(z * 0.57f);
                float d = Mathf.Sin(z * 0.31f);
                float x = 1f + c * (a * b) - a * c + d;
                float y = c * b - a * d;
                return bendAmp * new Vector3(x, y);
            }

            void Update()
            {
                // In menus the tunnel scrolls at a fixed 20 units per second whatever the player's
                // speed.
                float speed = player.Speed;

                bool inMenus = GameManager.CurrentState == GameManager.GameState.InMenus;

                if (inMenus)
                {
                    speed = 20f;
                }

                float dist = speed * Time.deltaTime;
                currentZ -= dist;

                for (int i = 0; i < activeBlocks.Count; i++)
                {
                    LevelBlock block = activeBlocks[i];

                    Transform blockTransform = block.transform;
                    blockTransform.Translate(dist * Vector3.back);

                    //remove behind player
                    if (blockTransform.position.z < -block.BlockLength)
                    {
                        activeBlocks.Remove(block);
                        Destroy(block.gameObject);
                        i--;
                    }
                }

                if (inMenus || GameManager.CurrentState == GameManager.GameState.Playing)
                {
                    //add tunnel blocks
                    while (enableGeneration && currentZ < tunnelLength)
                    {
                        LevelSection sect;
                        if (inMenus)
                        {
                            sect = menuSection;
                        }
                        else if (useLevels)
                        {
                            sect = levelSections[currentSectionIdx];
                        }
                        else 
                        {
                            sect = allSections[currentSectionIdx];
                        }

                        LevelBlock block = sect.GenerateBlock(currentZ);
                        activeBlocks.Add(block);
                        
                        currentZ += block.BlockLength;

                        // The menu section never advances, so the menu tunnel repeats it
                        // indefinitely.
                        if (!inMenus && sect.IsSectionCompleted())
                        {
                            currentSectionIdx++;

                            if (useLevels)
                            {
                                //don't loop back to the start, unless we're starting a new game
                                if (currentSectionIdx == levelSections.Length)
                                {
                                    enableGeneration = false;
                                    block.IsFinalBlock = true;
                                }
                                else
                                {
                                    levelSections[currentSectionIdx].StartSection();
                                }
                            }
                            else
                            {
                                //don't start at the menu section
                                if (currentSectionIdx == allSections.Length)
                                {
                                    currentSectionIdx = 1;
                                }
                                allSections[currentSectionIdx].StartSection();
                            }
                        }
                    }
                }

                zOffset += dist;

                // Bend at the player's position; PositionInTunnel subtracts it so objects are
                // placed relative to the view.
                cameraOffset = CalcOffset(0f);

                Shader.SetGlobalFloat("_ZOffset", zOffset);
                Shader.SetGlobalFloat("_Bend", bendAmp);
                Shader.SetGlobalFloat("_BendFreq", bendFreq);
                Shader.SetGlobalVector("_CameraOffset", cameraOffset);
            }
        }

    }
}
