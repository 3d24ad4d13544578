// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): there is no audio device; Play records the clip in AudioSource.Played
// and the source counts as playing for the clip's length (always when looping).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; }

		public AudioClip(string name, float length = 0f) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Stub-only: every clip played by any source, oldest first.</summary>
		public static readonly List<AudioClip> Played = new List<AudioClip>();

		static AudioSource() { EngineLoop.Resetting += Played.Clear; }

		public AudioClip clip;
		public bool loop;
		public float volume = 1f, spatialBlend;
		float startedAt = float.NaN;

		public bool isPlaying => clip != null && !float.IsNaN(startedAt) && (loop || Time.time - startedAt < clip.length);

		public void Play() { startedAt = Time.time; Played.Add(clip); }
	}
}
