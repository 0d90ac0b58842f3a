/*
 * Plays the game's music and sound effects. Clips are found by name in the inspector arrays:
 * music loops on musicSource and effects play one-shot on sfxSource. PauseMusic fades the music
 * out on unscaled time, so it also works while the game is paused, then pauses it; UnpauseMusic
 * stops any fade and resumes it at full volume.
 */
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	public class SoundManager : MonoBehaviour
	{
		public AudioClip[] music;
		public AudioClip[] sfx;
		public AudioSource musicSource;
		public AudioSource sfxSource;

		private Tween fadeTween;

		private static SoundManager instance;

		void Awake()
		{
			instance = this;
		}

		public static void PlaySfx(string name)
		{
			PlaySfx(FindClip(instance.sfx, name));
		}

		public static void PlaySfx(AudioClip clip)
		{
			instance.sfxSource.PlayOneShot(clip);
		}

		public static void PlayMusic(string name)
		{
			SimpleTweener.RemoveTween(instance.fadeTween);
			instance.musicSource.clip = FindClip(instance.music, name);
			instance.musicSource.loop = true;
			instance.musicSource.volume = 1f;
			instance.musicSource.Play();
		}

		public static void PauseMusic(float fadeTime)
		{
			AudioSource source = instance.musicSource;
			SimpleTweener.RemoveTween(instance.fadeTween);
			instance.fadeTween = SimpleTweener.AddTween<float>(() => source.volume, x => source.volume = x, 0f, fadeTime).OnCompleted(() => source.Pause());
		}

		public static void UnpauseMusic()
		{
			SimpleTweener.RemoveTween(instance.fadeTween);
			instance.musicSource.volume = 1f;
			instance.musicSource.UnPause();
		}

		private static AudioClip FindClip(AudioClip[] clips, string name)
		{
			return System.Array.Find(clips, clip => clip.name == name);
		}
	}
}
