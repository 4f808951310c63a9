/*
 * Holds a static catalog of building definitions and picks or filters entries from it. Each entry
 * is a DSO read by string key: an int "size", a "fab" string that serves as the identifier, a
 * ZoneType "type", a "lvl" range written as "min-max", a display "name", and on some entries a
 * "dp" phrase and an int "boost". randInfo picks a random entry that fits a requested size, type
 * and level. infoWithFab finds an entry by its fab. randLockedInfo and BuildingInfoList sort
 * entries by whether their fab is a key in Player.buildings or Player.builtInBuildings. All four
 * methods only read infos and those two dictionaries, so their results follow whatever the
 * dictionaries hold at the moment of the call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has no instance state; every method rescans infos on each call, so an entry added to or removed
/// from the list at run time shows up in the next result without any cache to refresh.
/// </summary>
public static class BuildingDefs {

	/// <summary>
	/// Every entry must carry "size" as a boxed int, "fab" as a string, "type" as a ZoneType and
	/// "lvl" as a string of two integers joined by one '-', because the methods below unbox, cast
	/// and parse these with no checks, and a missing key, wrong boxed type or badly formed range
	/// makes them throw. List order matters: infoWithFab returns the first entry with a given fab,
	/// and "32x022", "32x021" and "32x024" each appear on a surface entry and again on a later Moon
	/// entry, so a lookup by one of those fabs yields the surface entry. "dp" and "boost" are not
	/// read anywhere in this class.
	/// </summary>
	public static List<DSO> infos = new List<DSO>()
	{
		// Construction Types

		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x000" },
			{ "type", ZoneType.Construction },
			{ "lvl", "1-100" },
			{ "name", "New Construction" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x000" },
			{ "type", ZoneType.Construction },
			{ "lvl", "1-100" },
			{ "name", "New Construction" }
		},

		// Residential Types

		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x002" },
			{ "type", ZoneType.Residential },
			{ "lvl", "10-100" },
			{ "name", "Bella Norte House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x003" },
			{ "type", ZoneType.Residential },
			{ "lvl", "20-100" },
			{ "name", "Millbrook Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x004" },
			{ "type", ZoneType.Residential },
			{ "lvl", "20-100" },
			{ "name", "Oakhurst Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x009" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Pueblo" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x012" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-8" },
			{ "name", "Trailer Homes" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x016" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Canary House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x019" },
			{ "type", ZoneType.Residential },
			{ "lvl", "8-100" },
			{ "name", "Cheri Duplex" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x031" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Gray House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x036" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Manufactured Home" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x038" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Cozy Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x043" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Farmhouse" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x046" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Flamingo Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x050" },
			{ "type", ZoneType.Residential },
			{ "lvl", "10-100" },
			{ "name", "Moss Creek Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x053" },
			{ "type", ZoneType.Residential },
			{ "lvl", "20-100" },
			{ "name", "Tiny Tower" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x059" },
			{ "type", ZoneType.Residential },
			{ "lvl", "10-100" },
			{ "name", "Palm Bay Condos" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x061" },
			{ "type", ZoneType.Residential },
			{ "lvl", "7-100" },
			{ "name", "Bungalow" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x064" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Blue House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x066" },
			{ "type", ZoneType.Residential },
			{ "lvl", "10-100" },
			{ "name", "BlueMod House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x067" },
			{ "type", ZoneType.Residential },
			{ "lvl", "10-100" },
			{ "name", "Luxe Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x068" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Redroof Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x069" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Tudor House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x071" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Mission House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x075" },
			{ "type", ZoneType.Residential },
			{ "lvl", "4-100" },
			{ "name", "Alto House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x076" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Villa House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x077" },
			{ "type", ZoneType.Residential },
			{ "lvl", "3-100" },
			{ "name", "Stucco House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x078" },
			{ "type", ZoneType.Residential },
			{ "lvl", "4-100" },
			{ "name", "Lavender House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x080" },
			{ "type", ZoneType.Residential },
			{ "lvl", "4-100" },
			{ "name", "Garden House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x081" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Hedge House" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x086" },
			{ "type", ZoneType.Residential },
			{ "lvl", "8-100" },
			{ "name", "Cherrywood Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x087" },
			{ "type", ZoneType.Residential },
			{ "lvl", "8-100" },
			{ "name", "Village Apartments" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x088" },
			{ "type", ZoneType.Residential },
			{ "lvl", "8-100" },
			{ "name", "Shadowridge Apartments" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x009" },
			{ "type", ZoneType.Residential },
			{ "lvl", "15-100" },
			{ "name", "Empire Apartments" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x012" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-10" },
			{ "name", "Trailer Park" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x015" },
			{ "type", ZoneType.Residential },
			{ "lvl", "2-100" },
			{ "name", "Bluebird Apartments" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x017" },
			{ "type", ZoneType.Residential },
			{ "lvl", "6-100" },
			{ "name", "Twotone Apartments" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x018" },
			{ "type", ZoneType.Residential },
			{ "lvl", "2-100" },
			{ "name", "Brownstone Apartments" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x026" },
			{ "type", ZoneType.Residential },
			{ "lvl", "15-100" },
			{ "name", "Metronome Condos" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x042" },
			{ "type", ZoneType.Residential },
			{ "lvl", "15-100" },
			{ "name", "Villas Armas" }
		},
		// Businesses
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x001" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Catsup Clinic" },
			{ "dp", "Reflexes tested" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x005" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Pepper's Petshop" },
			{ "dp", "Hamsters escaped" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x006" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Pump 'n Go Gas" },
			{ "dp", "Tanks filled" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x025" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-10" },
			{ "name", "Orchard" },
			{ "dp", "Worms found" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x026" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "Starbits Coffee" },
			{ "dp", "Lattes served" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x027" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-4" },
			{ "name", "Abandoned Lot" },
			{ "dp", "Complaints filed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x018" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Buzz Hut" },
			{ "dp", "Lattes served" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x015" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Elm Shop" },
			{ "dp", "Items sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x030" },
			{ "type", ZoneType.Business },
			{ "lvl", "7-100" },
			{ "name", "Pizza Place" },
			{ "dp", "Deliveries" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x034" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Warehouse" },
			{ "dp", "Boxes stacked" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x041" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-10" },
			{ "name", "Cornfield" },
			{ "dp", "Crows fed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x042" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-8" },
			{ "name", "Field" },
			{ "dp", "Grass baled" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x044" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-8" },
			{ "name", "Barn" },
			{ "dp", "Animals sheltered" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x045" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-10" },
			{ "name", "Silos" },
			{ "dp", "Mice fed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x047" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Tire Shop" },
			{ "dp", "Tires rotated" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x048" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Dental Office" },
			{ "dp", "Teeth cleaned" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x049" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Ice Cream Stand" },
			{ "dp", "Cones served" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x051" },
			{ "type", ZoneType.Business },
			{ "lvl", "9-100" },
			{ "name", "Legal Offices" },
			{ "dp", "Lawsuits filed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x054" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-12" },
			{ "name", "Billboard" },
			{ "dp", "Grafitti removed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x055" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Minimart" },
			{ "dp", "Large drinks sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x057" },
			{ "type", ZoneType.Business },
			{ "lvl", "7-100" },
			{ "name", "Gray & Grey Offices" },
			{ "dp", "Memos sent" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x065" },
			{ "type", ZoneType.Business },
			{ "lvl", "4-100" },
			{ "name", "Town Corner" },
			{ "dp", "Receipts printed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x070" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Diner" },
			{ "dp", "Cups of joe served" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x072" },
			{ "type", ZoneType.Business },
			{ "lvl", "7-100" },
			{ "name", "Sushi Restaurant" },
			{ "dp", "Rolls served" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x073" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Quickstop" },
			{ "dp", "Windshields washed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x079" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Taco Shop" },
			{ "dp", "Tacos eaten" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x082" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Greystone Offices" },
			{ "dp", "Leases signed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x083" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Fast Food" },
			{ "dp", "Orders to go" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x084" },
			{ "type", ZoneType.Business },
			{ "lvl", "5-100" },
			{ "name", "Veterinary Clinic" },
			{ "dp", "Animals coned" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x085" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Creative Studios" },
			{ "dp", "Pieces sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x089" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Cheese Shop" },
			{ "dp", "Cheeses sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x090" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Flower Shop" },
			{ "dp", "Bouquets sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x091" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "Art Gallery" },
			{ "dp", "Paintings sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x092" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "Jewelry Store" },
			{ "dp", "Rings sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x095" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Laundromat" },
			{ "dp", "Sweaters shrunk" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x096" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Motorcycle Dealer" },
			{ "dp", "Motorcycles sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x097" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Electronic Store" },
			{ "dp", "Printers sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x098" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Fried Chicken" },
			{ "dp", "Buckets sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x099" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Health Food" },
			{ "dp", "Organic apples sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x100" },
			{ "type", ZoneType.Business },
			{ "lvl", "4-100" },
			{ "name", "Pharmacy" },
			{ "dp", "Prescriptions filled" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x008" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "YumTown Supermarket" },
			{ "dp", "Aisle cleanups" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x004" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Hotel Azul" },
			{ "dp", "Keys lost" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x005" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Linguini Kitchen" },
			{ "dp", "Tomatoes sauced" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x006" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "LLP Offices" },
			{ "dp", "Interns hired" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x010" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-10" },
			{ "name", "Dairy" },
			{ "dp", "Cows milked" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x011" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-8" },
			{ "name", "Large Cornfield" },
			{ "dp", "Crows fed" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x021" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Box Factory" },
			{ "dp", "Boxes shipped" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x024" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Chemical Factory" },
			{ "dp", "Solvents created" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x027" },
			{ "type", ZoneType.Business },
			{ "lvl", "3-100" },
			{ "name", "Strip Mall" },
			{ "dp", "Storefronts leased" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x030" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "Shopping Center" },
			{ "dp", "Mall cops employed" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x032" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "Big Box Store" },
			{ "dp", "Memberships sold" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x039" },
			{ "type", ZoneType.Business },
			{ "lvl", "6-100" },
			{ "name", "Car Dealership" },
			{ "dp", "Cars sold" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x043" },
			{ "type", ZoneType.Business },
			{ "lvl", "15-100" },
			{ "name", "Star Tower" },
			{ "dp", "Offices leased" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x045" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-10" },
			{ "name", "Family Farm" },
			{ "dp", "Pigs fed" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x048" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "High-Tech Lab" },
			{ "dp", "Products developed" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x055" },
			{ "type", ZoneType.Business },
			{ "lvl", "4-100" },
			{ "name", "Metal Supply" },
			{ "dp", "I-beams sold" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x067" },
			{ "type", ZoneType.Business },
			{ "lvl", "10-100" },
			{ "name", "Seafood Restaurant" },
			{ "dp", "Chowders served" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x068" },
			{ "type", ZoneType.Business },
			{ "lvl", "8-100" },
			{ "name", "Bottling Plant" },
			{ "dp", "Bottles missing" }
		},
		// Services
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x010" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Mini Playground" },
			{ "dp", "Toys lost" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x011" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Water Tower" },
			{ "dp", "Leaks patched" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x007" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Mini Park" },
			{ "dp", "Pigeons fed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x014" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Community Garden" },
			{ "dp", "Weeds pulled" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x017" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Public Parking Lot" },
			{ "dp", "Cars towed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x020" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Public Library" },
			{ "dp", "Books returned" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x023" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Tennis Court" },
			{ "dp", "Balls lost" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x028" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Pumping Station" },
			{ "dp", "Water tanks filled" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x032" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Pond" },
			{ "dp", "Ducks fed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x033" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Pet Cemetery" },
			{ "dp", "Flowers laid" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x035" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Water Tank" },
			{ "dp", "Gallons stored" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x037" },
			{ "type", ZoneType.Service },
			{ "lvl", "10-100" },
			{ "name", "Jail" },
			{ "dp", "Prisoners housed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x040" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Preschool" },
			{ "dp", "Naps taken" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x052" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Basketball Court" },
			{ "dp", "Three-pointers" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x058" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Small Plaza" },
			{ "dp", "Hotdogs sold" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x062" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Post Office" },
			{ "dp", "Letters mailed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x063" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "DMV" },
			{ "dp", "Cars registered" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x101" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Green Space" },
			{ "dp", "Birds nested" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x102" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Small Forest" },
			{ "dp", "Kilos of CO2 absorbed" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x103" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Fountain Park" },
			{ "dp", "Newspapers read" }
		},

		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x002" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Fire Station" },
			{ "dp", "Trucks washed" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x003" },
			{ "type", ZoneType.Service },
			{ "lvl", "7-100" },
			{ "name", "Hospital" },
			{ "dp", "Patients discharged" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x007" },
			{ "type", ZoneType.Service },
			{ "lvl", "10-100" },
			{ "name", "Police Station" },
			{ "dp", "Mugshots taken" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x013" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Baseball Field" },
			{ "dp", "Homeruns hit" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x014" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Community Pool" },
			{ "dp", "Cannonballs" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x019" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Soccer Field" },
			{ "dp", "Goals scored" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x028" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Recycling Center" },
			{ "dp", "Cans recycled" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x029" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Treatment Plant" },
			{ "dp", "Goldfish found" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x035" },
			{ "type", ZoneType.Service },
			{ "lvl", "3-100" },
			{ "name", "Elementary School" },
			{ "dp", "Notes passed" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x036" },
			{ "type", ZoneType.Service },
			{ "lvl", "7-100" },
			{ "name", "High School" },
			{ "dp", "Tests taken" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x041" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Power Substation" },
			{ "dp", "Megawatts transferred" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x044" },
			{ "type", ZoneType.Service },
			{ "lvl", "3-100" },
			{ "name", "Large Parking Lot" },
			{ "dp", "Doors dinged" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x046" },
			{ "type", ZoneType.Service },
			{ "lvl", "10-100" },
			{ "name", "Bus Depot" },
			{ "dp", "Bus tickets sold" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x047" },
			{ "type", ZoneType.Service },
			{ "lvl", "6-100" },
			{ "name", "City Dump" },
			{ "dp", "Matresses discarded" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x051" },
			{ "type", ZoneType.Service },
			{ "lvl", "7-100" },
			{ "name", "Cemetery" },
			{ "dp", "Wreaths laid" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x057" },
			{ "type", ZoneType.Service },
			{ "lvl", "8-100" },
			{ "name", "Prison" },
			{ "dp", "Auto plates stamped" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x059" },
			{ "type", ZoneType.Service },
			{ "lvl", "5-100" },
			{ "name", "Middle School" },
			{ "dp", "Spitballs shot" }
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x089" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Large Green Space" },
			{ "dp", "Squirrels spotted" }
		},
		// Special Buildings
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x022" },
			{ "type", ZoneType.Bank },
			{ "lvl", "1-100" },
			{ "name", "Bank" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x021" },
			{ "type", ZoneType.Cityhall },
			{ "lvl", "1-100" },
			{ "name", "City Hall" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x024" },
			{ "type", ZoneType.Parking },
			{ "lvl", "1-100" },
			{ "name", "Parking Garage" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "airport" },
			{ "type", ZoneType.Airport },
			{ "lvl", "1-100" },
			{ "name", "Airport" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "port" },
			{ "type", ZoneType.Port },
			{ "lvl", "1-100" },
			{ "name", "Port" }
		},

		// Moon Buildings
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x022" },
			{ "type", ZoneType.Bank },
			{ "lvl", "1001-1100" },
			{ "name", "Moon Bank" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x021" },
			{ "type", ZoneType.Cityhall },
			{ "lvl", "1001-1100" },
			{ "name", "Moon City Hall" }
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x024" },
			{ "type", ZoneType.Parking },
			{ "lvl", "1001-1100" },
			{ "name", "Moon Parking Garage" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spaceport" },
			{ "type", ZoneType.Airport },
			{ "lvl", "1001-1100" },
			{ "name", "Space Center" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "roverbase" },
			{ "type", ZoneType.Port },
			{ "lvl", "1001-1100" },
			{ "name", "Rover Base" }
		},

		// Higher-Level Assets
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x092" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Large Wildlife Preserve" },
			{ "dp", "Deer spotted" },
			{"boost", 200}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x033" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Large Lake" },
			{ "dp", "Swans a swimming" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x016" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Campground" },
			{ "dp", "Weenies roasted" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x104" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Small Wildlife Preserve" },
			{ "dp", "Foxes spotted" },
			{"boost", 200}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x052" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Farmer's Market" },
			{ "dp", "Cucumbers sold" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x025" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Drive-in" },
			{ "dp", "Popcorn sold" },
			{"boost", 100}
		},

		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x022" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Vineyard" },
			{ "dp", "Bottles sold" },
			{"boost", 200}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x056" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Sky Burger" },
			{ "dp", "Burgers sold" },
			{"boost", 100}
		},

		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x029" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Tiny House" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x013" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Log Cabin" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x094" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Fireworks Stand" },
			{ "dp", "Sparklers sold" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x039" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Dorado Motel" },
			{ "dp", "Guests checked in" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x074" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Radio Station" },
			{ "dp", "New albums played" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x056" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Military Base" },
			{ "dp", "Potatoes peeled" },
			{"boost", 200}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x065" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Ice Rink" },
			{ "dp", "Skates rented" },
			{"boost", 100}
		},

		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x090" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Large Fountain Park" },
			{ "dp", "Wishes made" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x091" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Large Wetland Park" },
			{ "dp", "Turtles spotted" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x093" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Ye Olde Bakery" },
			{ "dp", "Rolls baked" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x049" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Plant Nursery" },
			{ "dp", "Shrubberies sold" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x060" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Mini Golf" },
			{ "dp", "Holes in one" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x064" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Hydroponic Farm" },
			{ "dp", "Crops harvested" },
			{"boost", 200}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x072" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Water Park" },
			{ "dp", "Swimsuits lost" },
			{"boost", 100}
		},

		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x023" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Isometric Plaza" },
			{ "dp", "Bitizens relaxed" },
			{"boost", 100}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x034" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "University" },
			{ "dp", "Degrees earned" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x058" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Arboretum" },
			{ "dp", "Plants watered" },
			{"boost", 300}
		},

		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x061" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Natural History Museum" },
			{ "dp", "Fossils displayed" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x062" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Outdoor Theater" },
			{ "dp", "Shows performed" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x063" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Art Museum" },
			{ "dp", "Pieces Exhibited" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x066" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Japanese Garden" },
			{ "dp", "Plants trimmed" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x008" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Brightpixel Studios" },
			{ "dp", "Games released" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x001" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Deco Theatre" },
			{ "dp", "Films shown" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 32 },
			{ "fab", "32x060" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Ultra Modern House" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x053" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Hills Mansion" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x054" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Classic Mansion" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x071" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Sky Portal Tower" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x050" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Resort" },
			{ "dp", "Sandals lost" },
			{"boost", 300}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x020" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Tree Tower" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x031" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Blossom Court" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x040" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Crown Tower" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x069" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Harajuku Building" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x037" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Empire Tower" },
			{ "dp", "Elevators ridden" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x038" },
			{ "type", ZoneType.Business },
			{ "lvl", "1-100" },
			{ "name", "Hyball Building" },
			{ "dp", "Windows cleaned" },
			{"boost", 400}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x070" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Rocket Launch Pad" },
			{ "dp", "Rockets launched" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x073" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Angkor Wat" },
			{ "dp", "Tourists lost" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x074" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Arc De Triomphe" },
			{ "dp", "Souvenirs bought" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x075" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Brandenburg Gate" },
			{ "dp", "Tours taken" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x076" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Coit tower" },
			{ "dp", "Panoramas taken" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x077" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Diet Building" },
			{ "dp", "Laws created" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x078" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Eiffel Tower" },
			{ "dp", "Selfies taken" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x079" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Ellis Island" },
			{ "dp", "Audio tours taken" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x080" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "White House" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x081" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Trevi Fountain" },
			{ "dp", "Coins tossed" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x082" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Gateway of India" },
			{ "dp", "Photos taken" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x083" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Guggenheim Museum" },
			{ "dp", "Flash photos taken" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x084" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Himeji Castle" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x085" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Mayan Ruins" },
			{ "dp", "Kilocalories burned" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x086" },
			{ "type", ZoneType.Residential },
			{ "lvl", "1-100" },
			{ "name", "Neuschwanstein Castle" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x087" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Yomeimon Gate" },
			{ "dp", "Tourists awed" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x088" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "St. Basil's Cathedral" },
			{ "dp", "Field trips" },
			{"boost", 500}
		},
		new DSO ()
		{
			{ "size", 64 },
			{ "fab", "64x093" },
			{ "type", ZoneType.Service },
			{ "lvl", "1-100" },
			{ "name", "Space Needle" },
			{ "dp", "Keychains Sold" },
			{"boost", 500}
		},
		//PowerPlants
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_1" },
			{ "type", ZoneType.Power },
			{ "lvl", "1-1" },
			{ "name", "1 Wind Turbine" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_2" },
			{ "type", ZoneType.Power },
			{ "lvl", "2-2" },
			{ "name", "2 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_3" },
			{ "type", ZoneType.Power },
			{ "lvl", "3-3" },
			{ "name", "3 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_4" },
			{ "type", ZoneType.Power },
			{ "lvl", "4-4" },
			{ "name", "4 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_5" },
			{ "type", ZoneType.Power },
			{ "lvl", "5-5" },
			{ "name", "5 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_6" },
			{ "type", ZoneType.Power },
			{ "lvl", "6-6" },
			{ "name", "6 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_7" },
			{ "type", ZoneType.Power },
			{ "lvl", "7-7" },
			{ "name", "7 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_8" },
			{ "type", ZoneType.Power },
			{ "lvl", "8-8" },
			{ "name", "8 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_9" },
			{ "type", ZoneType.Power },
			{ "lvl", "9-9" },
			{ "name", "9 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_10" },
			{ "type", ZoneType.Power },
			{ "lvl", "10-10" },
			{ "name", "10 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_11" },
			{ "type", ZoneType.Power },
			{ "lvl", "11-11" },
			{ "name", "11 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_12" },
			{ "type", ZoneType.Power },
			{ "lvl", "12-12" },
			{ "name", "12 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_13" },
			{ "type", ZoneType.Power },
			{ "lvl", "13-13" },
			{ "name", "13 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_14" },
			{ "type", ZoneType.Power },
			{ "lvl", "14-14" },
			{ "name", "14 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_15" },
			{ "type", ZoneType.Power },
			{ "lvl", "15-15" },
			{ "name", "15 Wind Turbines" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "power_16" },
			{ "type", ZoneType.Power },
			{ "lvl", "16-16" },
			{ "name", "16 Wind Turbines" }
		},

		//Moon Powerplants
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_1" },
			{ "type", ZoneType.Power },
			{ "lvl", "1001-1001" },
			{ "name", "1 Solar Panel" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_2" },
			{ "type", ZoneType.Power },
			{ "lvl", "1002-1002" },
			{ "name", "2 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_3" },
			{ "type", ZoneType.Power },
			{ "lvl", "1003-1003" },
			{ "name", "3 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_4" },
			{ "type", ZoneType.Power },
			{ "lvl", "1004-1004" },
			{ "name", "4 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_5" },
			{ "type", ZoneType.Power },
			{ "lvl", "1005-1005" },
			{ "name", "5 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_6" },
			{ "type", ZoneType.Power },
			{ "lvl", "1006-1006" },
			{ "name", "6 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_7" },
			{ "type", ZoneType.Power },
			{ "lvl", "1007-1007" },
			{ "name", "7 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_8" },
			{ "type", ZoneType.Power },
			{ "lvl", "1008-1008" },
			{ "name", "8 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_9" },
			{ "type", ZoneType.Power },
			{ "lvl", "1009-1009" },
			{ "name", "9 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_10" },
			{ "type", ZoneType.Power },
			{ "lvl", "1010-1010" },
			{ "name", "10 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_11" },
			{ "type", ZoneType.Power },
			{ "lvl", "1011-1011" },
			{ "name", "11 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_12" },
			{ "type", ZoneType.Power },
			{ "lvl", "1012-1012" },
			{ "name", "12 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_13" },
			{ "type", ZoneType.Power },
			{ "lvl", "1013-1013" },
			{ "name", "13 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_14" },
			{ "type", ZoneType.Power },
			{ "lvl", "1014-1014" },
			{ "name", "14 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_15" },
			{ "type", ZoneType.Power },
			{ "lvl", "1015-1015" },
			{ "name", "15 Solar Panels" }
		},
		new DSO ()
		{
			{ "size", 128 },
			{ "fab", "spower_16" },
			{ "type", ZoneType.Power },
			{ "lvl", "1016-1016" },
			{ "name", "16 Solar Panels" }
		}
	};


	/// <summary>
	/// Returns one entry that is available, has exactly wSize and wType, has wLvl inside its level
	/// range and whose fab is not a key in avoid. Otherwise it returns null. For example,
	/// randInfo(32, ZoneType.Residential, 3) may return Trailer Homes ("1-8") or Pueblo ("1-100")
	/// if their fabs are keys in a Player dictionary, but never Alto House, whose range starts at
	/// 4. Infrastructure types do not need the Player dictionaries, so randInfo(128,
	/// ZoneType.Power, 7) can only return the "power_7" entry, since its range is "7-7".
	/// </summary>
	public static DSO randInfo(int wSize, ZoneType wType, int wLvl, Dictionary<string, bool> avoid = null )
	{
		// Candidates are gathered into a new list on each call, in the same order as infos, and
		// the random pick is made only after the whole scan.
		List<DSO> choices = new List<DSO> ();
		// Every entry is visited even after matches are found, so that each fitting entry gets its
		// chance in the final pick.
		for (int i = 0; i < infos.Count; i++)
		{
			// Reads the entry once and takes its four keys below; each cast unboxes to the exact
			// type stored in the catalog.
			DSO info = infos [i];
			// Unboxing requires the stored value to be a ZoneType; any other boxed type throws
			// here.
			ZoneType type = (ZoneType)info ["type"];
			// The fab doubles as the key into Player.buildings, Player.builtInBuildings and avoid.
			string fab = (string)info ["fab"];
			// Must be a boxed int to unbox; the catalog uses 32, 64 and 128.
			int size = (int)info ["size"];
			// Holds the range text, such as "10-100", parsed into bounds just below.
			string lvl = (string)info ["lvl"];
			// Splitting "10-100" on '-' gives { "10", "100" }. Because '-' is the separator, a
			// negative bound cannot be written, and only the first two pieces are ever used.
			string[] parts = lvl.Split('-');
			// int.Parse throws FormatException if the text before the dash is not a plain integer,
			// so a malformed "lvl" stops the whole scan rather than skipping one entry.
			int minLvl = int.Parse (parts [0] );
			// Same parsing for the upper bound; with "7-7" both bounds are 7, so the entry fits
			// only level 7.
			int maxLvl = int.Parse (parts [1]);
			// Only a range that ends at exactly 100 on a non-infrastructure type loses its upper
			// limit. "10-100" Residential then matches wLvl 250, while Bank "1-100" keeps 100, so
			// randInfo(32, ZoneType.Bank, 150) finds nothing. Construction is not in this
			// exclusion list, so its "1-100" entries are also open-ended. Moon ranges end at 1100
			// and power ranges at their own level, so this branch never touches them.
			if ( maxLvl == 100 &&
				type != ZoneType.Port &&
				type != ZoneType.Airport &&
				type != ZoneType.Power &&
				type != ZoneType.Bank &&
				type != ZoneType.Cityhall &&
				type != ZoneType.Parking)
			{
				//100 is the soft cap, 
				maxLvl = int.MaxValue;
			}


			// Reads the same "type" value again; fType and type are always equal, and fType drives
			// the availability test below.
			ZoneType fType = ( ZoneType )info ["type"];
			// Availability gate. Construction, Port, Bank, Power, Cityhall, Parking and Airport
			// entries pass no matter what the player holds. Every other entry passes only when its
			// fab is a key in Player.builtInBuildings or Player.buildings. An entry whose fab is
			// in neither is never offered here, which is the set randLockedInfo draws from.
			if ( fType == ZoneType.Construction
				|| fType == ZoneType.Port
				|| fType == ZoneType.Bank
				|| fType == ZoneType.Power
				|| fType == ZoneType.Cityhall
				|| fType == ZoneType.Parking
				|| fType == ZoneType.Airport
				|| Player.builtInBuildings.ContainsKey (fab)
				|| Player.buildings.ContainsKey (fab)  )
			{
				// All four tests must hold, and both level bounds are inclusive. For a Moon City
				// Hall at wLvl 1050 with size 32, "1001-1100" gives 1001 <= 1050 <= 1100, so it
				// matches. The surface City Hall shares fab "32x021" but is capped at 100 and
				// fails.
				if (  size == wSize && type == wType && wLvl >= minLvl && wLvl <= maxLvl)
				{
					// Only the keys of avoid are checked, so a fab mapped to false is excluded
					// just like one mapped to true. A null avoid skips this test entirely.
					if ( avoid != null && avoid.ContainsKey ( fab ) )
					{
						// Skips the Add for this entry only; the scan continues with the next
						// entry.
						continue;
					}
					// Adds the entry that passed every test to the candidate list.
					choices.Add (info);
				}
			}
		}
		// No candidate can happen for a level past a capped range (Bank at 150), for a size and
		// type pair the catalog lacks, when no non-infrastructure entry is available, or when
		// avoid names every match.
		if ( choices.Count == 0 )
		{
			// Callers get null instead of an exception and must check for it before reading keys.
			return null;
		}
		// Picks one of the candidates at random via RXRandom.Range with bounds 0 and
		// choices.Count; with a single candidate, that candidate is the one returned.
		return choices [ RXRandom.Range (0, choices.Count) ];
	}

	/// <summary>
	/// Looks up an entry by fab with a linear scan in list order, ignoring type, level and Player
	/// state. It returns the first match or null. Because of the shared fabs, infoWithFab("32x022")
	/// yields the Bank entry with range "1-100", never Moon Bank.
	/// </summary>
	public static DSO infoWithFab( string fName )
	{
		// Visits entries in catalog order so the earliest entry with the given fab wins.
		for (int i = 0; i< infos.Count; i++)
		{
			// string.Equals(string) compares ordinally and is case-sensitive, so "32X022" finds
			// nothing. A null fName compares false against every fab, so the method returns null.
			if ( ((string)infos[i][ "fab" ]).Equals ( fName ) )
			{
				// Returns on the first match; any later entry with the same fab cannot be reached
				// through this method.
				return infos [i];
			}
		}
		// Reached when no fab equals fName; the caller receives null rather than an exception.
		return null;
	}

	/// <summary>
	/// Picks uniformly from non-infrastructure entries whose fab is in neither Player.buildings nor
	/// Player.builtInBuildings, the same set as BuildingInfoList's locked list. Returns null once
	/// there is no such entry.
	/// </summary>
	public static DSO randLockedInfo ()
	{
		// A new list is built on each call and nothing remembers earlier picks, so two calls in a
		// row can return the same entry. An entry drops out only once its fab becomes a key in one
		// of the two Player dictionaries.
		List<DSO> choices = new List<DSO> ();
		// Scans the whole catalog in order so that every eligible entry is in the pool before the
		// pick.
		for ( int i = 0; i < infos.Count; i++ )
		{
			// Only "fab" and "type" are read here, so entries need neither a valid "lvl" nor a
			// "size" to be considered.
			DSO info = infos [i];
			// The cast requires a string value; this fab is looked up in both Player dictionaries.
			string fab = ( string )info [ "fab" ];

			// Unboxes the type, which must be a stored ZoneType, for the exclusion test below.
			ZoneType fType = ( ZoneType )info ["type"];
			// Excludes the same seven infrastructure types as randInfo's gate, plus anything
			// already owned. Unlike randInfo, Construction is rejected here too, so a construction
			// entry can never come back as locked. Level is ignored, so an entry with range
			// "15-100" can be returned whatever the player's level.
			if ( fType == ZoneType.Construction
				|| fType == ZoneType.Port
				|| fType == ZoneType.Airport
				|| fType == ZoneType.Bank
				|| fType == ZoneType.Power
				|| fType == ZoneType.Cityhall
				|| fType == ZoneType.Parking
				|| Player.builtInBuildings.ContainsKey (fab)
				|| Player.buildings.ContainsKey (fab) )
			{
				// Skips the entry so it never reaches the candidate list.
				continue;
			}
			// All other builds in neither list are valid to consider
			choices.Add (info);
		}
		// Empty once every non-infrastructure fab is a key in Player.buildings or
		// Player.builtInBuildings.
		if (choices.Count == 0)
		{
			// Null tells the caller there is nothing left to choose, not that an error occurred.
			return null;
		}
		// Same random index selection as randInfo, over the locked candidates gathered above.
		return choices [RXRandom.Range (0, choices.Count)];
	}

	/// <summary>
	/// Returns a filtered copy of the non-infrastructure entries in one of three modes. When orig
	/// is true, locked is ignored and the list holds entries whose fab is in
	/// Player.builtInBuildings. When orig is false and locked is true, it holds entries whose fab
	/// is in neither dictionary. When both are false, it holds entries whose fab is in
	/// Player.buildings but not in builtInBuildings. The three lists never overlap and together
	/// cover every non-infrastructure entry once. A fab that is a key in both dictionaries appears
	/// only in the orig list.
	/// </summary>
	public static List<DSO> BuildingInfoList (bool locked, bool orig = false )
	{
		// A new list on every call, so it is never null; a caller can change it without affecting
		// infos.
		List<DSO> choices = new List<DSO> ();
		// Walks the catalog in order, so each result keeps the same relative order as infos.
		for (int i = 0; i < infos.Count; i++)
		{
			// Only "fab" and "type" are read here; "lvl" and "size" play no part in these lists.
			DSO info = infos [i];
			// The fab is the key checked against the Player dictionaries in every mode.
			string fab = (string)info ["fab"];

			// Unboxes the entry's type for the infrastructure test that follows.
			ZoneType fType = (ZoneType)info ["type"];
			// Construction, Port, Airport, Bank, Power, Cityhall and Parking entries are left out
			// of all three modes. This also keeps the Moon entries that reuse surface fabs out of
			// every list.
			if (fType == ZoneType.Construction || fType == ZoneType.Port || fType == ZoneType.Airport || fType == ZoneType.Bank || fType == ZoneType.Power || fType == ZoneType.Cityhall || fType == ZoneType.Parking)
			{
				// Infrastructure entries go to the next iteration before any mode is checked.
				continue;
			}
			// orig is tested before locked, so with orig true the value of locked has no effect.
			if ( orig )
			{
				// Only builtInBuildings is consulted; whether the fab is also in Player.buildings
				// does not matter here.
				if ( Player.builtInBuildings.ContainsKey ( fab ) )
				{
					// Adds an entry whose fab is in builtInBuildings, whatever Player.buildings
					// holds.
					choices.Add ( info );
				}
			}
			else
			{
				// With orig false, locked picks between entries the player lacks and entries held
				// only in Player.buildings.
				if (locked)
				{
					// Matches the test randLockedInfo uses, so randLockedInfo returns null exactly
					// when this list would come back empty.
					if (!( Player.builtInBuildings.ContainsKey (fab) || Player.buildings.ContainsKey (fab) ) )
					{
						// Adds an entry whose fab is a key in neither dictionary.
						choices.Add (info);
					}
				}
				else
				{
					// Both parts must hold. A fab in both dictionaries is rejected here and lands
					// only in the orig list, and a fab in neither lands only in the locked list.
					if (!Player.builtInBuildings.ContainsKey (fab) && Player.buildings.ContainsKey (fab))
					{
						// Adds an entry held in Player.buildings but not in builtInBuildings.
						choices.Add (info);
					}			
				}
			}

		}
		// May be empty, for example the unlocked mode when Player.buildings has no key outside
		// builtInBuildings, but it is never null.
		return choices;
	}
}
