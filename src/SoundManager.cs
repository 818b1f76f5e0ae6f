/*
 * Static sound front end. On/off flags for effects and music are read from AntiCheatPref by
 * InitSound and written back by the setters. Play calls find the scene's GameSoundPrefab lazily
 * and cache it. Effects and music are gated separately, and PlayMusic stops every music track
 * before looping the one requested.
 */
using UnityEngine;

public class SoundManager : SingletonPrefab<SoundManager>
{
	static string TAG = typeof (SoundManager).Name;

	/// <summary>
	/// Both flags default to on until InitSound runs, and a stored 1 or no stored value means on.
	/// </summary>
	static bool 	onSound = true;
	static bool 	onMusic = true;
	/// <summary>
	/// Last track started by PlayMusic; IsPlayingMusic compares against it.
	/// </summary>
	static ESound 	currentSoundPlaying = ESound.NON;

	static GameSoundPrefab gameMusic;

	public static void InitSound()
	{
		onSound = AntiCheatPref.GetInt ("pref_on_sound", 1) == 1;
		onMusic = AntiCheatPref.GetInt ("pref_on_music", 1) == 1;
	}
	
	public static void PlaySound (ESound sound, bool loop = false)
	{
        if (!IsOnSound()) {
			return;
		}
		if (gameMusic == null) {
			// Looked up by the GameSound tag only while nothing is cached. If no object has the
			// tag, the call is dropped and the lookup repeats next time.
			GameObject gameSound = GameObject.FindGameObjectWithTag ("GameSound");
			if (gameSound != null) {
				gameMusic = gameSound.GetComponent < GameSoundPrefab> ();
			}
		}

		if (gameMusic != null)
		{
			gameMusic.PlaySound (sound, loop);
		}
	}

	public static void PlayMusic (ESound eSound = ESound.MUSIC_GAME) {
		
		if (!IsOnMusic()) {
			return;
		}
		
		if (gameMusic == null) {
			GameObject gameSound = GameObject.FindGameObjectWithTag ("GameSound");
			if (gameSound != null) {
				gameMusic = gameSound.GetComponent < GameSoundPrefab> ();
			}
		}

		if (gameMusic != null) {
			gameMusic.StopAllMusic ();
			gameMusic.PlaySound (eSound, true);
			currentSoundPlaying = eSound;
		}
	}

	public static bool IsPlayingMusic(ESound eSound) {

		if (!IsOnMusic()) {
			return false;
		}
		
		return currentSoundPlaying == eSound;
	}

	public static void StopMusic() {

		if (gameMusic == null) {
			// This lookup is by the name GameMusic rather than by tag, so the cached object may
			// come from either kind of lookup.
			GameObject gameSoundObj =  GameObject.Find ("GameMusic");
			if (gameSoundObj != null) {
				gameMusic = gameSoundObj.GetComponent < GameSoundPrefab> ();
			}
		}

		if (gameMusic != null) {
			gameMusic.StopAllMusic ();
		}
		
	}
	
	public static bool IsOnMusic ()
	{
		return  onMusic;
	}
	
	public static void SetOnMusic (bool on)
	{
		onMusic = on;
		AntiCheatPref.SetInt ("pref_on_music", on ? 1 : 0);
		// Turning music on starts the default track, MUSIC_GAME, regardless of what played before.
		if (!on) {
			StopMusic();
		} else {
			PlayMusic (ESound.MUSIC_GAME);
		}
	}
	
	public static bool IsOnSound ()
	{
		return  onSound;
	}
	
	public static void SetOnSound (bool on)
	{
		onSound = on ;
		// Turning effects off only blocks later PlaySound calls; sounds already playing go on.
		AntiCheatPref.SetInt ("pref_on_sound", on ? 1 : 0);
	}
}
