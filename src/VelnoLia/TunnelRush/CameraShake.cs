/*
 * Jitters the camera's local x and y by up to shakeAmount, then eases shakeAmount back toward
 * zero. Shake restarts the jitter at a given strength.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class CameraShake : MonoBehaviour {
		private float shakeAmount = 0;
		private float shakeDecay = 2;

		private System.Random mRand;
		
		void Start() {
			mRand = new System.Random();
		}
		
		void Update() {
			// Time.deltaTime is 0 while paused, so the camera holds still and the shake does not
			// decay.
			if (Time.deltaTime > 0) {
				float x = 2 * (float)mRand.NextDouble() - 1;
				float y = 2 * (float)mRand.NextDouble() - 1;

				transform.localPosition = new Vector3(x, y, 0) * shakeAmount;
				shakeAmount = Mathf.Lerp(shakeAmount, 0, shakeDecay * Time.deltaTime);
			}
		}
		
		public void Shake(float amount) {
			shakeAmount = amount;
		}
	}
}
