// Stand-in for the Unity engine: audio clips and sources. Not Unity's code; written from the
// game's calls. Nothing is heard: a source counts as playing for its clip's length (unscaled time).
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

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[System.NonSerialized] bool playing, paused;
		[System.NonSerialized] float started;   // Time.unscaledTime the clip started from its beginning
		[System.NonSerialized] float pausedAt;  // seconds played when paused

		public bool isPlaying
		{
			get { return playing && !paused && clip != null && (loop || Time.unscaledTime - started < clip.length); }
		}

		public void Play()
		{
			playing = true;
			paused = false;
			started = Time.unscaledTime;
		}

		public void Stop()
		{
			playing = paused = false;
		}

		public void Pause()
		{
			if (playing && !paused)
			{
				paused = true;
				pausedAt = Time.unscaledTime - started;
			}
		}

		public void UnPause()
		{
			if (paused)
			{
				paused = false;
				started = Time.unscaledTime - pausedAt;
			}
		}
	}
}
