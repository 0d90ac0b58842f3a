using UnityEngine;

namespace VelnoLia {
	/// <summary>
	/// Spins the object about axis at speed degrees per second, independent of frame rate.
	/// </summary>
	public class Rotator : MonoBehaviour {
		
		[Tooltip("Rotation Speed in degrees per second")]
		public float speed = 100f;
		[Tooltip("Axis to rotate about")]
		public Vector3 axis = Vector3.forward;
		
		// Update is called once per frame
		void Update () {
			
			// axis is not normalised, so its length also multiplies the speed.
			transform.Rotate(axis * speed * Time.deltaTime);
		}
	}
}
