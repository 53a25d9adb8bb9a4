/*
 * Extension methods that choose a random clip for NGUI sound players or Unity audio sources and
 * play it. The clip comes from a DataAudioClipTable when one is given. Otherwise it comes from a
 * RandomPlaySoundClipOnPress or RandomAudioSourceClip component on the same object, and without
 * either the current clip plays unchanged. A null receiver makes every method return without doing
 * anything.
 */
using UnityEngine;

public static class VinlandHelpers
{
	public static void RandomClipIfPossible(this UIPlaySound playSound)
	{
		if (playSound == null)
			return;

		RandomPlaySoundClipOnPress randomClip = playSound.GetComponent<RandomPlaySoundClipOnPress>();
		if (randomClip == null)
			return;

		randomClip.RandomClip();
	}

	public static void RandomClipIfPossible(this AudioSource audioSource)
	{
		if (audioSource == null)
			return;

		RandomAudioSourceClip randomClip = audioSource.GetComponent<RandomAudioSourceClip>();
		if (randomClip == null)
			return;

		randomClip.RandomClip();
	}

	public static void PlayRandomClip(this AudioSource audioSource, DataAudioClipTable clips = null)
	{
		if (audioSource == null)
			return;

		if (clips == null)
			RandomClipIfPossible(audioSource);
		else
			audioSource.clip = clips._RandomClip;

		audioSource.Play();
	}

	public static void PlayRandomClipOneShot(this AudioSource audioSource, DataAudioClipTable clips = null)
	{
		if (audioSource == null)
			return;

		if (clips == null)
			RandomClipIfPossible(audioSource);
		else
			audioSource.clip = clips._RandomClip;

		// The chosen clip stays assigned to audioSource.clip, and PlayOneShot plays it without
		// stopping a clip that is already playing.
		audioSource.PlayOneShot(audioSource.clip);
    }

	public static void PlayRandomClipOneShot(this AudioSource audioSource, float volumeScale, DataAudioClipTable clips = null)
	{
		if (audioSource == null)
			return;

		if (clips == null)
			RandomClipIfPossible(audioSource);
		else
			audioSource.clip = clips._RandomClip;

		audioSource.PlayOneShot(audioSource.clip, volumeScale);
	}
}
