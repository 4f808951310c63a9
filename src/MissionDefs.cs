/*
 * Holds the ordered list of mission definitions and tracks which mission is active, how far along
 * it is, and which ids are done, all in shared static state. FindCurMission picks the first entry
 * whose id is not in completed. Progress arrives through AddProgress or SetProgress, and
 * CheckProgress turns on the HUD mission hint once progress meets the mission's need.
 * CompleteCurrentMission pays a reward based on list position, records the id, zeroes progress,
 * selects the next mission and saves. LoadCompleted swaps in saved completion data, reselects the
 * active mission and warns about repeated ids.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MissionDefs
{
	/// <summary>
	/// Mission definitions in play order. A mission's index here sets both when it becomes active
	/// and how much it pays, so inserting an entry shifts the reward of every later entry.
	/// </summary>
	public static List<DSO> items;
	/// <summary>
	/// Keyed by mission id. Only the presence of a key is checked; CompleteCurrentMission stores 1
	/// as the value.
	/// </summary>
	public static Dictionary<string,int> completed = new Dictionary<string,int>();
	/// <summary>
	/// The active definition, or null when every mission is completed or a forced id matched no
	/// uncompleted mission.
	/// </summary>
	static DSO curMission = null;

	/// <summary>
	/// Progress toward the active mission's need. Within this class it goes back to zero only in
	/// CompleteCurrentMission.
	/// </summary>
	public static double curMissionProg;

	static MissionDefs() 
	{
		// The list is built in a local that shadows the static field and is published only at the
		// end, so the field receives the full list in one assignment.
		List<DSO> items = new List<DSO>();

		// Each "need" must be a double literal (2.0 or 5e03, not 2) because readers unbox it with
		// a (double) cast, which throws on a boxed int; "type" is likewise unboxed as MissionType.
		// HaveNumFabs entries also carry a "fab" key that MissionFocus reads, and "[need]" in
		// "desc" is replaced with the formatted need when shown.
		items.Add(new DSO() { {"id","hc1"}, {"type",MissionType.HaveNumCars}, {"need",2.0}, {"title","New Car Smell"}, {"desc","Have [need] car types in your city.\n<color=#666666>(Open Car menu by tapping garage building)"}});
		items.Add(new DSO() { {"id","tut3"}, {"type",MissionType.BuildLvlBank}, {"need",2.0}, {"title","Bank Upgrade!"}, {"desc","Upgrade the bank by tapping on your city's Bank building."}});
		items.Add(new DSO() { {"id","pr1"}, {"type",MissionType.PopulationReached}, {"need",5e03}, {"title","Tiny Town"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","cb1"}, {"type",MissionType.CarBonusesCollected}, {"need",1e01}, {"title","Happy Honks"}, {"desc","Collect [need] car bonuses."}});
		items.Add(new DSO() { {"id","bc1"}, {"type",MissionType.BuildingsConstructed}, {"need",5e01}, {"title","Hard Hats"}, {"desc","Construct [need] buildings."}});
		items.Add(new DSO() { {"id","hc2"}, {"type",MissionType.HaveNumCars}, {"need",7.0}, {"title","Traffic Control"}, {"desc","Have [need] car types in your city."}});
		items.Add(new DSO() { {"id","bl1"}, {"type",MissionType.BuildLvlLot}, {"need",2e01}, {"title","Building Improvement"}, {"desc","Construct a level [need] building."}});
		items.Add(new DSO() { {"id","hf1"}, {"type",MissionType.HaveNumFabs}, {"need",2.0}, {"fab","32x011"}, {"title","Drought Relief"}, {"desc","Have [need] Water Towers in your city."}});
		items.Add(new DSO() { {"id","cb2"}, {"type",MissionType.CarBonusesCollected}, {"need",2e01}, {"title","Car Tax"}, {"desc","Collect [need] car bonuses."}});
		items.Add(new DSO() { {"id","pr2"}, {"type",MissionType.PopulationReached}, {"need",2e04}, {"title","Bitty City"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","hf13"}, {"type",MissionType.HaveNumFabs}, {"need",1.0}, {"fab","64x035"}, {"title","Public Education"}, {"desc","Have [need] Elementary School in your city."}});
		items.Add(new DSO() { {"id","hc3"}, {"type",MissionType.HaveNumCars}, {"need",9.0}, {"title","Superslab"}, {"desc","Have [need] car types in your city."}});
		items.Add(new DSO() { {"id","hf3"}, {"type",MissionType.HaveNumFabs}, {"need",2.0}, {"fab","64x013"}, {"title","Play Ball!"}, {"desc","Have [need] Baseball Fields in your city."}});
		items.Add(new DSO() { {"id","bc2"}, {"type",MissionType.BuildingsConstructed}, {"need",2e02}, {"title","Shovel Ready"}, {"desc","Construct [need] buildings."}});
		items.Add(new DSO() { {"id","hp1"}, {"type",MissionType.HaveNumPlanes}, {"need",2.0}, {"title","Regional Airport"}, {"desc","Have [need] airplanes in your city."}});
		items.Add(new DSO() { {"id","hf2"}, {"type",MissionType.HaveNumFabs}, {"need",2.0}, {"fab","64x043"}, {"title","Sky scrapers"}, {"desc","Have [need] Star Tower buildings in your city."}});
		items.Add(new DSO() { {"id","pb1"}, {"type",MissionType.PlaneBonusesCollected}, {"need",2e01}, {"title","Flying High"}, {"desc","Collect [need] plane bonuses."}});
		items.Add(new DSO() { {"id","hf4"}, {"type",MissionType.HaveNumFabs}, {"need",4.0}, {"fab","32x026"}, {"title","Fully Caffeinated"}, {"desc","Have [need] Starbits Coffee shops in your city."}});
		items.Add(new DSO() { {"id","pr3"}, {"type",MissionType.PopulationReached}, {"need",5e04}, {"title","Bitty City"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","bc3"}, {"type",MissionType.BuildingsConstructed}, {"need",1e03}, {"title","Building Boom"}, {"desc","Construct [need] buildings."}});
		items.Add(new DSO() { {"id","hf11"}, {"type",MissionType.HaveNumFabs}, {"need",3.0}, {"fab","64x003"}, {"title","Urgent Care"}, {"desc","Have [need] Hospital buildings in your city."}});
		items.Add(new DSO() { {"id","cs1"}, {"type",MissionType.BoatBonusesCollected}, {"need",2e01}, {"title","Dock Fees"}, {"desc","Collect [need] boat bonuses."}});
		items.Add(new DSO() { {"id","hb1"}, {"type",MissionType.HaveNumBoats}, {"need",2.0}, {"title","Open Waters"}, {"desc","Have [need] boats in your city."}});
		items.Add(new DSO() { {"id","bl2"}, {"type",MissionType.BuildLvlLot}, {"need",3e01}, {"title","Building Improvement"}, {"desc","Construct a level [need] building."}});
		items.Add(new DSO() { {"id","hf5"}, {"type",MissionType.HaveNumFabs}, {"need",3.0}, {"fab","64x028"}, {"title","Captain Planet"}, {"desc","Have [need] Recycling Centers in your city."}});
		items.Add(new DSO() { {"id","cb3"}, {"type",MissionType.CarBonusesCollected}, {"need",2e02}, {"title","Toll Roads"}, {"desc","Collect [need] car bonuses."}});
		items.Add(new DSO() { {"id","hf14"}, {"type",MissionType.HaveNumFabs}, {"need",2.0}, {"fab","64x036"}, {"title","GED"}, {"desc","Have [need] High School buildings in your city."}});
		items.Add(new DSO() { {"id","hp2"}, {"type",MissionType.HaveNumPlanes}, {"need",4.0}, {"title","Jet Setter"}, {"desc","Have [need] airplanes in your city."}});
		items.Add(new DSO() { {"id","hf6"}, {"type",MissionType.HaveNumFabs}, {"need",6.0}, {"fab","32x030"}, {"title","Pizza Party"}, {"desc","Have [need] Pizza Places in your city."}});
		items.Add(new DSO() { {"id","hc4"}, {"type",MissionType.HaveNumCars}, {"need",12.0}, {"title","Bumper to Bumper"}, {"desc","Have [need] car types in your city."}});
		items.Add(new DSO() { {"id","bc4"}, {"type",MissionType.BuildingsConstructed}, {"need",1e04}, {"title","Construction Craze"}, {"desc","Construct [need] buildings."}});
		items.Add(new DSO() { {"id","hf7"}, {"type",MissionType.HaveNumFabs}, {"need",3.0}, {"fab","32x053"}, {"title","Tiny Towers"}, {"desc","Have [need] Tiny Tower buildings in your city."}});
		items.Add(new DSO() { {"id","hb2"}, {"type",MissionType.HaveNumBoats}, {"need",4.0}, {"title","Royal Fleet"}, {"desc","Have [need] boats in your city."}});
		items.Add(new DSO() { {"id","hf8"}, {"type",MissionType.HaveNumFabs}, {"need",4.0}, {"fab","64x011"}, {"title","Corn Maze"}, {"desc","Have [need] Large Cornfields in your city."}});
		items.Add(new DSO() { {"id","hc5"}, {"type",MissionType.HaveNumCars}, {"need",15.0}, {"title","Traffic Study"}, {"desc","Have [need] car types in your city."}});
		items.Add(new DSO() { {"id","hf12"}, {"type",MissionType.HaveNumFabs}, {"need",3.0}, {"fab","64x007"}, {"title","Law & Order"}, {"desc","Have [need] Police Station buildings in your city."}});
		items.Add(new DSO() { {"id","pr4"}, {"type",MissionType.PopulationReached}, {"need",1e05}, {"title","Metropolis"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","cb4"}, {"type",MissionType.CarBonusesCollected}, {"need",1e03}, {"title","License Fee"}, {"desc","Collect [need] car bonuses."}});
		items.Add(new DSO() { {"id","pl1"}, {"type",MissionType.BuildLvlPower}, {"need",8.0}, {"title","Always Spinning"}, {"desc","Build [need] wind turbines."}});
		items.Add(new DSO() { {"id","hf9"}, {"type",MissionType.HaveNumFabs}, {"need",5.0}, {"fab","64x019"}, {"title","World Cup"}, {"desc","Have [need] Soccer Fields in your city."}});
		items.Add(new DSO() { {"id","cs2"}, {"type",MissionType.BoatBonusesCollected}, {"need",50.0}, {"title","Shipping Fee"}, {"desc","Collect [need] boat bonuses."}});
		items.Add(new DSO() { {"id","hc6"}, {"type",MissionType.HaveNumCars}, {"need",18.0}, {"title","Traffic Study"}, {"desc","Have [need] car types in your city."}});
		items.Add(new DSO() { {"id","pr5"}, {"type",MissionType.PopulationReached}, {"need",2.5e05}, {"title","Metroplex"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","bc5"}, {"type",MissionType.BuildingsConstructed}, {"need",2e04}, {"title","Public Works"}, {"desc","Construct [need] buildings."}});
		items.Add(new DSO() { {"id","hf10"}, {"type",MissionType.HaveNumFabs}, {"need",6.0}, {"fab","64x010"}, {"title","Got Milk?"}, {"desc","Have [need] Dairy Farms in your city."}});
		items.Add(new DSO() { {"id","pb2"}, {"type",MissionType.PlaneBonusesCollected}, {"need",2e02}, {"title","Private Pilot"}, {"desc","Collect [need] plane bonuses."}});
		items.Add(new DSO() { {"id","pr7"}, {"type",MissionType.PopulationReached}, {"need",5e05}, {"title","Megalopolis"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","hc7"}, {"type",MissionType.HaveNumCars}, {"need",20.0}, {"title","Megafleet"}, {"desc","Have [need] car types in your city."}});
		items.Add(new DSO() { {"id","pr6"}, {"type",MissionType.PopulationReached}, {"need",1e06}, {"title","City State"}, {"desc","Reach a population of [need]."}});
		items.Add(new DSO() { {"id","pl2"}, {"type",MissionType.BuildLvlPower}, {"need",15.0}, {"title","Fully Charged"}, {"desc","Build [need] wind turbines."}});

		MissionDefs.items = items;
	}

	// get the reward that will be paid out for completing the current mission
	public static int RewardForCurrentMission()
	{
		if (curMission == null) return 0;

		// The reward is ten times the one-based list position. The first entry pays 10, the second
		// 20, and the fiftieth and last entry pays 500; a mission not found in items pays 0.
		for (int i=0; i<items.Count; i++) {
			if (items[i] == curMission) return (i+1) * 10;
		}
		return 0;
	}

	public static DSO CurrentMission()
	{
		return curMission;
	}

	public static MissionType CurMissionType()
	{
		if (curMission == null) return MissionType.None;
		return (MissionType)curMission["type"];
	}

	// progress numbers are whole / integers for the most part, we just chose to use a double instead of an int to avoid casting back & forth
	public static void AddProgress(double amt)
	{
		// There is no upper clamp, so progress can pass the need. CheckProgress reruns so the HUD
		// hint appears as soon as the need is met.
		curMissionProg += amt;
		CheckProgress();
	}

	public static void SetProgress(double prog)
	{
		// never let progress go backwards!
		if (prog > curMissionProg) curMissionProg = prog;

		// CheckProgress runs even when the new value was lower and was ignored.
		CheckProgress();
	}

	public static void CheckProgress()
	{
		// This only switches the mission hint on; nothing here switches it off. MissionFocus turns
		// it off when the mission screen is shown or a reward is collected.
		if (curMission != null && curMissionProg >= (double)curMission["need"])
		{
			Hud.instance.SetMissionAttract(true);

			// For the tut1 and tut2 ids, meeting the need also clears the build or upgrades hint
			// that FindCurMission turned on for them.
			if (curMission != null && (string)curMission["id"] == "tut1") 
			{
				Hud.instance.SetBuildAttract(false);
			}
			if (curMission != null && (string)curMission["id"] == "tut2") 
			{
				Hud.instance.SetUpgradesAttract(false);
			}
		}
	}

	public static void CompleteCurrentMission()
	{
		if (curMission == null) return;

		// The reward is read before curMission is cleared, because RewardForCurrentMission returns
		// 0 once curMission is null.
		Player.bux += RewardForCurrentMission();

		// mark the current mission complete
		completed[(string)curMission["id"]] = 1;

		curMission = null;
		// Progress is zeroed before FindCurMission so that its CheckProgress call does not mark
		// the next mission as met using the finished mission's count.
		curMissionProg = 0.0;

		FindCurMission();

		// Saving happens after the next mission is chosen, so the saved state already includes the
		// new completed entry.
		Player.Save();
	}

	/// <summary>
	/// With forceID, only the first uncompleted mission with that id can be chosen; if that id is
	/// completed or absent, curMission stays null. Progress is not reset here, so it carries over
	/// to whichever mission is selected.
	/// </summary>
	public static void FindCurMission(string forceID = null)
	{
		Debug.Log("FindCurMission: "+forceID);
		curMission = null;
		// find the first mission that hasn't been completed
		for (int i=0; i<items.Count; i++) 
		{
			DSO mis = items[i];
			if (!completed.ContainsKey((string)mis["id"])) 
			{
				if (forceID == null || forceID == (string)mis["id"]) {
					curMission = mis;
					Debug.Log("Found curMission: "+(string)curMission["id"]);
					break;
				}
			}
		}
		// When no mission is found, the build and upgrades hints below are left as they were.
		CheckProgress();

		if (curMission != null) 
		{
			// The build hint stays on only while tut1 is active and unmet; any other mission, or
			// tut1 with its need met, turns it off. The upgrades hint follows the same rule for
			// tut2.
			if ((string)curMission["id"] == "tut1" && curMissionProg < (double)curMission["need"])
			{
				Hud.instance.SetBuildAttract(true);
			}
			else 
			{
				Hud.instance.SetBuildAttract(false);				
			}

			if ((string)curMission["id"] == "tut2" && curMissionProg < (double)curMission["need"])
			{
				Hud.instance.SetUpgradesAttract(true);
			}
			else 
			{
				Hud.instance.SetUpgradesAttract(false);				
			}
		}
	}

	public static void LoadCompleted(Dictionary<string,int> newCompl)
	{
		// The passed dictionary is kept as it is rather than copied, so later completions are
		// written into it.
		completed = newCompl;
		FindCurMission();

		// here we make sure there is no duplication of mission id's, easy mistake to make and only shows after mission reset to speed up QA
		Dictionary<string,int> checkCompl = new Dictionary<string, int>();
		// A repeated id shares one entry in completed, so finishing either copy marks both done. A
		// dialog is shown for each repeat after the first occurrence.
		for (int i=0; i<items.Count; i++) {
			string id = (string)items[i]["id"];
			if (checkCompl.ContainsKey(id)) NavController.ShowDialog("Duplicate Mission ID", "More than 1 mission defined with the id: "+id, "", "Continue", null);
			else checkCompl[id] = 1;
		}
	}
}
