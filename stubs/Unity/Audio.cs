// Stands in for Unity's AudioSource, AudioClip, AudioListener and AudioMixer: what plays and at what
// volume is held; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays from Play or PlayOneShot until Stop or until the clip's length has passed.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public bool ignoreListenerPause;
		float playingFrom;
		float clipUntil = -1f;
		float oneShotUntil = -1f;

		public bool isPlaying { get { return Time.unscaledTime < Mathf.Max(clipUntil, oneShotUntil); } }

		/// <summary>How far into its clip Play has got; 0 when the clip isn't playing.</summary>
		public float time { get { return Time.unscaledTime < clipUntil ? Time.unscaledTime - playingFrom : 0f; } }

		public void Play()
		{
			playingFrom = Time.unscaledTime;
			clipUntil = clip == null ? -1f : loop ? float.MaxValue : playingFrom + clip.length;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
		{
			if (oneShot != null) {
				oneShotUntil = Mathf.Max(oneShotUntil, Time.unscaledTime + oneShot.length);
			}
		}

		public void Stop() { clipUntil = oneShotUntil = -1f; }
	}

	public static class AudioListener
	{
		public static bool pause;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			floats[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return floats.TryGetValue(name, out value); }
	}
}
