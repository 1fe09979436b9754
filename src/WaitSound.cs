/*
 * Plays the sound when built; is_finished turns true only after playback has been seen running and
 * then stopped.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public class WaitSound {
	private AudioSource sound;
	
	
	private bool latched;
	
	public WaitSound(AudioSource p_sound)
	{
		sound = p_sound;
		sound.Play();
	}
	
	public virtual bool is_finished()
	{
		if (sound.isPlaying)
			latched = true;
		return latched && !sound.isPlaying;
	}
}
