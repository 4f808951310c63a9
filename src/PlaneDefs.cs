using System.Collections.Generic;
using UnityEngine;
using DIP;

/// <summary>
/// Static list of plane slots, shaped like BoatDefs: fab, icon, name, speed and desc keys suffixed
/// by world number 0 to 2. World 1 flies satellites; world 2 reuses the world 0 plane of each slot.
/// </summary>
public static class PlaneDefs {

	public static List<DSO> infos;

	static PlaneDefs() {

		// Built in a local and assigned last, so infos is only set once fully filled.
		List<DSO> infos = new List<DSO>();
		infos.Add(Info("plane001", "Crop Duster", 0.5, "Flying low, spraying slow.", "sat001", "Weather Satellite", 0.3, "Cloudy with a chance of moon dust."));
		infos.Add(Info("plane002", "Seaplane", 0.6, "Lands anywhere wet.", "sat002", "Relay Satellite", 0.35, "Can you hear me now?"));
		infos.Add(Info("plane003", "Jumbo Jet", 0.8, "Please return your tray table to its upright position.", "sat003", "Survey Satellite", 0.45, "Mapping every crater, one by one."));
		infos.Add(Info("plane004", "Supersonic Jet", 1.2, "Breakfast here, lunch over there.", "sat004", "Space Telescope", 0.55, "Looking back at Earth for a change."));
		PlaneDefs.infos = infos;
	}

	// Speeds are boxed as double, which City.TrySpawnPlane unboxes before casting to float.
	static DSO Info(string fab0, string name0, double speed0, string desc0, string fab1, string name1, double speed1, string desc1) {
		DSO info = new DSO();
		string[] fabs = { fab0, fab1, fab0 }, names = { name0, name1, name0 }, descs = { desc0, desc1, desc0 };
		double[] speeds = { speed0, speed1, speed0 };
		for (int w = 0; w < 3; w++) {
			info.Add("fab" + w, fabs[w]);
			info.Add("icon" + w, fabs[w]);
			info.Add("name" + w, names[w]);
			info.Add("speed" + w, speeds[w]);
			info.Add("desc" + w, descs[w]);
		}
		return info;
	}
}
