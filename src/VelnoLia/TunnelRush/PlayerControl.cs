/*
 * Moves the player's ship around the tunnel wall and detects hits. The player sits at a radius
 * from its parent, root; steering spins root about the forward axis. Reset sets speed from
 * difficulty and current level. FixedUpdate ramps acceleration, applies steering and jump height,
 * and sphere-casts ahead. Hits either collect an Interactable or spend a life, ride out
 * invincibility, or end the game via GameManager. Update only reads input and tilts the ship
 * model.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
	public class PlayerControl : MonoBehaviour {
		public enum MobileInputMode
		{
			Touch,
			Accelerometer
		}
		
		[Tooltip("Starting speed of the player")]
		public float baseSpeed = 60;
	
		public float baseSteerSpeed = 80;
		public float accelTime = 5;

		[Header("Ship")]
		public float maxTilt = 20;
		public float tiltSpeed = 10;
		public Transform ship;
		float currentTilt;

		[Header("Collision")]
		public float collisionRadius = 0.5f;
		public bool isInvincible = false;

		[Header("Mobile Options")]
		[Tooltip("What input method to use on mobile devices")]
		public MobileInputMode inputMode = MobileInputMode.Accelerometer;
		[Tooltip("How sensitive the turning is to changes in the device orientation")]
		[Range(1, 15)]
		public float accelerometerSensitivity = 8;

		public int ReviveCount { get; set; }
		
		float acceleration = 1;

		public float speedMultiplier = 1;
		float rotateSpeed = 1;

		bool insideTunnel = true;
		float tunnelRadius = 8;

		public float TunnelRadius 
		{
			get { return tunnelRadius; }
			set { tunnelRadius = value; }
		}
		public bool InsideTunnel 
		{
			get { return insideTunnel; }
			set { insideTunnel = value; }
		}
		public float RotateSpeed {
			get { return rotateSpeed; }
			set { rotateSpeed = value; }
		}

		public float Speed 
		{
			get {
				if(crashed)
					return 0;
				// With baseSpeed 60, multiplier 1 and acceleration 1, this gives 60; the Perlin
				// noise then adds between -2 and +2 that varies smoothly over time.
				var currentSpeed = acceleration * speedMultiplier * baseSpeed;
				var noise = 2*Mathf.PerlinNoise(Time.time, 0) - 1;
				currentSpeed += 2 * noise;
				return currentSpeed;
			}
		}
		public float SteerSpeed {
			get {
				if(crashed)
					return 0;
				return acceleration * speedMultiplier * baseSteerSpeed;
			}
		}
		public float SpeedMultiplier
		{
			get { return speedMultiplier; }
			// Assignments are ignored; speedMultiplier is set only by Reset or directly through
			// the public field.
			set { }
		}

		Transform root;
		int interactLayer;
		bool crashed;
		float invincibleTimer;
		int numLives;

		// Use this for initialization
		void Start () {
			root = transform.parent;
			interactLayer = LayerMask.NameToLayer("Interactable");
		}

		public void Reset() {
			crashed = false;
			acceleration = 0.5f;
			// progress climbs from about 0.068 at level 1 to about 0.5 at level 10 and approaches
			// 1. The multiplier therefore rises by up to 0.5 above the difficulty base of 0.8, 1.0
			// or 1.2.
			float progress = 1 - Mathf.Exp(-0.07f * GameManager.CurrentLevel);

			if(GameManager.Difficulty == 0) {
				speedMultiplier = 0.8f + 0.5f * progress;
			}else if(GameManager.Difficulty == 1) {
				speedMultiplier = 1f + 0.5f * progress;
			}else {
				speedMultiplier = 1.2f + 0.5f * progress;
			}
			Debug.Log("Level Speed = " + progress);

			insideTunnel = true;
			tunnelRadius = 8;

			ReviveCount = 0;
			root.rotation = Quaternion.identity;
		}

		public void Revive() {
			crashed = false;
			acceleration = 0.75f;

			ReviveCount++;
			
			// Two seconds of grace after a revive, counted down in FixedUpdate, during which hits
			// only shake and flash.
			invincibleTimer = 2;
		}

		float currentSteer;

		float GetSteerInput() {
			if(!Application.isMobilePlatform) {
				return Input.GetAxis("Horizontal");
			}else {
				if(inputMode == MobileInputMode.Touch) {
					if(Input.touchCount > 0) {
						// Touch input is all or nothing: left half of the screen steers -1, right
						// half +1.
						return Input.GetTouch(0).position.x < 0.5f * Screen.width ? -1 : 1;
					}
					return 0;
				}else {
					// Unlike the keyboard axis, this is not clamped to -1..1, so strong tilts
					// steer faster.
					return accelerometerSensitivity * Input.acceleration.x;
				}
			}
		}

		public void OnNewSection() {
			// Auto correct any minor drift so player is aligned with the path.
			root.localEulerAngles = Vector3.zero;
		}

		void Update() {
			currentSteer = GetSteerInput();

			if(ship != null) {
				float targetTilt = currentSteer * maxTilt;
				// Eases the tilt toward currentSteer * maxTilt instead of snapping, so the ship
				// model banks smoothly.
				currentTilt = Mathf.Lerp(currentTilt, targetTilt, tiltSpeed * Time.deltaTime);
				var e = ship.localEulerAngles;
				e.z = currentTilt;
				ship.localEulerAngles = e;
			}
		}

		float jumpDist;
		float jumpTargetDist;
		float jumpTopHeight;
		AnimationCurve jumpCurve;
		public void Jump(AnimationCurve curve, float topHeight, float distance) {
			jumpTopHeight = topHeight;
			jumpDist = 0;
			jumpTargetDist = distance;
			jumpCurve = curve;
		}
		void FixedUpdate() {
			if(GameManager.CurrentState == GameManager.GameState.InMenus) {
				// In the menus the ship is pinned to the wall at TunnelRadius even though nothing
				// else runs.
				transform.localPosition = TunnelRadius * (InsideTunnel ? Vector3.down : Vector3.up);
			}
			if(crashed || GameManager.CurrentState != GameManager.GameState.Playing)
				return;
			// Acceleration ramps to 1 over accelTime seconds. From Reset's 0.5 with accelTime 5,
			// full speed takes 2.5 seconds.
			acceleration = Mathf.Min(1, acceleration + Time.deltaTime / accelTime);

			if(invincibleTimer > 0){
				invincibleTimer -= Time.deltaTime;
			}
			var turn = 	currentSteer * Time.deltaTime;
			// On the outside of the tunnel the ship faces the other way around the axis, so the
			// turn direction is flipped to keep input matching the screen.
			if(!insideTunnel)
				turn = -turn;
			root.Rotate(Vector3.forward, rotateSpeed * turn * SteerSpeed, Space.Self);

			float radius = tunnelRadius;
			if (jumpDist < jumpTargetDist && jumpTargetDist > 0) {
				jumpDist += Speed * Time.deltaTime;
				var curveLook = Mathf.Clamp01 (jumpDist / jumpTargetDist);
				var curveValue = jumpCurve.Evaluate (curveLook);
				// A curve value of 0 keeps the ship on the wall and 1 puts it at jumpTopHeight.
				// Once jumpDist passes the target, both distances reset to 0 and the jump ends.
				radius = tunnelRadius + curveValue * (jumpTopHeight -tunnelRadius);
				if (jumpDist > jumpTargetDist) {
					jumpDist = jumpTargetDist = 0;
				}
			}
			transform.localPosition = radius * (InsideTunnel ? Vector3.down : Vector3.up);

			float castDist = 1.5f * Speed * Time.deltaTime;

			RaycastHit hit;
			// The cast starts one radius behind the ship and reaches 1.5 frames of travel plus a
			// diameter ahead, so obstacles are not skipped between physics steps.
			if(Physics.SphereCast(transform.position - collisionRadius * Vector3.forward, collisionRadius, Vector3.forward, out hit, castDist + 2 * collisionRadius)) {
				if(hit.collider.gameObject.layer == interactLayer) {
					var interactable = hit.collider.gameObject.GetComponentInParent<Interactable>();
					if(interactable != null) {
						interactable.OnCollected();
					}
				}else {
					// Checks run in order: a spare life absorbs the hit and slows the ship, then
					// an active invincibility window absorbs it, and only then does the ship
					// crash, unless isInvincible is set.
					if(numLives > 0) {
						acceleration = 0.3f;
						numLives--;
						invincibleTimer = 2;
						Camera.main.SendMessage("Shake", 0.7f, SendMessageOptions.DontRequireReceiver);
						GameManager.FlashScreen();
					} else if (invincibleTimer > 0) {
						Camera.main.SendMessage("Shake", 0.2f, SendMessageOptions.DontRequireReceiver);
						GameManager.FlashScreen();
					} else if(!isInvincible) {
						SoundManager.PlaySfx("Explosion");
						crashed = true;
						Camera.main.SendMessage("Shake", 0.5f, SendMessageOptions.DontRequireReceiver);
						GameManager.FlashScreen(2);
						GameManager.OnGameOver();
					}
				}
			}
		}
	
	}
}
