/*
 * Keeps the object at its own z but moves its x and y to its start offset plus the tunnel bend at
 * that z, minus the bend at the camera.
 */
using UnityEngine;

namespace VelnoLia {
	namespace TunnelRush {

		public class PositionInTunnel : MonoBehaviour {

			private Vector3 startOffset;

			private void Awake () 
			{
                startOffset = transform.localPosition;
				// Only the starting x and y are kept, as z is taken from the current position each
				// frame.
				startOffset.z = 0f;
			}


			private void Update()
			{
                Vector3 pos = transform.position;
                float zPos = pos.z;
                pos = startOffset + GameManager.LevelManager.CalcOffset(zPos) - GameManager.LevelManager.CameraOffset;
                pos.z = zPos;
                transform.position = pos;
			}
		}
	}
}
