/*
 * Steps through volume levels on click and shows the matching sprite, passing each volume to the
 * settings screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush {
	public class VolumeButton : MonoBehaviour {
		
		public SettingsScreen settings { get;set; }
		public Sprite[] sprites;
		private Image image;
		private int spriteIdx;

		// Use this for initialization
		void Awake () {
			//Listen for click
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		public void SetVolume(float vol) {
			// Maps 0 to 1 onto a sprite index; with 4 sprites, 0.5 gives 2 and 1.0 gives 4, which
			// is clamped to 3.
			spriteIdx = Mathf.Clamp( Mathf.FloorToInt( vol * sprites.Length ),0, sprites.Length - 1 );
			Image image = transform.FindChild("Image").GetComponent<Image>();
			image.sprite = sprites[ spriteIdx ];
			settings.OnVolumeChanged( vol );
		}
		
		void OnClick() {
			spriteIdx = ( spriteIdx + 1 ) % sprites.Length;
			// Turns the index back into 0 to 1; with 4 sprites, index 2 gives 2/3.
			float vol = (float)spriteIdx / (sprites.Length-1);
			SetVolume(vol);
		}	
	}
}
