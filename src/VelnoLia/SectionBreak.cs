/*
 * Interactable in a block that ends a section. Creating it during play pauses generation. When
 * applied, it finishes the level on the final block; otherwise it resumes generation, notifies the
 * player and shows an optional message.
 */
using UnityEngine;

namespace VelnoLia {
	namespace TunnelRush {

		public class SectionBreak : Interactable
		{

            [Tooltip("Optional factor to increase the speed by")]
			public float increaseFactor = 1f;

            [Tooltip("Message to display")]
			public string message = string.Empty;

			private void Awake()
			{
                // Awake runs when a copy is instantiated, so during play no further blocks are
                // generated beyond this one until the player reaches it.
                if (GameManager.CurrentState == GameManager.GameState.Playing)
                {
                    GameManager.LevelManager.EnableGeneration = false;
                }
			}

			protected override void Apply ()
			{
                LevelBlock block = GetComponent<LevelBlock>();

                // IsFinalBlock is set by LevelManager on the block that closes the level's last
                // section.
                if (block.IsFinalBlock)
                {
                    //last block of the last section
                    GameManager.OnLevelCompleted();
                }
                else
                {
                    GameManager.LevelManager.EnableGeneration = true;
                    GameManager.Player.OnNewSection();

                    if (message != string.Empty)
                    {
                        GameManager.ShowInfo(message);
                    }
                }
			}
					
		}
	}
}
