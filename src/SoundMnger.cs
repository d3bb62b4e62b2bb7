/*
 * Plays clips by index on one AudioSource: one-shots can overlap, a loop replaces the source clip,
 * and StopLoop stops only if that clip is still the current one.
 */
using UnityEngine;

public class SoundMnger : MonoBehaviour
{
	public static SoundMnger Me { get; private set; }
	public AudioSource Source;
	public AudioClip[] Clips;

	void Awake()
	{
		Me = this;
	}

	public void PlaySoundEffect(int id)
	{
		Source.PlayOneShot(Clips[id]);
	}

	public void PlaySoundEffectLoop(int id)
	{
		Source.clip = Clips[id];
		Source.loop = true;
		Source.Play();
	}

	public void StopLoop(int id)
	{
		if (Source.clip == Clips[id]) Source.Stop();
	}
}
