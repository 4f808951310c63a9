/*
 * A static table of five boat tiers, built once by the static constructor. The position of each
 * entry in the list is its tier index. Every entry stores fab, icon, name, speed and desc under
 * the suffixes 0, 1 and 2. Suffix 1 holds a rover, while suffixes 0 and 2 repeat the same boat.
 */
using System.Collections.Generic;
using UnityEngine;
using DIP;

public static class BoatDefs {

	/// <summary>
	/// The static constructor fills this field, and it runs before the first access.
	/// </summary>
	public static List<DSO> infos;

    static BoatDefs() {

        // This local shadows the static field until the assignment at the end.
        List<DSO> infos = new List<DSO>();
        
        // Tier 0. Speed is stored as a double.
        DSO info = new DSO();
        info.Add("fab0", "boat005");
        info.Add("icon0", "boat005");
        info.Add("name0", "Sail Boat");
        info.Add("speed0", 0.2);
        info.Add("desc0", "Where did the wind go?");
        info.Add("fab1", "rover1");
		info.Add("icon1", "rover1");
		info.Add("name1", "Scout Rover");
		info.Add("speed1", 0.2);
		info.Add("desc1", "Is there GPS on the Moon?");
		info.Add("fab2", "boat005");
        info.Add("icon2", "boat005");
        info.Add("name2", "Sail Boat");
        info.Add("speed2", 0.2);
        info.Add("desc2", "Where did the wind go?");
        infos.Add(info);
        
        // Tier 1.
        info = new DSO();
        info.Add("fab0", "boat001");
        info.Add("icon0", "boat001");
        info.Add("name0", "Fishing Boat");
        info.Add("speed0", 0.3);
        info.Add("desc0", "Fishing is the reel deal.");
        info.Add("fab1", "rover2");
        info.Add("icon1", "rover2");
        info.Add("name1", "Science Rover");
        info.Add("speed1", 0.3);
        info.Add("desc1", "Stand back, I'm going to try science!");
        info.Add("fab2", "boat001");
        info.Add("icon2", "boat001");
        info.Add("name2", "Fishing Boat");
        info.Add("speed2", 0.3);
        info.Add("desc2", "Fishing is the reel deal.");
        infos.Add(info);
        
        // Tier 2. Speeds do not rise with tier; this one is 0.75 and the next is 0.5.
        info = new DSO();
        info.Add("fab0", "boat002");
        info.Add("icon0", "boat002");
        info.Add("name0", "Yacht");
        info.Add("speed0", 0.75);
        info.Add("desc0", "Money can't buy happiness. But it can buy a yacht.");
        info.Add("fab1", "rover3");
        info.Add("icon1", "rover3");
        info.Add("name1", "Rock Hauler");
        info.Add("speed1", 0.75);
        info.Add("desc1", "I'm starting to feel boulder!");
        info.Add("fab2", "boat002");
        info.Add("icon2", "boat002");
        info.Add("name2", "Yacht");
        info.Add("speed2", 0.75);
        info.Add("desc2", "Money can't buy happiness. But it can buy a yacht.");
        infos.Add(info);
        
        // Tier 3.
        info = new DSO();
        info.Add("fab0", "boat003");
        info.Add("icon0", "boat003");
        info.Add("name0", "Cruise Ship");
        info.Add("speed0", 0.5);
        info.Add("desc0", "Vacation calories don't count.");
        info.Add("fab1", "rover4");
        info.Add("icon1", "rover4");
        info.Add("name1", "Observation Rover");
        info.Add("speed1", 0.5);
        info.Add("desc1", "On the right, you can see another moon rock.");
        info.Add("fab2", "boat003");
        info.Add("icon2", "boat003");
        info.Add("name2", "Cruise Ship");
        info.Add("speed2", 0.5);
        info.Add("desc2", "Vacation calories don't count.");
        infos.Add(info);

        // Tier 4, the last entry.
        info = new DSO();
        info.Add("fab0", "boat004");
        info.Add("icon0", "boat004");
        info.Add("name0", "Cargo Ship");
        info.Add("speed0", 0.4);
        info.Add("desc0", "Contain your excitement.");
        info.Add("fab1", "rover5");
        info.Add("icon1", "rover5");
        info.Add("name1", "Cargo Drone");
        info.Add("speed1", 0.4);
        info.Add("desc1", "30 minute delivery or it's free!");
        info.Add("fab2", "boat004");
        info.Add("icon2", "boat004");
        info.Add("name2", "Cargo Ship");
        info.Add("speed2", 0.4);
        info.Add("desc2", "Contain your excitment.");
        infos.Add(info);

	// The list becomes visible only after all five entries have been added.
	BoatDefs.infos = infos;
	}
}
