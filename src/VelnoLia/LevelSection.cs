/*
 * Builds one stretch of tunnel from a pool of block prefabs. Initialise clones the optional first
 * block, the optional last block, then the regular blocks, in that order, into a hidden BlockPool
 * child. That order makes the end blocks take the lowest pool indices. StartSection picks up to
 * four distinct regular pool indices at random. GenerateBlock then copies pool entries into
 * ActiveBlocks, putting the end blocks at the section's ends and chosen regular blocks between
 * them. The required order is Initialise, StartSection, then GenerateBlock until
 * IsSectionCompleted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelnoLia
{
    namespace TunnelRush
    {
        public class LevelSection : MonoBehaviour
        {

            [Tooltip("Optional texture to override on the main tunnel material")]
            public Texture2D overrrideTunnelTexture;
            [Tooltip("Optional LevelBlock that will always appear first in the section")]
            public LevelBlock firstBlock;
            [Tooltip("Optional LevelBlock that will always appear last in the section")]
            public LevelBlock lastBlock;
            [Tooltip("Array of LevelBlocks to build the section from")]
            public LevelBlock[] blocks;

            /// <summary>
            /// Parent of generated copies; LevelManager moves and destroys them.
            /// </summary>
            private Transform activeBlocks;
            private Transform blockPool;

            private List<int> selectedBlocks;

            private const int maxBlockTypesPerSection = 4;

            private int blockCount;
            /// <summary>
            /// Compared with the integer block counter. Initialise adds one for each end block, so
            /// a value of 10 with both ends set yields 12 blocks.
            /// </summary>
            [Tooltip("Total number of blocks to generate in this section")]
            public float sectionLength = 10f;
            [Tooltip("Should the z-rotation of the blocks be randomised?")]
            public bool randomiseRotation = true;

            private string defaultTunnelTextureName = "Strip";

            private Color obstacleColor = Color.red;
            public Color ObstacleColor
            {
                get { return obstacleColor; }
                set
                {
                    obstacleColor = value;
                }
            }

            public void SetObstacleColor(Color col)
            {
                obstacleColor = col;

                // Meshes on the Interactable layer and meshes whose main texture is named Strip
                // keep their colour; only pooled templates change, so copies already generated
                // keep the old colour.
                int interactLayer = LayerMask.NameToLayer("Interactable");

                //change obstacle colours in blockpool
                for (int i = 0; i < blockPool.childCount; i++)
                {
                    GameObject go = blockPool.GetChild(i).gameObject;

                    MeshFilter[] meshes = go.GetComponentsInChildren<MeshFilter>();

                    for (int j = 0; j < meshes.Length; j++)
                    {
                        // Renderer.material gives each renderer its own material instance, so
                        // recolouring leaves the shared material asset untouched.
                        Material mat = meshes[j].GetComponent<Renderer>().material;

                        if (mat.mainTexture.name != defaultTunnelTextureName &&
                            meshes[j].gameObject.layer != interactLayer)
                        {
                            mat.color = obstacleColor;
                        }
                    }
                }
            }

            public void Initialise()
            {
                // An empty blocks array logs an error and leaves the section without a pool.
                if (blocks.Length == 0)
                {
                    Debug.LogError("No LevelBlock objects found in section " + gameObject.name);
                    return;
                }

                activeBlocks = new GameObject("ActiveBlocks").transform;
                activeBlocks.SetParent(transform);

                blockPool = new GameObject("BlockPool").transform;
                // The inactive pool keeps the templates hidden; only instantiated copies under
                // ActiveBlocks are shown.
                blockPool.gameObject.SetActive(false);
                blockPool.SetParent(transform);

                selectedBlocks = new List<int>();

                // The first block has to be pooled before the last, and both before the regular
                // blocks, because GenerateBlock and StartSection rely on that index order.
                if (firstBlock != null)
                {
                    InitBlock(firstBlock);
                    sectionLength++;
                }
                if (lastBlock != null)
                {
                    InitBlock(lastBlock);
                    sectionLength++;
                }
                for (int i = 0; i < blocks.Length; i++)
                {
                    InitBlock(blocks[i]);
                }
            }



            private void InitBlock(LevelBlock blockPrefab)
            {
                LevelBlock block = GameObject.Instantiate(blockPrefab);
                block.CalcBounds();

                int interactLayer = LayerMask.NameToLayer("Interactable");

                MeshFilter[] meshes = block.GetComponentsInChildren<MeshFilter>();

                //update bounds to include bends
                float bendAmount = 2f * GameManager.LevelManager.BendAmplitude;
                for (int i = 0; i < meshes.Length; i++)
                {
                    Mesh mesh = meshes[i].mesh;
                    Bounds bounds = mesh.bounds;
                    bounds.Expand(bendAmount);
                    mesh.bounds = bounds;

                    //change any obstacles to the correct colour
                    if (overrrideTunnelTexture != null &&
                        meshes[i].gameObject.layer != interactLayer)
                    {
                        Material mat = meshes[i].GetComponent<Renderer>().material;

                        if (mat.mainTexture.name != defaultTunnelTextureName)
                        {
                            mat.color = obstacleColor;
                        }
                    }
                }

                block.transform.SetParent(blockPool);
            }

            public void Reset()
            {
                blockCount = 0;
            }

            public void StartSection()
            {
                Reset();
                selectedBlocks.Clear();

                //which blocks from our pool will we use in this section?

                //remove start and finish blocks, let that be handled separately
                int start = 0;
                if (firstBlock != null)
                {
                    start++;
                }
                if (lastBlock != null)
                {
                    start++;
                }

                int count = blockPool.childCount;
                // Picks up to four distinct block types, e.g. a pool of 7 with both end blocks
                // gives start 2 and min(4, 5) = 4 indices drawn from 2 to 6, since the upper bound
                // of Random.Range is exclusive.
                int numBlocksForSection = Mathf.Min(maxBlockTypesPerSection, count - start);

                for (int i = 0; i < numBlocksForSection; i++)
                {
                    int index = Random.Range(start, count);
                    // Redraws until the index is unused; this ends because no more indices are
                    // requested than are available.
                    while (selectedBlocks.Contains(index))
                    {
                        index = Random.Range(start, count);
                    }
                    selectedBlocks.Add(index);
                }
            }

            public LevelBlock GenerateBlock(float zPos)
            {
                //get a block from the pool to generate
                int select;

                if (blockCount == 0 && firstBlock != null)
                {
                    select = 0;
                }
                else if (blockCount == sectionLength - 1 && lastBlock != null)
                {

                    select = firstBlock != null ? 1 : 0;
                }
                else
                {
                    int startIdx = 0;
                    if (firstBlock != null)
                    {
                        startIdx++;
                    }
                    if (lastBlock != null)
                    {
                        startIdx++;
                    }
                    //select a block for the rest of the section
                    if (selectedBlocks.Count > 0)
                    {
                        select = selectedBlocks[Random.Range(0, selectedBlocks.Count)];
                    }
                    else
                    {
                        // With no selected types, the first regular block is used.
                        select = startIdx;
                    }
                }

                Transform poolBlock = blockPool.GetChild(select);

                //instantiate
                Transform newBlock = GameObject.Instantiate(poolBlock);
                newBlock.SetParent(activeBlocks);
                // Placed at zPos ahead of the player; LevelManager then moves it back each frame.
                newBlock.position = Vector3.forward * zPos;
                if (randomiseRotation)
                {
                    // Rolls the block to one of eight 45-degree steps around the tunnel axis.
                    newBlock.localEulerAngles = Random.Range(0, 8) * 45f * Vector3.forward;
                }

                LevelBlock block = newBlock.GetComponent<LevelBlock>();

                blockCount++;
                return block;
            }

            public bool IsSectionCompleted()
            {
                return blockCount >= sectionLength;
            }

        }
    }
}
