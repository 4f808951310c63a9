// Stand-in for the NB cloud-sync service client and its gift feed (NBSyncItems). The server is a folder
// of files, <persistentDataPath>/../cloud unless cloudPath is set, so two data folders beside each other
// are two devices on one cloud:
//   players/<id>.json  {salt, email}      saves/<id>.json  the player's GameState JSON
//   codes/<CODE>.json  {email, player, ticks} (pending activation codes)
//   mail/<email>.txt   the activation email as the person receives it
//   emails/<email>.txt id of the player registered with the address
//   social/<account>.txt id linked with a game account     gifts/<id>.txt  "from:type:amount" a line
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;

public static class NBSync
{
	public static string cloudPath;

	/// <summary>A path in the cloud folder; its directory is created.</summary>
	public static string Cloud(string dir, string file)
	{
		string root = cloudPath ?? Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "cloud"));
		Directory.CreateDirectory(Path.Combine(root, dir));
		return Path.Combine(root, dir, file);
	}

	class Rec { public string salt, email, player; public long ticks; }

	static string Read(string path) { return File.Exists(path) ? File.ReadAllText(path) : null; }
	static Rec ReadRec(string path) { string s = Read(path); return s == null ? null : JsonConvert.DeserializeObject<Rec>(s); }
	static void Write(string path, object o) { File.WriteAllText(path, o as string ?? JsonConvert.SerializeObject(o, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore })); }
	static string PlayerFile(string id) { return Cloud("players", id + ".json"); }
	static string SaveFile(string id) { return Cloud("saves", id + ".json"); }

	/// <summary>Random code without 0/O/1/I, so a typed code cannot be misread.</summary>
	static string NewCode(int n)
	{
		const string abc = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
		char[] c = new char[n];
		for (int i = 0; i < n; i++) c[i] = abc[RandomNumberGenerator.GetInt32(abc.Length)];
		return new string(c);
	}

	/// <summary>A new install gets an id and salt here, filed with the server on first use.</summary>
	public static string playerID
	{
		get
		{
			if (string.IsNullOrEmpty(Player.playerID))
			{
				string id;
				do id = NewCode(8); while (File.Exists(PlayerFile(id)));
				Player.playerID = id;
				Player.playerSalt = NewCode(16);
				Player.playerRegistered = false;
				Player.playerEmail = null;
				// Saving with no city would store an empty one; the city saves the id soon enough.
				if (City.instance != null) Player.Save();
			}
			if (!File.Exists(PlayerFile(Player.playerID)))
			{
				Write(PlayerFile(Player.playerID), new Rec { salt = Player.playerSalt, email = Player.playerRegistered ? Player.playerEmail : null });
			}
			return Player.playerID;
		}
	}

	public static bool playerRegistered { get { return Player.playerRegistered; } }

	/// <summary>This player's server record, if the salt proves it is this player's.</summary>
	static Rec Me()
	{
		Rec r = ReadRec(PlayerFile(playerID));
		return r != null && r.salt == Player.playerSalt ? r : null;
	}

	/// <summary>Uploads the save unless the cloud holds a better one from another device.</summary>
	public static void pushToServer()
	{
		if (Me() == null) return;
		GameState local = new GameState();
		string cloud = Read(SaveFile(Player.playerID));
		GameState cs = Player.Parse(cloud);
		if (cs != null && cs.isBetterThan(local)) return;
		Write(SaveFile(Player.playerID), JsonConvert.SerializeObject(local));
	}

	/// <summary>Offers this player's cloud save when it is better than the game being played.</summary>
	public static void getSaveIfNeeded()
	{
		if (Me() == null) return;
		string pid = Player.playerID, save = Read(SaveFile(pid));
		GameState cs = Player.Parse(save);
		if (cs != null && cs.isBetterThan(new GameState()))
		{
			NBRunner.Later(() => Player.HandleHasSocialSave(pid, save));
		}
	}

	/// <summary>Files a code for the address and mails it; newDevice: the address belongs to another player.</summary>
	public static void registerEmail(string email, Action<bool, bool> cb)
	{
		string addr = (email ?? "").Trim().ToLowerInvariant();
		bool ok = Regex.IsMatch(addr, @"^[a-z0-9._%+-]+@[a-z0-9-]+(\.[a-z0-9-]+)+$") && Me() != null, newDevice = false;
		if (ok)
		{
			string owner = Read(Cloud("emails", addr + ".txt"));
			newDevice = owner != null && owner != Player.playerID;
			string code;
			do code = NewCode(6); while (File.Exists(Cloud("codes", code + ".json")));
			Write(Cloud("codes", code + ".json"), new Rec { email = addr, player = Player.playerID, ticks = DateTime.UtcNow.Ticks });
			Write(Cloud("mail", addr + ".txt"), "To: " + addr + "\nSubject: Activation code\n\nYour activation code: " + code
				+ "\n\nEnter it on the game's Cloud screen, or open " + URLScheme.URLPrefix + "://register/" + code
				+ " on your device.\nThe code works once, within 24 hours.\n");
		}
		NBRunner.Later(() => cb(ok, newDevice));
	}

	/// <summary>
	/// Takes a filed code (once, within 24 h) and answers the address's player: the requester on the
	/// address's first registration, else the player who registered it first.
	/// </summary>
	public static void registerCode(string code, Action<bool, string, string, string> cb)
	{
		code = (code ?? "").Trim().ToUpperInvariant();
		Rec c = null, owner = null;
		string ownerID = null, f = Regex.IsMatch(code, "^[A-Z0-9]{1,16}$") ? Cloud("codes", code + ".json") : null;
		if (f != null && (c = ReadRec(f)) != null)
		{
			File.Delete(f);
			if (DateTime.UtcNow.Ticks - c.ticks > TimeSpan.TicksPerDay) c = null;
		}
		if (c != null)
		{
			string ef = Cloud("emails", c.email + ".txt");
			ownerID = Read(ef) ?? c.player;
			owner = ReadRec(PlayerFile(ownerID));
			if (owner != null && ownerID == c.player)
			{
				Write(ef, ownerID);
				owner.email = c.email;
				Write(PlayerFile(ownerID), owner);
			}
			if (owner != null && ownerID == Player.playerID)
			{
				Player.playerRegistered = true;
				Player.playerEmail = c.email;
				if (City.instance != null) Player.Save();
				pushToServer(); // the first backup
			}
		}
		bool ok = owner != null;
		string salt = ok ? owner.salt : null, addr = ok ? c.email : null;
		NBRunner.Later(() => cb(ok, ownerID, salt, addr));
	}

	/// <summary>Refreshes the email and registration from the server.</summary>
	public static void getUpdatePlayerDetails(Action<bool> cb)
	{
		Rec me = Me();
		NBRunner.Later(() =>
		{
			if (me != null)
			{
				Player.playerEmail = me.email;
				Player.playerRegistered = me.email != null;
			}
			cb(me != null);
		});
	}

	/// <summary>Becomes the given registered player on this device, loading its cloud save if it has one.</summary>
	public static void switchRegisteredPlayer(string playerID, string salt, string email)
	{
		Rec r = ReadRec(PlayerFile(playerID));
		if (r == null || r.salt != salt) return;
		string save = Read(SaveFile(playerID));
		if (Player.Parse(save) != null)
		{
			// As Player.HandleHasSocialSave does on "Load": restore, then rebuild the city from the save.
			PlayerPrefs.SetString(Player.SaveKey, save);
			Player.Load();
			Player.RebuildCity();
		}
		Player.playerID = playerID;
		Player.playerSalt = salt;
		Player.playerEmail = email;
		Player.playerRegistered = true;
		PlayerPrefs.Save();
		sendSocialIDIfNeeded();
	}

	static string SocialLink()
	{
		string a = NBSocial.accountID;
		return a == null ? null : Read(Cloud("social", a + ".txt"));
	}

	/// <summary>The game account is linked with another player whose save has not been looked at.</summary>
	public static bool shouldCheckIfSocalSave()
	{
		string linked = SocialLink();
		return linked != null && linked != playerID && PlayerPrefs.GetString("nbSocialChecked", "") != linked;
	}

	/// <summary>Answers the linked player's id and cloud save; false when it has none.</summary>
	public static void checkIfSocialHasSave(Action<bool, string, string> cb)
	{
		string linked = SocialLink(), save = linked == null ? null : Read(SaveFile(linked));
		if (linked != null) PlayerPrefs.SetString("nbSocialChecked", linked);
		NBRunner.Later(() => cb(save != null, linked, save));
	}

	/// <summary>Links the signed-in game account with this player.</summary>
	public static void sendSocialIDIfNeeded()
	{
		string a = NBSocial.accountID;
		if (a != null && SocialLink() != playerID) Write(Cloud("social", a + ".txt"), playerID);
	}
}

