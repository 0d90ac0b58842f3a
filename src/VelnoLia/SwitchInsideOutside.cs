/*
 * On Awake, tells the main camera's look-ahead and the player whether they are inside the tunnel,
 * and gives the player a radius and rotation speed; a missing camera component or player is
 * skipped.
 */
using UnityEngine;

namespace VelnoLia {
	namespace TunnelRush {

		public class SwitchInsideOutside : MonoBehaviour {

            [Tooltip("should we be inside or outside the tunnel from this point?")]
			public bool insideTunnel = true;

            [Tooltip("Distance the player should be from the centre of the tunnel")]
            public float playerRadius = 8f;

            [Tooltip("Rotation speed for player - adjusts the effective steering speed")]
            public float playerRotateSpeed = 1f;

			private void Awake ()
			{
                // Camera.main is used without a check, so a main camera must exist; only the
                // CameraLookAhead lookup is null-checked.
                CameraLookAhead cam = Camera.main.GetComponent<CameraLookAhead>();

                if (cam != null)
                {
                    cam.InsideTunnel = insideTunnel;
                }

                PlayerControl player = GameManager.Player;

                if (player != null)
                {
                    player.InsideTunnel = insideTunnel;
                    player.TunnelRadius = playerRadius;
                    player.RotateSpeed = playerRotateSpeed;
                }
            }
		}
	}
}
