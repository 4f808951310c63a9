// Stand-in for the NB video-ad plugin: consent and opt-out kept in PlayerPrefs; an ad "plays" silently
// and reports finished on the next frame.
using System;
using UnityEngine;

public static class NBAdManager
{
	/// <summary>True once an ad is loaded and ready to play.</summary>
	public static bool adReady;
	public static int adsPlayed;

	/// <summary>The ad agreement has been shown.</summary>
	public static bool adsOffered
	{
		get { return PlayerPrefs.GetInt("adsOffered", 0) == 1; }
		set { PlayerPrefs.SetInt("adsOffered", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	/// <summary>Videos stay off until the player agrees to them (the agreement toggles this to false).</summary>
	public static bool adsDisabled
	{
		get { return PlayerPrefs.GetInt("adsDisabled", 1) == 1; }
		set { PlayerPrefs.SetInt("adsDisabled", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public static void Init()
	{
		adReady = false;
		TryCache();
	}

	/// <summary>Loads an ad when videos are on and none is ready.</summary>
	public static void TryCache()
	{
		if (!adsDisabled) adReady = true;
	}

	public static void Update()
	{
		TryCache();
	}

	public static void PlayAd(Action onFinished)
	{
		adReady = false;
		adsPlayed++;
		NBRunner.Later(() =>
		{
			if (onFinished != null) onFinished();
			TryCache();
		});
	}
}
