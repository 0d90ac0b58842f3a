/*
 * Collects the LevelSection children of one level and gives each the level's obstacle colour on
 * Awake; LevelManager reads Sections to run the level.
 */
using UnityEngine;

namespace VelnoLia {

	namespace TunnelRush {

		public class LevelParent : MonoBehaviour {

			public Color obstacleCol = Color.red;

			private LevelSection[] sections;

			public LevelSection[] Sections
			{
				get { return sections; }
			}

			// Use this for initialization
			void Awake () 
			{
				sections = GetComponentsInChildren<LevelSection>();

				for (int i = 0; i < sections.Length; i++)
				{
					sections[i].ObstacleColor = obstacleCol;
				}
			}

		}
	}
}
