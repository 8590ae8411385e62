using System;
using UnityEngine;

	/// <summary>
	/// Plays its clips one after another, from the first again after the last, on the AudioSource
	/// of its object.
	/// </summary>
	[Serializable]
	public class music_playlist : MonoBehaviour
	{
		
		public AudioClip[] clips;

		private AudioSource source;

		private int next_clip = 0;

		private bool music_on = true;

		public void Awake()
		{
			source = GetComponent(typeof(AudioSource)) as AudioSource;
		}

		public void Update()
		{
			if(!music_on || source.isPlaying) return;
			source.clip = clips[next_clip];
			source.Play();
			next_clip = (next_clip + 1) % clips.Length;
		}

		public void music_on_off(bool on)
		{
			music_on = on;
			if(!on) source.Stop();
		}
	}
