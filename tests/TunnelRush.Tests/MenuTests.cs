/*
 * Checks the menus through the scene harness: the start screen, the analytics and stats report,
 * the A/B group kept across a relaunch, the midnight countdown, level-select paging and locking,
 * settings, the menu stack and volume conversion. Buttons are pressed by hierarchy path, and
 * transitions get about 1.5 seconds before they are checked.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using Xunit;

namespace TunnelRush.Tests {
	public class MenuTests : SceneTest {
		[Fact]
		public void Start_shows_the_menu_reports_the_run_and_keeps_the_group_across_launches() {
			Start();
			Assert.Equal("MainMenu", Screen);
			Assert.True(Active("Canvas/MenuChrome"));
			Assert.False(Active("Canvas/ScreenFade"));
			Assert.Contains("Audio: play IntroLoop (loop)", Log);
			Transform tunnel = Program.Find("LevelManager/MenuSection/ActiveBlocks");
			// The last active block of the menu tunnel moves 10 units nearer in half a second, 20
			// units a second, checked to one decimal place.
			Transform block = tunnel.GetChild(tunnel.childCount - 1);
			float z = block.position.z;
			Wait(0.5f);
			Assert.Equal(z - 10, block.position.z, 1);

			// With -1 as the default for an unset key, group 0 must have logged AGroup and any
			// other value BGroup.
			int group = PlayerPrefs.GetInt("PlayType_00", -1);
			Assert.Contains(group == 0 ? "Analytics: AGroup" : "Analytics: BGroup", Log);
			Assert.Contains("Analytics: Version3", Log);
			Assert.Contains("post http://www.tunnel-stats.example/tunnelrush.php id=" + SystemInfo.deviceUniqueIdentifier + "&vers=5&lang=", Log);
			Assert.Contains("&type=" + group + "&count=0&dCount=0&rCount=1&fCount=0", Log);

			// Saving prefs to a temporary file around Engine.Reset carries only the saved prefs
			// into the second Start, as a relaunch would.
			string prefs = Path.GetTempFileName();
			PlayerPrefs.Save(prefs);
			Engine.Reset();
			PlayerPrefs.Load(prefs);
			File.Delete(prefs);
			Start();
			Assert.Equal(group, PlayerPrefs.GetInt("PlayType_00"));
			// The second launch keeps the group, counts two runs and reports rCount=2.
			Assert.Equal(2, PlayerPrefs.GetInt("Info.Runs"));
			Assert.Equal(3, PlayerPrefs.GetInt("GameVersion"));
			Assert.Contains("&type=" + group + "&count=0&dCount=0&rCount=2", Log);
		}

		[Fact]
		public void The_main_menu_counts_down_to_midnight() {
			Start();
			string shown = Get<Text>("Canvas/MainMenu/Regenerate").text;
			TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
			Assert.Matches(@"^New levels in \d\d:\d\d:\d\d$", shown);
			// "New levels in " is 14 characters long, so the substring is the hh:mm:ss part.
			TimeSpan read = TimeSpan.Parse(shown.Substring(14));
			// Allows about a second either way for the clock moving between display and check, and
			// for the dropped fraction of a second.
			Assert.InRange((left - read).TotalSeconds, -1, 2);
		}

		[Fact]
		public void Level_select_opens_on_the_current_page_locks_higher_levels_and_starts_a_level() {
			// Pages hold 25 levels, so level 27 opens the 26–50 page; with 30 as the highest, cell
			// 4 (level 30) is open and cell 5 (level 31) is locked.
			PlayerPrefs.SetInt("CurrentLevel", 27);
			PlayerPrefs.SetInt("HighestLevel", 30);
			Start();
			Press("Canvas/MainMenu/LevelsButton");
			Wait(1.5f);
			Transform grid = Program.Find("Canvas/LevelSelectScreen/Panel/LevelGrid");
			Assert.Equal("26", grid.GetChild(0).GetComponentInChildren<Text>().text);
			Assert.True(grid.GetChild(4).GetComponent<Button>().interactable);
			Assert.False(grid.GetChild(5).GetComponent<Button>().interactable);
			Assert.True(grid.GetChild(5).FindChild("Lock").gameObject.activeSelf);

			Press("Canvas/LevelSelectScreen/NextLevels");
			Wait(0.5f);
			Assert.Equal("51", grid.GetChild(0).GetComponentInChildren<Text>().text);
			Press("Canvas/LevelSelectScreen/PrevLevels");
			Press("Canvas/LevelSelectScreen/BackButton");
			Wait(1.5f);
			Assert.Equal("MainMenu", Screen);

			Press("Canvas/MainMenu/LevelsButton");
			Wait(1.5f);
			// Cell 10, level 36, is locked, so Press refuses it and returns false.
			Assert.False(grid.GetChild(10).GetComponent<Button>().Press());
			Press("Canvas/LevelSelectScreen/Panel/LevelGrid/LevelButton(Clone)");
			Wait(1.5f);
			Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
			Assert.Equal(26, GameManager.CurrentLevel);
			Assert.Equal("Level 26", Get<Text>("Canvas/InfoPopup").text);
		}

		[Fact]
		public void Settings_step_the_volume_cycle_the_difficulty_and_reset_progress_behind_a_dialog() {
			PlayerPrefs.SetInt("HighestLevel", 5);
			Start();
			Press("Canvas/MainMenu/SettingsButton");
			Wait(1.5f);
			// The first press shows the Volume0 sprite; the second sets one third, stored linear
			// in prefs and as 20·log10(1/3) ≈ -9.54 dB in the mixer.
			Press("Canvas/SettingsScreen/VolumeButton");
			Assert.Equal("Volume0", Get<Image>("Canvas/SettingsScreen/VolumeButton/Image").sprite.name);
			Press("Canvas/SettingsScreen/VolumeButton");
			float db;
			Assert.True(Get<SettingsScreen>("Canvas/SettingsScreen").audioMixer.GetFloat("AudioVol", out db));
			Assert.Equal(20 * Math.Log10(1 / 3.0), db, 3);
			Assert.Equal(1 / 3f, PlayerPrefs.GetFloat("AudioVol"), 4);

			// Difficulty goes to 2, shown as hardcore, and one more press wraps it to 0.
			Press("Canvas/SettingsScreen/Panel/DifficultyButton");
			Assert.Equal("hardcore", Get<Text>("Canvas/SettingsScreen/Panel/DifficultyButton/Difficulty").text);
			Assert.Equal(2, GameManager.Difficulty);
			Press("Canvas/SettingsScreen/Panel/DifficultyButton");
			Assert.Equal(0, GameManager.Difficulty);

			Press("Canvas/SettingsScreen/ResetButton");
			Wait(0.5f);
			// No closes the dialog and leaves the highest level at 5; Yes resets it to 1 at once,
			// without a wait.
			Press("Canvas/SettingsScreen/ConfirmDialog/NoButton");
			Wait(0.5f);
			Assert.False(Active("Canvas/SettingsScreen/ConfirmDialog"));
			Assert.Equal(5, GameManager.HighestLevel);
			Press("Canvas/SettingsScreen/ResetButton");
			Wait(0.5f);
			Press("Canvas/SettingsScreen/ConfirmDialog/YesButton");
			Assert.Equal(1, GameManager.HighestLevel);

			Press("Canvas/SettingsScreen/BackButton");
			Wait(1.5f);
			Assert.Equal("MainMenu", Screen);
		}

		[Fact]
		public void The_menu_stack_goes_back_screen_by_screen_and_the_chrome_closes_after_the_last() {
			Start();
			MenuControl.OpenMenu("SettingsScreen");
			Wait(1.5f);
			// Opening the screen that is already on top changes nothing: a single close goes
			// straight back to MainMenu.
			MenuControl.OpenMenu("SettingsScreen");
			Assert.Equal("SettingsScreen", Screen);
			Assert.True(Active("Canvas/MenuChrome"));
			MenuControl.CloseMenu();
			Wait(1.5f);
			Assert.Equal("MainMenu", Screen);
			Assert.False(Active("Canvas/SettingsScreen"));
			MenuControl.CloseMenu();
			Wait(1.5f);
			Assert.Null(Screen);
			Assert.False(Active("Canvas/MainMenu"));
			Assert.False(Active("Canvas/MenuChrome"));
			MenuControl.OpenMenu("Nowhere");
			Assert.Contains("No Menu Found Named Nowhere", Log);
		}

		[Fact]
		public void Level_pages_stop_at_the_last_page_and_reuse_the_last_colour() {
			// Level 150 lies past the last page, so the 76–100 page is shown; with only two
			// colours, its page index 3 falls back to the last one, red.
			PlayerPrefs.SetInt("CurrentLevel", 150);
			Start();
			LevelSelectScreen levelSelect = Get<LevelSelectScreen>("Canvas/LevelSelectScreen");
			levelSelect.pageColors = new Color[] { Color.white, Color.red };
			Press("Canvas/MainMenu/LevelsButton");
			Wait(1.5f);
			Transform grid = Program.Find("Canvas/LevelSelectScreen/Panel/LevelGrid");
			Assert.Equal("76", grid.GetChild(0).GetComponentInChildren<Text>().text);
			Assert.Equal("100", grid.GetChild(24).GetComponentInChildren<Text>().text);
			Assert.Equal(Color.red, grid.GetChild(0).GetComponent<Image>().color);
			Assert.False(Active("Canvas/LevelSelectScreen/NextLevels"));
			Assert.True(Active("Canvas/LevelSelectScreen/PrevLevels"));
			Assert.False(grid.GetChild(0).GetComponent<Button>().interactable);
		}

		[Fact]
		public void Volume_steps_map_to_sprites_and_decibels() {
			Start();
			Press("Canvas/MainMenu/SettingsButton");
			Wait(1.5f);
			VolumeButton volume = Get<VolumeButton>("Canvas/SettingsScreen/VolumeButton");
			Image image = Get<Image>("Canvas/SettingsScreen/VolumeButton/Image");
			volume.SetVolume(0.5f);
			// 0.5 shows the Volume2 sprite, and full volume shows Volume3 at 0 dB.
			Assert.Equal("Volume2", image.sprite.name);
			volume.SetVolume(1f);
			Assert.Equal("Volume3", image.sprite.name);
			AudioMixer mixer = Get<SettingsScreen>("Canvas/SettingsScreen").audioMixer;
			float db;
			mixer.GetFloat("AudioVol", out db);
			Assert.Equal(0, db, 3);
			// Four presses cycle back to Volume3, so the button has four steps.
			for (int i = 0; i < 4; i++) Press("Canvas/SettingsScreen/VolumeButton");
			Assert.Equal("Volume3", image.sprite.name);
			Assert.Equal(-20, SettingsScreen.linearTodB(0.1f), 3);
			// 0.01 gives -80 dB, not the -40 of 20·log10, while 0.1 gives -20 and dBToLinear(-20)
			// returns 0.1.
			Assert.Equal(-80, SettingsScreen.linearTodB(0.01f));
			Assert.Equal(0.1f, SettingsScreen.dBToLinear(-20), 4);
		}
	}
}
