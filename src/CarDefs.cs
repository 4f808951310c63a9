/*
 * Holds a fixed catalogue of 21 city cars, each a DSO with the same four string keys: a prefab id
 * under "fab", an icon id equal to it, a display name and a short description. The static
 * constructor builds the list once and publishes it through infos in order from car001 to car021.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CarDefs
{ // cars per city level

	/// <summary>
	/// Filled by the static constructor before any code reads it; entry n (0-based) is car number n
	/// + 1, so index 0 is car001.
	/// </summary>
	public static List<DSO> infos;

	/// <summary>
	/// The runtime runs this once, before the first access to infos, so callers never see the field
	/// unset.
	/// </summary>
	static CarDefs()
	{

		// Built in a local list and assigned to infos only after the last entry is added.
		var cinfos = new List<DSO> (); // city cars

		// Each entry is a collection initializer of string pairs; C# allows the trailing comma
		// after the last pair.
		cinfos.Add (new DSO() {
			{ "fab", "car001" },
			{ "icon", "car001" },
			{ "name", "Purple Sedan" },
			{ "desc", "Four doors, four wheels and three hubcaps." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car002" },
			{ "icon", "car002" },
			{ "name", "Red SUV" },
			{ "desc", "Great sound system, not so great fuel economy." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car003" },
			{ "icon", "car003" },
			{ "name", "Aqua Pickup" },
			{ "desc", "A great platform for bumper stickers." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car004" },
			{ "icon", "car004" },
			{ "name", "Yellow Cab" },
			{ "desc", "Relic of a bygone era. Now haunts the streets." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car005" },
			{ "icon", "car005" },
			{ "name", "Police Cruiser" },
			{ "desc", "Whoop Whoop! It's the fuzz!" },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car006" },
			{ "icon", "car006" },
			{ "name", "Green Sedan" },
			{ "desc", "Land yacht. More hood than car." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car007" },
			{ "icon", "car007" },
			{ "name", "Green Pickup" },
			{ "desc", "Need to move stuff? This will do the job." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car008" },
			{ "icon", "car008" },
			{ "name", "Black Sedan" },
			{ "desc", "Tinted windows for important people." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car009" },
			{ "icon", "car009" },
			{ "name", "Brown Van" },
			{ "desc", "Sign here please." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car010" },
			{ "icon", "car010" },
			{ "name", "White Pickup" },
			{ "desc", "Perfect for transporting any material." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car011" },
			{ "icon", "car011" },
			{ "name", "Orange Hatchback" },
			{ "desc", "Small, practical, orange." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car012" },
			{ "icon", "car012" },
			{ "name", "Ambulance" },
			{ "desc", "Here to lend a helping hand." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car013" },
			{ "icon", "car013" },
			{ "name", "Monster Truck" },
			{ "desc", "Jumps up to 5 school busses!" },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car014" },
			{ "icon", "car014" },
			{ "name", "Grocery Truck" },
			{ "desc", "Out of the way! Fresh produce here!" },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car015" },
			{ "icon", "car015" },
			{ "name", "Fire Truck" },
			{ "desc", "We still make house calls!" },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car016" },
			{ "icon", "car016" },
			{ "name", "City Bus" },
			{ "desc", "Please have correct fare ready." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car017" },
			{ "icon", "car017" },
			{ "name", "Motorhome" },
			{ "desc", "It's a palace on wheels." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car018" },
			{ "icon", "car018" },
			{ "name", "Micro Car" },
			{ "desc", "Batteries not included." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car019" },
			{ "icon", "car019" },
			{ "name", "Recycle Truck" },
			{ "desc", "Never refuse to reuse your refuse." },
		});
		cinfos.Add (new DSO() {
			{ "fab", "car020" },
			{ "icon", "car020" },
			{ "name", "School Bus" },
			{ "desc", "Stop when red lights flash." },
		});
		// Last of the 21 entries; a car added after it gets index 21.
		cinfos.Add (new DSO() {
			{ "fab", "car021" },
			{ "icon", "car021" },
			{ "name", "Minivan" },
			{ "desc", "Baby on board!" },
		});

		// Assigning the reference publishes the whole catalogue at once.
		infos = cinfos;
	}
}
