/*
 * Scene object that holds the game's AudioSources. Start indexes each Sound entry by its ESound
 * key, and the play and stop calls look that key up, doing nothing for keys they do not find.
 * Awake marks the object to survive scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sound : MonoBehaviour
{
	public ESound	sound;
	public AudioSource	audio;
	public bool		isMusic = false;
}

public class GameSoundPrefab : MonoBehaviour {

	public Sound[] sounds;
	Dictionary<ESound, Sound> audioMap = new Dictionary<ESound, Sound>();

	void Start () 
	{
		foreach (var sound in sounds)
		{
			// Dictionary.Add throws on a repeated key, so each ESound may appear only once in
			// sounds.
			audioMap.Add(sound.sound, sound);
		}
	}

	public void PlaySound (ESound sound, bool loop = false)
	{
		if (!audioMap.ContainsKey(sound))
			return;
		
		// loop is set on every play, so a sound once played looping plays once on the next call
		// without the flag.
		audioMap[sound].audio.loop = loop;
		audioMap[sound].audio.Play();
	}

	public void StopSound (ESound sound)
	{
		if (!audioMap.ContainsKey (sound))
			return;

		audioMap[sound].audio.Stop();
	}

	public void StopAllMusic()
	{
		foreach (var sound in audioMap.Values)
		{
			// Only entries flagged isMusic are stopped; effects keep playing.
			if (sound.isMusic && audioMap[sound.sound].audio.isPlaying)
			{
				audioMap[sound.sound].audio.Stop();
			}
		}
	}

	// Use this for initialization
	void Awake ()
	{
		GameObject gameMusicObj = GameObject.Find ("GameMusic");

		DontDestroyOnLoad (gameObject);	
	}
}
