/*
 * Checks the sound manager in a built scene: effects by name or by clip log a one-shot line, music
 * loops, and a pause fades the music out and then stops it.
 */
using UnityEngine;
using VelnoLia.TunnelRush;
using Xunit;

namespace TunnelRush.Tests {
	public class SoundTests : SceneTest {
		[Fact]
		public void Effects_by_name_and_clip_music_and_a_paused_fade_then_resume() {
			Start();
			AudioSource music = Get<SoundManager>("GameManager").musicSource;
			SoundManager.PlaySfx("Explosion");
			Assert.Contains("Audio: one-shot Explosion", Log);
			SoundManager.PlaySfx(new AudioClip { name = "Coin" });
			Assert.Contains("Audio: one-shot Coin", Log);
			SoundManager.PlayMusic("GameLoop");
			Assert.Equal("GameLoop", music.clip.name);
			Assert.True(music.loop && music.isPlaying);

			// With time scale zero the fade still advances, so a quarter second into a 0.5 s fade
			// the volume sits near 0.5.
			Time.timeScale = 0;
			SoundManager.PauseMusic(0.5f);
			Wait(0.25f);
			Assert.InRange(music.volume, 0.4f, 0.6f);
			Assert.True(music.isPlaying);
			Wait(0.3f);
			Assert.False(music.isPlaying);
			Assert.Contains("Audio: pause GameLoop", Log);
			SoundManager.UnpauseMusic();
			Assert.Equal(1, music.volume);
			Assert.True(music.isPlaying);
		}
	}
}
