/*
 * Singleton that runs the game's state machine (menus, playing, paused, dead) and exposes player
 * prefs through static properties. Awake registers the instance, finds the player and level
 * manager, and works out a stored version number. Menu buttons and player events call in here.
 * Transitions hide the menus, fade the full-screen overlay to opaque, then enter the next state in
 * the fade's completion callback. While the fade runs, the state is Paused, so PlayerControl stops
 * moving. Most static accessors dereference the instance and fail before Awake; only Player and
 * LevelManager return null.
 */
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	public class GameManager : MonoBehaviour {
		public enum GameState {
			InMenus,
			Playing,
			Paused,
			Dead
		};

		[Tooltip("What type of adverts to display - see TunnelRush.pdf for details on setting up adverts")]
		public AdvertMode advertMode;
		[Tooltip("How frequently should an advert be displayed - when Advert Mode is 'Simple'")]
		public int numRunsBetweenAdverts = 2;

		/// <summary>
		/// Counts calls to ShowAdvert for the Simple advert frequency.
		/// </summary>
		private int runCount;
		GameState state;
		PlayerControl player;
		LevelManager levelManager;
		InfoPopup infoPopup;
		CanvasGroup screenFade;
		Tween fadeTween;
		/// <summary>
		/// Record distance copied at the start of a run; brokenRecord starts true when no record
		/// exists yet.
		/// </summary>
		float targetDistance;
		bool brokenRecord;
		
		private static GameManager instance;

		public static int GameVersionCode
		{
			get { return instance.gameVersion; }
		}

		/**
		 * Singleton Instance
		 */
		public static GameManager Instance 
		{
			get { return instance; }
		}

		public static bool IsPerpetuumBuild
		{
			get { return false; }
		}
		
		public static PlayerControl Player
		{
			get { return instance ? instance.player : null; }
		}
		
		public static LevelManager LevelManager
		{
			get { return instance ? instance.levelManager : null; }
		}
		
		public static GameState CurrentState 
		{
			get { return instance.state; }
		}

		public static AdvertMode AdvertMode
		{
			get { return instance.advertMode; }
		}
		
		public static int CurrentLevel
		{
			get { return PlayerPrefs.GetInt("CurrentLevel", 1); }
			set { PlayerPrefs.SetInt("CurrentLevel", value); }
		}

		public static int HighestLevel
		{
			get { return PlayerPrefs.GetInt("HighestLevel", 1); }
			set { PlayerPrefs.SetInt("HighestLevel", value); }
		}

		public static float RecordDistance
		{
			get { return PlayerPrefs.GetFloat("RecordDistance", 0); }
			set { PlayerPrefs.SetFloat("RecordDistance", value); }
		}

		public static int Difficulty
		{
			get { return PlayerPrefs.GetInt("Difficulty", 1); }	// Default to medium
			// Out-of-range values are stored as the nearest of 0, 1 or 2; PlayerControl.Reset
			// treats 0 as easy, 1 as medium and anything else as hard.
			set { PlayerPrefs.SetInt("Difficulty", Mathf.Clamp(value, 0, 2)); }
		}

		private int gameVersion;

		void Awake() {
			instance = this;

			Debug.logger.logEnabled = true;
			player = FindObjectOfType<PlayerControl>();
			levelManager = FindObjectOfType<LevelManager>();
			// Prefs that already hold Info.Runs but no GameVersion get version 1, and their
			// CurrentLevel is raised by one, once. Empty prefs get version 3. Either way the value
			// is saved, so this branch runs only on the first launch without it.
			if(PlayerPrefs.HasKey("GameVersion")) {
				gameVersion = PlayerPrefs.GetInt("GameVersion");
			}else {
				if(PlayerPrefs.HasKey("Info.Runs")) {
					gameVersion = 1;
				}else {
					gameVersion = 3;
				}
				PlayerPrefs.SetInt("GameVersion", gameVersion);
				if(gameVersion < 3) {
					CurrentLevel++;
				}
			}
			Debug.Log("********---- Version " + gameVersion + " ----********");
			UnityEngine.Analytics.Analytics.CustomEvent("Version" + gameVersion);
		}

		void Start() {
			screenFade = GameObject.Find("ScreenFade").GetComponent<CanvasGroup>();
			infoPopup = FindObjectOfType<InfoPopup>();
			screenFade.alpha = 1;

			// Falls back to Disabled when adverts were requested but AdvertManager is not set up,
			// so later advert checks do nothing.
			if(!AdvertManager.AdvertsEnabled && advertMode != AdvertMode.Disabled) {
				Debug.LogError("Unity Adverts set up is not complete, no adverts will be shown\nSee TunnelRush.pdf for details on setting up adverts");
				advertMode = AdvertMode.Disabled;
			}

			if(IsPerpetuumBuild) {
				AdvertManager.AdvertsEnabled = false;
			}

			// Start counts launches in Info.Runs; Awake reads the same key, so it sees the count
			// from before this launch.
			int runs = PlayerPrefs.GetInt("Info.Runs", 0);
			runs++;
			PlayerPrefs.SetInt("Info.Runs", runs);

			ABManager.SendInfo();

			OnEnterStateMenus();
		}
		
		
		void OnEnterStateMenus() {
			MenuControl.OpenMenu("MainMenu");
			levelManager.Reset();
			state = GameState.InMenus;
			SoundManager.PlayMusic("IntroLoop");
			ScreenFaderFadeOut(1);
		}
		
		void OnEnterStateGame() {
			MenuControl.OpenMenu("HUD");
			player.Reset();
			targetDistance = RecordDistance;
			brokenRecord = false;

			// With no saved record, any distance counts as a new record.
			if(targetDistance == 0) {
				brokenRecord = true;
			}
			levelManager.StartGame();
			state = GameState.Playing;
			SoundManager.PlayMusic("GameLoop");
			ScreenFaderFadeOut(0.4f);

			ABManager.SendInfo();
		}

		void ShowAdvert() {
			runCount++;
			// Mathf.Max guards against zero or negative settings. With numRunsBetweenAdverts 2,
			// runs 2, 4, 6 show an ad; with 0, every run does.
			if(advertMode == AdvertMode.Simple && runCount % Mathf.Max(1, numRunsBetweenAdverts) == 0) {
				AdvertManager.ShowAd();
			}
		}

		public void ContinueWithAdvert() {
			if(advertMode != AdvertMode.WatchToContinue) {
				return;
			}

			// The revive only happens when the rewarded ad reports success. It restores Playing
			// directly, without a fade, and counts revives in Info.Count.
			AdvertManager.ShowRewardedAd(delegate(bool success) {
				if(success) {
					player.Revive();

					int prevCount = PlayerPrefs.GetInt("Info.Count", 0);
					prevCount++;
					PlayerPrefs.SetInt("Info.Count", prevCount);

					MenuControl.CloseMenu();
					MenuControl.OpenMenu("HUD");
					SoundManager.UnpauseMusic();
					state = GameState.Playing;
				}
			});
		}

		void OnEnterStateDeath() {
			if(gameVersion >= 3) {
				AdvertManager.MaybeShowAd();
			}

			int prevDeaths = PlayerPrefs.GetInt("Info.Deaths", 0);
			prevDeaths++;
			PlayerPrefs.SetInt("Info.Deaths", prevDeaths);

			MenuControl.OpenMenu("RestartMenu");
		}

		void OnEnterStateCompleted() {
			MenuControl.OpenMenu("LevelCompletedMenu");
		}
		
		public void OnShowMainMenu() {
			SoundManager.PlaySfx("ButtonPress");
			SoundManager.PauseMusic(0.2f);

			// Resuming first sets Time.timeScale back to 1 and closes the pause menu before
			// everything is hidden.
			if(CurrentState == GameState.Paused) {
				ResumeGame();
			}

			MenuControl.HideAllImmediate();
			// Paused during the fade keeps PlayerControl.FixedUpdate from moving the ship until
			// the new state is entered.
			state = GameState.Paused;
			ScreenFaderFadeIn(0.8f, delegate {
				OnEnterStateMenus(); 
			});
		}
		
		public void OnStartGamePressed() {
			SoundManager.PlaySfx("ButtonPress");
			SoundManager.PauseMusic(0.2f);

			Debug.Log("Start Game");
			if(CurrentState == GameState.Paused) {
				Debug.Log("Resuming");
				ResumeGame();
			}

			MenuControl.HideAllImmediate();
			state = GameState.Paused;
			ScreenFaderFadeIn(0.8f, delegate {
				OnEnterStateGame();
			});
		}
		
		public void OnShowLevelSelect() {
			SoundManager.PlaySfx("ButtonPress");
			MenuControl.OpenMenu("LevelSelectScreen");
		}
		
		public void OnShowSettings() {
			SoundManager.PlaySfx("ButtonPress");
			MenuControl.OpenMenu("SettingsScreen");
		}

		public void GameOver() {
			// The record is saved before the state changes, so the next OnEnterStateGame picks it
			// up as the target.
			if(levelManager.TotalDistance > RecordDistance) {
				RecordDistance = levelManager.TotalDistance;
			}
			state = GameState.Dead;
			MenuControl.HideAllImmediate();
			SoundManager.PauseMusic(0.2f);
			FlashScreen(2);
			OnEnterStateDeath();
		}

		public void LevelCompleted() {
			state = GameState.Dead;
			// CurrentLevel is incremented before HighestLevel is compared, so reaching level 5
			// from level 4 stores 5 as the highest.
			CurrentLevel++;
			if(CurrentLevel > HighestLevel) {
				HighestLevel = CurrentLevel;
			}
			MenuControl.HideAllImmediate();
			SoundManager.PauseMusic(0.2f);
			SoundManager.PlaySfx("LevelComplete");
			FlashScreen(0.5f);
			OnEnterStateCompleted();
		}

		public void PauseGame() {
			// Only a running game can be paused; repeated calls while paused or dead do nothing.
			if(state != GameState.Playing) {
				return;
			}
			Time.timeScale = 0;
			state = GameState.Paused;
			SoundManager.PlaySfx("Pause");
			SoundManager.PauseMusic(0.5f);
			MenuControl.OpenMenu("PauseMenu");
		}

		public void ResumeGame() {
			Time.timeScale = 1;
			state = GameState.Playing;
			SoundManager.PlaySfx("Pause");
			SoundManager.UnpauseMusic();
			MenuControl.CloseMenu();
		}

		public static void OnGameOver() {
			instance.GameOver();
		}

		public static void OnLevelCompleted() {
			instance.LevelCompleted();
		}

		public static void ShowInfo(string msg) {
			instance.infoPopup.ShowMessage(msg, 2, 0.3f);
		}

		/// <summary>
		/// Cancels any running fade, then tweens the overlay from alpha 0 to 1 over time seconds
		/// and invokes onCompletedCB at the end.
		/// </summary>
		void ScreenFaderFadeIn(float time, Callback onCompletedCB) {
			SimpleTweener.RemoveTween(fadeTween);
			screenFade.gameObject.SetActive(true);
			screenFade.alpha = 0;
			fadeTween = SimpleTweener.AddTween<float>(
				delegate { return screenFade.alpha; },
				delegate(float x) { screenFade.alpha = x; },
				1, time
				).
				OnCompleted(delegate {
					fadeTween = null;
				if(onCompletedCB != null) {
					onCompletedCB();
				}
					});
		}
		
		void ScreenFaderFadeOut(float time) {
			// A fade still in progress is cut short, but its completion callback is run now. That
			// way a pending state change from ScreenFaderFadeIn still happens.
			if(fadeTween != null) {
				var prevCB = fadeTween.Callback;
				SimpleTweener.RemoveTween(fadeTween);
				fadeTween = null;
				if(prevCB != null) {
					prevCB();
				}
			}
			// Fades only when the overlay is showing; once alpha reaches 0 the overlay is
			// deactivated.
			if(screenFade.gameObject.activeSelf) {
				fadeTween = SimpleTweener.AddTween<float>(
					delegate { return screenFade.alpha; },
					delegate(float x) { screenFade.alpha = x; },
					0, time
				).
				OnCompleted(delegate {
					fadeTween = null;
					screenFade.gameObject.SetActive(false);
				});
			}
		}

		/// <summary>
		/// Snaps the overlay to opaque and fades it out over fadeTime seconds, giving a white-out
		/// flash of that length.
		/// </summary>
		public static void FlashScreen(float fadeTime=0.5f) {
			instance.screenFade.gameObject.SetActive(true);
			instance.screenFade.alpha = 1;
			instance.ScreenFaderFadeOut(fadeTime);
		}

		// Update is called once per frame
		void Update () {
			
		}
	}
}
