// Stand-in for the engine's audio (UnityEngine): nothing is heard; a source plays its clip for the
// clip's length (by realtimeSinceStartup) and remembers what it played.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip(string name, float length = 1)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		/// <summary>The last clip given to PlayOneShot, for inspection.</summary>
		[NonSerialized] public AudioClip lastOneShot;
		[NonSerialized] bool playing;
		[NonSerialized] float started;

		/// <summary>True while the played clip is within its length / |pitch|, or looping.</summary>
		public bool isPlaying
		{
			get { return playing && clip != null && isActiveAndEnabled && (loop || Time.realtimeSinceStartup - started < clip.length / Mathf.Abs(pitch)); }
		}

		public void Play()
		{
			playing = true;
			started = Time.realtimeSinceStartup;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { lastOneShot = clip; }

		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}
}
