/*
 * Adds the curve value times amp along rotAxis to the starting Euler angles, with the phase taken
 * from world z or time as in Mover. For example, a curve value of 0.5 with amp 180 about forward
 * adds 90 degrees.
 */
using UnityEngine;

public class RotateRelative : MonoBehaviour {
	
	public AnimationCurve rotMotion;
	public float speed = 1f;
	public float amp = 180f;
	public bool lockToPosition = true;
	public Vector3 rotAxis = Vector3.forward;
	
	private Vector3 startRot;
	
	// Use this for initialization
	void Start () {
		startRot = transform.localEulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		
		float time;
		if ( lockToPosition ) {
			time = -transform.position.z * 0.01f;
		}
		else {
			time = Time.time;
		}
		
		time = Mathf.Repeat(time * speed,1f);
		
		float t = rotMotion.Evaluate(time);
		Vector3 v = startRot + t * amp * rotAxis;
		transform.localEulerAngles = v;
	}
}
