/*
 * Runs one city scene: Awake sums past regional earnings and sets up graphics and the camera, and
 * Start collects the lots, works out the population cap, replays saved lot data and pays for time
 * away. Update then turns each tap into a raycast, applies the time-scale boost, credits earnings,
 * spawns vehicles, runs the timed auto-builder, feeds mission progress and keeps the camera inside
 * the scroll bounds. Static fields such as instance, loadLots, loadAbsenceFromTicks, bankEarn and
 * the unlocked vehicle counts outlive the scene object, so other code fills them before a city
 * prefab is created and Advance resets them. Static helpers hold the price, capacity and earning
 * formulas for lots, the bank, the power lot and vehicles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;
using Random = UnityEngine.Random;
using UnityEngine.Advertisements;
using System.Text.RegularExpressions;

public class City : MonoBehaviour
{
	// Variables used for create raycast to the world
	private Ray ray;
	private RaycastHit hit;
    /// <summary>
    /// Press positions keyed by finger id (the mouse always uses key 0 in the editor); a release
    /// compares against this entry to tell a tap from a drag.
    /// </summary>
    private Dictionary<int, Vector3> touchStart;
    /// <summary>
    /// Time of the most recent press, handed to Lot.HandleTouch when the tap lands on a lot.
    /// </summary>
    private DateTime touchStartTime;
    private Vector3 touchEnd;
    /// <summary>
    /// A release closer than this many pixels to its press counts as a tap; it is one fiftieth of
    /// the screen width, so 20 px on a 1000 px wide screen.
    /// </summary>
    private float minDrag = Screen.width / 50f;

    /// <summary>
    /// Shown by HandleAbsenceDialog before the first rewarded video, when ads have not yet been
    /// offered.
    /// </summary>
    public static string AD_AGREEMENT = "To receive video ads please confirm you are 16 or older and agree to the privacy policy linked on this app's product page.";

    /// <summary>
    /// Running total of every amount credited by DoEarnings plus the coins computed for time away.
    /// </summary>
    public static double totalEarn = 0;
    /// <summary>
    /// double.MinValue means no investment is running: DoEarnings only adds to it while it is above
    /// zero, and Advance and HandleInvestmentProfitDialog put it back to this value.
    /// </summary>
    public static double bankEarn = double.MinValue;
    /// <summary>
    /// Amount DoBuildingUpgrade checks against and takes from Player.coins; it is set back to zero
    /// after each upgrade.
    /// </summary>
    private double nextUpgradeCost   = 0d;
	/// <summary>
	/// Level the cheapest lot would reach, recorded by RefreshBuildCost.
	/// </summary>
	private int nextLotUpgradeLvl = 0;
    /// <summary>
    /// User setting; while it is true Update leaves the sun's shadow mode alone instead of
    /// switching it by zoom.
    /// </summary>
    private static bool _shadowsDisabled = false;

    /// <summary>
    /// Owned normal lots (level above 1 or holding a building), split by size; population and power
    /// earnings are derived from these two counts.
    /// </summary>
    private int smallLotsOwned       = 0;
    private int largeLotsOwned       = 0;
    private static double popPerSmallLot = 1000;
    private static double popPerLargeLot = 4000;
    /// <summary>
    /// Coins waiting to be paid a second time once the rewarded video finishes; zeroed when paid or
    /// when a new welcome-back dialog is handled.
    /// </summary>
    private static double awayVidCoins = 0d;
	/// <summary>
	/// Demand categories from -2 to 2 written by CalculateZoneDemands and read through
	/// DemandCatForZone.
	/// </summary>
	private int demandRes = 0;
	private int demandBus = 0;
	private int demandServ = 0;
	/// <summary>
	/// Share, from 0 to 1, of owned lot spaces in each zone, where a large lot counts as four
	/// spaces.
	/// </summary>
	public float percentBus = 0f;
	public float percentRes = 0f;
	public float percentServ = 0f;
	/// <summary>
	/// Sum of (level - 1) over normal lots, kept up to date by LoadLots, DoBuildingUpgrade and the
	/// auto mode; PowerLotLimit compares against it.
	/// </summary>
	public double totalLotLvls = 0;
    /// <summary>
    /// UtcNow ticks of the last DoEarnings call; OnApplicationPause uses it as the moment the
    /// player left.
    /// </summary>
    private long lastEarningsTime = 0;
    /// <summary>
    /// Wall-clock ticks of the last once-per-second music and ad check in Update.
    /// </summary>
    private long _lastMusicCheckTime = 0;
    /// <summary>
    /// Local ticks when the scene awoke or the app last resumed; AwakeTickTime measures from here.
    /// </summary>
    private long _awakeTime = 0;
    /// <summary>
    /// Sum of Player.pastEarnRates over the keys "1" up to the current city number, built in Awake;
    /// GetEarnings pays RegionalBranchProfitRate of it per second.
    /// </summary>
    private double _regionBankEarn;
    /// <summary>
    /// Wall-clock ticks of the last timed auto-build; starting at zero makes the first check fire
    /// at once.
    /// </summary>
    private long lastABTime;
    private Light dirLight;

    /// <summary>
    /// Parent object for spawned cars, found by the name "cars" in Start.
    /// </summary>
    private GameObject carContainer;
    public GameObject sceneryGO;
    GameObject[] carSpawns;
    /// <summary>
    /// Live vehicle objects; their counts are compared with the unlocked counts to decide whether
    /// to spawn more.
    /// </summary>
    public List<GameObject> roadCars;
    public List<GameObject> airPlanes;
    public List<GameObject> boats;
    /// <summary>
    /// Static, so they persist across scene reloads until Advance zeroes them; the spawn checks and
    /// GetEarnings read them.
    /// </summary>
    public static int carsUnlocked = 0;
    public static int planesUnlocked = 0;
    public static int boatsUnlocked = 0;
    public static string[] cityNames = { "Cactus Town", "Peanut Park", "Greenville", "Dusty Plains", "Palm Island", "Empire City", "River Ridge", "Bit City", "Moon Base Alpha", 
        "Outpost Eden", "Angel Dome", "Twin City", "Boulder Basin", "Megadome", "Tranquility Place", "Apollo City" };
    /// <summary>
    /// Population cap per city, indexed by Player.cityLvl - 1; Start overwrites the current city's
    /// entry with the value computed from its lots.
    /// </summary>
    public static double[] popLimits = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };

    /// <summary>
    /// Preset camera positions for the first nine cities, indexed by Player.cityLvl - 1; Awake only
    /// applies one when the index falls inside this array.
    /// </summary>
    private static Vector3[] startCameraPos = {
        new Vector3(-262f, 277f, -264f), new Vector3(-283f, 244f, -276f), new Vector3(-287f, 227f, -286f),
        new Vector3(-315f, 285f, -211f), new Vector3(-261f, 165f, -362f), new Vector3(-295f, 118f, -365f),
        new Vector3(-464f, 131f, -186f), new Vector3(-24f, 332f, -423f), new Vector3(-262f, 277f, -264f) };
    /// <summary>
    /// Orthographic sizes paired with startCameraPos; Awake checks only the position array's
    /// length, so the two must stay the same length.
    /// </summary>
    private static float[] startCameraZoom = { 130f, 192f, 267f, 267f, 284f, 333f, 277f, 327f, 130f };
    
    // Obj's with tag "lot"
    public Lot[] lots;

    /// <summary>
    /// Special lots found by zone type in Start; each stays null when the scene has no lot of that
    /// type.
    /// </summary>
    public Lot powerLot;
    public  Lot bankLot;
    public  Lot airLot;
    public  Lot boatLot;

    // Single instance of object
    public static City instance;

    private static double _investRate = 0.25d;
    /// <summary>
    /// Share of each earning copied into bankEarn; with EpicIEMult at 0.2 it is 0.25 * 1.2 = 0.3.
    /// </summary>
    public static double InvestRate { get { return _investRate * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicIEMult)); } }
    public static bool shadowsDisabled
    {
        // Setter only: stores the flag and, when a city exists, looks up the light named "Sun" if
        // needed, because Awake can set this before Start has found the light.
        set
        {
            _shadowsDisabled = value;
            if(instance != null)
            {
                if(instance.dirLight == null)
                {
                    instance.dirLight = GameObject.Find("Sun").GetComponent<Light>();
                }
                instance.dirLight.shadows = (_shadowsDisabled ? LightShadows.None : LightShadows.Hard);
            }
        }
    }

	/// <summary>
	/// Saved lot records keyed by lot object name; Start applies them through LoadLots and then
	/// clears the field so they are applied once.
	/// </summary>
	public static Dictionary<string, DSO> loadLots;
	/// <summary>
	/// UtcNow ticks of when the player left; Start passes a non-zero value to HandleAbsence and
	/// then resets it to zero.
	/// </summary>
	public static long loadAbsenceFromTicks = 0;
    private bool bokeh;

    /// <summary>
    /// Auto-play mode that Update only honours in the editor; while on, it buys and builds each
    /// frame and runs boosts at 100x time.
    /// </summary>
    public static bool AUTOMATE = false;
    public static DateTime AUTOSTARTTIME = DateTime.Now;
    private static long lastAutoUpgrade = 0;
    private static long AUTOInteractions = 0;
    private static double AUTOLotCosts = 0;


    /// <summary>
    /// Fab names of owned special buildings that already stand on upgraded lots, rebuilt on each
    /// DoBuildingUpgrade and passed to BuildingDefs.randInfo.
    /// </summary>
    private Dictionary<string, bool> builtUnlockedBuildings = new Dictionary<string, bool>();
    
    private GameObject scrollCenter;
    /// <summary>
    /// Camera centre bounds taken from the "minScroll" and "maxScroll" scene objects; they stay at
    /// the origin when those objects are missing.
    /// </summary>
    public Vector3 minScroll = new Vector3();
    public Vector3 maxScroll = new Vector3();

    private void Awake()
    {
        Debug.Log("CITY AWAKE!!!!");
        instance = this;

        // Keys are 1-based city numbers as strings; for cityLvl 3 this adds the stored rates under
        // "1", "2" and "3" where present.
        _regionBankEarn = 0;
        for (int i = 0; i < Player.cityLvl; i++)
        {
            string k = (1 + i).ToString();
            if (Player.pastEarnRates.ContainsKey(k))
            {
                _regionBankEarn += Player.pastEarnRates[k];
            }
        }
        Debug.Log("_regionBankEarn: " + _regionBankEarn);

        TouchCamera.ClearVelocities();
        Application.targetFrameRate = 30;
        // Physics steps only once per 10 seconds of game time.
        Time.fixedDeltaTime = 10f;
        bool immersiveDisabled = false;
        if (PlayerPrefs.HasKey("immersiveDisabled"))
        {
            immersiveDisabled = PlayerPrefs.GetInt("immersiveDisabled") == 1;
        }
        // Full screen is the default; only a stored immersiveDisabled value of 1 turns it off.
        Screen.fullScreen = !immersiveDisabled;

        if (PlayerPrefs.HasKey("shadowsDisabled"))
        {
            // Goes through the property so the sun's shadow mode is applied now, not just stored.
            shadowsDisabled = (PlayerPrefs.GetInt("shadowsDisabled") == 1);
        }

        // Create scrolling bounds and center
        GameObject minObj = GameObject.Find("minScroll");
        if (minObj != null)
            minScroll = minObj.transform.position;
        GameObject maxObj = GameObject.Find("maxScroll");
        if (maxObj != null)
            maxScroll = maxObj.transform.position;

        Debug.Log("minScroll: " + minScroll);
        Debug.Log("maxScroll: " + maxScroll);

		GameObject objsRoot = GameObject.Find("Objects Root");
		if (objsRoot)
		{
			// Every static mesh under "Objects Root" stops receiving shadows and is then batched;
			// after Combine these objects can no longer be moved.
			MeshRenderer[] rens = objsRoot.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < rens.Length; i++)
			{
				rens[i].receiveShadows = false;
			}
			StaticBatchingUtility.Combine(objsRoot);
		}

        // Player.cityLvl is 1-based; cities beyond the preset arrays keep the camera placement the
        // scene already has.
        if (Player.cityLvl - 1 < startCameraPos.Length)
        {
            Camera.main.transform.position = startCameraPos[Player.cityLvl - 1];
            Camera.main.orthographicSize = startCameraZoom[Player.cityLvl - 1];
        }
    }

	/// <summary>
	/// Gives every normal lot of size lSize a zone type and the matching ground mesh, with equal
	/// quotas per type and a placement that repeats for the same city and completion count.
	/// </summary>
	public void SetZones(int lSize)
	{
		// Zone assignments, 3 sets of total/3
		Debug.Log("SetZones!, lots: " + lots.Length);
		
		// Each model supplies only its shared mesh for swapping onto lots of that zone and size.
		MeshFilter busMesh32 = ((GameObject)Resources.Load("Models/lot-bus-32")).GetComponentInChildren<MeshFilter>();
		MeshFilter busMesh64 = ((GameObject)Resources.Load("Models/lot-bus-64")).GetComponentInChildren<MeshFilter>();
		MeshFilter resMesh32 = ((GameObject)Resources.Load("Models/lot-res-32")).GetComponentInChildren<MeshFilter>();
		MeshFilter resMesh64 = ((GameObject)Resources.Load("Models/lot-res-64")).GetComponentInChildren<MeshFilter>();
		MeshFilter servMesh32 = ((GameObject)Resources.Load("Models/lot-serv-32")).GetComponentInChildren<MeshFilter>();
		MeshFilter servMesh64 = ((GameObject)Resources.Load("Models/lot-serv-64")).GetComponentInChildren<MeshFilter>();

		// The box starts at the origin, so it always contains the origin as well as every matching
		// lot.
		Vector3 minPos = Vector3.zero;
		Vector3 maxPos = Vector3.zero;
		List<Lot> lotList = new List<Lot>(lots.Length);
		for (int i = 0; i < lots.Length; i++)
		{
			if(!lots[i].IsSpecial() && lots[i].lotSize == lSize)
			{
				lots[i].type = ZoneType.None;
				lotList.Add(lots[i]);
				Vector3 lPos = lots[i].transform.position;
				if(lPos.x < minPos.x)
				{
					minPos.x = lPos.x;
				}
				if(lPos.z < minPos.z)
				{
					minPos.z = lPos.z;
				}
				if(lPos.x > maxPos.x)
				{
					maxPos.x = lPos.x;
				}
				if(lPos.z > maxPos.z)
				{
					maxPos.z = lPos.z;
				}
			}
		}

		Debug.Log("Normal Lots (size" + lSize + "): " + lotList.Count);
		int zoneSets = 3;
		// Integer division: with 10 lots each type gets a quota of 3, and the lot left over falls
		// through to Lot.RandomType below.
		int zoneSize = lotList.Count / zoneSets;

		Debug.Log("Group Size: " + zoneSize);
		
		Dictionary<ZoneType, int> zoneCount = new Dictionary<ZoneType, int>();
		zoneCount[ZoneType.Residential] = zoneSize;
		zoneCount[ZoneType.Service] = zoneSize;
		zoneCount[ZoneType.Business] = zoneSize;

		// Same inputs give the same layout; for example 2 completions in city 3 gives (2 * 3) + 3
		// = 9.
		float seed = (Player.completions * Player.cityLvl) + Player.cityLvl;
		float lengthX = maxPos.x - minPos.x;
		float lengthZ = maxPos.z - minPos.z;

		// Seeding makes the RandomType fallback repeatable too; RandomizeSeed at the end restores
		// unseeded randomness for the rest of the game.
		RXRandom.Seed((int)seed);
		for (int i = 0; i < lotList.Count; i++)
		{
			Lot lot = lotList[i];
			// Based on the position of each lot, determine which quadrant it would belong 
			float cellX = (lot.transform.position.x - minPos.x) / lengthX * Player.cityLvl;
			// Position is normalised to 0..1 across the box and scaled by city number, so a lot
			// halfway across in city 4 samples noise at 2.0 and later cities get more, smaller
			// patches.
			float cellY = (lot.transform.position.z - minPos.z) / lengthZ * Player.cityLvl;
			float noise = Mathf.PerlinNoise(seed + cellX, seed + cellY);

			ZoneType preferedType = ZoneType.None;
			// Noise only ever prefers Business or Residential; Service lots come only from the
			// fallback once a preferred quota is used up.
			preferedType = (noise < 0.5f) ? ZoneType.Business : ZoneType.Residential;
			Debug.Log("Assigning zone for " + lot.name);

			if(zoneCount[preferedType] > 0)
			{
				lot.type = preferedType;
				zoneCount[preferedType]--;
				Debug.Log("Setting preferred zone: " + preferedType + ", remaining: " + zoneCount[preferedType]);
			}
			else
			{
				Debug.Log("Unavailable preferred zone: " + preferedType + ", remaining: " + zoneCount[preferedType]);

				// Fallback order is Service, then Business, then Residential, taking the first
				// type with quota left.
				if(zoneCount[ZoneType.Service] > 0)
				{
					lot.type = ZoneType.Service;
					zoneCount[ZoneType.Service]--;
					Debug.Log("Setting alternate zone: " + ZoneType.Service + ", remaining: " + zoneCount[ZoneType.Service]);
				}
				else if(zoneCount[ZoneType.Business] > 0)
				{
					lot.type = ZoneType.Business;
					zoneCount[ZoneType.Business]--;
					Debug.Log("Setting alternate zone: " + ZoneType.Business + ", remaining: " + zoneCount[ZoneType.Business]);
				}
				else if(zoneCount[ZoneType.Residential] > 0)
				{
					lot.type = ZoneType.Residential;
					zoneCount[ZoneType.Residential]--;
					Debug.Log("Setting alternate zone: " + ZoneType.Residential + ", remaining: " + zoneCount[ZoneType.Residential]);
				}
				else
				{
					lot.type = Lot.RandomType();
					Debug.Log("Setting random zone: " + lot.type + ", BusRemain: " + zoneCount[ZoneType.Business] + ", SerRemain: " + zoneCount[ZoneType.Service] + ", ResRemain: " + zoneCount[ZoneType.Residential]);
				}
			}

			if (lot.type == ZoneType.Residential)
			{
				// Size 32 takes the small mesh and any other size the 64 model.
				if (lot.lotSize == 32)
				{
					lot.GetComponentInChildren<MeshFilter>().mesh = resMesh32.sharedMesh;
				}
				else
				{
					lot.GetComponentInChildren<MeshFilter>().mesh = resMesh64.sharedMesh;
				}
			}
			else if (lot.type == ZoneType.Service)
			{
				if (lot.lotSize == 32)
				{
					lot.GetComponentInChildren<MeshFilter>().mesh = servMesh32.sharedMesh;
				}
				else
				{
					lot.GetComponentInChildren<MeshFilter>().mesh = servMesh64.sharedMesh;
				}
			}
			else if (lot.type == ZoneType.Business)
			{
				if (lot.lotSize == 32)
				{
					lot.GetComponentInChildren<MeshFilter>().mesh = busMesh32.sharedMesh;
				}
				else
				{
					lot.GetComponentInChildren<MeshFilter>().mesh = busMesh64.sharedMesh;
				}
			}
		}
		RXRandom.RandomizeSeed();
	}

    public static void HandleUrl(string url)
    {
        string[] split = url.Split(new string[] { "://" }, StringSplitOptions.RemoveEmptyEntries);
        if (split.Length == 2)
        {
            string rest = split[1];
            string[] parts = rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                string p = parts[i];
                if (p.ToLower().Equals("register"))
                {
                    if (i + 1 < parts.Length)
                    {
                        string code = parts[i + 1];
                        if (code.Length > 0)
                        {
                            NBSync.registerCode(code, CloudMenu.StaticHandleCodeResponse);
                        }
                    }
                }
            } 
        }
    }

    public bool IsBokeh()
    {
        return bokeh;
    }

    /// <summary>
    /// Switches between photo mode and normal view; the ground point under the camera is captured
    /// first and re-centred last, so the same spot stays in view after the tilt changes.
    /// </summary>
    public void ToggleBokeh ()
    {
        bokeh = !bokeh;

        Vector3 center = TouchCamera.LookingAtXZ ();

        Quaternion rot;
        rot = new Quaternion ();
        if (bokeh) {
            // Photo mode lowers the camera pitch from 30 to 15 degrees and hides the HUD.
            rot.eulerAngles = new Vector3 (15, 45, 0);
            // TiltShift is matched by type name among the components on the same object as the
            // vignette effect, and is only toggled on screens narrower than 1500 pixels.
            MonoBehaviour[] mbObj = Camera.main.gameObject.GetComponentInChildren<VignetteAndChromaticAberration> ().gameObject.GetComponents<MonoBehaviour> ();
            if (mbObj != null) {
                for (int i = 0; i < mbObj.Length; i++) {
                    MonoBehaviour obj = mbObj [i];
                    Debug.Log (obj.GetType ());
                    if (Screen.width < 1500 && obj.GetType ().ToString () == "UnityStandardAssets.ImageEffects.TiltShift") {
                        obj.enabled = true;
                    }
                }
            }
            Hud.instance.gameObject.SetActive (false);
        } else {
            rot.eulerAngles = new Vector3 (30, 45, 0);
            MonoBehaviour[] mbObj = Camera.main.gameObject.GetComponentInChildren<VignetteAndChromaticAberration> ().gameObject.GetComponents<MonoBehaviour> ();
            if (mbObj != null) {
                for (int i = 0; i < mbObj.Length; i++) {
                    MonoBehaviour obj = mbObj [i];
                    Debug.Log (obj.GetType ());
                    if (Screen.width < 1500 && obj.GetType ().ToString () == "UnityStandardAssets.ImageEffects.TiltShift") {
                        obj.enabled = false;
                    }
                }
            }
            Hud.instance.gameObject.SetActive (true);
            Hud.instance.HideButtons (false);
        }
        BokehCanvas.ShowBokeh (bokeh);
        Camera.main.transform.rotation = rot;
        TouchCamera.CenterOn (center);
    }

    // Use this for initialization
    void  Start() {
        // Order matters: lots and special lots are collected before popLimits and LoadLots use
        // them, saved lots are loaded before HandleAbsence prices the time away, and zone demands
        // are computed after both.
        instance = this;
        EventSystem.current.pixelDragThreshold = 10;
        touchStart = new Dictionary<int, Vector3>();

		Debug.Log("minDrag: " + minDrag);
        //Load all cars
        carSpawns = GameObject.FindGameObjectsWithTag("carspawn");
        carContainer = GameObject.Find("cars");
        // Car path caches are static and would still point at the previous city's waypoints.
        Car.turnPoints = null;
        Car.nextPointCache = null;
        roadCars = new List<GameObject>();
        airPlanes = new List<GameObject>();
        boats = new List<GameObject>();

        //Load all lots
        GameObject[] lotsArr = GameObject.FindGameObjectsWithTag("lot");
        lots = new Lot[lotsArr.Length];

        int calculatedSmallLots = 0;
        int calculatedLargeLots = 0;
        for (int i = 0; i < lotsArr.Length; i++) {
            lots[i] = lotsArr[i].GetComponent<Lot>();
            // Special lots are recognised by their zone type, and the last one found of each type
            // wins.
            if (lots[i].type == ZoneType.Power) {
                powerLot = lots[i];
            } else if (lots[i].type == ZoneType.Bank) {
                bankLot = lots[i];
            } else if (lots[i].type == ZoneType.Airport) {
                airLot = lots[i];
            } else if (lots[i].type == ZoneType.Port) {
                boatLot = lots[i];
            }

            if(!lots[i].IsSpecial())
            {
                // Only non-special lots count towards the cap, and anything larger than 32 is a
                // large lot.
                if(lots[i].lotSize > 32)
                {
                    calculatedLargeLots++;
                } else {
                    calculatedSmallLots++;
                }
            }
        }
        // For example 10 large and 30 small lots give 10 * 4000 + 30 * 1000 = 70,000.
        popLimits [Player.cityLvl - 1] = calculatedLargeLots * popPerLargeLot + calculatedSmallLots * popPerSmallLot;
        MissionDefs.FindCurMission ();
        if (loadLots != null) {
            LoadLots(loadLots);
            loadLots = null;
            Hud.instance.UpdatePop();
        }
        if(loadAbsenceFromTicks != 0)
        {
            HandleAbsence(loadAbsenceFromTicks);
            loadAbsenceFromTicks = 0;
        }

        CalculateZoneDemands ();
        RefreshBuildCost();

        NBSoundManager.Init ();
	    if (!NBSoundManager.isMusicMuted) {
		    // Starts a random track only when music is not muted.
		    int randomTrack = RXRandom.Range (0, NBSoundManager._numTracks);
            NBSoundManager.PlayMusicTrack (randomTrack);
	    }
        dirLight = GameObject.Find("Sun").GetComponent<Light>();
        NBNotificationManager.Init ();
        NBAdManager.Init ();

        URLScheme.SetCallback(HandleUrl);
        NBSocial.Init((bool success) => HandleSocialAuth(success));

        _awakeTime = System.DateTime.Now.Ticks;

        // Highlights keys from city 5 onward for a player who has never held or spent any.
        if (Player.keys == 0 && Player.keysSpent == 0 && Player.cityLvl >= 5)
        {
            Hud.instance.SetKeysAttract(true);
        }
    }


    /// <summary>
    /// After a successful sign-in, either checks the cloud for a save tied to this social account
    /// and hands any found to Player, or sends the social id; a failed sign-in does nothing.
    /// </summary>
    public void HandleSocialAuth(bool succcess)
    {
        if(succcess)
        {
            if (NBSync.shouldCheckIfSocalSave())
            {
                NBSync.checkIfSocialHasSave((suc, pID, pSave) =>
                {
                    if (suc)
                    {
                        Player.HandleHasSocialSave(pID, pSave);
                    }
                    else
                    {
                        NBSync.sendSocialIDIfNeeded();
                    }
                });
            }
            else
            {
                NBSync.sendSocialIDIfNeeded();
            }
        }
    }

    /// <summary>
    /// Skips ahead by mins minutes: lots under construction get their build time set to now so they
    /// finish, then earnings for mins * 60 seconds are credited, so 30 minutes pays 1800 seconds.
    /// </summary>
    public void ApplyFastForward(float mins)
    {
        // Absorb offline build time
        for (int i = 0; i < lots.Length; i++)
        {
            if(lots[i].isBuilding())
            {
                lots[i].constructTime = System.DateTime.Now;
            }
        }
        // Apply Earnings
        DoEarnings(mins * 60);
    }

    /// <summary>
    /// City 1 earns nothing; otherwise it is 1, plus 2^i for each i from 2 to cityLvl - 1, plus
    /// 2^cityLvl scaled by how full the population is, all raised by the key bonus and truncated.
    /// </summary>
    public int KeysEarned()
    {
        if(Player.cityLvl == 1)
        {
            return 0;
        }
        int total = 1;
        for (int i = 2; i < Player.cityLvl; i++)
        {
            total += Mathf.RoundToInt(Mathf.Pow(2.0f, i));
        }

        // Pop
        float popRat = Mathf.Min(1.0f, (float)(GetPopulation() / popLimits[Player.cityLvl - 1]));
        // Ratio is capped at 1; in city 3 at half population with no bonus: 1 + 4 + round(8 * 0.5)
        // = 9 keys.
        total += Mathf.RoundToInt(Mathf.Pow(2.0f, Player.cityLvl) * popRat);

		return (int)(total * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicKeyBonus)));
    }

    public static int WorldNum()
    {
        // Eight cities per world: cities 1-8 are world 0, 9-16 world 1, 17 onward world 2.
        return (Player.cityLvl - 1) / 8;
    }
    public static int WorldNumForCity(int city)
    {
        return (city - 1) / 8;
    }

    public static double WorldCostMult()
    {
        // World 1 prices are 1000 times higher and world 2 prices 1,000,000 times; any other world
        // number keeps 1.
        switch(WorldNum())
        {
            case 1:
                return 1000;
            case 2:
                return 1000 * 1000;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Loads the city given by the current Player.cityLvl, so the level must be raised before this
    /// call; static state that would outlive the scene is reset first.
    /// </summary>
    public void Advance()
    {
        Car.turnPoints = null;
        Car.nextPointCache = null;
        Boat.turnPoints = null;

        carsUnlocked = 0;
        planesUnlocked = 0;
        boatsUnlocked = 0;
        bankEarn = double.MinValue;

        // DestroyImmediate removes the old city at once, and the new prefab's Awake then sets
        // instance before the HUD refresh and save below.
        DestroyImmediate(instance.gameObject);
        Debug.Log("instantiate city: Prefabs/city" + Player.cityLvl);
        Instantiate(Resources.Load("Prefabs/city" + Player.cityLvl));

        Resources.UnloadUnusedAssets();
        Hud.instance.ClearMenuCache();
        Hud.instance.UpdatePop();
        Player.Save();

        // Achievements exist only for reaching cities 3 to 8.
        switch (Player.cityLvl)
        {
            case 3:
                NBSocial.SubmitAchievement(NBSocial.Ach_City3, 100);
                break;
            case 4:
                NBSocial.SubmitAchievement(NBSocial.Ach_City4, 100);
                break;
            case 5:
                NBSocial.SubmitAchievement(NBSocial.Ach_City5, 100);
                break;
            case 6:
                NBSocial.SubmitAchievement(NBSocial.Ach_City6, 100);
                break;
            case 7:
                NBSocial.SubmitAchievement(NBSocial.Ach_City7, 100);
                break;
            case 8:
                NBSocial.SubmitAchievement(NBSocial.Ach_City8, 100);
                break;
        }

        NBNotificationManager.Register ();

        // Each city starts its own tutorial step past the shared steps.
        Player.tutStep = TutorialFocus.LastTutStep + Player.cityLvl;
        Hud.ShowCurrentTutStep();
    }


    /// <summary>
    /// Decides whether to ask for a review: a stored block ends it for good, and otherwise the
    /// prompt is due two days after first check for the current app version.
    /// </summary>
    public static void CheckReviewRequest()
    {
        if(PlayerPrefs.HasKey("rr_block"))
        {
            return;
        }
        string rrVer = string.Empty;
        if(PlayerPrefs.HasKey("rr_ver"))
        {
            rrVer = PlayerPrefs.GetString("rr_ver");
        }
        long rrlong = 0;
        if (PlayerPrefs.HasKey("rr_time"))
        {
            rrlong = long.Parse(PlayerPrefs.GetString("rr_time"));
        }
        // if zero or not the same version as this app
        if (rrlong == 0 || rrVer != AppUtil.VersionString())
        {
			rrlong = (DateTime.UtcNow.Ticks + TimeSpan.TicksPerDay * 2L);
            PlayerPrefs.SetString("rr_ver", AppUtil.VersionString());
            PlayerPrefs.SetString("rr_time", rrlong.ToString());
        }

        if(DateTime.UtcNow.Ticks > rrlong)
        {
            NavController.ShowDialog("Enjoying Bit City?", "It would mean a lot to the three of us here at VelreBex if you left us a review!",
                                     "No Thanks", "Sure!", ReviewRequestResponse);
            // long.MaxValue keeps the prompt from returning until the app version changes.
            PlayerPrefs.SetString("rr_time", long.MaxValue.ToString());
        }
    }

    /// <summary>
    /// Button 1 opens the store listing on Android or iPhone and does nothing on other platforms;
    /// any other button blocks future prompts.
    /// </summary>
    public static void ReviewRequestResponse(int buttonIndex, DlgStub dlg)
    {
        if(buttonIndex == 1)
        {
            string url = null;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    url = "market://details?id=com.velrebex.bitcity";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    url = "https://itunes.apple.com/us/app/bit-city/id914343148?mt=8";
                    break;
            }

            if(url != null)
            {
                Application.OpenURL(url);
            }
        }
        else
        {
            PlayerPrefs.SetString("rr_block", "yes");
        }
    }
    
    /// <summary>
    /// Restores saved state for each lot present in lotDatas by object name: "l" level, "r"
    /// rotation, "z" zone, "f" building fab, "b" build time and "h" historical flag; a value of an
    /// unexpected boxed type is ignored.
    /// </summary>
    public void LoadLots(Dictionary<string, DSO> lotDatas)
    {
        // Owned counts are rebuilt from the loaded levels; totalLotLvls is added to, so it relies
        // on a fresh City starting at 0.
        smallLotsOwned = largeLotsOwned = 0;

        // Load in lot data
        for (int i = 0; i < lots.Length; i++)
        {
            Lot l = lots[i];
            if (lotDatas.ContainsKey(l.name))
            {
                // Lot was loaded
                DSO lotData = lotDatas[l.name];
                if (lotData != null)
                {
                    if (lotData.ContainsKey("l"))
                    {
                        if (lotData["l"].GetType() == 1L.GetType())
                        {
                            // A level-4 normal lot adds 3 to totalLotLvls and counts as owned.
                            l.lotLvl = (int)((long)lotData["l"]);
                        }

                        if (!l.IsSpecial())
                        {
                            // Tally Total Lot Levels
                            totalLotLvls += (l.rawLotLvl - 1);

                            // Tally Owned Lots
                            if (l.rawLotLvl > 1)
                            {
                                if (l.lotSize > 32)
                                {
                                    largeLotsOwned++;
                                }
                                else
                                {
                                    smallLotsOwned++;
                                }
                            }
                        }
                    }
                    if (lotData.ContainsKey("r") && lotData["r"].GetType() == 1.0d.GetType())
                    {
                        l.bRot = (float)((double)lotData["r"]);
                    }
                    if (lotData.ContainsKey("z") && lotData["z"].GetType() == 1L.GetType())
                    {
                        l.type = (ZoneType)((long)lotData["z"]);
                    }
                    if (lotData.ContainsKey("f"))
                    {
                        if (l.type == ZoneType.Power)
                        {
                            // The power lot's building is cleared first so the saved building
                            // replaces it.
                            l.MakeEmpty();
                        }
                        l.SetBuilding(BuildingDefs.infoWithFab((string)lotData["f"]));
                    }
                    if (lotData.ContainsKey("b"))
                    {
                        if (lotData["b"].GetType() == 1L.GetType())
                        {
                            // Saved times are stored relative to GameState.RefDateTicks.
                            l.constructTime = new System.DateTime((long)lotData["b"] + GameState.RefDateTicks);
                        }

                        // A loaded lot that has a building and a build time still in the future is
                        // finished at once.
                        if (l.constructTime > System.DateTime.Now && l.buildingInfo != null)
                        {
                            l.constructTime = System.DateTime.Now;
                        }
                    }
                    if (lotData.ContainsKey("h"))
                    {
                        l.historical = (bool)lotData["h"];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans every lot for the lowest CostToBuild and keeps that lot's next level; strict
    /// comparison keeps the first lot on ties.
    /// </summary>
    void RefreshBuildCost()
    {
        double minCost = double.MaxValue;
		for (int i = 0; i < lots.Length; i++)
		{
			if(lots[i].CostToBuild() < minCost)
			{
				minCost = lots[i].CostToBuild();
				nextLotUpgradeLvl = lots[i].lotLvl + 1;
			}
		}
		nextUpgradeCost = minCost;
        nextUpgradeCost = 0;
    }

    // Called every frame
    void Update()
    {
        // In the editor the mouse stands in for one finger with id 0; on devices each touch is
        // tracked by its finger id.
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchStart[0] = Input.mousePosition;
                touchStartTime = DateTime.Now;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                //Take Vectors
                touchEnd = Input.mousePosition;

                // Did user drag the mouse or just tap?
                float dragMagnitude = (touchEnd - touchStart[0]).magnitude;
                // A release counts as a tap only if it moved less than minDrag from its press, and
                // only above the bottom HUD band, since screen y grows upward.
                if(dragMagnitude < minDrag)
                {
                    if(Input.mousePosition.y > Hud.BotHudHeight)
                    {
                        //Take ray
                        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        // Process any hit made
                        HandleRayHits(Physics.RaycastAll(ray));
                    }
                }
            }
        }
        else
        {
            // Clean dictionary
            if (Input.touchCount == 0 && touchStart.Count > 0)
            {
                // Drops entries for fingers that lifted without an Ended phase being seen.
                touchStart.Clear();
            }

            // Loop over each touch
            foreach(Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    touchStart[touch.fingerId] = touch.position;
                    touchStartTime = DateTime.Now;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    //Take Vectors
                    touchEnd = touch.position;

                    // Did user drag the mouse or just tap?
                    float dragMagnitude = (touchEnd - touchStart[touch.fingerId]).magnitude;
                    // Same tap test as the editor path, using this finger's own press position.
                    if(dragMagnitude < minDrag)
                    {
                        if(touch.position.y > Hud.BotHudHeight)
                        {
                            //Take ray
                            ray = Camera.main.ScreenPointToRay(touch.position);

                            // Process any hit made
                            HandleRayHits(Physics.RaycastAll(ray));
                        }
                    }
                }
            }
        }

        // Double Time
        if(Player.infinite)
        {
            // Infinite boost keeps double time running by refilling the boost each frame.
            Time.timeScale = 2.0f;
            Player.boostLeft = double.MaxValue;
        }
        else if(Player.boostLeft > 0)
        {
            Time.timeScale = AUTOMATE ? 100.0f : 2.0f;
            // boostLeft counts real seconds: scaled delta time divided by the scale, so at 2x a
            // 0.066 s scaled frame uses up 0.033 s.
            Player.boostLeft -= Time.deltaTime / (AUTOMATE ? 100.0f : 2.0f);
        }
        else
        {
            if(Time.timeScale > 1.0f)
            {
                // Runs once when a boost ends, because the scale is reset to 1 right after.
                DoubleTimeExpired();
            }
            Time.timeScale = 1.0f;
        }

        // Uses scaled delta time, so double time also doubles income.
        DoEarnings(Time.deltaTime);
        CheckCarSpawn ();
        CheckPlaneSpawn();
        CheckBoatSpawn();

        if (UpgradeDefs.GetVar(UpgradeVar.ABuild11S) != 0)
        {
            // Elapsed wall-clock ticks are stretched by the time scale, and the interval is whole
            // seconds of 11 plus ABuild11S divided by the bot speed factor; with ABuild11S 1 and
            // BotSpeedMult 0.2 that is 12 / 1.2 = 10 s, or 5 real seconds at 2x.
            double tickTime = ((System.DateTime.Now.Ticks - lastABTime) * Time.timeScale);
            double autoTicks = ((long)(11.0d + UpgradeDefs.GetVar(UpgradeVar.ABuild11S))) * TimeSpan.TicksPerSecond;
            autoTicks /= (1.0d + UpgradeDefs.GetVar(UpgradeVar.BotSpeedMult));
            Hud.instance.UpdateAutoBar((float)(tickTime / autoTicks));
            if (tickTime > autoTicks)
            {
                // The timer restarts even when building is disabled, so a disabled cycle is
                // skipped rather than retried.
                lastABTime = System.DateTime.Now.Ticks;
                if (Hud.IsBuildEnabled())
                {
                    DoBuildingUpgrade(false);
                }
            }
        }
        else
        {
            Hud.instance.UpdateAutoBar(0);
        }
            
        // Once per wall-clock second, independent of time scale.
        if (System.DateTime.Now.Ticks - _lastMusicCheckTime >= 1 * TimeSpan.TicksPerSecond) {
		    _lastMusicCheckTime = System.DateTime.Now.Ticks;
		    NBSoundManager.CheckTrackComplete ();
            NBAdManager.TryCache();
	    }
        // Check mission props
        if(MissionDefs.CurMissionType() == MissionType.PopulationReached)
        {
			// Only the current mission type's measure is pushed each frame.
			MissionDefs.SetProgress(GetPopulation());
        }
        else if(MissionDefs.CurMissionType() == MissionType.HaveNumCars)
        {
            MissionDefs.SetProgress(carsUnlocked);
        }
        else if (MissionDefs.CurMissionType() == MissionType.HaveNumPlanes)
        {
            MissionDefs.SetProgress(planesUnlocked);
        }
        else if (MissionDefs.CurMissionType() == MissionType.HaveNumBoats)
        {
            MissionDefs.SetProgress(boatsUnlocked);
        }
        else if(MissionDefs.CurMissionType() == MissionType.BuildLvlPower)
        {
            MissionDefs.SetProgress(powerLot.lotLvl);
        }

        if(dirLight != null && !_shadowsDisabled)
        {
            // Past an orthographic size of 500 the camera is zoomed out far enough that shadows
            // are switched off.
            dirLight.shadows = (Camera.main.orthographicSize > 500 ? LightShadows.None : LightShadows.Hard);
        }

        if (Application.isEditor && AUTOMATE)
        {
            // Editor auto-play tries at most one of each purchase per frame and taps every vehicle
            // carrying a coin.
            AUTOTryBuyUpgrade();
            AUTOTryBuyLot();
            AUTOTryBuildLot();
            AUTOTryBuyCar();
            AUTOTryBuyPlane();
            AUTOTryBuyBoat();

            if (Player.boostLeft <= 0)
            {
                Player.boostLeft = 300;
            }

            #region Auto Collect Cars
            // Collects every car, plane and boat that currently carries a coin, as if it had been
            // tapped.
            for (int i = 0; i < City.instance.roadCars.Count; i++)
            {
                if(City.instance.roadCars[i].GetComponent<Car>().HasCoin())
                {
                    City.instance.roadCars[i].GetComponent<Car>().HandleTouch();
                }
            }
            #endregion

            #region Auto Collect Planes
            for (int i = 0; i < City.instance.airPlanes.Count; i++)
            {
                if(City.instance.airPlanes[i].GetComponent<Airplane>().HasCoin())
                {
                    City.instance.airPlanes[i].GetComponent<Airplane>().HandleTouch();
                }
            }
            #endregion

            #region Auto Collect Boats
            for (int i = 0; i < City.instance.boats.Count; i++)
            {
                if(City.instance.boats[i].GetComponent<Boat>().HasCoin())
                {
                    City.instance.boats[i].GetComponent<Boat>().HandleTouch();
                }
            }
            #endregion

            // Stops when the population equals this city's cap and reports the time taken, lot
            // spending and highest lot level.
            if (GetPopulation() == popLimits[(Player.cityLvl - 1)])
            {
                AUTOMATE = false;

                int maxLotLvl = 0;
                for (int i = 0; i < City.instance.lots.Length; i++)
                {
                    if(City.instance.lots[i].lotLvl > maxLotLvl)
                    {
                        maxLotLvl = City.instance.lots[i].lotLvl;
                    }
                }

                // Whole seconds since AUTOSTARTTIME, by integer tick division.
                double simSeconds = ((DateTime.Now.Ticks - AUTOSTARTTIME.Ticks) / TimeSpan.TicksPerSecond);
                string msg = "Sim Time: " + simSeconds.ToString("n0") + " (" + NBUtils.secondsToString((int)simSeconds) + ")";
                msg += "\nRJE Time: " + (simSeconds * 10d).ToString("n0") + " (" + NBUtils.secondsToString((int)simSeconds*10) + ")";
                msg += "\nLot Costs: " + Hud.PreSufStr(AUTOLotCosts) + Hud.NumSuffix(AUTOLotCosts, false);
                msg += "\nMax Lot Lvl: " + maxLotLvl;
                NBSoundManager.PlaySound("cheer");
                NavController.ShowDialog("City " + Player.cityLvl + " Completed", msg, string.Empty, "Continue");
            }
        }

        if(!PrettyCity.IsActive())
        {
            // Keeps the camera's ground point inside the scroll bounds, except while PrettyCity is
            // active.
            Vector3 center = TouchCamera.LookingAtXZ();
            Vector3 clamped = new Vector3(center.x, center.y, center.z);
            clamped.x = Mathf.Clamp(clamped.x, minScroll.x, maxScroll.x);
            clamped.z = Mathf.Clamp(clamped.z, minScroll.z, maxScroll.z);
            if (clamped != center)
            {
                TouchCamera.CenterOn(clamped);
            }
        }
    }

    /// <summary>
    /// Offers a restart only when no dialog is up, and shows the restart button only when no menu
    /// is open.
    /// </summary>
    void DoubleTimeExpired()
    {
        if(!NavController.IsShowingDialog())
        {
            NavController.ShowDialog("Double Time Expired!", "Visit the Boost Menu at any time to start again!",
                                     (Hud.instance.showingMenu == null ? "Restart" : string.Empty), "Continue", HandleDoubleTimeExpiredDialog);
        }
    }

    void HandleDoubleTimeExpiredDialog(int buttonIndex, DlgStub dlg)
    {
        // Button 0 opens the boost menu and starts double time straight away.
        if(buttonIndex == 0)
        {
            Hud.ShowBoostMenu();
            if(Hud.instance.showingMenu != null)
            {
                BoostMenu menu = Hud.instance.showingMenu.GetComponent<BoostMenu>();
                if(menu != null)
                {
                    menu.DoubleTimeTapped();
                }
            }
        }
    }

    /// <summary>
    /// Counts lots whose build time is still in the future, meaning construction is under way.
    /// </summary>
    public int constructionCount()
    {
        int ret = 0;
        DateTime now = DateTime.Now;
        for (int i = 0; i < lots.Length; i++)
        {
            if (lots[i].constructTime > now)
                ret++;
        }
        return ret;
    }

    // Calculated power usage as 'population'
    static double RawPowerPopLimit()
    {
        // With no power lot there is no limit; from level 16 the limit is always one above the
        // population so it is never passed; otherwise it is (5 * L * L + 5) * 1000, so level 3
        // allows 50,000.
        if(instance == null || instance.powerLot == null)
        {
            return 0;
        }

        if (instance.powerLot.lotLvl >= 16)
        {
            return instance.GetPopulation() + 1;
        }

        return (5 * instance.powerLot.lotLvl * instance.powerLot.lotLvl + 5) * popPerSmallLot;
    }

    public static double PowerPopLimit()
    {
        return RawPowerPopLimit();
    }

    public static double PowerLotLimit()
    {
        // Lot-level allowance of the power lot: L^1.5 * 200, so level 4 gives 8 * 200 = 1600; from
        // level 16 it is always one more than totalLotLvls.
        if(instance.powerLot == null)
        {
            return 0;
        }

        if (instance.powerLot.lotLvl >= 16)
        {
            return instance.totalLotLvls + 1;
        }

        return Mathf.Pow(instance.powerLot.lotLvl, 1.5f) * 200f;
    }

    public static double PowerUpgradePrice(int lvlAdj = 0)
    {
        return double.PositiveInfinity;
    }

    public static double PowerEarningPerLot(int lvlAdjust = 0)
    {
        // Per-second earning per owned lot: 50 per power level, raised by both power multipliers,
        // so level 3 with PowerLotMult 0.5 gives 150 * 1.5 = 225.
        if(instance.powerLot == null)
        {
            return 0;
        }

        int lvl = instance.powerLot.lotLvl + lvlAdjust;
        double b = lvl * 50;
        return b * (1d + UpgradeDefs.GetVar(UpgradeVar.PowerLotMult)) * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicPowerLotMult));
    }

    public static double PowerEarntingForTime(double seconds)
    {
        // Scales the per-lot rate by seconds and by every owned normal lot, small or large alike.
        return seconds * PowerEarningPerLot() * (City.instance.smallLotsOwned + City.instance.largeLotsOwned);
    }
		
	public static double LotPurchasePrice(Lot l)
	{
		// Counts spaces already taken, building or built, with a large lot taking four spaces.
		int numNormalLots = 0;
		for (int i = 0; i < City.instance.lots.Length; i++)
		{
			if (!City.instance.lots[i].IsSpecial())
			{
				if (City.instance.lots[i].isBuilding() ||
					!City.instance.lots[i].IsEmpty())
				{
					numNormalLots += (City.instance.lots[i].lotSize > 32 ? 4 : 1);
				}
			}
		}
		
		double totalCost = 0;
		// Each space the new lot adds is priced at (taken + k)^3.4 * 2000 and summed, so a large
		// lot pays for four steps.
		for (int i = 0; i < (l.lotSize > 32 ? 4 : 1); i++)
		{
            totalCost += Mathf.Pow(numNormalLots + (i + 1), 3.4f) * 2000f;
		}
		// A total above 15,000 is reduced by 15,000: with nothing taken the first small lot costs
		// 1^3.4 * 2000 = 2000, while with two taken it costs about 41.9 * 2000 - 15,000 ≈ 68,800,
		// before the world and epic multipliers.
		if (totalCost > 15000d)
		{
			totalCost -= 15000d;
		}
		
		return totalCost * WorldCostMult() * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicLotCostMult));
	}
	
	/// <summary>
	/// Returns "count" and "cost": how many empty lots of l's size could be bought one after
	/// another with current coins, and their combined price; both are zero when even the first is
	/// unaffordable.
	/// </summary>
	public static DSO AffordableLotsForSize(Lot l)
	{
		DSO retInfo = new DSO();
		retInfo["count"] = 0;
		retInfo["cost"] = 0d;
		
		if(Player.coins < LotPurchasePrice(l))
		{
			return retInfo;
		}
		
		// Tally Purchased
		int numNormalLots = 0;
		for (int i = 0; i < City.instance.lots.Length; i++)
		{
			if (!City.instance.lots[i].IsSpecial())
			{
				if (City.instance.lots[i].isBuilding() ||
					!City.instance.lots[i].IsEmpty())
				{
					numNormalLots += (City.instance.lots[i].lotSize > 32 ? 4 : 1);
				}
			}
		}
		
		int numCounted = 0;
		double cumulCost = 0;
		for (int i = 0; i < City.instance.lots.Length; i++)
		{
			// First check if we can afford the cost of this lot WITHOUT adding the cost of the last
			Lot tLot = City.instance.lots[i];
			
			// Skip special and buildings being built and build lots
			if(!tLot.IsSpecial() && tLot.IsEmpty() && !tLot.isBuilding() && tLot.lotSize == l.lotSize)
			{
				// Get the number of spaces this lot takes
				int spacesTemp = (tLot.lotSize > 32 ? 4 : 1);
				
				// Get the price of this size lot
				double totalTemp = 0;
				// Same pricing as LotPurchasePrice, but taken spaces grow with each lot counted,
				// so every further lot is dearer.
				for (int j = 0; j < (l.lotSize > 32 ? 4 : 1); j++)
				{
                    totalTemp += Mathf.Pow(numNormalLots + (j + 1), 3.4f) * 2000f;
				}
				if (totalTemp > 15000d)
				{
					totalTemp -= 15000d;
				}
				double thisCost = totalTemp * WorldCostMult() * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicLotCostMult));
				
				// Check by adding this cost
				if(Player.coins >= (cumulCost + thisCost))
				{
					// The loop stops at the first lot the running total can't cover, even if a
					// later one would be cheaper.
					numNormalLots += spacesTemp;
					cumulCost += thisCost;
					numCounted++;
				}
				else
				{
					retInfo["cost"] = cumulCost;
					retInfo["count"] = numCounted;
					return retInfo;
				}
			}
		}
		
		retInfo["cost"] = cumulCost;
		retInfo["count"] = numCounted;
		return retInfo;
	}

    static double RawBankPercentage()
    {
        // A percentage: the share of away-time earnings paid on return.
        return 10;
    }

    public static double RegionalBranchProfitRate()
    {
        return 0.01;
    }

    public static double CurrentBranchProfit(double seconds)
    {
        // Uses the earn rate stored by the previous DoEarnings call; at bank level 10 with
        // earnRate 1000 one second gives 1000 * 0.01 * 1.02 = 10.2.
        return seconds * Player.earnRate * RegionalBranchProfitRate() * (1d + (instance.bankLot.lotLvl * 0.002));
    }

    public static double BankPercentage()
    {
        // EpicIEMult adds percentage points here, so 0.5 turns 10 percent into 10.5.
        return RawBankPercentage() + UpgradeDefs.GetVar(UpgradeVar.EpicIEMult);
    }

    #region BankLot2
    static int RawBankMinCap()
    {
        // Minutes of absence the bank covers: 15 per bank level, so level 4 covers 60 minutes;
        // HandleAbsence and the pause notification convert it to seconds.
        if (instance == null || instance.bankLot == null)
        {
            return 0;
        }

        return (15 * instance.bankLot.lotLvl);
    }

    public static int BankMinCap()
    {
        // The epic multiplier scales the minutes and the result is truncated to whole minutes.
        return (int)(RawBankMinCap() * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicBankCapMult)));
    }

    static double RawBankCapacity(int lvlAdj = 0)
    {
        // (10 * level)^4.5, so level 1 holds about 31,623; lvlAdj lets callers price a future
        // level.
        if (instance == null || instance.bankLot == null)
        {
            return 0;
        }

        return Mathf.Pow(10 * (instance.bankLot.lotLvl + lvlAdj), 4.5f);
    }

    public static double BankCapacity(int lvlAdj = 0)
    {
        return RawBankCapacity(lvlAdj) * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicBankCapMult));
    }

    public static double BankUpgradePrice(int lvlAdj = 0)
    {
        // 10^(4 + level / 2) times the world multiplier, so level 3 costs about 316,228 in world
        // 0.
        return Mathf.Pow(10, 4 + (instance.bankLot.lotLvl / 2f)) * WorldCostMult();
    }
    #endregion

    /// <summary>
    /// Weighs each owned normal lot as 1 space, or 4 if large, sums them per zone, and turns each
    /// zone's share into a demand category.
    /// </summary>
    public static void CalculateZoneDemands()
    {
        if(instance == null || instance.lots == null)
        {
            return;
        }

		instance.demandBus = instance.demandRes = instance.demandServ = 0;
		float total = 0f;
		float busTotal = 0f;
		float resTotal = 0f;
		float servTotal = 0f;
        float temp = 0;
		for(int i = 0; i < instance.lots.Length; i++)
		{
			Lot l = instance.lots[i];
			if(!l.IsSpecial() && l.rawLotLvl > 1)
			{
                temp = 1.0f;
                if (l.lotSize > 32) {
                    temp = 4.0f;
                }
				total += temp;
				if(l.type == ZoneType.Residential)
				{
					resTotal += temp;
				}
				else if(l.type == ZoneType.Business)
				{
					busTotal += temp;
				}
				else if(l.type == ZoneType.Service)
				{
					servTotal += temp;
				}
			}
		}
		
		// A zone with nothing owned gets share 0 rather than dividing by the total.
		if(busTotal == 0)
		{
			instance.percentBus = 0;
		}
		else
		{
			instance.percentBus = busTotal/total;
		}
		if(resTotal == 0)
		{
			instance.percentRes = 0;
		}
		else
		{
			instance.percentRes = resTotal/total;
		}
		if(servTotal == 0)
		{
			instance.percentServ = 0;
		}
		else
		{
			instance.percentServ = servTotal/total;
		}
		
		instance.demandRes = demandCatForPercentage(instance.percentRes, total);
		instance.demandBus = demandCatForPercentage(instance.percentBus, total);
		instance.demandServ = demandCatForPercentage(instance.percentServ, total);
	}
	
	static int demandCatForPercentage(float p, float totalOwned)
	{
		// Under six owned spaces every zone reports normal demand.
		if(totalOwned < 6)
		{
			return 0;
		}
		
		// A small share means the zone is scarce: with 10 spaces and 1 residential the share is
		// 0.1, giving -2.
		if(p <= 0.14f)
		{
			return -2;
		}
		else if(p <= 0.28f)
		{
			return -1;
		}
		else if(p <= 0.38f)
		{
			return 0;
		}
		else if(p <= 0.62f)
		{
			return 1;
		}
		else if(p > 0.62f)
		{
			return 2;
		}
		
		// Shouldn't happen because of ifs above
		return 0;
	}
	
	public static string DemandStringForZone(ZoneType z)
	{
		// Negative categories are shown as high demand because they come from a small share of
		// owned lots.
		int demandCat = DemandCatForZone(z);
        string res = string.Empty;
		switch(demandCat)
		{
		case -2:
            res = "Very High";
			break;
		case -1:
            res = "High";
			break;
		case 0:
            res = "Normal";
			break;
		case 1:
            res = "Low";
			break;
		case 2:
            res = "Very Low";
			break;
		default:
            res = "UNAVAIL";
			break;
		}

        return res;
	}

    public static string DemandColorForZone(ZoneType z)
    {
        // Normal and any unknown category share the grey colour.
        int demandCat = DemandCatForZone(z);
        string res = string.Empty;
        switch(demandCat)
        {
            case -2:
                res = "#32d400";
                break;
            case -1:
                res = "#81af14";
                break;
            case 1:
                res = "#c67516";
                break;
            case 2:
                res = "#bf3915";
                break;
            default:
                res = "#666666";
                break;
        }
        return res;
    }
	
	/// <summary>
	/// Zones other than the three normal ones always report category 0.
	/// </summary>
	public static int DemandCatForZone(ZoneType z)
	{
		switch(z)
		{
		case ZoneType.Business:
			return instance.demandBus;
		case ZoneType.Residential:
			return instance.demandRes;
		case ZoneType.Service:
			return instance.demandServ;
		default:
			return 0;
		}
	}
		
	#region Vehicle Costs

    public static double CarCost(int carIndex)
    {
		// 20,000 plus 1500^(1 + 0.17 * index), scaled by 0.62 and the multipliers; car 0 costs
		// (20,000 + 1500) * 0.62 = 13,330 in world 0.
		double a = 20000f + Mathf.Pow(1500f, 1f + 0.17f * carIndex);
		a *= 0.62 * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicCarCostMult));
        a *= WorldCostMult();
        return a;
    }

    public static double BoatCost(int boatIndex)
    {
        // 0.8 * 740^(3 + 0.5 * index), worked in float precision; boat 0 costs about 0.8 * 405
        // million.
        double a = 0.8d * Mathf.Pow(740f, 1f + 0.5f * boatIndex + 2f);
        a *= WorldCostMult();
        return a * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicBoatCostMult));
    }

	void CheckCarSpawn()
	{
		// Spawn car..?
		if(roadCars.Count < (carsUnlocked * ((Player.cityLvl - 1) % 8 + 1)) && ((RXRandom.Int() % 10) == 0))
		{
			// Target is unlocked cars times the city's place within its world (1 to 8), so two
			// unlocked cars in city 3 allow six; only about one frame in ten tries.
			TrySpawnCar();
		}
	}

    void CheckPlaneSpawn()
    {
        // Spawn plane..?
        if(airPlanes.Count < planesUnlocked && (RXRandom.Int()%10) == 0)
        {
            // Unlike cars, one plane is allowed per unlocked plane.
            TrySpawnPlane();
        }
    }

    void CheckBoatSpawn()
    {
        if(boats.Count < boatsUnlocked && (RXRandom.Int()%10)==0)
        {
            TrySpawnBoat();
        }
    }

	public static double PlaneCost(int planeIndex)
	{
		// 755^(1 + 0.5 * (index + 2)), so plane 0 costs 755^2 = 570,025 before multipliers.
		double a = Mathf.Pow(755f, 1f + 0.5f * (planeIndex + 2));
		a *= WorldCostMult();
		return a * (1d + UpgradeDefs.GetVar(UpgradeVar.EpicPlaneCostMult));
    }

    #endregion

    public void subtractLotFromOwnedCount(bool isLarge)
    {
        if(isLarge) {
			largeLotsOwned--;
        } else {
			smallLotsOwned--;
		}
    }

    // Upgrades the lots with the oldest construction date
    public void DoBuildingUpgrade(bool playSound = true, Lot forceLot = null, bool instant = false)
    {
        // The coin check covers only the lot upgrade; the power lot check at the end runs on every
        // call.
        if (Player.coins >= nextUpgradeCost)
        {
            // Find soonest completing lot
            long minTicks = long.MaxValue;
            Lot lotToUpgrade = null;

            // Update owned counts of lots
            smallLotsOwned = largeLotsOwned = 0;
            // Owned counts and the special building set are rebuilt from scratch on each call, so
            // they are current before the new building is chosen.
            builtUnlockedBuildings.Clear();

            for (int i = 0; i < lots.Length; i++)
            {
                // Update owned lots
                if (!lots[i].IsSpecial() &&
                    (lots[i].rawLotLvl > 1 || !lots[i].IsEmpty()))
                {
                    // A lot counts as owned once it is above level 1 or holds a building.
                    if (lots[i].lotSize > 32) {
                        largeLotsOwned++;
                    } else {
                        smallLotsOwned++;
                    }
                }

                // Update unlocked buildings
                if (!lots[i].IsSpecial() && lots[i].rawLotLvl > 1)
                {
                    // The building under construction counts, otherwise the standing one.
                    string fab = null;
                    if (lots[i].isBuilding())
                    {
                        fab = (string)lots[i].toBuildInfo()["fab"];
                    }
                    else if (lots[i].buildingInfo != null)
                    {
                        fab = (string)lots[i].buildingInfo["fab"];
                    }
                    if (fab != null && Player.buildings.ContainsKey(fab))
                    {
                        builtUnlockedBuildings[fab] = true;
                    }
                }

                // Find Soonest
                if (!lots[i].IsSpecial() && lots[i].rawLotLvl > 1 &&
                    !lots[i].isBuilding() && lots[i].constructTime.Ticks < minTicks)
                {
                    // Picks the upgraded, idle lot built longest ago, so upgrades cycle through
                    // lots oldest first.
                    minTicks = lots[i].constructTime.Ticks;
                    lotToUpgrade = lots[i];
                }
            }

            if (lotToUpgrade == null)
            {
                // Without an idle owned lot nothing is upgraded; the buy-land hint only appears in
                // city 1.
                if (Player.cityLvl == 1)
                {
                    Debug.Log("TotalLotLvls: " + totalLotLvls);
                    NavController.ShowDialog("Buy Land", "You must purchase an empty lot by tapping on it to enable construction.", string.Empty, "Continue");
                }
                return;
            }

            Lot upgradeThis = lotToUpgrade;
            if (forceLot != null)
            {
                // A forced lot only replaces the choice once some candidate exists.
                upgradeThis = forceLot;
            }

            DSO info = upgradeThis.buildingInfo;
            // Historical lots keep their current building; others draw a random one for their
            // size, zone and level.
            if (!upgradeThis.historical)
            {
                info = BuildingDefs.randInfo(upgradeThis.lotSize, upgradeThis.type, upgradeThis.lotLvl, builtUnlockedBuildings);
                int tryCount = 10;
                // Ensure new building is new model
                if (!upgradeThis.IsEmpty())
                {
                    // Up to 10 redraws try to avoid putting the same model back on the lot.
                    while (tryCount > 0 && info["fab"].ToString() == upgradeThis.building.name)
                    {
                        tryCount--;
                        info = BuildingDefs.randInfo(upgradeThis.lotSize, upgradeThis.type, upgradeThis.lotLvl, builtUnlockedBuildings);
                    }
                }
            }

            // The level rises by one from the raw level before the lot is cleared for the new
            // building.
            upgradeThis.lotLvl = (upgradeThis.rawLotLvl + 1);
            upgradeThis.MakeEmpty();

            if (instant)
            {
                // Instant builds finish now and refresh the count for a building-count mission
                // when the new fab is the one it asks for.
                upgradeThis.SetBuilding(info);
                upgradeThis.constructTime = System.DateTime.Now;
                if (MissionDefs.CurMissionType() == MissionType.HaveNumFabs)
                {
                    string curMFab = (string)MissionDefs.CurrentMission()["fab"];
                    if ((string)info["fab"] == curMFab)
                    {
                        int fabCount = 0;
                        for (int k = 0; k < City.instance.lots.Length; k++)
                        {
                            if (City.instance.lots[k].buildingInfo != null &&
                                (string)City.instance.lots[k].buildingInfo["fab"] == curMFab)
                            {
                                fabCount++;
                            }
                        }
                        MissionDefs.SetProgress(fabCount);
                    }
                }
            }
            else
            {
                upgradeThis.StartConstruction(info);
            }

            // Add to unlocked buildings
            if (Player.buildings.ContainsKey((string)info["fab"]))
            {
                // A special building the player owns marks the lot historical, so later upgrades
                // keep that building.
                upgradeThis.historical = true;
            }

            NBSocial.IncrementEvent(NBSocial.Evt_BuildingsConstructed, 1);
            totalLotLvls++;

            // Apply upgrade bonuses
            if (UpgradeDefs.GetVar(UpgradeVar.BuildUpgradeMult) > 0)
            {
                // Bonus levels add on top: raw level 3 becomes 4, and with a bonus of 2 the lot
                // ends at 6 while totalLotLvls grows by 3 in total.
                int lvlBonus = (int)UpgradeDefs.GetVar(UpgradeVar.BuildUpgradeMult);
                upgradeThis.lotLvl = upgradeThis.rawLotLvl + lvlBonus;
				totalLotLvls += lvlBonus;
            }

            Player.coins -= nextUpgradeCost;
            nextUpgradeCost = 0;
            if (playSound)
            {
                NBSoundManager.PlaySound("Construction");
            }

            if (MissionDefs.CurMissionType() == MissionType.BuildingsConstructed)
            {
                MissionDefs.AddProgress(1);
            }
            else if (MissionDefs.CurMissionType() == MissionType.BuildLvlLot)
            {
                if (MissionDefs.curMissionProg < upgradeThis.lotLvl)
                {
                    MissionDefs.SetProgress(upgradeThis.lotLvl);
                }
            }

            if (playSound)
            {
                // Save at most every 10 seconds
                if (System.DateTime.Now.Ticks - Player.LastSaveTicks > TimeSpan.TicksPerSecond * 10)
                {
                    // Only sound-playing calls save, and then at most once per 10 seconds.
                    Player.Save();
                }
            }

            if (Player.boostLeft == 0 && Player.keys == 0 && Player.cityLvl == 1 && Player.tutStep == -1)
            {
                // Check for down to 2 empty lots
                int count = 0;
                // Once the city 1 tutorial is done and the player has no boost and no keys, a free
                // double time demo is offered when exactly two empty lots remain.
                for (int i = 0; i < lots.Length; i++)
                {
                    if (!lots[i].IsSpecial() && lots[i].IsEmpty())
                    {
                        count++;
                    }
                }

                if (count == 2)
                {
                    NavController.ShowDialog("Double Time Demo", "Double Time is a boost that can be started from the green <b>Boosts</b> menu. Here is a free demo!",
                                             string.Empty, "Double Time", HandleDoubleTimeDemoDlg);
                }
            }
        }

        // Check power limit
        if (instance.GetPopulation() > City.PowerPopLimit())
        {
            // When population passes the power limit, the power lot moves up a level, but only if
            // a building exists for the requested level built from the world number and the next
            // power level.
            DSO newInfo = BuildingDefs.randInfo(instance.powerLot.lotSize, instance.powerLot.type, 1000 * WorldNum() + instance.powerLot.lotLvl + 1, null);
            if (newInfo != null)
            {
                Debug.Log("newInfo: " + newInfo["fab"]);
                instance.powerLot.lotLvl++;
                instance.powerLot.MakeEmpty();
                instance.powerLot.SetBuilding(newInfo);
            }
        }
    }

    public void HandleDoubleTimeDemoDlg(int btnIndex, DlgStub dlg)
    {
        // Grants a full double time boost in seconds whichever button was pressed.
        Player.boostLeft = BoostMenu.dtDuration * 60;
    }

    #region Some Public Getters
    public long GetLastEarnTime()
    {
        return lastEarningsTime;
    }

	public int NormalLotCount()
	{
		int count = 0;
		for(int i = 0; i < lots.Length; i++)
		{
			if(!lots[i].IsSpecial())
			{
				count++;
			}
		}
		return count;
	}
	
	public double NextUpgradeCost()
	{
		return nextUpgradeCost;
	}
	
	public int NextLotUpgradeLvl()
	{
		return nextLotUpgradeLvl;
	}
	#endregion
	
	/// <summary>
	/// Sums lot income, vehicle and population upgrade income and power income for the given
	/// seconds, adds one percent per key held or spent, then adds the two bank branch profits,
	/// which the key bonus does not raise.
	/// </summary>
	double GetEarnings(float seconds)
	{
		double earnings = 0;
		foreach(Lot l in lots)
		{
			earnings += l.EarningsForSeconds (seconds);
		}
        earnings += carsUnlocked * UpgradeDefs.GetVar(UpgradeVar.CarEarnAmt) * seconds * (1d + UpgradeDefs.GetVar(UpgradeVar.CarEarnMult)) * (1d + UpgradeDefs.GetVar(UpgradeVar.VehicleEarnMult));
		earnings += planesUnlocked * UpgradeDefs.GetVar(UpgradeVar.PlaneEarnAmt) * seconds * (1d + UpgradeDefs.GetVar(UpgradeVar.PlaneEarnMult)) * (1d + UpgradeDefs.GetVar(UpgradeVar.VehicleEarnMult));
        earnings += boatsUnlocked * UpgradeDefs.GetVar(UpgradeVar.BoatEarnAmt) * seconds * (1d + UpgradeDefs.GetVar(UpgradeVar.BoatEarnMult)) * (1d + UpgradeDefs.GetVar(UpgradeVar.VehicleEarnMult));
        earnings += GetPopulation() * UpgradeDefs.GetVar (UpgradeVar.PopEarnAmt) * seconds;
        if(powerLot != null)
        {
            earnings += powerLot.lotLvl * UpgradeDefs.GetVar(UpgradeVar.PowerEarnAmt) * seconds;
            earnings += PowerEarntingForTime(seconds);
        }
        // With 20 keys everything summed so far is multiplied by 1.2.
        earnings += earnings * (Player.keysSpent + Player.keys) / (100d);
        earnings += seconds * _regionBankEarn * (RegionalBranchProfitRate());
        earnings += CurrentBranchProfit(seconds);
		return earnings;
	}

    public double GetPopulation()
    {
        // For example 5 small and 2 large owned lots give 5000 + 8000 = 13,000.
        return smallLotsOwned * popPerSmallLot + largeLotsOwned * popPerLargeLot;
    }

    /// <summary>
    /// One citizen per 10,000 earned, rounded down: 25,000 gives 2.
    /// </summary>
    public double PopGrowth(double awayEarning)
    {
        // $10,000 towards new citizens
        return Mathf.Floor((float)awayEarning / 10000.0f);
    }

	// Applies earnings and stores it for seconds
	void DoEarnings(float seconds)
	{
        // Negative coins are lifted to zero before crediting; earnRate is what CurrentBranchProfit
        // reads on the next call.
        if(Player.coins < 0)
        {
            Player.coins = 0;
        }
        double earn = GetEarnings(seconds);
		Player.coins += earn;
        Player.earnRate = earn / seconds;
		totalEarn += earn;

        // Only accumulates while an investment has set bankEarn above zero.
        if(bankEarn > 0)
        {
            bankEarn += (earn * InvestRate);
        }
        lastEarningsTime = System.DateTime.UtcNow.Ticks;
    }

    #region Touch Handling

    void HandleRayHits(RaycastHit[] hits)
    {
        // Taps are ignored while a dialog or menu is open, and within 5,000,000 ticks (half a
        // second) of a HUD toggle.
        if (hits.Length == 0 || NavController.IsShowingDialog() || Hud.instance.showingMenu != null)
            return;

        if (System.DateTime.Now.Ticks - Hud.instance.lastToggleTicks < 5000000f)
        {
            return;
        }

        RaycastHit hit = hits[0];
		
        // A vehicle carrying a coin wins at once; a lot hit is remembered but the search goes on,
        // so a later lot replaces an earlier one and waypoint hits are skipped.
        for(int i = 0; i < hits.Length; i++)
        {
            // Check some waypoint
            if(hits[i].transform.GetComponentInParent<CarPoint>() != null)
            {
                continue;
            }

            // Check for airplane with coins
            if(hits[i].transform.GetComponentInParent<Airplane>() != null &&
               hits[i].transform.GetComponentInParent<Airplane>().HasCoin())
            {
                hit = hits[i];
                break;
            }

            // Check for a car with coins
            if(hits[i].transform.GetComponentInParent<Car>() != null &&
               hits[i].transform.GetComponentInParent<Car>().HasCoin())
            {
                hit = hits[i];
                break;
            }
            // Check for a boat with coins
            if(hits[i].transform.GetComponentInParent<Boat>() != null &&
               hits[i].transform.GetComponentInParent<Boat>().HasCoin())
            {
                hit = hits[i];
                break;
            }

            // Check for a lot
            if(hits[i].transform.GetComponentInParent<Lot>() != null)
            {
                hit = hits[i];
            }
        }

        Lot l = hit.transform.GetComponentInParent<Lot>();
        Car c = hit.transform.GetComponentInParent<Car>();
        Boat b = hit.transform.GetComponentInParent<Boat>();
        Airplane a = hit.transform.GetComponentInParent<Airplane>();

        // A plane, car and boat on the chosen hit each get the touch.
        if(a != null)
        {
            // Did you click a plane?
            a.HandleTouch();
        }

        if(c != null)
        {
            // Did you click a car?
            c.HandleTouch();
            // Also collects coins from nearby cars, so one tap can clear a cluster.
            CollectCarCoinsAroundPoint(c.transform.position);
        }

        if(b != null)
        {
            // Did you click a boat?
            b.HandleTouch();
        }

        // Lots respond only outside photo mode and only when the chosen hit isn't a plane or car.
        if(!bokeh && a == null && c == null && l != null)
        {
            l.HandleTouch(touchStartTime);
        }
    }

    void CollectCarCoinsAroundPoint(Vector3 collectPoint)
    {
        // Collect all the coins really close to the car you clicked
        for(int i = 0; i < roadCars.Count; i++)
        {
            // A 64 by 64 square around the tapped car, ignoring height.
            Vector3 diff = roadCars[i].transform.position - collectPoint;
            if(Mathf.Abs(diff.x) < 32f && Mathf.Abs(diff.z) < 32f)
            {
                Car rc = roadCars[i].GetComponent<Car>();
                if(rc.HasCoin())
                {
                    rc.HandleTouch();
                }
            }
        }
    }
    #endregion

    #region Spawn Logic

    void TrySpawnCar()
    {
		// Refreshes the shared waypoint list, then picks a random waypoint as the spawn spot.
		Car.CheckPoints();
		
		int randNum = RXRandom.Range(0, Car.turnPoints.Length);

		GameObject gO = Car.turnPoints[randNum];

		CarPoint cp = gO.GetComponent<CarPoint>();

		for(int i = 0; i < roadCars.Count; i++)
        {
			GameObject rc = roadCars[i];

			var distance = (gO.transform.position - rc.transform.position).magnitude;

            // Spawning is skipped this time if any car is within 15 units of that spot.
            if(distance < 15f)
            {
                // Cancel spawning
                return;
            }
        }

        // Each car model repeats once per city step in the world: in city 3 cars 0-2 use model 0
        // and cars 3-5 model 1.
        string carFab = (string)CarDefs.infos[roadCars.Count / ((Player.cityLvl - 1) % 8 + 1)]["fab"];

        Quaternion initRot = new Quaternion();
        // The car starts facing opposite the waypoint's turn direction.
        initRot.SetLookRotation(-cp.vectorFromDir(cp.GetTurn()), Vector3.up);
		GameObject newCar = Instantiate(Resources.Load("Prefabs/" + carFab), gO.transform.position, initRot) as GameObject;

        newCar.transform.SetParent(carContainer.transform, true);
		newCar.GetComponent<Car> ().lastTurnPoint = gO;

		// Every child, inactive ones included, is moved to the "MoneyShot" layer.
		foreach (var trans in newCar.GetComponentsInChildren<Transform> (true))
		{
			trans.gameObject.layer = LayerMask.NameToLayer ("MoneyShot");
		}

        roadCars.Add(newCar);
    }

    void TrySpawnPlane()
    {
        // Definition keys carry the world number as a suffix, so world 1 reads "fab1" and
        // "speed1"; the speed is stored as a boxed double.
        string prefName = (string)PlaneDefs.infos[airPlanes.Count]["fab" + WorldNum()];
        float speed = (float)(double)PlaneDefs.infos[airPlanes.Count]["speed" + WorldNum()];

        GameObject newPlane = Instantiate(Resources.Load("Prefabs/" + prefName)) as GameObject;
        
        newPlane.GetComponent<Airplane>().SetSpeed(speed);
        newPlane.GetComponent<Airplane>().Respawn();
        // Planes and boats are parented to the city object, so they are destroyed with it.
        newPlane.transform.SetParent(gameObject.transform, true);

        foreach (var trans in newPlane.GetComponentsInChildren<Transform> (true))
        {
            trans.gameObject.layer = LayerMask.NameToLayer ("MoneyShot");
        }

        airPlanes.Add(newPlane);
    }

    void TrySpawnBoat()
    {
        Boat.CheckPoints();

        // Pick a random spawn point
        int randNum = RXRandom.Range(0, Boat.turnPoints.Length - 2);
        // The upper bound is exclusive, so the last two waypoints are never spawn points.
        GameObject gO = Boat.turnPoints[randNum];

        // See if any boats are too close to this spot
        for(int i = 0; i < boats.Count; i++)
        {
            GameObject b = boats[i];
            var distance = (gO.transform.position - b.transform.position).magnitude;
            // Boats need 300 units of clear water around the spawn point.
            if(distance < 300.0f)
            {
                // Cancel spawning
                return;
            }
        }

        // The model is chosen by how many boats exist, using world-suffixed definition keys like
        // planes.
        string boatFab = (string)BoatDefs.infos[boats.Count]["fab" + WorldNum()];
        float speed = (float)(double)BoatDefs.infos[boats.Count]["speed" + WorldNum()];
        GameObject newBoat = Instantiate(Resources.Load("Prefabs/" + boatFab)) as GameObject;
        newBoat.GetComponent<Boat>().SetSpeed(speed);
        newBoat.GetComponent<Boat>().Respawn(gO);
        newBoat.transform.SetParent(gameObject.transform, true);

        foreach (var trans in newBoat.GetComponentsInChildren<Transform> (true))
        {
            trans.gameObject.layer = LayerMask.NameToLayer ("MoneyShot");
        }

        // Add to global list
        boats.Add(newBoat);
    }
    #endregion

    #region Sleep, Resume, and Absence
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause: " + pauseStatus);
		// On pause, notifications are re-planned (bank full after BankMinCap minutes, and a gift
		// reminder in seven days when a special building is still available) before saving and
		// pushing; on resume, away earnings are paid from lastEarningsTime.
		if (pauseStatus)
		{
            NBNotificationManager.CancelAllNotifications();
            NBNotificationManager.ScheduleNotification (DateTime.UtcNow.AddSeconds (City.BankMinCap () * 60), "Bank Full!", "Your city's bank vault is full!", "Bit City", 1);

            // Schedule a won building notification?
            if(BuildingDefs.BuildingInfoList(true).Count > 0)
            {
                NBNotificationManager.ScheduleNotification(DateTime.UtcNow.AddDays(7), "Special Building Gift!", "You have a new special building!", "Bit City", 1);
            }
            Player.Save();
            NBSync.pushToServer();
		}
		else
		{
            _awakeTime = DateTime.Now.Ticks;
			// Clear out notifications
            NBNotificationManager.CancelAllNotifications ();

			// Resume game state
			HandleAbsence(lastEarningsTime);
            NBSync.getSaveIfNeeded();
            Resources.UnloadUnusedAssets();
        }
    }

    public static long AwakeTickTime()
    {
        if(instance == null)
        {
            return 0;
        }
        // Local ticks since the scene woke or last resumed, or 0 with no city.
        return System.DateTime.Now.Ticks - instance._awakeTime;
    }
		
	public void HandleAbsence(long leftTicks)
	{
        // Seconds away
        float awayTime = (DateTime.UtcNow.Ticks - leftTicks) / TimeSpan.TicksPerSecond;
        // Days away
        float daysAway = (DateTime.UtcNow.Ticks - leftTicks) / TimeSpan.TicksPerDay;

        // Tick differences are divided as whole numbers, giving whole seconds and days; the time
        // counted is capped at the bank's minutes, so a 60-minute bank caps at 3600 s.
        if (awayTime > BankMinCap() * 60)
        {
            awayTime = (BankMinCap() * 60);
        }

        // Calculate earnings
        double awayBankReal = GetEarnings(awayTime);
        // Only the bank percentage of full earnings is paid: 3600 s at 100 per second is 360,000,
        // and 10 percent of that is 36,000.
        double awayCoins = (awayBankReal) * BankPercentage() / 100d;
        Debug.Log("secsAway = " + awayTime);
        Debug.Log("awayCoins = " + awayCoins);
        totalEarn += awayCoins;

        // Seven or more days away unlocks a random special building not yet owned.
        if(daysAway >= 7) // One week gift
        {
            List<DSO> possibleBuildings = BuildingDefs.BuildingInfoList(true);
            if(possibleBuildings.Count > 0)
            {
                DSO info = possibleBuildings[RXRandom.Range(0, possibleBuildings.Count)];
                Player.buildings[(string)info["fab"]] = 1;
                NavController.ShowDialog(string.Empty, "Special Building Gift!\n<b>" + info["name"] + "</b> has been unlocked!",
                                         string.Empty, "Continue", null, null, (string)info["fab"]);
            }
        }

        // A minute or more away with something earned shows the welcome dialog, which pays on
        // close; shorter absences are credited silently.
        if(awayTime >= 60 && awayCoins > 0)
        {
            string showStr = "While away your city gained\n\n" + "<size=+10>" + "<sprite=1>" + "<b>" + Hud.PreSufStr(awayCoins) + Hud.NumSuffix(awayCoins, false) 
                    + "\n" + "<size=-8>" + "<color=#777777>" +  "Save more by upgrading your bank!";
            NavController.ShowDialog ("Welcome Back!", showStr,
                "Collect 2x! <size=-8>(video)", "Collect", HandleAbsenceDialog, awayCoins);
        }
        else
        {
            Player.coins += awayCoins;
        }

        // Check for sale triggering
        int lastSaleDay = -1;
        // A new sale building is chosen on the first absence handled each day of the year.
        if(PlayerPrefs.HasKey("sbsaleday"))
        {
            lastSaleDay = PlayerPrefs.GetInt("sbsaleday");
        }
        if(lastSaleDay != DateTime.Now.DayOfYear)
        {
            PlayerPrefs.SetInt("sbsaleday", DateTime.Now.DayOfYear);
            PlayerPrefs.DeleteKey("sbsalefab");
            List<DSO> possibleBuildings = BuildingDefs.BuildingInfoList(true);
            if(possibleBuildings.Count > 0)
            {
                DSO info = possibleBuildings[RXRandom.Range(0, possibleBuildings.Count)];
                PlayerPrefs.SetString("sbsalefab", (string)info["fab"]);
            }
        }
	}
	
	// Dialog handler after welcome back!
	public void HandleAbsenceDialog(int btnIndex, DlgStub dlg)
	{
        // Coins are paid whichever button is pressed; button 0 also stores the same amount so the
        // finished video pays it again, doubling it.
        awayVidCoins = 0;
        double giveCoins = (double)dlg.data;
        Debug.Log("HandleDlg, awayCoins: " + giveCoins);

        Player.coins += giveCoins;
        NBSoundManager.PlaySound("Bank");
        
        if (btnIndex == 0)
        {
            awayVidCoins = giveCoins;
            // The age and privacy agreement is asked only until ads have been offered once.
            if(!NBAdManager.adsOffered) {
                NavController.ShowDialog(string.Empty, AD_AGREEMENT, "No", "Yes", HandleAdOffer);
            } else {
                NBAdManager.PlayAd(AbsenceDoubleVideoFinished);
            }
        }
        else
        {
            TryPigReminder();
        }
        
        Player.Save();
	}

    public void HandleAdOffer(int btnIdx, DlgStub dlg) {
        NBAdManager.adsOffered = true;
        // Accepting the agreement plays the ad; the doubled coins are paid when it has finished.
        if (btnIdx == 1) {
            NBAdManager.adsDisabled = false;
            NBAdManager.PlayAd(AbsenceDoubleVideoFinished);
        }
    }
	
	public void AbsenceDoubleVideoFinished()
	{
        // Pays the stored amount once, then clears it.
        Player.coins += awayVidCoins;
        awayVidCoins = 0;
        NBSoundManager.PlaySound("Bank");

        TryPigReminder();
	}
	
	void TryPigReminder()
	{
        // Continues to the daily special building sale check.
        TrySpecialBldSale();
    }

    void HandlePigRemindDlg(int btnIndex, DlgStub dlg)
    {
        if(btnIndex == 1)
        {
            Hud.ShowIAPShop();
        }
    }

    void TrySpecialBldSale()
    {
        if(PlayerPrefs.HasKey("sbsalefab"))
        {
            // may be a sale...
            int saleShownDay = PlayerPrefs.GetInt("sbsaleshownday", -1);
            // The sale is shown at most once per day of the year, and only if its fab is still a
            // known building.
            if(saleShownDay != DateTime.Now.DayOfYear)
            {
                // Show the sale!
                DSO info = BuildingDefs.infoWithFab(PlayerPrefs.GetString("sbsalefab"));
                if(info != null)
                {
                    PlayerPrefs.SetInt("sbsaleshownday", DateTime.Now.DayOfYear);
                    NavController.ShowDialog(string.Empty, "Special Building Sale!\n<b>" + info["name"] + "</b> is 25% OFF today only!", "Continue", "View", HandleSpecialBldSaleDlg, info, (string)info["fab"]);
                }
            }
        }
    }

    void HandleSpecialBldSaleDlg(int btnIndex, DlgStub dlg)
    {
        if(btnIndex == 1)
        {
            // Opens the building shop focused on the building carried in the dialog data.
            Hud.ShowBuildingShop(true, false, (DSO)dlg.data);
        }
    }

    public void HandleInvestmentProfitDialog(int btnIndex, DlgStub dlg)
    {
        // Pays out the investment carried in the dialog data and ends it by putting bankEarn back
        // to its sentinel; button 0 then focuses the bank lot.
        double giveCoins = (double)dlg.data;
        Debug.Log("HandleInvestmentProfitDialog, giveCoins: " + giveCoins);

        Player.coins += giveCoins;

        bankEarn = double.MinValue;
        Player.Save();
        if (btnIndex == 0)
        {
            Hud.ShowBuildingFocus(bankLot);
        }
    }
    #endregion

    #region AUTO_MODE
    static void AUTOTryBuyLot()
    {
        Lot lot = null;

        // Buys the first level-1 normal lot it can afford, adds its price to the run's spending,
        // and builds on it straight away.
        for(int i = 0; i < instance.lots.Length; i++) {
            if(!instance.lots[i].IsSpecial()) {
                if(instance.lots[i].rawLotLvl == 1 &&
                    Player.coins >= LotPurchasePrice(instance.lots[i])) {
                    lot = instance.lots[i];
                    break;
                }
            }
        }

        // If we found a lot to buy
        if(lot != null && Player.coins >= LotPurchasePrice(lot))
        {
            AUTOLotCosts += LotPurchasePrice(lot);
            Player.coins -= LotPurchasePrice(lot);
            lot.lotLvl++;
            instance.totalLotLvls++;
            instance.DoBuildingUpgrade(true);
            AUTOInteractions++;
        }
    }

    static void AUTOTryBuildLot()
    {
        // Prioritize power lot
        if(Player.coins > PowerUpgradePrice())
        {
            // Draws a building for the next power level and applies it only if one exists.
            Lot powerLot = instance.powerLot;
            DSO powerInfo = BuildingDefs.randInfo(powerLot.lotSize, powerLot.type, powerLot.lotLvl + 1, null);
            if(powerInfo != null)
            {
                Player.coins -= PowerUpgradePrice();
                powerLot.lotLvl++;
                powerLot.MakeEmpty();
                powerLot.SetBuilding(powerInfo);
                AUTOInteractions++;
            }
        }
        // Build lot
        else if(Hud.IsBuildEnabled() && instance.constructionCount() < (instance.smallLotsOwned + instance.largeLotsOwned - 1))
        {
            // Builds only while fewer constructions are running than owned lots minus one.
            instance.DoBuildingUpgrade(true);
        }
    }

    static void AUTOTryBuyUpgrade()
    {
        // Buys at most one upgrade per call, the first affordable one in list order.
        lastAutoUpgrade = DateTime.Now.Ticks;
        
        for (int i = 0; i < UpgradeDefs.items.Count; i++) {
            DSO item = UpgradeDefs.items [i];
            
            // Items of type 0 are skipped, and other items unlock once the city number reaches
            // their type.
            if (item.ContainsKey ("t") && (int)item ["t"] == 0) {
                continue;
            }
            
            if (item.ContainsKey ("id")) {
                int type = (int)item ["t"];
                string id = (string)item ["id"];
                int count = 0;
                int max = (int)item ["max"];
                double bcp = (double)item ["bcp"];
                double eD = (double)item ["eD"];
                UpgradeVar uVar = (UpgradeVar)item ["var"];
                double varDelta = (double)item ["varDelta"];
                
                if (UpgradeDefs.uCounts.ContainsKey (id)) {
                    count = UpgradeDefs.uCounts [id];
                }

                if (count < max && type <= Player.cityLvl) {
                    // Price is (bcp * RefAmt)^(1 + (count + 1) * eD); with a base of 100, eD 0.1
                    // and none owned that is 100^1.1 ≈ 158.5.
                    double priceToBuy = Mathf.Pow ((float)(bcp * UpgradeDefs.RefAmt), (float)(1.0 + ((count + 1) * eD)));
                    if (Player.coins > priceToBuy) {
                        Player.coins -= priceToBuy;
                        count++;
                        UpgradeDefs.uCounts [id] = count;
                        UpgradeDefs.IncVar (uVar, varDelta);
						Player.pig += type;
                        NBSoundManager.PlaySound ("upgrade");
                        AUTOInteractions++;
                        return;
                    }
                }
            }
        }
    }

    static void AUTOTryBuyCar()
    {
        // Buys the next car while coins exceed its price and models remain.
        if(Player.coins > CarCost(carsUnlocked) && carsUnlocked < CarDefs.infos.Count)
        {
            Player.coins -= CarCost(carsUnlocked);
            carsUnlocked++;
            AUTOInteractions++;
        }
    }

    static void AUTOTryBuyPlane()
    {
        // Planes can only be bought in a city that has an airport lot.
        if(instance.airLot == null)
        {
            return;
        }

        if(Player.coins > PlaneCost(planesUnlocked) && planesUnlocked < PlaneDefs.infos.Count)
        {
            Player.coins -= PlaneCost(planesUnlocked);
            planesUnlocked++;
            AUTOInteractions++;
        }
    }

    static void AUTOTryBuyBoat()
    {
        // Boats can only be bought in a city that has a port lot.
        if(instance.boatLot == null)
        {
            return;
        }

        if(Player.coins > BoatCost(boatsUnlocked) && boatsUnlocked < BoatDefs.infos.Count)
        {
            Player.coins -= BoatCost(boatsUnlocked);
            boatsUnlocked++;
            AUTOInteractions++;
        }

    }
    #endregion
}
