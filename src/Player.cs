using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The player's progress, saved as one GameState JSON under a PlayerPrefs key.
/// </summary>
public static class Player
{
	public const string SaveKey = "gameState";

	public static double coins;
	public static double bux;
	public static double pig;
	public static double keys;
	public static double keysSpent;
	public static double earnRate;
	public static double boostLeft;
	public static long taps;
	public static long completions;
	public static int cityLvl = 1;
	public static int tutStep;
	public static bool infinite;
	public static Dictionary<string, double> pastEarnRates = new Dictionary<string, double>();
	/// <summary>
	/// Special buildings unlocked in the shop.
	/// </summary>
	public static Dictionary<string, int> buildings = new Dictionary<string, int>();
	/// <summary>
	/// The regular catalogue: every BuildingDefs entry without a "boost" key.
	/// </summary>
	public static Dictionary<string, int> builtInBuildings = new Dictionary<string, int>();
	/// <summary>
	/// Coins at the start of each world, times the city's place in it; each covers the world's
	/// first small lot (2000 × City.WorldCostMult()).
	/// </summary>
	public static double[] StartCoins = { 2000d, 2000d * 1000, 2000d * 1000 * 1000 };

	public static string playerID;
	public static string playerSalt;
	public static string playerEmail;
	public static bool playerRegistered;

	public static long LastSaveTicks;

	// Replace, not merge: the GameState constructor shares Player's and the defs' dictionaries.
	static JsonSerializerSettings readSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

	static Player()
	{
		foreach (DSO info in BuildingDefs.infos)
		{
			if (!info.ContainsKey("boost"))
			{
				builtInBuildings[(string)info["fab"]] = 1;
			}
		}
	}

	public static void Save()
	{
		PlayerPrefs.SetString(SaveKey, JsonConvert.SerializeObject(new GameState()));
		PlayerPrefs.Save();
		LastSaveTicks = DateTime.Now.Ticks;
	}

	/// <summary>
	/// A new player starts in city 1 with world 0's coins at tutorial step 0; a save restores
	/// Player, City, upgrades and missions before the city is instantiated.
	/// </summary>
	public static void Load()
	{
		GameState gs = Parse(PlayerPrefs.GetString(SaveKey, string.Empty));
		if (gs == null)
		{
			cityLvl = 1;
			coins = StartCoins[0];
			tutStep = 0;
			return;
		}
		Restore(gs);
	}

	/// <summary>A save's GameState; null for none or an unreadable one.</summary>
	public static GameState Parse(string json)
	{
		if (string.IsNullOrEmpty(json)) return null;
		try
		{
			return JsonConvert.DeserializeObject<GameState>(json, readSettings);
		}
		catch (Exception e)
		{
			Debug.LogError("Save unreadable: " + e.Message);
			return null;
		}
	}

	static void Restore(GameState gs)
	{
		coins = gs.pCoins;
		bux = gs.pBux;
		pig = gs.pPig;
		keys = gs.pKeys;
		keysSpent = gs.pKeysSpent;
		boostLeft = gs.pBoostLeft;
		taps = gs.pTaps;
		completions = gs.pCompls;
		cityLvl = Math.Max(1, gs.pCityLvl);
		tutStep = gs.pTutStep;
		infinite = gs.pInfinite;
		earnRate = 0;
		pastEarnRates = gs.pPastEarnRates ?? new Dictionary<string, double>();
		buildings = gs.pBuildings ?? new Dictionary<string, int>();
		playerID = gs.playerI;
		playerSalt = gs.playerS;
		playerRegistered = gs.playerR == "1";
		playerEmail = gs.playerE;

		City.carsUnlocked = (int)gs.cCarsUnlocked;
		City.planesUnlocked = (int)gs.cPlanesUnlocked;
		City.boatsUnlocked = (int)gs.cBoatsUnlocked;
		City.totalEarn = gs.cTotalEarn;
		City.bankEarn = gs.cBankEarn;
		// Json.NET reads the lots' numbers as long and double, as City.LoadLots expects.
		City.loadLots = gs.cLots;
		// The save's last earn time (UTC ticks) starts the "Welcome Back!" earnings.
		City.loadAbsenceFromTicks = gs.cLastEarnTime;

		UpgradeDefs.LoadCounts(gs.uCounts ?? new Dictionary<string, int>());
		// Set before LoadCompleted, which checks it against the mission it finds.
		MissionDefs.curMissionProg = gs.cMissProg;
		MissionDefs.LoadCompleted(gs.cComplMiss ?? new Dictionary<string, int>());
	}

	/// <summary>
	/// The signed-in account holds a cloud save of player pID. Only a better one (more taps) is
	/// offered; on "Load" the player and the save are adopted and the city is rebuilt from it.
	/// </summary>
	public static void HandleHasSocialSave(string pID, string save)
	{
		GameState cloud = Parse(save);
		if (cloud == null || !cloud.isBetterThan(new GameState()))
		{
			return;
		}
		NavController.ShowDialog("Cloud Save", "A saved game with more progress (city " + cloud.pCityLvl + ") was found for this account.\nLoad it? This device's game will be replaced.",
			"Keep", "Load", (int btn, DlgStub dlg) =>
			{
				if (btn != 1) return;
				// Stored as it came: saving now would catch the new city before its Start has
				// loaded the lots.
				PlayerPrefs.SetString(SaveKey, save);
				PlayerPrefs.Save();
				Restore(cloud);
				playerID = pID;
				RebuildCity();
			});
	}

	/// <summary>
	/// Replaces the city with a new Prefabs/city(cityLvl), as City.Advance and the start do; its
	/// Start loads City.loadLots.
	/// </summary>
	public static void RebuildCity()
	{
		Car.turnPoints = null;
		Car.nextPointCache = null;
		Boat.turnPoints = null;
		if (City.instance != null)
		{
			UnityEngine.Object.DestroyImmediate(City.instance.gameObject);
		}
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/city" + cityLvl));
		Hud.instance.ClearMenuCache();
		Hud.instance.UpdatePop();
		if (tutStep >= 0)
		{
			Hud.ShowCurrentTutStep();
		}
	}
}
