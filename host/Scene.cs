/*
 * Builds the game's scene in code, as the engine would load it: objects, components, inspector
 * values and button wiring, roots in the scene's load order. Art and sound are
 * blank placeholders that carry only their names.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using VelnoLia;
using VelnoLia.TunnelRush;
using AnimType = VelnoLia.TunnelRush.GUIItem.AnimType;

namespace Host {
	/// <summary>
	/// Static builder for the one scene the host plays. Build wires every button to a lambda, and
	/// the level templates come from BuildLevels, which the Build sequence calls once.
	/// </summary>
	public static class Scene {
		public const int InteractableLayer = 8;

		// Builds the scene, then runs Awake on it; Start runs with the first frame.
		public static void Build() {
			LayerMask.names[InteractableLayer] = "Interactable";
			// The button lambdas below capture this variable and read it only when clicked. It is
			// assigned at the GameManager step near the end of Build, so a click handled before
			// that point would find it still null.
			GameManager gm = null;

			// The canvas alone gets a 1080 by 1920 size. Every child made by Ui is 400 by 120 and
			// is placed by its anchoredPosition.
			GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(MenuControl));
			canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
			// Program.Status finds this object and InfoPopup by the paths "Canvas/LoadingScreen"
			// and "Canvas/InfoPopup" and uses the results without a null check. Renaming either
			// object, or moving it off the canvas, breaks the status line.
			Label(Ui("LoadingScreen", canvas.transform, 0, 0).transform, "Text", "Loading...");
			Ui("ScreenFade", canvas.transform, 0, 0, typeof(Image), typeof(CanvasGroup)).GetComponent<Image>().color = Color.black;
			// InfoPopup looks up its Text and CanvasGroup in Awake. They are added to the same
			// object here, so the order of the types in the list does not matter.
			Ui("InfoPopup", canvas.transform, 0, 300, typeof(InfoPopup), typeof(Text), typeof(CanvasGroup));

			// The same chrome screen is handed to MainMenu, LevelSelectScreen and SettingsScreen
			// as screenChrome, so all three share one title.
			GUIScreen chrome = Ui("MenuChrome", canvas.transform, 0, 0, typeof(GUIScreen)).GetComponent<GUIScreen>();
			Anim(Label(chrome.transform, "Title", "Tunnel Rush").gameObject, AnimType.SlideScreenTop);

			MainMenu mainMenu = Ui("MainMenu", canvas.transform, 0, 0, typeof(MainMenu)).GetComponent<MainMenu>();
			mainMenu.screenChrome = chrome;
			// The text is a format string with three placeholders, each padded to two digits.
			mainMenu.regenerateTxt = Label(mainMenu.transform, "Regenerate", "New levels in {0:00}:{1:00}:{2:00}");
			// Alpha goes from 1 at time 0 down to 0.2 at 0.5 and back to 1 at 1.
			mainMenu.regenerateTxt.gameObject.AddComponent<UIFlash>().alphaCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.2f), new Keyframe(1, 1));
			mainMenu.defaultUIItem = Btn("PlayButton", mainMenu.transform, 0, 0, AnimType.Scale, () => gm.OnStartGamePressed()).gameObject;
			Btn("LevelsButton", mainMenu.transform, 0, -200, AnimType.SlideScreenLeft, () => gm.OnShowLevelSelect());
			Btn("SettingsButton", mainMenu.transform, 0, -400, AnimType.SlideScreenRight, () => gm.OnShowSettings());

			GameObject hud = Ui("HUD", canvas.transform, 0, 0, typeof(HUD), typeof(CanvasGroup));
			Label(Anim(Ui("DistancePanel", hud.transform, -300, 850), AnimType.SlideFadeTop).transform, "Distance", "");
			Label(Anim(Ui("SpeedPanel", hud.transform, 300, 850), AnimType.SlideFadeTop).transform, "Speed", "");
			Ui("LeftArrow", hud.transform, 0, 180, typeof(Image));
			Ui("RightArrow", hud.transform, 0, 180, typeof(Image));
			Btn("PauseButton", hud.transform, 450, 850, AnimType.Fade, () => gm.PauseGame());

			GameObject pause = Ui("PauseMenu", canvas.transform, 0, 0, typeof(PauseScreen));
			Btn("ResumeButton", pause.transform, 0, 0, AnimType.ScaleFade, () => gm.ResumeGame());
			// Three objects are named MenuButton, one each under PauseMenu, RestartMenu and
			// LevelCompletedMenu. A click command must give the full path, such as
			// Canvas/RestartMenu/MenuButton.
			Btn("MenuButton", pause.transform, 0, -200, AnimType.SlideFadeBottom, () => gm.OnShowMainMenu());

			GameObject restart = Ui("RestartMenu", canvas.transform, 0, 0, typeof(GUIScreen));
			Btn("RestartButton", restart.transform, 0, 0, AnimType.Scale, () => gm.OnStartGamePressed());
			Btn("ContinueButton", restart.transform, 0, -200, AnimType.RotateX, () => gm.ContinueWithAdvert());
			Btn("MenuButton", restart.transform, 0, -400, AnimType.SlideFadeBottom, () => gm.OnShowMainMenu());

			GameObject completed = Ui("LevelCompletedMenu", canvas.transform, 0, 0, typeof(GameCompletedScreen));
			Transform panel = Anim(Ui("Panel", completed.transform, 0, 300), AnimType.Fade).transform;
			Label(panel, "TextGentle", "Level completed, gently done!");
			Label(panel, "TextNormal", "Level completed!");
			Label(panel, "TextHard", "Level completed, hardcore!");
			Btn("NextButton", completed.transform, 0, 0, AnimType.Scale, () => gm.OnStartGamePressed());
			Btn("MenuButton", completed.transform, 0, -200, AnimType.SlideFadeBottom, () => gm.OnShowMainMenu());

			// An inactive root that holds templates: the level blocks and LevelButton. They stay
			// outside the live scene, and Program.Find can still reach them.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);

			LevelSelectScreen levelSelect = Ui("LevelSelectScreen", canvas.transform, 0, 0, typeof(LevelSelectScreen)).GetComponent<LevelSelectScreen>();
			levelSelect.screenChrome = chrome;
			levelSelect.pageColors = new Color[] { new Color(0.2f, 0.6f, 1f), new Color(0.3f, 0.8f, 0.3f), new Color(1f, 0.6f, 0.1f), new Color(0.9f, 0.2f, 0.3f) };
			GameObject levelButton = Ui("LevelButton", prefabs.transform, 0, 0, typeof(Image), typeof(Button), typeof(LevelButton));
			Label(levelButton.transform, "Text", "");
			Ui("Lock", levelButton.transform, 0, 0, typeof(Image));
			levelSelect.levelButton = levelButton.GetComponent<LevelButton>();
			// LevelGrid sits inside an animated Panel, so it fades with the panel rather than
			// having a GUIItem of its own.
			Ui("LevelGrid", Anim(Ui("Panel", levelSelect.transform, 0, 0), AnimType.Fade).transform, 0, 100, typeof(CanvasGroup));
			Btn("PrevLevels", levelSelect.transform, -400, -700, AnimType.SlideFadeLeft, () => levelSelect.GoToPrevPage());
			Btn("NextLevels", levelSelect.transform, 400, -700, AnimType.SlideFadeRight, () => levelSelect.GoToNextPage());
			Btn("BackButton", levelSelect.transform, 0, -850, AnimType.SlideScreenBottom, () => levelSelect.GoBack());

			SettingsScreen settings = Ui("SettingsScreen", canvas.transform, 0, 0, typeof(SettingsScreen)).GetComponent<SettingsScreen>();
			settings.screenChrome = chrome;
			settings.audioMixer = new AudioMixer { name = "Master" };
			// The click action is null, so Btn adds no listener to this button.
			GameObject volume = Btn("VolumeButton", settings.transform, 0, 300, AnimType.Scale, null).gameObject;
			volume.AddComponent<VolumeButton>().sprites = new Sprite[] { Named<Sprite>("Volume0"), Named<Sprite>("Volume1"), Named<Sprite>("Volume2"), Named<Sprite>("Volume3") };
			Ui("Image", volume.transform, 0, 0, typeof(Image));
			Transform settingsPanel = Anim(Ui("Panel", settings.transform, 0, 0), AnimType.Fade).transform;
			Label(Btn("DifficultyButton", settingsPanel, 0, 0, AnimType.None, () => settings.OnDifficultyPressed()).transform, "Difficulty", "");
			Btn("ResetButton", settings.transform, 0, -300, AnimType.SlideFadeLeft, () => settings.OpenConfirmDialog());
			GameObject confirm = Ui("ConfirmDialog", settings.transform, 0, 0, typeof(CanvasGroup));
			// The dialog's Yes and No buttons are built with Ui rather than Btn, so they get no
			// GUIItem animation.
			Ui("YesButton", confirm.transform, -200, 0, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => settings.ResetProgress());
			Ui("NoButton", confirm.transform, 200, 0, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => settings.CloseConfirmDialog());
			Btn("BackButton", settings.transform, 0, -850, AnimType.SlideScreenBottom, () => settings.GoBack());

			BuildLevels(prefabs.transform);

			GameObject playerRoot = new GameObject("PlayerRoot");
			PlayerControl player = Add("Player", playerRoot.transform, typeof(PlayerControl)).GetComponent<PlayerControl>();
			player.ship = Add("Ship", player.transform).transform;
			GameObject rig = Add("CameraRig", playerRoot.transform);
			// The rig sits 3 units below and 8 behind the player root. This camera is the only one
			// built, so Camera.main resolves to it.
			rig.transform.localPosition = new Vector3(0, -3, -8);
			Add("Main Camera", rig.transform, typeof(Camera), typeof(CameraLookAhead), typeof(CameraShake));

			// The object carries two AudioSources. After the lookup they are split by index: the
			// first one found plays music, the second plays effects.
			GameObject manager = new GameObject("GameManager", typeof(GameManager), typeof(AdvertManager), typeof(ABManager), typeof(SoundManager), typeof(AudioSource), typeof(AudioSource));
			gm = manager.GetComponent<GameManager>();
			gm.advertMode = AdvertMode.WatchToContinue;
			SoundManager sound = manager.GetComponent<SoundManager>();
			// SoundManager finds clips by exact name. Any name it is asked for must appear in
			// these arrays, or the lookup yields null.
			sound.music = new AudioClip[] { Named<AudioClip>("IntroLoop"), Named<AudioClip>("GameLoop") };
			sound.sfx = new AudioClip[] { Named<AudioClip>("ButtonPress"), Named<AudioClip>("Pause"), Named<AudioClip>("LevelComplete"), Named<AudioClip>("Explosion") };
			AudioSource[] sources = manager.GetComponentsInChildren<AudioSource>();
			sound.musicSource = sources[0];
			sound.sfxSource = sources[1];

			new GameObject("EventSystem", typeof(EventSystem));
			// Emit places each of the 200 particles at a random x and y between -10 and 10 and a
			// random z between 0 and 100, staying under the 1000 cap.
			new GameObject("Dust", typeof(ParticleTurbulence)).GetComponent<ParticleSystem>().Emit(200);

			Engine.Load();
		}

		static void BuildLevels(Transform prefabs) {
			// Every block shares these three materials. Renderer.material copies the shared one on
			// first use, so a change made through it stays on that renderer.
			Material tunnel = Mat("Tunnel", "Strip");
			Material block = Mat("Obstacle", "Block");
			Material shiny = Mat("Pickup", "Shiny");
			// wave runs -1, 1, -1 and arc runs 0, 1, 0 across one cycle.
			AnimationCurve wave = new AnimationCurve(new Keyframe(0, -1), new Keyframe(0.5f, 1), new Keyframe(1, -1));
			AnimationCurve arc = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));

			LevelBlock plain = Block("Tunnel", prefabs, tunnel);
			LevelBlock obstacle = Block("Obstacle", prefabs, tunnel);
			// The tunnel box is 20 across, so its floor is at y -10. A box 3 high centred at y
			// -8.5 spans -10 to -7 and rests on the floor in the middle of the block, at z 25.
			Box("Box", obstacle.transform, new Vector3(0, -8.5f, 25), new Vector3(5, 3, 2), block, true);
			LevelBlock spinner = Block("Spinner", prefabs, tunnel);
			// The bar hangs 8.5 below a pivot on the tunnel's axis, so turning the pivot carries
			// the bar round the wall.
			GameObject spin = Add("Pivot", spinner.transform, typeof(Rotator));
			spin.transform.localPosition = new Vector3(0, 0, 25);
			Box("Bar", spin.transform, new Vector3(0, -8.5f, 0), new Vector3(5, 3, 2), block, true);
			LevelBlock slider = Block("Slider", prefabs, tunnel);
			Mover mover = Box("Box", slider.transform, new Vector3(0, -8.5f, 25), new Vector3(4, 3, 2), block, true).AddComponent<Mover>();
			mover.yMotion = wave;
			mover.moveX = true;
			LevelBlock swinger = Block("Swinger", prefabs, tunnel);
			RotateRelative swing = Add("Pivot", swinger.transform, typeof(RotateRelative)).GetComponent<RotateRelative>();
			swing.transform.localPosition = new Vector3(0, 0, 25);
			swing.rotMotion = new AnimationCurve(new Keyframe(0, -0.5f), new Keyframe(0.5f, 0.5f), new Keyframe(1, -0.5f));
			Box("Bar", swing.transform, new Vector3(0, -8.5f, 0), new Vector3(5, 3, 2), block, true);

			LevelBlock coin = Block("Coin", prefabs, tunnel);
			// The coin and the jump pad go on the Interactable layer, which sets them apart from
			// the obstacle boxes on the default layer.
			GameObject coinBox = Box("Coin", coin.transform, new Vector3(0, -8, 25), new Vector3(1.5f, 1.5f, 1), shiny, true);
			coinBox.layer = InteractableLayer;
			coinBox.AddComponent<CoinPickup>().sfx = Named<AudioClip>("Coin");
			coinBox.AddComponent<PositionInTunnel>();
			LevelBlock jumpPad = Block("JumpPad", prefabs, tunnel);
			// At y 12 the pad (11.5 to 12.5) lies just outside the tunnel's wall at 10. This
			// matches playerRadius 12 on the Outside switch, and the Outside section uses only
			// jump pads between its switch blocks.
			GameObject pad = Box("Pad", jumpPad.transform, new Vector3(0, 12, 25), new Vector3(4, 1, 3), shiny, true);
			pad.layer = InteractableLayer;
			pad.AddComponent<Jump>().jumpCurve = arc;

			LevelBlock outside = Block("Outside", prefabs, tunnel);
			SwitchInsideOutside toOutside = Add("Switch", outside.transform, typeof(SwitchInsideOutside)).GetComponent<SwitchInsideOutside>();
			toOutside.insideTunnel = false;
			toOutside.playerRadius = 12;
			LevelBlock inside = Block("Inside", prefabs, tunnel);
			// With default values, this switch takes the player back in after the Outside section.
			Add("Switch", inside.transform, typeof(SwitchInsideOutside));
			LevelBlock sectionEnd = SectionEnd(prefabs, tunnel, "SectionEnd", string.Empty);
			LevelBlock sectionEndFaster = SectionEnd(prefabs, tunnel, "SectionEndFaster", "Faster!");

			// Three level colours, and repeatFromLevel set to 1.
			LevelManager levels = new GameObject("LevelManager", typeof(LevelManager)).GetComponent<LevelManager>();
			levels.levelColors = new Color[] { new Color(1f, 0.5f, 0f), new Color(0.6f, 0.2f, 1f), new Color(0.1f, 0.8f, 0.4f) };
			levels.repeatFromLevel = 1;
			// MenuSection sits directly under LevelManager rather than inside a LevelParent. It
			// has no first or last block and only plain tunnel.
			Section("MenuSection", levels.transform, null, null, 10, plain);
			Transform level1 = Add("Level1", levels.transform, typeof(LevelParent)).transform;
			Section("Warmup", level1, coin, sectionEndFaster, 3, obstacle);
			Section("Spinners", level1, obstacle, sectionEnd, 4, spinner, coin, plain);
			Transform level2 = Add("Level2", levels.transform, typeof(LevelParent)).transform;
			Section("Sliders", level2, slider, sectionEndFaster, 3, obstacle, coin);
			Section("Swingers", level2, swinger, sectionEnd, 3, spinner);
			Section("Outside", level2, outside, inside, 20, jumpPad);
			Section("Return", level2, null, sectionEnd, 4, obstacle, coin, swinger);
			Transform level3 = Add("Level3", levels.transform, typeof(LevelParent)).transform;
			Section("Mixed", level3, spinner, sectionEndFaster, 5, slider, swinger, spinner, obstacle);
			Section("Final", level3, null, sectionEnd, 6, obstacle, spinner, coin, slider);
		}

		static LevelBlock SectionEnd(Transform prefabs, Material tunnel, string name, string message) {
			LevelBlock end = Block(name, prefabs, tunnel);
			end.gameObject.AddComponent<SectionBreak>().message = message;
			// At 30 by 30 the gate is wider than the tunnel's 20, so it covers the whole
			// cross-section. Program.Status reports colliders named Gate as "across" instead of
			// giving an angle.
			GameObject gate = Add("Gate", end.transform, typeof(BoxCollider));
			gate.layer = InteractableLayer;
			gate.transform.localPosition = new Vector3(0, 0, 25);
			gate.GetComponent<BoxCollider>().size = new Vector3(30, 30, 1);
			return end;
		}

		/// <summary>
		/// The blocks array is stored as given, so a block listed twice, as in Mixed, appears
		/// twice.
		/// </summary>
		static void Section(string name, Transform level, LevelBlock first, LevelBlock last, float length, params LevelBlock[] blocks) {
			LevelSection section = Add(name, level, typeof(LevelSection)).GetComponent<LevelSection>();
			section.firstBlock = first;
			section.lastBlock = last;
			section.sectionLength = length;
			section.blocks = blocks;
		}

		// A 50 long stretch of tunnel, from z 0 to 50.
		static LevelBlock Block(string name, Transform prefabs, Material tunnel) {
			GameObject block = Add(name, prefabs, typeof(LevelBlock));
			// The tunnel is 20 by 20 in cross-section, a half-width of 10. It has no collider, so
			// SphereCast never hits the walls, only the boxes inside them.
			Box("Tunnel", block.transform, new Vector3(0, 0, 25), new Vector3(20, 20, 50), tunnel, false);
			return block.GetComponent<LevelBlock>();
		}

		static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, Material material, bool collider) {
			GameObject box = Add(name, parent, typeof(MeshFilter), typeof(Renderer));
			box.transform.localPosition = position;
			// The mesh carries only bounds centred on the box. SphereCast uses the BoxCollider's
			// size, which is given the same value here.
			box.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, size) };
			box.GetComponent<Renderer>().sharedMaterial = material;
			if (collider) box.AddComponent<BoxCollider>().size = size;
			return box;
		}

		static Material Mat(string name, string texture) {
			return new Material { name = name, mainTexture = Named<Texture2D>(texture) };
		}

		/// <summary>
		/// A blank asset that carries only its name, which is what the name-based clip lookups
		/// compare.
		/// </summary>
		static T Named<T>(string name) where T : UnityEngine.Object, new() {
			return new T { name = name };
		}

		static GameObject Add(string name, Transform parent, params Type[] types) {
			GameObject go = new GameObject(name, types);
			// Passing false keeps local values, so the localPosition set afterwards is relative to
			// the parent.
			go.transform.SetParent(parent, false);
			return go;
		}

		static GameObject Ui(string name, Transform parent, float x, float y, params Type[] types) {
			// RectTransform and CanvasRenderer come first. The extra types are then added in the
			// order given.
			GameObject go = Add(name, parent, typeof(RectTransform), typeof(CanvasRenderer));
			foreach (Type type in types) go.AddComponent(type);
			RectTransform rect = go.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(x, y);
			rect.sizeDelta = new Vector2(400, 120);
			return go;
		}

		static Text Label(Transform parent, string name, string text) {
			Text label = Ui(name, parent, 0, 0, typeof(Text)).GetComponent<Text>();
			label.text = text;
			return label;
		}

		static GameObject Anim(GameObject go, AnimType anim) {
			GUIItem item = go.AddComponent<GUIItem>();
			// The same animation type is used for showing and for hiding.
			item.inAnim = item.outAnim = anim;
			return go;
		}

		static Button Btn(string name, Transform parent, float x, float y, AnimType anim, UnityAction click) {
			Button button = Anim(Ui(name, parent, x, y, typeof(Image), typeof(Button)), anim).GetComponent<Button>();
			if (click != null) button.onClick.AddListener(click);
			return button;
		}
	}
}