public class NBSyncItem
{
	public string itemFrom;
	public string itemStr;
}

public static class NBSyncItems
{
	public static event Action<List<NBSyncItem>> SignalSyncItemsRecieved;

	public static void Init()
	{
		NBSync.Cloud("gifts", NBSync.playerID + ".txt");
	}

	/// <summary>Takes the gifts filed for this player (the file is removed) and signals them a frame later.</summary>
	public static void getSyncItems()
	{
		string f = NBSync.Cloud("gifts", NBSync.playerID + ".txt"), taken = f + ".taken";
		List<NBSyncItem> items = new List<NBSyncItem>();
		if (File.Exists(f))
		{
			File.Move(f, taken, true);
			foreach (string line in File.ReadAllLines(taken))
			{
				string s = line.Trim();
				int i = s.IndexOf(':');
				if (s.Length > 0) items.Add(new NBSyncItem { itemFrom = i < 0 ? "" : s.Substring(0, i), itemStr = s.Substring(i + 1) });
			}
			File.Delete(taken);
		}
		NBRunner.Later(() =>
		{
			if (SignalSyncItemsRecieved == null) return;
			foreach (Action<List<NBSyncItem>> h in SignalSyncItemsRecieved.GetInvocationList())
			{
				// A receiver destroyed since it subscribed (a torn-down scene) is dropped.
				UnityEngine.Object o = h.Target as UnityEngine.Object;
				if (h.Target is UnityEngine.Object && o == null) SignalSyncItemsRecieved -= h;
				else h(items);
			}
		});
	}
}
