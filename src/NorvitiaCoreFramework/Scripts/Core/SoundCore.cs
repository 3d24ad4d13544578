/*
 * Holds the game's clips and a ring of audio sources. PlaySound plays only while the sounds option
 * is on.
 */
using UnityEngine;

public class SoundCore : MonoBehaviour
{
	public AudioClip SoundFinishedPuzzle;
	public AudioClip SoundDeal;
	public AudioClip SoundMove;
	public AudioClip SoundFlip;
	public AudioClip SoundGotStar;
	public AudioClip SoundStar;

	public AudioSource[] AudioSources;

	int nextAudioSource = 0;

	// Hands out the audio sources in turn
	public AudioSource GetNextAudioSource()
	{
		AudioSource audioSource = AudioSources[nextAudioSource];
		// With four sources the calls return 0, 1, 2, 3, 0 and so on.
		nextAudioSource = (nextAudioSource + 1) % AudioSources.Length;
		return audioSource;
	}

	public void PlaySound(AudioSource audioSource)
	{
		if (Globals.options.useSounds)
		{
			audioSource.Play();
		}
	}
}
