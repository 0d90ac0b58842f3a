/*
 * Checks gameplay through the scene harness: starting a level, steering, crashing and restarting,
 * coins, the outside stretch and jump pads, level completion, pausing, menu exits, moving scenery,
 * the tunnel bend, section block order and the speed multiplier. Most tests make the player
 * invincible so that a stray obstacle does not end the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia;
using VelnoLia.TunnelRush;
using Xunit;

namespace TunnelRush.Tests {
	public class PlayTests : SceneTest {
		/// <summary>
		/// The HUD shows speed with an m/s suffix; trimming those characters from the end leaves
		/// the number, so a text of 23.5m/s would give 23.5.
		/// </summary>
		static float Speed() { return float.Parse(Get<Text>("Canvas/HUD/SpeedPanel/Speed").text.TrimEnd('m', '/', 's')); }

		[Fact]
		public void Play_fades_to_the_hud_and_runs_the_level_in_its_colour_at_rising_speed() {
			Start();
			Play();
			Assert.Equal("HUD", Screen);
			Assert.Equal("Level 1", Get<Text>("Canvas/InfoPopup").text);
			Assert.True(Get<CanvasGroup>("Canvas/InfoPopup").alpha > 0);
			Assert.Contains("Audio: play GameLoop (loop)", Log);
			// The seed is today's tick count cast to int, so it stays the same through the day.
			Assert.Contains("Setting Seed " + (int)DateTime.Today.Ticks, Log);
			Assert.True(Program.Find("LevelManager/Level1/Warmup/ActiveBlocks").childCount > 0);
			Assert.Equal(0, Program.Find("LevelManager/Level2/Sliders/ActiveBlocks").childCount);
			Color levelColor = Get<LevelManager>("LevelManager").levelColors[0];
			// Every box under Level1, inactive ones included, takes the first level colour.
			foreach (Renderer box in Program.Find("LevelManager/Level1").GetComponentsInChildren<Renderer>(true).Where(r => r.name == "Box")) {
				Assert.Equal(levelColor, box.sharedMaterial.color);
			}
			float speed = Speed();
			Wait(1);
			Assert.True(Speed() > speed + 5);
			float distance = float.Parse(Get<Text>("Canvas/HUD/DistancePanel/Distance").text.TrimEnd('m'));
			// The HUD distance may trail the level manager's total by up to 2.
			Assert.InRange(GameManager.LevelManager.TotalDistance - distance, 0, 2);
		}

		[Fact]
		public void Steering_turns_the_player_and_tilts_the_ship_and_mobile_steers_by_touch_or_tilt() {
			Application.isMobilePlatform = true;
			Start();
			Player.isInvincible = true;
			Player.inputMode = PlayerControl.MobileInputMode.Touch;
			Play();
			Assert.True(Active("Canvas/HUD/LeftArrow"));
			float angle = Program.Angle(Player.transform.position);
			// A touch at x 900 raises the player's angle by over 10 degrees in half a second and
			// tilts the ship 5 to 20 degrees; a touch at x 100 turns it back past the start.
			Input.touches.Add(new Touch { position = new Vector2(900, 500) });
			Wait(0.5f);
			Assert.True(Program.Angle(Player.transform.position) > angle + 10);
			Assert.InRange(Player.ship.localEulerAngles.z, 5, 20.01f);
			Input.touches[0] = new Touch { position = new Vector2(100, 500) };
			Wait(1);
			Assert.True(Program.Angle(Player.transform.position) < angle);
			Input.touches.Clear();

			Player.inputMode = PlayerControl.MobileInputMode.Accelerometer;
			// An x tilt of 0.125 turns the player the same way as the touch at 900.
			Input.acceleration = new Vector3(0.125f, 0, 0);
			angle = Program.Angle(Player.transform.position);
			Wait(0.5f);
			Assert.True(Program.Angle(Player.transform.position) > angle + 10);

			Application.isMobilePlatform = false;
			// Back on desktop, a Horizontal axis of -1 rolls the ship the other way: above 340
			// degrees is a small negative angle, since Euler angles wrap to 0–360.
			Input.axes["Horizontal"] = -1;
			Wait(0.2f);
			Assert.True(Player.ship.localEulerAngles.z > 340);
		}

		[Fact]
		public void An_obstacle_ends_the_run_and_restart_plays_again() {
			Start();
			Play();
			Crash();
			Assert.Contains("Audio: one-shot Explosion", Log);
			Assert.NotEqual(0, Camera.main.transform.localPosition.magnitude);
			Assert.True(Get<CanvasGroup>("Canvas/ScreenFade").alpha > 0.9f);
			Wait(1);
			Assert.Equal("RestartMenu", Screen);
			Assert.Equal(1, PlayerPrefs.GetInt("Info.Deaths"));
			Assert.Equal(GameManager.LevelManager.TotalDistance, GameManager.RecordDistance);
			Press("Canvas/RestartMenu/RestartButton");
			Wait(1.5f);
			Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
			Assert.Equal("HUD", Screen);
		}

		[Fact]
		public void Coins_section_ends_the_outside_switch_and_jump_pads() {
			Start();
			Player.isInvincible = true;
			Play();
			WaitFor(() => Log.Contains("Audio: one-shot Coin"), 3);
			Wait(0.1f);
			// Only active renderers are searched, so no visible coin is left behind the player
			// once coins are being picked up.
			Assert.DoesNotContain(Program.Find("LevelManager").GetComponentsInChildren<Renderer>().Where(r => r.name == "Coin"), r => r.transform.position.z < Player.transform.position.z);
			// The Faster! popup marks the start of the Spinners section, which then has blocks.
			WaitFor(() => Get<Text>("Canvas/InfoPopup").text == "Faster!", 15);
			Assert.True(Program.Find("LevelManager/Level1/Spinners/ActiveBlocks").childCount > 0);

			GameManager.CurrentLevel = 2;
			Press("Canvas/HUD/PauseButton");
			Wait(1);
			Press("Canvas/PauseMenu/MenuButton");
			Wait(2);
			Play();
			CameraLookAhead look = Camera.main.GetComponent<CameraLookAhead>();
			WaitFor(() => !Player.InsideTunnel, 30);
			Wait(0.1f);
			Assert.False(look.InsideTunnel);
			// Outside the tunnel the radius is 12; a jump pad must lift it past 30, and back
			// inside it settles at 8.
			Assert.Equal(12, Radius, 1);
			float highest = 0;
			SteerTo("Pad", () => (highest = Math.Max(highest, Radius)) > 30, 15);
			WaitFor(() => Player.InsideTunnel, 30);
			Assert.True(look.InsideTunnel);
			WaitFor(() => Math.Abs(Radius - 8) < 0.01f, 5);
		}

		[Fact]
		public void The_last_section_end_completes_the_level_and_next_plays_the_next() {
			Start();
			Player.isInvincible = true;
			Play();
			// Completing level 1 moves both the current and the highest level to 2.
			WaitFor(() => Screen == "LevelCompletedMenu", 20);
			Assert.Equal(2, GameManager.CurrentLevel);
			Assert.Equal(2, GameManager.HighestLevel);
			Assert.Contains("Audio: one-shot LevelComplete", Log);
			Assert.True(Active("Canvas/LevelCompletedMenu/Panel/TextNormal"));
			Assert.False(Active("Canvas/LevelCompletedMenu/Panel/TextGentle"));
			Press("Canvas/LevelCompletedMenu/NextButton");
			Wait(1.5f);
			Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
			Assert.Equal("Level 2", Get<Text>("Canvas/InfoPopup").text);
			Assert.True(Program.Find("LevelManager/Level2/Sliders/ActiveBlocks").childCount > 0);
		}

		[Fact]
		public void Pause_stops_time_and_music_while_the_menu_animates_and_resume_brings_them_back() {
			Start();
			Play();
			Press("Canvas/HUD/PauseButton");
			float distance = GameManager.LevelManager.TotalDistance;
			Wait(1);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(distance, GameManager.LevelManager.TotalDistance);
			Assert.Equal("PauseMenu", Screen);
			// The resume button reaches full scale while timeScale is 0, so the menu animates
			// without scaled time.
			Assert.Equal(Vector3.one, Program.Find("Canvas/PauseMenu/ResumeButton").localScale);
			Assert.Contains("Audio: pause GameLoop", Log);
			Press("Canvas/PauseMenu/ResumeButton");
			Wait(1);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal("HUD", Screen);
			Assert.Contains("Audio: unpause GameLoop", Log);
			Assert.True(GameManager.LevelManager.TotalDistance > distance + 10);
		}

		[Fact]
		public void The_pause_restart_and_completed_menus_go_back_to_the_main_menu() {
			Start();
			foreach (string menu in new[] { "PauseMenu", "RestartMenu", "LevelCompletedMenu" }) {
				// Only the completed-menu case needs invincibility, so that the level can run to
				// its end.
				Player.isInvincible = menu == "LevelCompletedMenu";
				Play();
				if (menu == "PauseMenu") Press("Canvas/HUD/PauseButton");
				if (menu == "RestartMenu") Crash();
				WaitFor(() => Screen == menu, 20);
				Press("Canvas/" + menu + "/MenuButton");
				Wait(2);
				Assert.Equal(GameManager.GameState.InMenus, GameManager.CurrentState);
				Assert.Equal("MainMenu", Screen);
				// Leaving any of the three menus restores InMenus and a timeScale of 1.
				Assert.Equal(1, Time.timeScale);
			}
		}

		[Fact]
		public void Scenery_moves_and_the_camera_follows_the_bend() {
			Start();
			Text countdown = Get<Text>("Canvas/MainMenu/Regenerate");
			float alpha = countdown.color.a;
			ParticleSystem.Particle[] dust = new ParticleSystem.Particle[1];
			Get<ParticleSystem>("Dust").GetParticles(dust);
			Wait(0.3f);
			// Over 0.3 seconds in the main menu the countdown's alpha changes and the first dust
			// particle moves.
			Assert.NotEqual(alpha, countdown.color.a);
			ParticleSystem.Particle[] moved = new ParticleSystem.Particle[1];
			Get<ParticleSystem>("Dust").GetParticles(moved);
			Assert.NotEqual(dust[0].position, moved[0].position);

			GameManager.CurrentLevel = 2;
			Player.isInvincible = true;
			Play();
			Transform camera = Camera.main.transform;
			Quaternion look = camera.rotation;
			Mover slider = Program.Find("LevelManager/Level2/Sliders").GetComponentInChildren<Mover>();
			float x = slider.transform.localPosition.x;
			Wait(0.2f);
			// In level 2 the slider shifts sideways and the camera turns with the bend.
			Assert.NotEqual(x, slider.transform.localPosition.x);
			Assert.NotEqual(look, camera.rotation);
			WaitFor(() => Program.Find("LevelManager/Level2/Swingers").GetComponentInChildren<Rotator>() != null, 20);
			RotateRelative swinger = Program.Find("LevelManager/Level2/Swingers").GetComponentInChildren<RotateRelative>();
			Rotator spinner = Program.Find("LevelManager/Level2/Swingers").GetComponentInChildren<Rotator>();
			Wait(0.1f);
			Quaternion swing = swinger.transform.localRotation, spin = spinner.transform.localRotation;
			Wait(0.2f);
			Assert.NotEqual(swing, swinger.transform.localRotation);
			Assert.NotEqual(spin, spinner.transform.localRotation);
		}

		[Fact]
		public void A_coin_keeps_to_the_bent_tunnel() {
			Start();
			Player.isInvincible = true;
			Play();
			Transform coin = Program.Find("LevelManager/Level1/Warmup").GetComponentsInChildren<PositionInTunnel>().Last().transform;
			// Expected position: 8 below the axis, plus the bend offset at the coin's z, minus the
			// camera offset, compared to three decimal places.
			Vector3 bent = new Vector3(0, -8) + GameManager.LevelManager.CalcOffset(coin.position.z) - GameManager.LevelManager.CameraOffset;
			Assert.Equal(bent.x, coin.position.x, 3);
			Assert.Equal(bent.y, coin.position.y, 3);
		}

		[Fact]
		public void Sections_run_in_order_and_only_the_last_block_of_the_level_is_final() {
			Start();
			Player.isInvincible = true;
			Play();
			List<SectionBreak> ends = new List<SectionBreak>();
			List<string> seen = new List<string>();
			WaitFor(() => {
				// Each SectionBreak is recorded once, by its section (the grandparent) and whether
				// its block is final; level 1 has two sections, and only the last one ends on a
				// final block.
				foreach (SectionBreak end in Program.Find("LevelManager/Level1").GetComponentsInChildren<SectionBreak>().Except(ends)) {
					ends.Add(end);
					seen.Add(end.transform.parent.parent.name + " " + end.GetComponent<LevelBlock>().IsFinalBlock);
				}
				return Screen == "LevelCompletedMenu";
			}, 20);
			Assert.Equal(new[] { "Warmup False", "Spinners True" }, seen);

			// Next plays the current level, so setting it to 6 starts level 6, which uses the
			// Level2 sections tinted with the third level colour.
			GameManager.CurrentLevel = 6;
			Press("Canvas/LevelCompletedMenu/NextButton");
			Wait(1.5f);
			Assert.Contains("Setting Level Sections 1", Log);
			Assert.Equal(Get<LevelManager>("LevelManager").levelColors[2], Program.Find("LevelManager/Level2/Sliders/BlockPool").GetComponentsInChildren<Renderer>(true).First(r => r.name == "Box").sharedMaterial.color);
		}

		[Fact]
		public void A_section_puts_its_first_block_first_its_last_block_last_and_picks_the_rest() {
			Start();
			LevelSection section = Get<LevelSection>("LevelManager/Level1/Spinners");
			section.StartSection();
			List<string> names = new List<string>();
			while (!section.IsSectionCompleted()) names.Add(section.GenerateBlock(0).name);
			// Spinners yields six blocks: an obstacle first, its end last, and four picked from
			// spinner, coin and tunnel blocks.
			Assert.Equal(6, names.Count);
			Assert.StartsWith("Obstacle", names[0]);
			Assert.StartsWith("SectionEnd", names[5]);
			Assert.All(names.Skip(1).Take(4), n => Assert.Matches("^(Spinner|Coin|Tunnel)", n));
		}

		[Fact]
		public void Speed_grows_with_difficulty_and_level() {
			Start();
			float[] multipliers = new float[3];
			for (int difficulty = 0; difficulty < 3; difficulty++) {
				GameManager.Difficulty = difficulty;
				Player.Reset();
				multipliers[difficulty] = Player.speedMultiplier;
			}
			// The multiplier is a difficulty base of 0.8, 1.0 or 1.2 plus 0.5 × (1 − e^(−0.07 ×
			// level)); at level 1 the extra is about 0.034, giving 1.034 on the middle setting.
			float progress = 1 - Mathf.Exp(-0.07f);
			Assert.Equal(new[] { 0.8f + 0.5f * progress, 1f + 0.5f * progress, 1.2f + 0.5f * progress }, multipliers);
			// Difficulty stays at 2 from the loop, so level 20 gives 1.2 + 0.5 × (1 − e^−1.4) ≈
			// 1.577.
			GameManager.CurrentLevel = 20;
			Player.Reset();
			Assert.Equal(1.2f + 0.5f * (1 - Mathf.Exp(-1.4f)), Player.speedMultiplier, 5);
		}
	}
}
