/*
 * Pulses a Text's alpha along alphaCurve and loops once every rate seconds, keeping the starting
 * RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlash : MonoBehaviour {

	public AnimationCurve alphaCurve;
	public float rate = 2f;
	
	private float timer;
	private Text item;
	private Color startCol;

	// Use this for initialization
	void Start () {
		item = GetComponent<Text>();
		startCol = item.color;
		timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps the flash running even when timeScale is 0; with rate 2, timer
		// advances 0.5 per second.
		timer += Time.unscaledDeltaTime / rate;
		timer = Mathf.Repeat(timer,1f);
		Color col = startCol;
		col.a = alphaCurve.Evaluate(timer);
		item.color = col;
	}
}
