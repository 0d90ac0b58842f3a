/*
 * Moves the object from its starting local position along up, or right, by the curve value times
 * amp. The phase comes from world z or from time. For example, z = -250 at speed 1 gives 2.5,
 * which wraps to 0.5.
 */
using UnityEngine;

public class Mover : MonoBehaviour {
	
	public AnimationCurve yMotion;
	public float speed = 1f;
	public float amp = 4f;
	public bool lockToPosition = true;
	
	public bool moveX = false;
	
	private Vector3 startPos;
	
	// Use this for initialization
	void Start () {
		startPos = transform.localPosition;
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
		
		float t = yMotion.Evaluate(time);
		Vector3 dir = (moveX?Vector3.right:Vector3.up);
		Vector3 v = startPos + t * amp * dir;
		transform.localPosition = v;
	}
}
