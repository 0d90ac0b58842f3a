/*
 * Runs the settings menu: a volume button, a difficulty toggle and a progress reset behind a
 * fading confirm dialog. Initialise caches the dialog and its CanvasGroup and gives the
 * VolumeButton its back-reference, which has to be set before any SetVolume call. Volume passes
 * from VolumeButton.SetVolume into OnVolumeChanged, which sets the mixer in decibels and stores
 * the linear value in PlayerPrefs. Each time the screen is about to show, the stored volume and
 * the difficulty label are applied again and the dialog is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

using VelnoLia.SimpleTween;
using UnityEngine.Audio;

namespace VelnoLia.TunnelRush {
	public class SettingsScreen : GUIScreen {

		public AudioMixer audioMixer;
		
		private RectTransform confirmDialog;
		private CanvasGroup confirmGroup;

		public override void Initialise() {

			//Find the volume button and set it up with a reference to this menu
			GetComponentInChildren<VolumeButton>().settings = this;

			confirmDialog = transform.FindChild("ConfirmDialog").GetComponent<RectTransform>();
			confirmGroup = confirmDialog.GetComponent<CanvasGroup>();
			
			// Runs the restore 0.01 s later, after Initialise has returned, rather than inline.
			Invoke("SetInitialAudioVol",0.01f);
			
			base.Initialise();
		}

		protected override void OnAboutToShow( TransitionDirection transition ) {
			
			Debug.Log("Settings Screen");

			SetInitialAudioVol();
			SetDifficultyString();

			//Hide confirm reset dialog
			confirmDialog.gameObject.SetActive(false);
			
			base.OnAboutToShow(transition);
		}

		private void SetInitialAudioVol() {
			float vol = PlayerPrefs.GetFloat("AudioVol",1f);
			GetComponentInChildren<VolumeButton>().SetVolume(vol);
		}
		
		public void OnVolumeChanged(float vol) {
			// The mixer takes decibels while the button works in 0 to 1; for example, 0.1 becomes
			// -20 dB.
			float db = linearTodB(vol);

			Debug.Log("Setting Audio Vol " + vol + " : " + db);

			audioMixer.SetFloat("AudioVol",db);
			
			PlayerPrefs.SetFloat("AudioVol",vol);
		}
		
		public void OnDifficultyPressed() {
			// Cycles 0, 1, 2 and back to 0, so the value stays a valid index into diffStrings.
			GameManager.Difficulty = ( GameManager.Difficulty + 1 ) % 3;
			SetDifficultyString();
		}

		private void SetDifficultyString() {
			string[] diffStrings = {"gentle","normal","hardcore"};
			transform.FindChild("Panel/DifficultyButton/Difficulty").GetComponent<Text>().text = diffStrings[ GameManager.Difficulty ];
		}
		
		public void ResetProgress() {
			//Reset level and high levels
			GameManager.CurrentLevel = 1;
			GameManager.HighestLevel = 1;
			//Reset speed setting
			PlayerPrefs.SetFloat("Speed", 1.0f);
			//Close dialog
			CloseConfirmDialog();
		}
		
		public void OpenConfirmDialog() {
			SoundManager.PlaySfx("ButtonPress");
			confirmDialog.gameObject.SetActive(true);
			confirmGroup.alpha = 0f;
			// The first delegate supplies the starting value and the second applies each value the
			// tween produces.
			SimpleTweener.AddTween( delegate() { return 0f; },
			                       delegate(float val) {
				confirmGroup.alpha = val;
				// At val 1 the dialog sits 50 units below its anchor, so it fades in while sliding
				// down.
				confirmDialog.anchoredPosition = -50f * val * Vector2.up;
			},1f, 0.3f);
		}

		public void CloseConfirmDialog() {
			SoundManager.PlaySfx("ButtonPress");
			SimpleTweener.AddTween( delegate() { return 1f; },
			                       delegate(float val) {
				confirmGroup.alpha = val;
				confirmDialog.anchoredPosition = -50f * val * Vector2.up;
			},0f, 0.3f).OnCompleted( delegate() {
				// The dialog is deactivated only after the fade-out finishes, so it stays visible
				// while it animates.
				confirmDialog.gameObject.SetActive(false);
			});
		}
		
		public void GoBack() {
			SoundManager.PlaySfx("ButtonPress");
			MenuControl.CloseMenu(null);
		}

		public static float dBToLinear(float db) {
			// Inverse of linearTodB with base 10: -20 dB gives 10^-1 = 0.1.
			return Mathf.Pow(10f, db / 20f);
		}
		
		public static float linearTodB(float linear) {
            // Volumes of 0.01 or less map to a fixed -80 dB instead of a logarithm that falls to
            // minus infinity at 0.
            if( linear > 0.01f ) {
                return (20.0f * Mathf.Log( linear, 10f ));
            }
            else {
                return -80.0f;
            }
        }
	}
}
