// Plain stand-in for Unity's AudioSource, AudioClip and AudioListener, which can't be had here:
// no sound is made; a source plays (isPlaying) from Play until Stop or Pause, or until its clip's
// length has passed in game time unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		AudioClip() { }

		/// <summary>A silent clip of lengthSamples / frequency seconds (stream is ignored).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		bool playing, paused;
		float start, pausedAt;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - start < clip.length); }
		}

		/// <summary>Plays the clip from its start, or on from where Pause left it.</summary>
		public void Play()
		{
			start = Time.time - (paused ? pausedAt : 0f);
			playing = true;
			paused = false;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			pausedAt = Time.time - start;
			playing = false;
			paused = true;
		}

		public void Stop() { playing = paused = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class AudioListener : Behaviour
	{
		static AudioListener() { EngineHost.Resetting += () => volume = 1f; }

		public static float volume { get; set; } = 1f;
	}
}
