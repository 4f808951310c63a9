/*
 * Controls one city lot: its zone type, level, the building prefab placed on it and timed
 * construction. StartConstruction records the target building, puts a crane on the lot and starts
 * a progress bar. Update polls the clock, swaps the crane for the real building once the deadline
 * passes, and then raises that building from below ground. EarningsForSeconds turns the level,
 * size, zone demand, upgrades and the building's boost into income. Special zones (bank, city
 * hall, parking, power, airport, port) pick their own building by world and level, earn nothing
 * and open their own Hud lists when tapped.
 */
using System;
using UnityEngine;

public class Lot : MonoBehaviour 
{
	public GameObject building;
	public Progress progress;
	
	private MeshRenderer lotMesh;
	
	public int lotSize;
	public ZoneType type = ZoneType.Residential;
	public bool historical = false;
	public string ForceFab;
	
	private int _lotLvl = 1;
	public DateTime constructTime;
	public DateTime constructStartTime;
	
	public float bRot = 0;
	
	private DSO toBuild;
	public DSO buildingInfo;
	
	private static float zLODMin = 100;
	private static float zLODMax = 300;
	
	private static float minShadowHeight = 8f;

	/*** CACHES ***/
	private double eBase;
	/// <summary>
	/// baseRateLvl records the level that baseRate was computed for. Setting it to 0 forces
	/// EarningsForSeconds to recompute.
	/// </summary>
	private double baseRate = 0d; int baseRateLvl;

	private static Material defMat = null;
	private static Camera mainCam = null;

	private float zLODVal;
	private bool lowLOD;
	private bool noShadows;
	private static DSO crane32Info;
	private static DSO crane64Info;
	
	public static ZoneType RandomType()
	{
		// Any value other than 0, 1 or 2 falls through to Residential.
		switch(RXRandom.Int() % 3)
		{
			case 0:
				return ZoneType.Residential;
			
			case 1:
				return ZoneType.Business;

			case 2:
				return ZoneType.Service;
			
			case 3:
				return ZoneType.Residential;
		}
		
		return ZoneType.Residential;
	}
	
	void Awake()
	{
		if(mainCam == null)
		{
			mainCam = Camera.main;
		}
		
		lotMesh = gameObject.GetComponentInChildren<MeshRenderer>();
		lotMesh.receiveShadows = true;
		
		// Special lots choose their building from a key of world times 1000 plus level. For
		// example, world 2 at level 3 gives 2003.
		if (IsSpecial())
		{
			DSO curBuilding = BuildingDefs.randInfo(lotSize, type, (City.WorldNum() * 1000) + lotLvl);

			SetBuilding(curBuilding);
		}
	}
	
