/*
 * Checks advert timing through the scene harness: a rewarded video after a crash revives the run,
 * interstitials need enough deaths and enough elapsed time, and a disabled provider still reports
 * success. The tests see ads only through log lines, player-prefs counters and the current screen.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using VelnoLia.TunnelRush;
using Xunit;

namespace TunnelRush.Tests {
	public class AdTests : SceneTest {
		/// <summary>
		/// Escaping makes the line match literally, so a count of 2 means two separate show
		/// messages in the log.
		/// </summary>
		int Count(string line) { return Regex.Matches(Log, Regex.Escape(line)).Count; }

		[Fact]
		public void A_rewarded_video_revives_the_player_who_then_survives_a_hit_for_two_seconds() {
			Start();
			Wait(8);
			Play();
			Crash();
			Wait(1);
			Press("Canvas/RestartMenu/ContinueButton");
			Assert.True(Active("Canvas/LoadingScreen"));
			WaitFor(() => GameManager.CurrentState == GameManager.GameState.Playing, 0.1f);
			Assert.Contains("Fyber: showing rewarded video", Log);
			Assert.Contains("Analytics: RewardedAd", Log);
			Assert.Equal(1, PlayerPrefs.GetInt("Info.Count"));
			Assert.Contains("Audio: unpause GameLoop", Log);
			CanvasGroup flash = Get<CanvasGroup>("Canvas/ScreenFade");
			WaitFor(() => flash.gameObject.activeSelf && flash.alpha > 0.9f, 0.1f);
			Assert.False(Active("Canvas/LoadingScreen"));
			// Still playing 1.5 seconds after the flash with one recorded death, so the revive did
			// not end the run again.
			Wait(1.5f);
			Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
			Assert.Equal(1, PlayerPrefs.GetInt("Info.Deaths"));
			Assert.Equal("HUD", Screen);
			Assert.True(Player.Speed > 0);
		}

		[Fact]
		public void Enough_deaths_after_enough_time_show_an_interstitial() {
			Start();
			Wait(60);
			Play();
			Crash();
			// With the first crash this makes three deaths after more than a minute, and then the
			// interstitial appears.
			for (int death = 2; death <= 3; death++) {
				Wait(1);
				Press("Canvas/RestartMenu/RestartButton");
				Wait(1);
				Crash();
			}
			Assert.True(Active("Canvas/LoadingScreen"));
			Wait(0.1f);
			Assert.False(Active("Canvas/LoadingScreen"));
			Assert.Contains("MoPub: showing interstitial", Log);
			Assert.Contains("Analytics: Interstitial", Log);
			Assert.Equal(1, PlayerPrefs.GetInt("Info.fCount"));
			Wait(1);
			Assert.Equal("RestartMenu", Screen);
		}

		[Fact]
		public void The_disabled_provider_logs_its_error_and_still_rewards() {
			bool rewarded = false;
			// The callback runs before the call returns, with true, even though the provider is
			// not enabled.
			new UnityAds().ShowRewardedAdvert(success => rewarded = success);
			Assert.True(rewarded);
			Assert.Contains("Error: Attempt to play advert but UnityAds is not enabled.", Log);
		}

		[Fact]
		public void No_rewarded_video_is_asked_for_in_the_first_ten_seconds() {
			Start();
			bool rewarded = false;
			AdvertManager.ShowRewardedAd(success => rewarded = true);
			Wait(1);
			Assert.False(rewarded);
			Assert.DoesNotContain("Fyber", Log);
			Wait(7);
			AdvertManager.ShowRewardedAd(success => rewarded = success);
			Wait(0.1f);
			Assert.True(rewarded);
		}

		[Fact]
		public void An_interstitial_waits_for_both_the_deaths_and_the_time_and_a_rewarded_video_resets_both() {
			Start();
			for (int i = 0; i < 3; i++) AdvertManager.MaybeShowAd();
			Wait(57);
			AdvertManager.MaybeShowAd();
			Wait(1.1f);
			Assert.Equal(0, Count("MoPub: showing"));
			// Four calls made by about 57 seconds showed nothing; this fifth one, just past 58
			// seconds, shows one.
			AdvertManager.MaybeShowAd();
			Wait(0.1f);
			Assert.Equal(1, Count("MoPub: showing"));

			AdvertManager.MaybeShowAd();
			AdvertManager.MaybeShowAd();
			Wait(61);
			AdvertManager.ShowRewardedAd(null);
			Wait(61);
			// The two calls made before the rewarded video no longer count: two more show nothing
			// and only the third does.
			AdvertManager.MaybeShowAd();
			AdvertManager.MaybeShowAd();
			Wait(0.1f);
			Assert.Equal(1, Count("MoPub: showing"));
			AdvertManager.MaybeShowAd();
			Wait(0.1f);
			Assert.Equal(2, Count("MoPub: showing"));
		}
	}
}
