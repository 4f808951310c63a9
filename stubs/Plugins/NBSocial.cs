// Stand-in for the NB social plugin (Google Play Games / Game Center): signs in a local game account and
// keeps events, achievements and best scores in <persistentDataPath>/social.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class NBSocial
{
	public const string Ach_City3 = "Reached City 3";
	public const string Ach_City4 = "Reached City 4";
	public const string Ach_City5 = "Reached City 5";
	public const string Ach_City6 = "Reached City 6";
	public const string Ach_City7 = "Reached City 7";
	public const string Ach_City8 = "Reached City 8";
	public const string BoardIdKeys = "Lifetime Keys";
	public const string Evt_BoatBonusesCollected = "Boat Bonuses Collected";
	public const string Evt_BuildingsConstructed = "Buildings Constructed";
	public const string Evt_CarBonusesCollected = "Car Bonuses Collected";
	public const string Evt_DoubleTimesStarted = "Double Times Started";
	public const string Evt_KeysCollected = "Keys Collected";
	public const string Evt_PlaneBonusesCollected = "Plane Bonuses Collected";

	class Data
	{
		public string account;
		public Dictionary<string, double> events = new Dictionary<string, double>();
		public Dictionary<string, double> achievements = new Dictionary<string, double>();
		public Dictionary<string, double> scores = new Dictionary<string, double>();
	}

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "social.json"); } }

	static Data Load()
	{
		return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(FilePath)) : new Data();
	}

	static void Store(Data d)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(d, Formatting.Indented));
	}

	/// <summary>The signed-in game account, or null before the first sign-in.</summary>
	public static string accountID { get { return File.Exists(FilePath) ? Load().account : null; } }

	/// <summary>Signs in this device's game account (made on first use) and answers a frame later.</summary>
	public static void Init(Action<bool> onAuth)
	{
		Data d = Load();
		if (d.account == null)
		{
			d.account = "local-" + Guid.NewGuid().ToString("N").Substring(0, 12);
			Store(d);
		}
		NBRunner.Later(() => onAuth(true));
	}

	public static void IncrementEvent(string evt, uint amount = 1)
	{
		Data d = Load();
		double n;
		d.events.TryGetValue(evt, out n);
		d.events[evt] = n + amount;
		Store(d);
	}

	/// <summary>Progress in percent; the best is kept, 100 or more is earned.</summary>
	public static void SubmitAchievement(string id, double progress)
	{
		Data d = Load();
		double p;
		if (!d.achievements.TryGetValue(id, out p) || progress > p) d.achievements[id] = progress;
		Store(d);
	}

	public static void SubmitScore(double score, string boardId)
	{
		Data d = Load();
		double s;
		if (!d.scores.TryGetValue(boardId, out s) || score > s) d.scores[boardId] = score;
		Store(d);
	}

	public static void ShowNativeAchievementsUI()
	{
		Data d = Load();
		string body = "";
		foreach (KeyValuePair<string, double> a in d.achievements) if (a.Value >= 100) body += a.Key + "\n";
		if (body == "") body = "No achievements earned yet.\n";
		foreach (KeyValuePair<string, double> s in d.scores) body += "\n" + s.Key + ": " + s.Value.ToString("n0");
		foreach (KeyValuePair<string, double> e in d.events) body += "\n" + e.Key + ": " + e.Value.ToString("n0");
		NavController.ShowDialog("Achievements", body.TrimEnd('\n'));
	}
}