	void Start () 
	{
		// Every vertex of the lot mesh is tinted green. Reading MeshFilter.mesh gives this lot its
		// own mesh instance, so other lots are not affected.
		Mesh mesh = GetComponentInChildren<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
        Color[] colors = new Color[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
            colors[i] = Color.green;
        mesh.colors = colors;
	}
	
	void Update () 
	{
		// This runs only in the editor. A non-empty ForceFab replaces the lot's building with that
		// prefab and marks the lot historical, which keeps bRot fixed.
		if(Application.isEditor && !string.IsNullOrEmpty(ForceFab))
		{
			if(IsEmpty())
			{
				SetBuilding(BuildingDefs.infoWithFab(ForceFab));
				historical = true;
			}
			else if((string)buildingInfo["fab"] != ForceFab)
			{
				MakeEmpty();
				SetBuilding(BuildingDefs.infoWithFab(ForceFab));
				historical = true;
			}
		}
		
		if(toBuild != null)
		{
			if(DateTime.Now >= constructTime)
			{
				MakeEmpty();
				SetBuilding(toBuild);
				
				// The finished building starts below ground by its own height. The rising branch
				// further down then lifts it into place.
				building.transform.localPosition = new Vector3(0,-building.GetComponentInChildren<MeshRenderer>().bounds.size.y,0);
				
				type = (ZoneType)toBuild["type"];
				toBuild = null;
				// Clearing the cached level forces a new base rate, because isBuilding() has just
				// turned false and the formula changes with it.
				baseRateLvl = 0;
                
                Hud.instance.UpdatePop();
                
                string flText = "lvl " + lotLvl;

		
                // A positive build bonus is paid in coins and shown in the floating text under the
                // level.
                double buildBonus = UpgradeDefs.GetVar(UpgradeVar.BuildEarnAmt);
                
                if(buildBonus > 0)
                {
                    flText += "\n<sprite=1>" + Hud.PreSufStr(buildBonus) + Hud.NumSuffix(buildBonus);
                    Player.coins += buildBonus;
                }
                
                Hud.FloatText(flText, gameObject.transform.position);
                
				// For a "have N of a prefab" mission, every lot in the city is counted again, not
				// just this one.
				if(MissionDefs.CurMissionType() == MissionType.HaveNumFabs)
				{
					string curFab = (string)MissionDefs.CurrentMission()["fab"];
					int curVal = 0;
       
					for(int i = 0; i < City.instance.lots.Length; i++)
					{
						if(City.instance.lots[i].buildingInfo != null)
						{
							if((string)City.instance.lots[i].buildingInfo["fab"] == curFab)
							{
								curVal++;
							}
						}
					}
					
					MissionDefs.SetProgress(curVal);
				}
			}
			else if(progress != null)
			{
				// The fraction is elapsed time over total time. For example, a 10 s build checked
				// 4 s after it started shows 0.4.
				long totalTicks = constructTime.Ticks - constructStartTime.Ticks;
				long curTicks = DateTime.Now.Ticks - constructStartTime.Ticks;
				
				progress.SetProgress((curTicks * 1f) / (totalTicks * 1f));
				progress.gameObject.SetActive(!City.instance.IsBokeh());
			}
		}
		else if(toBuild == null && building != null)
		{
			// The building rises 60 units per second and is clamped to a rest height of -1.
			// Arrival can advance tutorial step 1, or advance step 2 once the lot reaches level 5.
			if(building.transform.localPosition.y < -1)
			{
				building.transform.localPosition = new Vector3(0, building.transform.localPosition.y + (60 * Time.deltaTime), 0);
				
				if(building.transform.localPosition.y > -1)
				{
					building.transform.localPosition = new Vector3(0, -1, 0);
					
					if(Player.tutStep == 1)
					{
						Player.tutStep++;
						Hud.ShowCurrentTutStep();
					}
					else if(Player.tutStep == 2 && lotLvl >= 5)
					{
						Player.tutStep++;
						Hud.ShowCurrentTutStep();
					}
				}
			}
		}
	}

	public int rawLotLvl
	{
		get { return _lotLvl; }
	}
		   
	public int lotLvl
	{
		get 
		{
			if (IsSpecial())
				return _lotLvl;

			// Normal lots add the AddLotLvl upgrade on top of the stored level. Special lots use
			// only the stored level.
			return _lotLvl + (int)UpgradeDefs.GetVar(UpgradeVar.AddLotLvl);
		}
		set { _lotLvl = value; }
	}

	public bool IsSpecial()
	{
		return type == ZoneType.Bank
			|| type == ZoneType.Cityhall
			|| type == ZoneType.Parking
			|| type == ZoneType.Power
			|| type == ZoneType.Airport
			|| type == ZoneType.Port;
	}
	
	public bool isBuilding()
	{
		return toBuild != null;
	}
	
	public DSO toBuildInfo()
	{
		return toBuild;
	}
	
	public double CostToBuild()
	{
		if (IsSpecial())
			return double.MaxValue;

		// For example, a 32 lot at level 2 has an exponent of 1 + 4 × 0.25 = 2, so it costs 32² =
		// 1024. Special lots return MaxValue, which makes them unaffordable.
		return Mathf.Pow(lotSize,(1 + ((lotLvl + 2) * 0.25f)));
	}

	public double EarningsForSeconds(float seconds)
	{
		if (IsEmpty() || IsSpecial())
			return 0;

		// The base rate is cached per level; it is recomputed when lotLvl changes or construction ends.
		if(lotLvl != baseRateLvl)
		{
			// The linear part uses the previous level while the lot is under construction. For
			// example, a finished 32 lot at level 2 earns 5 × 2 + 2^1.85 ≈ 13.6 per second, and a
			// larger lot earns four times that.
			baseRate = (5 * (isBuilding()?lotLvl-1:lotLvl) + Mathf.Pow(lotLvl, 1.85f)) * (lotSize == 32?1:4);
			baseRateLvl = lotLvl;
		}
		eBase = baseRate * seconds;
		
		switch(type)
		{
			case ZoneType.Residential:
				eBase *= 1 + UpgradeDefs.GetVar(UpgradeVar.ResEarnMult);
				// Each demand category lowers earnings by 10 %. A category of 2 multiplies by 0.8.
				eBase *= 1 + (City.DemandCatForZone(ZoneType.Residential) * -0.1f);
				break;
			case ZoneType.Business:
				eBase *= 1 + UpgradeDefs.GetVar(UpgradeVar.BusEarnMult);
				eBase *= 1 + (City.DemandCatForZone(ZoneType.Business) * -0.1f);
				break;
			case ZoneType.Service:
				eBase *= 1 + UpgradeDefs.GetVar(UpgradeVar.ServEarnMult);
				eBase *= 1 + (City.DemandCatForZone(ZoneType.Service) * -0.1f);
				break;
		}
				
		eBase *= 1 + UpgradeDefs.GetVar(UpgradeVar.AllLotMult);
		if(lotSize > 32)
		{
			eBase *= 1 + UpgradeDefs.GetVar(UpgradeVar.LargeLotMult);
		}

		if (buildingInfo.ContainsKey("boost"))
		{
			// The boost is a percentage, so a boost of 25 adds 25 %.
			eBase += eBase * ((int)buildingInfo["boost"] / 100f);
		}
		
		return eBase;
	}

	public void HandleTouch(DateTime touchStartTime)
	{
        Debug.Log (gameObject.name + ": HandleTouch!");
        
        // Special lots open the list that matches their type. A normal finished lot opens the
        // building focus view.
        if(building != null && toBuild == null)
		{
			if(IsSpecial())
			{
				Debug.Log("Lot is special");
				if(type == ZoneType.Parking)
				{
					Hud.ShowCarList();
				}
				else if(type == ZoneType.Airport)
				{
					Hud.ShowPlaneList();
				}
				else if(type == ZoneType.Port)
				{
					Hud.ShowBoatList();
				}
				else if (type == ZoneType.Cityhall)
				{
					Hud.ShowUpgradeList();
				}
				else if (type == ZoneType.Bank)
				{
					Hud.ShowBankList();
				}
				else if (type == ZoneType.Power)
				{
					Hud.ShowBuildingFocus(this);
				}
			}
			else
			{
				Debug.Log("Normal Lot");
				Hud.ShowBuildingFocus(this);
			}
		}
		else if(building == null && toBuild == null && rawLotLvl == 1)
		{
			Debug.Log("Lot is EMPTY");
			Hud.ShowBuildingFocus(this);
		}
		else
		{
			Debug.Log ("Catchall, rawLotLvl: "+ rawLotLvl);
		}
	}
	
	public void StartConstruction(DSO bInfo)
	{
		toBuild = bInfo;
		buildingInfo = bInfo;
		// The time is the level, multiplied by 4 on large lots, minus the flat upgrade offsets,
		// then scaled by the epic multiplier. It is at least 1 s before being divided by
		// timeScale. For example, a level 3 large lot with no upgrades takes 12 s.
		float duration = Mathf.Max(1,(float)(((1+UpgradeDefs.GetVar(UpgradeVar.EpicBuildTimeMult)) * ((lotLvl * (lotSize > 32 ? 4 : 1)) - UpgradeDefs.GetVar(UpgradeVar.BuildTimeOff) - UpgradeDefs.GetVar(UpgradeVar.EpicBuildTimeOff))))) / Time.timeScale;
		constructStartTime = DateTime.Now;
		constructTime = DateTime.Now.AddSeconds(duration);
		
		// The crane entries are cached in statics shared by all lots and loaded on first use.
		if(crane32Info == null)
			crane32Info = BuildingDefs.infoWithFab("32x000");
			
		if(crane64Info == null)
			crane64Info = BuildingDefs.infoWithFab("64x000");
		
		// SetBuilding only places the crane when the lot is empty. Otherwise the existing building
		// stays.
		SetBuilding(lotSize > 32 ? crane64Info : crane32Info);
		
		building.transform.localPosition = new Vector3(0, -1, 0);
		
		if(progress != null)
		{
			Destroy(progress.gameObject);
		}
		
		// Any earlier progress bar is destroyed before a new one is made. On large lots the bar is
		// raised to a height of 47.
		GameObject prog = Instantiate(Resources.Load("Prefabs/progress")) as GameObject;
		prog.gameObject.transform.SetParent(gameObject.transform, false);
		progress = prog.GetComponent<Progress>();
		if(lotSize > 32)
			progress.transform.position = new Vector3(progress.transform.position.x, 47f, progress.transform.position.z);
		progress.SetProgress(0);
	}
	
	public void SetBuilding(DSO bInfo)
	{
		if(bInfo==null)
			return;
		if(IsEmpty())
		{
			// Construction entries leave buildingInfo unchanged, so the target set by
			// StartConstruction survives. Non-historical construction entries roll a new rotation.
			if((ZoneType)bInfo["type"] != ZoneType.Construction)
			{
				buildingInfo = bInfo;
			}
			else if(!historical)
				bRot = RXRandom.Range(0, 2) * 90;

			lotMesh.enabled = false;
			
			//Check if we're not a special building first
			if (IsSpecial())
			{
				Debug.Log("Looking for special building with size: "+ lotSize +", type: "+ type +", lvl: "+ ((City.WorldNum() * 1000) + lotLvl));
				// On special lots the passed entry is replaced by one chosen by world and level.
				bInfo = BuildingDefs.randInfo(lotSize, type, (City.WorldNum() * 1000) + lotLvl);
				Debug.Log("Setting special building: "+ bInfo["fab"]);
			}
	
			UnityEngine.Object buildingObj = Resources.Load("Prefabs/"+ bInfo["fab"]);
			GameObject newBuilding = Instantiate(buildingObj) as GameObject;
			newBuilding.transform.SetParent(gameObject.transform, false);
			newBuilding.transform.localPosition = new Vector3(0, -1, 0);
			
			if (!IsSpecial())
			{
				newBuilding.transform.Rotate(Vector3.up, bRot);
			}
			newBuilding.name = newBuilding.name.Replace("(Clone)", string.Empty);
			building = newBuilding;
			float heightReal = building.GetComponentInChildren<MeshRenderer>().bounds.size.y;
			// Buildings shorter than 8 units cast no shadows.
			if (heightReal < minShadowHeight) {
				noShadows = true;
				building.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			} else {
				noShadows = false;
				building.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			}
			// The LOD distance is a random value from 100 to 300, plus 20 per unit of height. For
			// example, a 10 unit building adds 200.
			zLODVal = RXRandom.Range(zLODMin, zLODMax);
			zLODVal += heightReal * 20f;
			
			if (defMat == null) defMat = Resources.Load("Materials/default") as Material;
			building.GetComponentInChildren<MeshRenderer>().sharedMaterial = defMat;
			foreach (Transform trans in building.GetComponentsInChildren<Transform>(true)) {
				// Every child is moved to the MoneyShot layer, including inactive ones.
				trans.gameObject.layer = LayerMask.NameToLayer("MoneyShot");
			}
			
			//Special buildings require modification to colliders because they're much larger, to accept taps
			if (IsSpecial())
			{
				//Force the collider to be bigger 
				BoxCollider box = gameObject.GetComponentInChildren<BoxCollider>();
				// The tap collider is stretched to 20 units tall and centred at 10, so it covers 0
				// to 20 above the lot.
				box.size = new Vector3(box.size.x, 20f, box.size.z);
				box.center = new Vector3(box.center.x, 10f, box.center.z);
			}
		}
		else
		{
			Debug.Log ("Lot is not empty, can't set building!");
		}
	}
	
	public void MakeEmpty()
	{
		if(!IsEmpty())
		{
			Destroy(building);
			building = null;
			
			if(progress != null)
			{
				Destroy(progress.gameObject);
				progress = null;
			}
			
			// The bare lot mesh is shown again once the building is gone. An already empty lot is
			// left untouched.
			lotMesh.enabled = true;
		}
	}
	
	public bool IsEmpty()
	{
		return building == null;
	}
}
