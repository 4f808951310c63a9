/*
 * Keeps a static catalogue of purchasable upgrades, along with two pieces of shared state: how
 * many times each upgrade has been bought, and the summed effect value for each upgrade variable.
 * LoadCounts takes a count map, zeroes every stored effect value, then walks the catalogue and
 * adds count times varDelta into the variable each entry names, so several entries can feed one
 * variable. GetVar reads those sums back and returns 0 for anything never added. The tier queries
 * read the same counts. ClearCounts zeroes counts above tier 0 and resets only variables whose
 * names do not start with "Epic", so tier-0 progress survives.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Catalogue entries are string-keyed collections built with collection initialisers. Each method
/// that walks the list skips an entry without "id", which covers the empty placeholders. This class
/// reads only five keys: "t" is the int tier, where 0 is the Epic group; "max" is an int purchase
/// cap; "var" is an UpgradeVar; "varDelta" is a double added per purchase; and "id" keys uCounts.
/// The code casts these straight to int, UpgradeVar and double, so new entries need to keep those
/// types. Several entries can share one "var"; AllLotMult, for instance, is fed by ltax0, ltax2 and
/// ltax4.
/// </summary>
public static class UpgradeDefs {
    #region Scaling
    /// <summary>
    /// Because this is a mutable public static field rather than a const, any caller can change its
    /// value at run time.
    /// </summary>
    public static double RefAmt = 1000000; // scaling reference value
    #endregion

    #region Upgrade Values
    // Track values of effects of upgrades
    //   Initial accounting for upgrade values
    private static Dictionary<string, double> uvars = new Dictionary<string, double>();
    //   Cache of upgrade variable names
    private static Dictionary<int, string> unames = new Dictionary<int, string>();
    #endregion

    #region Upgrade Counts
    // Hold a count of upgrades applied for various reasons
    //   Current progression counts
    public static Dictionary<string, int> uCounts = new Dictionary<string, int>();
    //   ADD NEW UPGRADES BELOW
    public static List<DSO> items = new List<DSO> {
        new DSO{ 
            {"icon0",  "icon1"}, {"icon1", "icon47"}, {"icon2",  "icon1"},
            {"title0", "Property Tax"}, {"title1", "Lunar Property Tax"}, {"title2", "Property Tax"},
            {"desc0",  "Building earning increased by [amt]%"},  
            {"desc1",  "Building earning increased by [amt]%"},
            {"desc2",  "Building earning increased by [amt]%"},
            {"t", 1},  {"id", "ltax0"}, {"var", UpgradeVar.AllLotMult}, {"max", 50}, 
            {"dispDelta", 10}, {"varDelta", 0.1},
            {"bcp", 2.13e-05}, {"eD", 0.05}, {"btn", "Increase 10%"},
        },
        new DSO{
            {"icon0", "icon2"},  {"icon1", "icon2"},  {"icon2", "icon2"},
            {"title0", "DMV Fees"}, {"title1", "Low-G License Fee"}, {"title2", "DMV Fees"},
            {"desc0", "Each car type earning  <sprite=1>[amt]/sec"}, 
            {"desc1", "Each car type earning  <sprite=1>[amt]/sec"},
            {"desc2", "Each car type earning  <sprite=1>[amt]/sec"},
            {"t", 1},  {"id", "ctax0"}, {"var", UpgradeVar.CarEarnAmt}, {"max", 20},
            {"dispDelta", 15}, {"varDelta", 15.0},
            {"bcp", 0.000157}, {"eD", 0.07}, {"btn", "Increase by 15"},
        },
        new DSO{
            {"icon0", "icon3"},  {"icon1", "icon48"},  {"icon2", "icon3"},
            {"title0", "Ticket Quotas"}, {"title1", "Tire Air Fee"}, {"title2", "Ticket Quotas"},
            {"desc0", "Car coin bonus increased by [amt]%"}, 
            {"desc1", "Car coin bonus increased by [amt]%"},
            {"desc2", "Car coin bonus increased by [amt]%"},
            {"t", 1},  {"id", "cgift0"}, {"var", UpgradeVar.CarGiftMult}, {"max", 10},
            {"dispDelta", 10}, {"varDelta", 0.1},
            {"bcp", 0.00062}, {"eD", 0.10735}, {"btn", "Increase by 10%"},
        },
        new DSO{
            {"icon0", "icon4"},  {"icon1", "icon4"},  {"icon2", "icon4"},
            {"title0", "Equipment Upgrades"}, {"title1", "Low-G Equipment"}, {"title2", "Equipment Upgrades"},
            {"desc0", "Construction time reduced by [amt] sec"},
            {"desc1", "Construction time reduced by [amt] sec"},
            {"desc2", "Construction time reduced by [amt] sec"},
            {"t", 1},  {"id", "boff0"}, {"var", UpgradeVar.BuildTimeOff}, {"max", 5}, 
            {"dispDelta", 2}, {"varDelta", 2.0},
            {"bcp", 0.0487}, {"eD", 0.06}, {"btn", "Decrease by 2"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon10"},  {"icon1", "icon49"},  {"icon2", "icon10"},
            {"title0", "Housing Tax"}, {"title1", "Lunar Moving Fees"}, {"title2", "Housing Tax"},
            {"desc0", "Residential earning increased by [amt]%"},
            {"desc1", "Residential earning increased by [amt]%"},
            {"desc2", "Residential earning increased by [amt]%"},
            {"t", 2},  {"id", "rtax0"}, {"var", UpgradeVar.ResEarnMult}, {"max", 50}, 
            {"dispDelta", 15}, {"varDelta", 0.15},
            {"bcp", 0.089}, {"eD", 0.0025}, {"btn", "Increase by 15%"},
        },
        new DSO{
            {"icon0", "icon6"},  {"icon1", "icon6"},  {"icon2", "icon6"},
            {"title0", "Services Grant"}, {"title1", "Lunar Services Grant"}, {"title2", "Services Grant"},
            {"desc0", "Services earning increased by [amt]%"},
            {"desc1", "Services earning increased by [amt]%"},
            {"desc2", "Services earning increased by [amt]%"},
            {"t", 2},  {"id", "stax0"}, {"var", UpgradeVar.ServEarnMult}, {"max", 5}, 
            {"dispDelta", 150}, {"varDelta", 1.5},
            {"bcp", 0.1155}, {"eD", 0.08}, {"btn", "Increase by 150%"},
        },
        new DSO{
            {"icon0", "icon7"},  {"icon1", "icon50"},  {"icon2", "icon7"},
            {"title0", "Toll Roads"}, {"title1", "Earth Gas Tax"}, {"title2", "Toll Roads"},
            {"desc0", "Car earning multiplied by [amt]x"},
            {"desc1", "Car earning multiplied by [amt]x"},
            {"desc2", "Car earning multiplied by [amt]x"},
            {"t", 2},  {"id", "ctax1"}, {"var", UpgradeVar.CarEarnMult}, {"max", 3}, 
            {"dispDelta", 2}, {"varDelta", 2.0},
            {"bcp", 0.1548}, {"eD", 0.15}, {"btn", "Increase 2x"},
        },
        new DSO{
            {"icon0", "icon8"},  {"icon1", "icon8"},  {"icon2", "icon8"},
            {"title0", "Ride Sharing Service"}, {"title1", "Moonpool Service"}, {"title2", "Ride Sharing Service"},
            {"desc0", "Car coin bonus increased by [amt]%"}, 
            {"desc1", "Car coin bonus increased by [amt]%"},
            {"desc2", "Car coin bonus increased by [amt]%"},
            {"t", 2},  {"id", "cgift1"}, {"var", UpgradeVar.CarGiftMult}, {"max", 10},
            {"dispDelta", 30}, {"varDelta", 0.3},
            {"bcp", 0.3323}, {"eD", 0.0352}, {"btn", "Increase by 30%"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon9"},  {"icon1", "icon9"},  {"icon2", "icon9"},
            {"title0", "Autonomous Driving"}, {"title1", "Smart Road Fee"}, {"title2", "Autonomous Driving"},
            {"desc0", "Each car type earning extra  <sprite=1>[amt]/sec"},
            {"desc1", "Each car type earning extra  <sprite=1>[amt]/sec"},
            {"desc2", "Each car type earning extra  <sprite=1>[amt]/sec"},
            {"t", 3},  {"id", "ctax2"}, {"var", UpgradeVar.CarEarnAmt}, {"max", 25},
            {"dispDelta", 75}, {"varDelta", 75.0},
            {"bcp", 0.19}, {"eD", 0.02}, {"btn", "Increase by 75"},
        },
        new DSO{
            {"icon0", "icon5"},  {"icon1", "icon51"},  {"icon2", "icon5"},
            {"title0", "Business Tax"}, {"title1", "Earth Trade Tax"}, {"title2", "Earth Trade Tax"},
            {"desc0", "Business earning increased by [amt]%"},
            {"desc1", "Business earning increased by [amt]%"},
            {"desc2", "Business earning increased by [amt]%"},
            {"t", 3},  {"id", "btax0"}, {"var", UpgradeVar.BusEarnMult}, {"max", 50}, 
            {"dispDelta", 15}, {"varDelta", 0.15},
            {"bcp", 0.0836}, {"eD", 0.01}, {"btn", "Increase by 15%"},
        },
        new DSO{
            {"icon0", "icon11"},  {"icon1", "icon11"},  {"icon2", "icon11"},
            {"title0", "Builder Bots"}, {"title1", "Lunar Builder Bots"}, {"title2", "Lunar Builder Bots"},
            {"desc0", "Auto construction every [amt] sec during play"},
            {"desc1", "Auto construction every [amt] sec during play"},
            {"desc2", "Auto construction every [amt] sec during play"},
            {"t", 3},  {"id", "ab11"}, {"var", UpgradeVar.ABuild11S}, {"max", 5}, 
            {"dispDelta", 1}, {"varDelta", -1.0},
            {"bcp", 0.608}, {"eD", 0.0942 }, {"btn", "Reduce by 1"},
        },
        new DSO{
            {"icon0", "icon12"},  {"icon1", "icon52"},  {"icon2", "icon12"},
            {"title0", "Land Use Tax"}, {"title1", "Moon Rock Tax"}, {"title2", "Moon Rock Tax"},
            {"desc0", "Large lot earning increased by [amt]%"},
            {"desc1", "Large lot earning increased by [amt]%"},
            {"desc2", "Large lot earning increased by [amt]%"},
            {"t", 3},  {"id", "ltax1"}, {"var", UpgradeVar.LargeLotMult}, {"max", 10}, 
            {"dispDelta", 50}, {"varDelta", 0.5},
            {"bcp", 0.5757}, {"eD", 0.05}, {"btn", "Increase by 50%"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon13"},  {"icon1", "icon13"},  {"icon2", "icon13"},
            {"title0", "Emissions Tax"}, {"title1", "Emissions Tax"}, {"title2", "Emissions Tax"},
            {"desc0", "Car coin bonus increased by [amt]%"}, 
            {"desc1", "Car coin bonus increased by [amt]%"},
            {"desc2", "Car coin bonus increased by [amt]%"},
            {"t", 4},  {"id", "cgift2"}, {"var", UpgradeVar.CarGiftMult}, {"max", 20},
            {"dispDelta", 15}, {"varDelta", 0.15},
            {"bcp", 4.82}, {"eD", 0.01}, {"btn", "Increase by 15%"},
        },
        new DSO{
            {"icon0", "icon14"},  {"icon1", "icon14"},  {"icon2", "icon14"},
            {"title0", "Rooftop Solar"}, {"title1", "Rooftop Solar"}, {"title2", "Rooftop Solar"},
            {"desc0", "Building earning increased by [amt]%"},
            {"desc1", "Building earning increased by [amt]%"},
            {"desc2", "Building earning increased by [amt]%"},
            {"t", 4},  {"id", "ltax2"}, {"var", UpgradeVar.AllLotMult}, {"max", 5}, 
            {"dispDelta", 100}, {"varDelta", 1.0},
            {"bcp", 2.63}, {"eD", 0.08}, {"btn", "Increase by 100%"},
        },
        new DSO{
            {"icon0", "icon15"},  {"icon1", "icon15"},  {"icon2", "icon15"},
            {"title0", "Building Codes"}, {"title1", "Nanotube Materials"}, {"title2", "Building Codes"},
            {"desc0", "+[amt] lvl increase each construction"},
            {"desc1", "+[amt] lvl increase each construction"},
            {"desc2", "+[amt] lvl increase each construction"},
            {"t", 4},  {"id", "bumult"}, {"var", UpgradeVar.BuildUpgradeMult}, {"max", 1}, 
            {"dispDelta", 1}, {"varDelta", 1.0},
            {"bcp", 0.0529}, {"eD", 1.0}, {"btn", "Increase by 1"},
        },
        new DSO{
            {"icon0", "icon16"},  {"icon1", "icon53"},  {"icon2", "icon16"},
            {"title0", "Airline Fees"}, {"title1", "Orbit Fees"}, {"title2", "Orbit Fees"},
            {"desc0", "Each plane earning extra  <sprite=1>[amt]k/sec"},
            {"desc1", "Each satellite earning extra  <sprite=1>[amt]k/sec"},
            {"desc2", "Each plane earning extra  <sprite=1>[amt]k/sec"},
            {"t", 4},  {"id", "atax0"}, {"var", UpgradeVar.PlaneEarnAmt}, {"max", 10},
            {"dispDelta", 15}, {"varDelta", 15000.0},
            {"bcp", 0.06115}, {"eD", 0.10}, {"btn", "Increase by 15k"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon17"},  {"icon1", "icon54"},  {"icon2", "icon17"},
            {"title0", "Baggage Fees"}, {"title1", "Sat-Comm Fees"}, {"title2", "Baggage Fees"},
            {"desc0", "Plane coin bonus increased by [amt]%"}, 
            {"desc1", "Satellite coin bonus increased by [amt]%"},
            {"desc2", "Plane coin bonus increased by [amt]%"},
            {"t", 5},  {"id", "pgift0"}, {"var", UpgradeVar.PlaneGiftMult}, {"max", 10},
            {"dispDelta", 50}, {"varDelta", 0.5},
            {"bcp", 112.0}, {"eD", 0.009}, {"btn", "Increase by 50%"},
        },
        new DSO{
            {"icon0", "icon18"},  {"icon1", "icon18"},  {"icon2", "icon18"},
            {"title0", "Services Overhaul"}, {"title1", "Services Overhaul"}, {"title2", "Services Overhaul"},
            {"desc0", "Services earning increased by [amt]%"},
            {"desc1", "Services earning increased by [amt]%"},
            {"desc2", "Services earning increased by [amt]%"},
            {"t", 5},  {"id", "stax1"}, {"var", UpgradeVar.ServEarnMult}, {"max", 10}, 
            {"dispDelta", 100}, {"varDelta", 1.0},
            {"bcp", 54.65}, {"eD", 0.02}, {"btn", "Increase by 100%"},
        },
        new DSO{
            {"icon0", "icon19"},  {"icon1", "icon55"},  {"icon2", "icon19"},
            {"title0", "Dock Tax"}, {"title1", "Mining Profits"}, {"title2", "Dock Tax"},
            {"desc0", "Each boat earning   <sprite=1>[amt]k/sec"},
            {"desc1", "Each rover earning   <sprite=1>[amt]k/sec"},
            {"desc2", "Each boat earning   <sprite=1>[amt]k/sec"},
            {"t", 5},  {"id", "ntax0"}, {"var", UpgradeVar.BoatEarnAmt}, {"max", 10},
            {"dispDelta", 200}, {"varDelta", 200000.0},
            {"bcp", 128.0}, {"eD", 0.018}, {"btn", "Increase by 200k"},
        },
        new DSO{
            {"icon0", "icon20"},  {"icon1", "icon20"},  {"icon2", "icon20"},
            {"title0", "Bot Improvements"}, {"title1", "Lunar Bot Improvements"}, {"title2", "Bot Improvements"},
            {"desc0", "Increase auto build speed by [amt]%"},
            {"desc1", "Increase auto build speed by [amt]%"},
            {"desc2", "Increase auto build speed by [amt]%"},
            {"t", 5},  {"id", "botsp"}, {"var", UpgradeVar.BotSpeedMult}, {"max", 20},
            {"dispDelta", 10}, {"varDelta", 0.1},
            {"bcp", 16.4}, {"eD", 0.018}, {"btn", "Increase by 10%"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon21"},  {"icon1", "icon56"},  {"icon2", "icon21"},
            {"title0", "Cargo Fees"}, {"title1", "Rover Improvements"}, {"title2", "Cargo Fees"},
            {"desc0", "Boat coin bonus increased by [amt]%"}, 
            {"desc1", "Rover coin bonus increased by [amt]%"},
            {"desc2", "Boat coin bonus increased by [amt]%"},
            {"t", 6},  {"id", "ngift0"}, {"var", UpgradeVar.BoatGiftMult}, {"max", 20},
            {"dispDelta", 15}, {"varDelta", 0.15},
            {"bcp", 80.0}, {"eD", 0.009}, {"btn", "Increase by 15%"},
        },
        new DSO{
            {"icon0", "icon22"},  {"icon1", "icon22"},  {"icon2", "icon22"},
            {"title0", "Shop Local Campaign"}, {"title1", "Shop Lunar Campaign"}, {"title2", "Shop Local Campaign"},
            {"desc0", "Business earning increased by [amt]%"},
            {"desc1", "Business earning increased by [amt]%"},
            {"desc2", "Business earning increased by [amt]%"},
            {"t", 6},  {"id", "btax1"}, {"var", UpgradeVar.BusEarnMult}, {"max", 10}, 
            {"dispDelta", 100}, {"varDelta", 1.0},
            {"bcp", 1645.0}, {"eD", 0.004}, {"btn", "Increase by 100%"},
        },
        new DSO{
            {"icon0", "icon23"},  {"icon1", "icon57"},  {"icon2", "icon23"},
            {"title0", "Sub-Contracting"}, {"title1", "Laser Welding"}, {"title2", "Sub-Contracting"},
            {"desc0", "Construction time reduced by [amt] sec"},
            {"desc1", "Construction time reduced by [amt] sec"},
            {"desc2", "Construction time reduced by [amt] sec"},
            {"t", 6},  {"id", "boff1"}, {"var", UpgradeVar.BuildTimeOff}, {"max", 5}, 
            {"dispDelta", 4}, {"varDelta", 4.0},
            {"bcp", 16.86}, {"eD", 0.0942 }, {"btn", "Decrease by 4"},
        },
        new DSO{
            {"icon0", "icon24"},  {"icon1", "icon58"},  {"icon2", "icon24"},
            {"title0", "Rental Tax"}, {"title1", "Vacation Rental Tax"}, {"title2", "Rental Tax"},
            {"desc0", "Residential earning increased by [amt]%"},
            {"desc1", "Residential earning increased by [amt]%"},
            {"desc2", "Residential earning increased by [amt]%"},
            {"t", 6},  {"id", "rtax1"}, {"var", UpgradeVar.ResEarnMult}, {"max", 50}, 
            {"dispDelta", 20}, {"varDelta", 0.2},
            {"bcp", 6.25}, {"eD", 0.010}, {"btn", "Increase by 20%"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon25"},  {"icon1", "icon59"},  {"icon2", "icon25"},
            {"title0", "Clean Energy Credits"}, {"title1", "Lunar Energy Credits"}, {"title2", "Clean Energy Credits"},
            {"desc0", "Earning [amt]M per windmill"}, 
            {"desc1", "Earning [amt]M per solar panel"}, 
            {"desc2", "Earning [amt]M per windmill"},
            {"t", 7},  {"id", "ple1"}, {"var",  UpgradeVar.PowerEarnAmt}, {"max", 1}, 
            {"dispDelta", 1}, {"varDelta", 1000000.0}, 
            {"bcp", 14.48}, {"eD", 0.5}, {"btn", "Increase by 1M"},
        },
        new DSO{
            {"icon0", "icon26"},  {"icon1", "icon26"},  {"icon2", "icon26"},
            {"title0", "Transportation Study"}, {"title1", "Lunar Transport Study"}, {"title2", "Transportation Study"},
            {"desc0", "Increase transportation earning by [amt]%"},
            {"desc1", "Increase transportation earning by [amt]%"},
            {"desc2", "Increase transportation earning by [amt]%"},
            {"t", 7},  {"id", "vtax0"}, {"var", UpgradeVar.VehicleEarnMult}, {"max", 20}, 
            {"dispDelta", 15}, {"varDelta", 0.15},
            {"bcp", 1994.0}, {"eD", 0.004}, {"btn", "Increase by 15%"},
        },
        new DSO{
            {"icon0", "icon27"},  {"icon1", "icon60"},  {"icon2", "icon27"},
            {"title0", "Red Tape Reduction"}, {"title1", "Regolith Bricks"}, {"title2", "Red Tape Reduction"},
            {"desc0", "Construction time reduced by [amt] sec"},
            {"desc1", "Construction time reduced by [amt] sec"},
            {"desc2", "Construction time reduced by [amt] sec"},
            {"t", 7},  {"id", "boff2"}, {"var", UpgradeVar.BuildTimeOff}, {"max", 10}, 
            {"dispDelta", 2}, {"varDelta", 2.0},
            {"bcp", 5280.0}, {"eD", 0.01}, {"btn", "Decrease by 2"},
        },
        new DSO{
            {"icon0", "icon28"},  {"icon1", "icon28"},  {"icon2", "icon28"},
            {"title0", "Building Codes"}, {"title1", "Smart Buildings"}, {"title2", "Building Codes"},
            {"desc0", "All building lvls increased by [amt]"},
            {"desc1", "All building lvls increased by [amt]"},
            {"desc2", "All building lvls increased by [amt]"},
            {"t", 7},  {"id", "al0"}, {"var", UpgradeVar.AddLotLvl}, {"max", 10}, 
            {"dispDelta", 1}, {"varDelta", 1.0},
            {"bcp", 13740.0}, {"eD", 0.008}, {"btn", "Increase by 1"},
        },
        new DSO{},
        new DSO{
            {"icon0", "icon29"},  {"icon1", "icon61"},  {"icon2", "icon29"},
            {"title0", "Line Upgrades"}, {"title1", "Wireless Power"}, {"title2", "Line Upgrades"},
            {"desc0", "Power earning per lot increased by [amt]%"},
            {"desc1", "Power earning per lot increased by [amt]%"},
            {"desc2", "Power earning per lot increased by [amt]%"},
            {"t", 8},  {"id", "pcst0"}, {"var", UpgradeVar.PowerLotMult}, {"max", 15}, 
            {"dispDelta", 20}, {"varDelta", 0.2},
            {"bcp", 1.174}, {"eD", 0.06}, {"btn", "Increase by 20%"},
        },
        new DSO{
            {"icon0", "icon30"},  {"icon1", "icon62"},  {"icon2", "icon30"},
            {"title0", "Land Tax"}, {"title1", "Dome Tax"}, {"title2", "Land Tax"},
            {"desc0", "Building earning increased by [amt]%"},
            {"desc1", "Building earning increased by [amt]%"},
            {"desc2", "Building earning increased by [amt]%"},
            {"t", 8},  {"id", "ltax4"}, {"var", UpgradeVar.AllLotMult}, {"max", 50}, 
            {"dispDelta", 10}, {"varDelta", 0.1},
            {"bcp", 714.0}, {"eD", 0.005}, {"btn", "Increase by 10%"},
        },
        new DSO{
            {"icon0", "icon31"},  {"icon1", "icon63"},  {"icon2", "icon31"},
            {"title0", "International Airport"}, {"title1", "Space Debris Fee"}, {"title2", "International Airport"},
            {"desc0", "Each plane earning extra  <sprite=1>[amt]k/sec"},
            {"desc1", "Each satellite earning extra  <sprite=1>[amt]k/sec"},
            {"desc2", "Each plane earning extra  <sprite=1>[amt]k/sec"},
            {"t", 8},  {"id", "atax1"}, {"var", UpgradeVar.PlaneEarnAmt}, {"max", 10},
            {"dispDelta", 500}, {"varDelta", 500000.0},
            {"bcp", 95000.0}, {"eD", 0.006}, {"btn", "Increase by 0.5M"},
        },
        new DSO{
            {"icon0", "icon32"},  {"icon1", "icon64"},  {"icon2", "icon32"},
            {"title0", "Income Tax"}, {"title1", "Lunar Citizen Tax"}, {"title2", "Income Tax"},
            {"desc0", "Each bitizen earning  <sprite=1>[amt]k/sec"},
            {"desc1", "Each bitizen earning  <sprite=1>[amt]k/sec"},
            {"desc2", "Each bitizen earning  <sprite=1>[amt]k/sec"},
            {"t", 8},  {"id", "ptax0"}, {"var", UpgradeVar.PopEarnAmt}, {"max", 3},
            {"dispDelta", 1}, {"varDelta", 1000.0},
            {"bcp", 1.203e+06}, {"eD", 0.005}, {"btn", "Increase by 1000"},
        },
        new DSO{
            {"icon0", "icon34"},  {"icon1", "icon34"},  {"icon2", "icon34"},
            {"title0", "Day Trading"}, {"title1", "Day Trading"}, {"title2", "Day Trading"},
            {"desc0", "Bank savings time increased [amt]%"}, 
            {"desc1", "Bank savings time increased [amt]%"}, 
            {"desc2", "Bank savings time increased [amt]%"},
            {"t", 0},  {"id", "ebmult"}, {"var",  UpgradeVar.EpicBankCapMult}, {"max", 10}, 
            {"dispDelta", 25}, {"varDelta", 0.25}, 
            {"bcp", 1e-05}, {"eD", 0.1474}, {"btn", "Increase by 25%"},
        },
        new DSO{
            {"icon0", "icon35"},  {"icon1", "icon35"},  {"icon2", "icon35"},
            {"title0", "Road to Riches"}, {"title1", "Road to Riches"}, {"title2", "Road to Riches"},
            {"desc0", "Car bonus spawn times reduced by [amt] sec"},
            {"desc1", "Car bonus spawn times reduced by [amt] sec"},
            {"desc2", "Car bonus spawn times reduced by [amt] sec"},
            {"t", 0},  {"id", "eccrate"}, {"var",  UpgradeVar.EpicCarCoinRate}, {"max", 10}, 
            {"dispDelta", 2}, {"varDelta", 2.0}, 
            {"bcp", 0.0001903}, {"eD", 0.03}, {"btn", "Reduce by 2"},
        },
        new DSO{
            {"icon0", "icon36"},  {"icon1", "icon36"},  {"icon2", "icon36"},
            {"title0", "Smart Grid"}, {"title1", "Smart Grid"}, {"title2", "Smart Grid"},
            {"desc0", "Power earning per building increased by [amt]%"},
            {"desc1", "Power earning per building increased by [amt]%"},
            {"desc2", "Power earning per building increased by [amt]%"},
            {"t", 0},  {"id", "epmult"}, {"var", UpgradeVar.EpicPowerLotMult}, {"max", 10},
            {"dispDelta", 20}, {"varDelta", 0.2},
            {"bcp", 9.71e-05}, {"eD", 0.075}, {"btn", "Increase by 20%"},
        },
        new DSO{
            {"icon0", "icon33"},  {"icon1", "icon33"},  {"icon2", "icon33"},
            {"title0", "Auto Sale"}, {"title1", "Auto Sale"}, {"title2", "Auto Sale"},
            {"desc0", "Car cost reduced by [amt]%"},
            {"desc1", "Car cost reduced by [amt]%"},
            {"desc2", "Car cost reduced by [amt]%"},
            {"t", 0},  {"id", "ecarcost"}, {"var", UpgradeVar.EpicCarCostMult}, {"max", 10},
            {"dispDelta", 5}, {"varDelta", -0.05},
            {"bcp", 4e-06}, {"eD", 0.1305}, {"btn", "Reduce by 5%"},
        },
        new DSO{
            {"icon0", "icon37"},  {"icon1", "icon65"},  {"icon2", "icon37"},
            {"title0", "Aerospace Research"}, {"title1", "Aerospace Research"}, {"title2", "Aerospace Research"},
            {"desc0", "Plane cost reduced by [amt]%"},
            {"desc1", "Satellite cost reduced by [amt]%"},
            {"desc2", "Plane cost reduced by [amt]%"},
            {"t", 0},  {"id", "eacost"}, {"var", UpgradeVar.EpicPlaneCostMult}, {"max", 10},
            {"dispDelta", 5}, {"varDelta", -0.05},
            {"bcp", 8e-06}, {"eD", 0.1305}, {"btn", "Reduce by 5%"},
        },
        new DSO{
            {"icon0", "icon44"},  {"icon1", "icon66"},  {"icon2", "icon44"},
            {"title0", "Dry Dock"}, {"title1", "Rover Garage"}, {"title2", "Dry Dock"},
            {"desc0", "Boat cost reduced by [amt]%"},
            {"desc1", "Rover cost reduced by [amt]%"},
            {"desc2", "Boat cost reduced by [amt]%"},
            {"t", 0},  {"id", "ebcost"}, {"var", UpgradeVar.EpicBoatCostMult}, {"max", 10},
            {"dispDelta", 5}, {"varDelta", -0.05},
            {"bcp", 3e-05}, {"eD", 0.1305}, {"btn", "Reduce by 5%"},
        },
        new DSO{
            {"icon0", "icon38"},  {"icon1", "icon38"},  {"icon2", "icon38"},
            {"title0", "Atomic Timekeeping"}, {"title1", "Atomic Timekeeping"}, {"title2", "Atomic Timekeeping"},
            {"desc0", "Double Time duration increased by [amt]m"},
            {"desc1", "Double Time duration increased by [amt]m"},
            {"desc2", "Double Time duration increased by [amt]m"},
            {"t", 0},  {"id", "edtamt"}, {"var", UpgradeVar.EpicDTAmt}, {"max", 5},
            {"dispDelta", 5}, {"varDelta", 5.0},
            {"bcp", 0.0005}, {"eD", 0.05}, {"btn", "Increase by 5m"},
        },
        new DSO{
            {"icon0", "icon39"},  {"icon1", "icon39"},  {"icon2", "icon39"},
            {"title0", "Market Gains"}, {"title1", "Market Gains"}, {"title2", "Market Gains"},
            {"desc0", "Bank saving rate increased [amt]%"}, 
            {"desc1", "Bank saving rate increased [amt]%"},
            {"desc2", "Bank saving rate increased [amt]%"},
            {"t", 0},  {"id", "eirate"}, {"var", UpgradeVar.EpicIEMult}, {"max", 10}, 
            {"dispDelta", 1}, {"varDelta", 1.0},
            {"bcp", 0.00031}, {"eD", 0.03}, {"btn", "Increase by 1%"},
        },
        new DSO{
            {"icon0", "icon40"},  {"icon1", "icon40"},  {"icon2", "icon40"},
            {"title0", "Meter Maids"}, {"title1", "Meter Maids"}, {"title2", "Meter Maids"},
            {"desc0", "Large Car Bonus chance increased by [amt]%"}, 
            {"desc1", "Large Car Bonus chance increased by [amt]%"}, 
            {"desc2", "Large Car Bonus chance increased by [amt]%"},
            {"t", 0},  {"id", "eLCC"}, {"var",  UpgradeVar.EpicLCC}, {"max", 5}, 
            {"dispDelta", 10}, {"varDelta", 1.0}, 
            {"bcp", 7e-05}, {"eD", 0.08}, {"btn", "Increase by 10%"},
        },
        new DSO{
            {"icon0", "icon41"},  {"icon1", "icon67"},  {"icon2", "icon41"},
            {"title0", "Auto Pilot"}, {"title1", "Sat Boost"}, {"title2", "Auto Pilot"},
            {"desc0", "Large Plane Bonus chance increased by [amt]%"}, 
            {"desc1", "Large Satellite Bonus chance increased by [amt]%"}, 
            {"desc2", "Large Plane Bonus chance increased by [amt]%"},
            {"t", 0},  {"id", "eLPC"}, {"var",  UpgradeVar.EpicLPC}, {"max", 5}, 
            {"dispDelta", 10}, {"varDelta", 1.0}, 
            {"bcp", 0.0002}, {"eD", 0.08}, {"btn", "Increase by 10%"},
        },
        new DSO{
            {"icon0", "icon42"},  {"icon1", "icon68"},  {"icon2", "icon42"},
            {"title0", "Sunken Treasure"}, {"title1", "Mineral Deposit"}, {"title2", "Sunken Treasure"},
            {"desc0", "Large Boat Bonus chance increased by [amt]%"}, 
            {"desc1", "Large Rover Bonus chance increased by [amt]%"}, 
            {"desc2", "Large Boat Bonus chance increased by [amt]%"},
            {"t", 0},  {"id", "eLBC"}, {"var",  UpgradeVar.EpicLBC}, {"max", 5}, 
            {"dispDelta", 10}, {"varDelta", 1.0}, 
            {"bcp", 0.0004}, {"eD", 0.08}, {"btn", "Increase by 10%"},
        },
        new DSO{
            {"icon0", "icon43"},  {"icon1", "icon43"},  {"icon2", "icon43"},
            {"title0", "Keeper of Keys"}, {"title1", "Keeper of Keys"}, {"title2", "Keeper of Keys"},
            {"desc0", "Earning additional +[amt]%  <sprite=5>"}, 
            {"desc1", "Earning additional +[amt]%  <sprite=5>"}, 
            {"desc2", "Earning additional +[amt]%  <sprite=5>"},
            {"t", 0},  {"id", "eKB"}, {"var",  UpgradeVar.EpicKeyBonus}, {"max", 5}, 
            {"dispDelta", 10}, {"varDelta", 0.1}, 
            {"bcp", 0.0008}, {"eD", 0.08}, {"btn", "Increase by 10%"},
        },
        new DSO{
            {"icon0", "icon45"},  {"icon1", "icon45"},  {"icon2", "icon45"},
            {"title0", "Real Estate License"}, {"title1", "Real Estate License"}, {"title2", "Real Estate License"},
            {"desc0", "Lot purchase cost reduced [amt]%"}, 
            {"desc1", "Lot purchase cost reduced [amt]%"}, 
            {"desc2", "Lot purchase cost reduced [amt]%"},
            {"t", 0},  {"id", "eLCM"}, {"var",  UpgradeVar.EpicLotCostMult}, {"max", 10}, 
            {"dispDelta", 5}, {"varDelta", -0.05}, 
            {"bcp", 0.00042}, {"eD", 0.06}, {"btn", "Reduce by 5%"},
        },
        new DSO{
            {"icon0", "icon46"},  {"icon1", "icon46"},  {"icon2", "icon46"},
            {"title0", "Construction Overtime"}, {"title1", "Construction Overtime"}, {"title2", "Construction Overtime"},
            {"desc0", "Build times reduced [amt]%"},
            {"desc1", "Build times reduced [amt]%"},
            {"desc2", "Build times reduced [amt]%"},
            {"t", 0},  {"id", "eBTM"}, {"var",  UpgradeVar.EpicBuildTimeMult}, {"max", 10},
            {"dispDelta", 5}, {"varDelta", -0.05}, 
            {"bcp", 0.00042}, {"eD", 0.06}, {"btn", "Reduce by 5%"},
        },
    };
    #endregion
    #region Upgrade Counting Util Functions
    // Determine if the associated tier is complete
    public static bool IsTierComplete(int tNum) {
        // Counts the unfinished upgrades in the requested tier. An upgrade is unfinished when its
        // id is absent from uCounts or its count is below its "max".
        int tierCount = 0;
        // Placeholder entries and entries from other tiers are passed over. The scan order only
        // affects how early the method can return false.
        for(int i=0; i < items.Count; i++) {
            DSO upgradeOption = items[i];
            // Both keys are checked before the "t" cast, so the empty entries never reach the
            // casts below.
            if (!upgradeOption.ContainsKey("id") || !upgradeOption.ContainsKey("t")) {
                continue;
            }
            if ((int)upgradeOption["t"] != tNum) {
                continue;
            }
            string upgradeId = (string)upgradeOption["id"];
            // An id missing from uCounts means nothing has been bought, so it counts as
            // unfinished. A count equal to "max", or above it, counts as finished.
            if (uCounts.ContainsKey(upgradeId) && uCounts[upgradeId] >= (int)upgradeOption["max"]) {
                continue;
            }
            // Found incomplete upgrade in the given tier
            tierCount += 1;
            // The tier reports complete while at most two of its upgrades are unfinished, and the
            // third unfinished one found returns false at once. Each of tiers 1 to 8 in the
            // catalogue has four entries, so at least two must be maxed. Example: in tier 1, with
            // ltax0 at 50 and cgift0 at 10, only ctax0 and boff0 remain, so the method returns
            // true. A tier number with no entries also returns true.
            if (tierCount > 2) {
                // Current tier not complete
                return false;
            }
        }
        // All found upgrade tiers are complete
        return true;
    }
    /// <summary>
    /// Resets progress for the regular tiers only. Entries whose "t" is 0 or below keep their
    /// counts, which means the Epic group is untouched, and ResetNonEpicVars then zeroes just the
    /// non-Epic effect values.
    /// </summary>
    public static void ClearCounts() {
        // Walks the catalogue rather than uCounts, so only ids that appear in the catalogue can be
        // reset. Other keys in uCounts are left as they are.
        for(int i = 0; i < items.Count; i++) {
            DSO upgradeOption = items[i];
            // The "t" test comes after the key checks, so the placeholders are skipped before any
            // cast. The "<= 0" part is what preserves the Epic counts.
            if (!upgradeOption.ContainsKey("id") || !upgradeOption.ContainsKey("t") || (int)upgradeOption["t"] <= 0) {
                continue;
            }
            string upgradeId = (string)upgradeOption["id"];
            // Only counts already present are set to 0; ids never bought are not added, so uCounts
            // keeps its key set. uCounts is the dictionary last handed to LoadCounts, so whoever
            // passed it in sees these zeros too.
            if (uCounts.ContainsKey(upgradeId)) {
                uCounts[upgradeId] = 0;
            }
        }
        // Non-Epic values are zeroed rather than recomputed. That matches the counts because every
        // count touched above is now 0, and every tier-0 entry uses an Epic-prefixed variable
        // while every other tier uses variables without that prefix.
        ResetNonEpicVars();
    }
    /// <summary>
    /// Rebuilds every effect value from a saved count map. It can be called again and again because
    /// the resets run before the sums are added.
    /// </summary>
    public static void LoadCounts(Dictionary<string, int> newCounts) {
        // Reading newCounts.Count makes a null argument throw NullReferenceException here, before
        // any state has changed.
        UnityEngine.Debug.Log("UpgradeDefs.LoadCounts: " + newCounts.Count);
        // The dictionary is stored by reference, not copied, so later changes by the caller or by
        // ClearCounts affect the same object.
        uCounts = newCounts;
        // Together the two reset passes zero every existing key. Without them IncVar would add
        // onto the old totals, and a second load would double each value. Keys never created stay
        // absent, and GetVar reports those as 0 as well.
        ResetNonEpicVars();
        ResetEpicVars();
        // Apply upgrade effects
        for (int i = 0; i < items.Count; i++) {
            // No tier filter is applied here, unlike ClearCounts, so Epic and regular entries are
            // summed alike; placeholders drop out on the "id" check.
            DSO upgradeEntry = items[i];
            if (!upgradeEntry.ContainsKey("id")) {
                continue;
            }
            string upgradeId = (string)upgradeEntry["id"];
            // Catalogue ids missing from the map contribute nothing. Map keys that no entry uses
            // are never read.
            if (!uCounts.ContainsKey(upgradeId)) {
                continue;
            }
            // The count is used as stored, without comparing it to "max". A zero count still calls
            // IncVar with 0, which creates the variable key if it was absent.
            int purchaseCount = uCounts[upgradeId];
            // Contributions add up across entries that share a variable. Example: ltax0=3, ltax2=2
            // and ltax4=0 give AllLotMult of about 3*0.1 + 2*1.0 + 0 = 2.3. Negative deltas sum
            // the same way, so ecarcost=4 gives EpicCarCostMult of about -0.2.
            IncVar((UpgradeVar) upgradeEntry["var"], purchaseCount * (double) upgradeEntry["varDelta"]);
        }
    }
    /// <summary>
    /// Counts the tier-0 entries that can still be bought, meaning those with no recorded count or
    /// a count below "max". With an empty count map it returns 14, the number of tier-0 entries in
    /// the catalogue. It returns 0 once every Epic upgrade is maxed.
    /// </summary>
    public static int RemainEpicCount() {
        // Count remaining eligible epic upgrades
        int remainCount = 0;
        // Always a full scan with no early exit, since the result is a total rather than a yes/no
        // answer.
        for (int i = 0; i < items.Count; i++) {
            DSO upgradeEntry = items[i];
            if (!upgradeEntry.ContainsKey("id")) {
                continue;
            }
            string upgradeId = (string)upgradeEntry["id"];
            // These lookups run before the tier test, so any entry with an "id" also needs "t" and
            // "max", whatever its tier. All filled entries in the catalogue carry both.
            int upgradeTier = (int)upgradeEntry["t"];
            int upgradeMax = (int)upgradeEntry["max"];
            if (upgradeTier != 0) {
                // Only examine epic upgrades
                continue;
            }
            // Found epic upgrade
            if (uCounts.ContainsKey(upgradeId)) {
                // A count above "max" is treated the same as one at "max", so it is not counted as
                // remaining.
                int pCount = uCounts[upgradeId];
                if (pCount < upgradeMax) {
                    remainCount += 1;
                }
                // This continue stops a maxed upgrade from reaching the increment below, which
                // only ids absent from uCounts should reach.
                continue;
            }
            // An id absent from uCounts has never been bought, so it is still available.
            remainCount += 1;
        }
        return remainCount;
    }
    #endregion
    #region Upgrade Value Util Functions
    /// <summary>
    /// Sets one variable's stored value to 0 and creates the key if it was absent. The key is the
    /// enum member's name, the same string IncVar and GetVar use.
    /// </summary>
    private static void ZeroVar(UpgradeVar vType) {
        string key = vType.ToString();
        uvars[key]= 0.0;
    }
    /// <summary>
    /// Adds amt to a variable's running total. The first call stores amt itself, so a missing key
    /// behaves like 0. Example: IncVar(CarEarnAmt, 15.0) twice leaves 30.0.
    /// </summary>
    public static void IncVar(UpgradeVar vType, double amt) {
        // The key is vType.ToString(), the same string UpgradeVarName caches for GetVar, so writes
        // and reads land on one dictionary entry.
        string vKey = vType.ToString();
        if (uvars.ContainsKey(vKey)) {
            uvars[vKey] = uvars[vKey] + amt;
            return;
        }
        // Initialize associated value
        uvars[vKey] = amt;
    }

    /// <summary>
    /// This is the read side for the rest of the game. It returns the accumulated sum, or 0.0 for a
    /// variable never touched, so callers need no presence check.
    /// </summary>
    public static double GetVar(UpgradeVar vType) {
        if (uvars.ContainsKey(UpgradeVarName(vType))) {
            return uvars[UpgradeVarName(vType)];
        }
        return 0.0;
    }

    /// <summary>
    /// Caches each enum value's name in unames, keyed by its integer value. Every GetVar call after
    /// the first for a value reuses the stored string instead of calling ToString again.
    /// </summary>
    private static string UpgradeVarName(UpgradeVar vType) {
        if (unames.ContainsKey((int) vType)) {
            return unames[(int) vType];
        }
        // The first lookup for a value stores its name, and this and later calls return that
        // cached string.
        unames[(int) vType] = vType.ToString();
        return unames[(int) vType];
    }
    private static void ResetNonEpicVars() {
        // The keys are copied into an array first, so the loop can write to uvars without also
        // enumerating it.
        var uvList = uvars.Keys.ToArray();
        foreach(string key in uvList) {
            // Epic variables are told apart only by the "Epic" name prefix, so a new enum member's
            // name decides which reset touches it. Example: EpicLCC is kept here, while AllLotMult
            // is zeroed.
            if (key.StartsWith("Epic")) {
                continue;
            }
            UnityEngine.Debug.Log("Setting k:" + key + " to 0");
            // Values are set to 0, not removed, so the keys stay in place; GetVar would return 0
            // in either case.
            uvars[key] = 0;
        }
    }
    /// <summary>
    /// Mirrors ResetNonEpicVars but selects only keys that start with "Epic". LoadCounts runs both
    /// so that together they cover every key, while ClearCounts runs only the non-Epic pass.
    /// </summary>
    private static void ResetEpicVars() {
        // The same snapshot of keys is taken here for the same reason: the loop writes into uvars
        // while it iterates.
        var uvList = uvars.Keys.ToArray();
        foreach(string key in uvList) {
            if (!key.StartsWith("Epic")) {
                continue;
            }
            UnityEngine.Debug.Log("Setting k:" + key + " to 0");
            // Like the non-Epic pass, this keeps the key and only resets its value.
            uvars[key] = 0;
        }
    }
    #endregion
}
