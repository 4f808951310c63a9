// Stand-in for the NB sound manager plugin: mute flags in PlayerPrefs, sound effects and music tracks
// that play nothing audible but keep what would be playing.
using System;
using UnityEngine;

public static class NBSoundManager
{
	/// <summary>Length of each music track in real seconds.</summary>
	static float[] trackSeconds = { 150f, 180f, 210f };
	public static int _numTracks { get { return trackSeconds.Length; } }

	/// <summary>The track playing, or -1 for none; set with its real start time.</summary>
	public static int currentTrack = -1;
	static DateTime trackStart;

	/// <summary>The last sound effect played (muted sounds are not played) and how many have played.</summary>
	public static string lastSound;
	public static int soundsPlayed;

	public static bool isMusicMuted
	{
		get { return PlayerPrefs.GetInt("musicMuted", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("musicMuted", value ? 1 : 0);
			PlayerPrefs.Save();
			if (value) currentTrack = -1;
			else if (currentTrack < 0) PlayMusicTrack(RXRandom.Range(0, _numTracks));
		}
	}

	public static bool isSFXMuted
	{
		get { return PlayerPrefs.GetInt("sfxMuted", 0) == 1; }
		set { PlayerPrefs.SetInt("sfxMuted", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static void Init()
	{
		currentTrack = -1;
	}

	public static void PlaySound(string name)
	{
		if (isSFXMuted) return;
		lastSound = name;
		soundsPlayed++;
	}

	public static void PlayMusicTrack(int track)
	{
		if (isMusicMuted) return;
		currentTrack = ((track % _numTracks) + _numTracks) % _numTracks;
		trackStart = DateTime.UtcNow;
	}

	/// <summary>Moves on to the next track once the current one's length has passed.</summary>
	public static void CheckTrackComplete()
	{
		if (currentTrack >= 0 && (DateTime.UtcNow - trackStart).TotalSeconds >= trackSeconds[currentTrack])
		{
			PlayMusicTrack(currentTrack + 1);
		}
	}
}
