// Stand-in for the Unity engine: audio, which makes no sound here. Sources keep their clip, volume, pitch and
// play state; a clip that does not loop stops after its length. Clips are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioSource : Behaviour, IEngineUpdate
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		float remaining;
		bool started;

		/// <summary>Stand-in only: the clips this source has played, newest last.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null) return;
			isPlaying = true;
			remaining = clip.length;
			played.Add(clip);
		}

		public void Play(ulong delay) { Play(); }

		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot != null) played.Add(oneShot);
		}

		public void Stop() { isPlaying = false; }

		void IEngineUpdate.EngineUpdate(float deltaTime)
		{
			if (!started)
			{
				started = true;
				if (playOnAwake && enabled && !isPlaying) Play();
			}
			if (!isPlaying || loop) return;
			remaining -= deltaTime * Mathf.Abs(pitch);
			if (remaining <= 0f) isPlaying = false;
		}
	}
}
