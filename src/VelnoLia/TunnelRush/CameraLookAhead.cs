/*
 * Aims the camera each frame at a point lookatDist ahead of it, shifted by the level path's offset
 * at that depth. The up vector points toward the tunnel centre when inside the tunnel and away
 * from it when outside.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class CameraLookAhead : MonoBehaviour {
		[Tooltip("Distance ahead to focus on")]
		public float lookatDist = 20.0f;

		private bool insideTunnel = true;
		public bool InsideTunnel 
		{
			get { return insideTunnel; }
			set { insideTunnel = value; }
		}


		void Update() {
			PlayerControl player = GameManager.Player;
			// vert is zero while the player sits on the wall at TunnelRadius. During a jump it
			// grows, and each unit of it moves the look point 3 units further ahead.
			Vector3 vert = player.TunnelRadius * (insideTunnel ? Vector3.down : Vector3.up) - player.transform.localPosition;
			float dist = lookatDist + 3.0f * vert.magnitude;
			var lookat = transform.position + vert + dist * Vector3.forward;
			lookat = lookat  + GameManager.LevelManager.CalcOffset (lookat.z) - GameManager.LevelManager.CameraOffset;

			var cameraUp = transform.position.normalized;
			if (insideTunnel)
				cameraUp = -cameraUp;
			transform.LookAt(lookat, cameraUp);
		}
	}
}
