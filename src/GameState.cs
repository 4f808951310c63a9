/*
 * Captures the current player, city, upgrade and mission state into one serializable snapshot when
 * constructed. Values from Player and City are read at that moment; buildings are copied into a
 * new dictionary, while past earn rates, upgrade counts and completed missions are the same
 * dictionary objects that Player, UpgradeDefs and MissionDefs hold. isBetterThan compares two
 * snapshots by tap count alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameState {
	public double pCoins;
	public double pBux;
	public double pPig;
	public double pKeys;
	public double pKeysSpent;
	public double pBoostLeft;
	public long pTaps;
	public int pCityLvl;
	public int pTutStep;
	public Dictionary<string, double> pPastEarnRates = new Dictionary<string, double>();
	public Dictionary<string, int> pBuildings;
	public string pVer;
	public long pCompls;
	public bool pInfinite;

	public long cCarsUnlocked;
	public long cPlanesUnlocked;
	public long cBoatsUnlocked;
	public long cLastEarnTime;
	public double cTotalEarn;
	public double cBankEarn;
	public Dictionary<string, DSO> cLots;
	public Dictionary<string, int> uCounts;
	public Dictionary<string, int> cComplMiss;
	public string cMissId;
	public double cMissProg;

	public static long RefDateTicks;

	public string playerI;
	public string playerS;
	public string playerR;
	public string playerE;
    
    public GameState() {
        // Reset on each construction; lot construction times are stored relative to this
        // reference.
        RefDateTicks = new DateTime(2016, 11, 1).Ticks;
        pCoins = Player.coins;
        pTaps = Player.taps;
        pBux = Player.bux;
        pPig = Player.pig;
	    pKeys = Player.keys;
	    pKeysSpent = Player.keysSpent;
	    pCityLvl = Player.cityLvl;
	    pBoostLeft = Player.boostLeft;
	    pCompls = Player.completions;
	    pTutStep = Player.tutStep;
	    pPastEarnRates = Player.pastEarnRates;
	    pInfinite = Player.infinite;
	    pBuildings = new Dictionary<string, int>(Player.buildings);
        pVer = AppUtil.VersionString();

        playerI = Player.playerID;
        playerS = Player.playerSalt;
        playerR = Player.playerRegistered ? "1" : "0";
        playerE = Player.playerEmail;

        cCarsUnlocked = City.carsUnlocked;
		cPlanesUnlocked = City.planesUnlocked;
		cBoatsUnlocked = City.boatsUnlocked;
		// Without a City instance the last earn time is 0 and the lot map stays empty.
		cLastEarnTime = City.instance == null ? 0 : City.instance.GetLastEarnTime();
		cTotalEarn = City.totalEarn;
		cBankEarn = City.bankEarn;
		cLots = new Dictionary<string, DSO>();
		if(City.instance != null) {
			for (int i = 0; i < City.instance.lots.Length; i++) {
				Lot tlot = City.instance.lots[i];
				int tLvl = tlot.rawLotLvl;
				// Each lot is keyed by its name with short keys: l raw level, z zone type as int,
				// f fab name or empty, r rotation, b construction ticks after the reference, h
				// historical flag.
				string tFab = tlot.building == null ? string.Empty : (string)tlot.buildingInfo["fab"];
				float brot = tlot.bRot;
				long ttime = tlot.constructTime.Ticks - RefDateTicks;
				// Construction times before the reference are clamped to 0.
				if (ttime < 0) ttime = 0;
				bool hist = tlot.historical;
				int type = (int)tlot.type;
				cLots[tlot.name] = new DSO() { {"l", tLvl }, { "z", type }, { "f", tFab }, { "r", brot }, { "b", ttime }, { "h", hist } };
			}
		}
	    uCounts = UpgradeDefs.uCounts;
	    cComplMiss = MissionDefs.completed;
	    cMissProg = MissionDefs.curMissionProg;
	    cMissId = MissionDefs.CurrentMission() == null ? string.Empty : (string)MissionDefs.CurrentMission()["id"];
	}

	public bool isBetterThan(GameState gs) {
		// Only strictly more taps wins, so equal counts return false.
		return pTaps > gs.pTaps;
	}
}
