// Stand-in for the NB local-notification plugin: scheduled notifications are kept, one
// "<UTC time ISO 8601>\t<title>\t<body>" a line, in <persistentDataPath>/notifications.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class NBNotificationManager
{
	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "notifications.txt"); } }

	public static bool notesDisabled
	{
		get { return PlayerPrefs.GetInt("notesDisabled", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("notesDisabled", value ? 1 : 0);
			PlayerPrefs.Save();
			if (value) CancelAllNotifications();
		}
	}

	/// <summary>Drops the notifications whose time has passed (they were delivered).</summary>
	public static void Init()
	{
		if (!File.Exists(FilePath)) return;
		List<string> left = new List<string>();
		foreach (string line in File.ReadAllLines(FilePath))
		{
			DateTime t;
			if (DateTime.TryParse(line.Split('\t')[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out t) && t > DateTime.UtcNow) left.Add(line);
		}
		File.WriteAllLines(FilePath, left);
	}

	/// <summary>Asks for permission to notify; the answer is yes.</summary>
	public static void Register()
	{
		PlayerPrefs.SetInt("notesRegistered", 1);
	}

	/// <summary>appName and badge are what the device shows beside the text; they are not kept.</summary>
	public static void ScheduleNotification(DateTime when, string title, string body, string appName, int badge)
	{
		if (notesDisabled) return;
		Directory.CreateDirectory(Application.persistentDataPath);
		File.AppendAllText(FilePath, when.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) + "\t" + title + "\t" + body.Replace('\n', ' ') + "\n");
	}

	public static void CancelAllNotifications()
	{
		if (File.Exists(FilePath)) File.Delete(FilePath);
	}
}
