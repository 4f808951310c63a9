/*
 * Integration tests that play the game through a Session by text commands and check the printed
 * screen, the printed world and the static game fields. Ready puts a player into a chosen city
 * with chosen coins and upgrade counts before calling Restart, so the resumed game starts from
 * that state. The Player fields are static and outlive a session, so each test sets the values it
 * depends on. Until polls one command in 0.1 s steps of game time until its output matches. The
 * tests cover lot buying and zoning, construction slots, builder bots, HUD and demand, building
 * focus and the power plant.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BuildTests
{
    // A player past the tutorial in the given city, with coins and bought upgrades (id, count), resumed from the save.
    // "boff0" 5 (Equipment Upgrades, -10 s) makes each construction here take the shortest time, 1 s.
    static Session Ready(int city, double coins, params (string id, int n)[] upgrades)
    {
        var s = new Session();
        Player.tutStep = -1;
        Player.cityLvl = city;
        Player.coins = coins;
        Player.bux = 10;
        // ToDictionary throws on a repeated key, so each upgrade id may be passed only once.
        UpgradeDefs.LoadCounts(upgrades.ToDictionary(u => u.id, u => u.n));
        // Restart comes after the static fields and counts are set, so the resumed game reads
        // them.
        s.Restart();
        return s;
    }

    /// <summary>
    /// Summing each lot's earnings over one second gives the current per-second rate of all lots,
    /// which the tests compare with the earnings formula.
    /// </summary>
    static double LotEarnings() => City.instance.lots.Sum(l => l.EarningsForSeconds(1));

    /// <summary>
    /// Gives the first "coins" text up to the end of its line, because "." does not match a
    /// newline, or an empty string when there is none.
    /// </summary>
    static string CoinLine(string show) => Regex.Match(show, "coins .*").Value;

    /// <summary>
    /// The patterns passed here use "." without single-line mode, so a match cannot cross a line
    /// and each printed lot line counts at most once.
    /// </summary>
    static int Count(string text, string pattern) => Regex.Matches(text, pattern).Count;

    // Lets the game run until what `cmd` prints matches, for at most `seconds`.
    static string Until(Session s, string cmd, string pattern, double seconds = 4)
    {
        string o;
        int i = 0;
        // Each pass waits 0.1 s and then runs cmd. With the default 4 s, the pre-increment stops
        // the loop after at most 40 passes.
        do o = s.Do("wait 0.1", cmd); while (!Regex.IsMatch(o, pattern) && ++i < seconds * 10);
        // If the pattern never matched, this fails the test and shows the last output.
        Assert.Matches(pattern, o);
        return o;
    }

    [Fact]
    public void EmptyLotIsBoughtAndZonedAndBulkBuyZonesTheRestAfterTheTutorial()
    {
        using (var s = new Session())
        {
            string o = s.Do("click closeButton", "click closeButton", "wait 0.6", "tap Lot 1", "show");
            Assert.Contains("== EmptyFocus ==\nEmpty Small Lot\nFOR SALE", o);
            Assert.Contains("Buy & Zone\ncoins 2,000", o);
            Assert.Contains("[residentialButton] Residential\n0% of city Normal Demand", o);
            Assert.DoesNotContain("bulkButton", o); // hidden during the tutorial
            o = s.Do("click residentialButton", "world");
            Assert.Contains("lot Lot 1: Residential, level 2,", o);
            Assert.Contains("population 1,000", o);
            // The single buy charged 2,000, so fewer than 100 coins being left means the start
            // held under 2,100.
            Assert.True(Player.coins < 100);

            // The tutorial step is ended in the running session, with no restart, so the bulk
            // button appears on the next focus.
            Player.tutStep = -1;
            Player.coins = 1e7;
            o = s.Do("wait 0.6", "tap Lot 2", "show");
            // Lots 2..4 are the 2nd..4th owned: (n^3.4 * 2000 - 15000) each
            Assert.Contains("[bulkButton] Bulk Buy & Zone\ncoins 282,773 Buy & Auto-Zone 3 Small Lots", o);
            o = s.Do("click bulkButton", "world");
            // The formula gives about 6,112 + 68,798 + 207,860 for owned lots 2, 3 and 4. The
            // range allows for rounding in the displayed total.
            Assert.InRange(1e7 - Player.coins, 282700, 282774);
            // Lot 1 is residential, so the three new lots get one zone each.
            foreach (string z in new[] { "Residential", "Business", "Service" })
                Assert.Equal(z == "Residential" ? 2 : 1, Count(o, z + ", level 2, .*under construction"));
            // Four level 2 small lots at 1,000 each.
            Assert.Contains("population 4,000", o);
        }
    }

    [Fact]
    public void NothingIsBoughtOrBuiltWithoutCoinsOrLand()
    {
        // 1,999 coins is one short of the 2,000 a first lot costs in the first test.
        using (var s = Ready(1, 1999))
        {
            string o = s.Do("tap Lot 1", "show");
            Assert.Contains("[residentialButton: disabled]", o);
            // With no affordable lot, bulk buy offers zero lots for zero coins.
            Assert.Contains("[bulkButton: disabled] Bulk Buy & Zone\ncoins 0 Buy & Auto-Zone 0 Small Lots", o);
            Assert.Contains("residentialButton is disabled", s.Do("click residentialButton"));
            o = s.Do("click closeButton", "world", "show");
            Assert.Equal(4, Count(o, "level 1, empty"));
            Assert.Contains("Buy Land!", o);
            // Build with no land asks for land; nothing is charged
            o = s.Do("click buildButton", "show");
            Assert.Contains("== Dialog ==\nBuy Land\nYou must purchase an empty lot", o);
            Assert.True(Player.coins >= 1999);

            Player.coins = 2000;
            // Exactly 2,000 coins afford one lot. RightButton closes the Buy Land dialog before
            // Lot 1 is bought as Service.
            o = s.Do("click RightButton", "wait 0.6", "tap Lot 1", "click serviceButton", "wait 0.6", "tap Lot 1", "show");
            Assert.DoesNotContain("Focus ==", o); // a lot under construction opens nothing
            // "Build" counts free construction slots, and the one running construction leaves city
            // 1 none.
            Assert.Contains("Build: 0\n[buildButton: disabled]", o);
        }
    }

    [Fact]
    public void BuildStartsConstructionsUpToTheCityLimitAndTheyFinishAsHigherLevels()
    {
        // City 2 with 1e9 coins, so the bulk buy takes every lot and each construction lasts 1 s.
        using (var s = Ready(2, 1e9, ("boff0", 5)))
        {
            s.Do("tap Lot 1", "click bulkButton");
            // "(?s)" lets "." cross lines, so this matches only once no line of the world says
            // "under construction".
            Until(s, "world", "^(?s)(?!.*under construction)");
            Assert.Equal(10, Count(s.Do("world"), "level 2, "));
            double rate = LotEarnings(), lvls = City.instance.totalLotLvls;
            // a finished level 2 lot earns 5*2 + 2^1.85 a second (four times on a large lot), not the level 1 rate it had while building
            Assert.Equal(City.instance.lots.Where(l => !l.IsSpecial()).Sum(l => (1 - 0.1 * City.DemandCatForZone(l.type)) * (10 + Math.Pow(2, 1.85)) * (l.lotSize == 32 ? 1 : 4)), rate, 3);
            Assert.Contains("Build: 2\n[buildButton] Build", s.Do("show"));

            string o = s.Do("click buildButton", "click buildButton", "click buildButton", "show", "world");
            Assert.Contains("buildButton is disabled", o); // city 2 builds two at a time
            Assert.Contains("Build: 0\n[buildButton: disabled]", o);
            Assert.Equal(2, Count(o, "level 3, .*under construction"));
            // Total lot levels rise when construction starts, not when it finishes.
            Assert.Equal(lvls + 2, City.instance.totalLotLvls);

            o = Until(s, "show", "lvl 3");
            // Both slots are free again once both constructions finish.
            Assert.Contains("Build: 2", Until(s, "show", "Build: 2"));
            o = s.Do("world");
            Assert.Equal(2, Count(o, "level 3, "));
            Assert.DoesNotContain("under construction", o); // no builder bots bought: nothing else starts
            // each lot goes from 5*2 + 2^1.85 to 5*3 + 3^1.85 a second, 10% less for each category of its zone's demand
            double grown = City.instance.lots.Where(l => l.lotLvl == 3).Sum(l => (1 - 0.1 * City.DemandCatForZone(l.type)) * (15 + Math.Pow(3, 1.85) - 10 - Math.Pow(2, 1.85)));
            // At demand category 0 a lot gains about (15 + 7.633) − 13.605 ≈ 9.03 a second. The
            // comparison is to 3 decimal places.
            Assert.Equal(rate + grown, LotEarnings(), 3);
            // The session log must stay free of exceptions raised during play.
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    [Fact]
    public void BuilderBotsBuildByThemselves()
    {
        // Builder Bots 5 (every 11-5 s) with Bot Improvements 20 (+200% speed): every 2 s
        using (var s = Ready(2, 1e9, ("boff0", 5), ("ab11", 5), ("botsp", 20)))
        {
            s.Do("tap Lot 1", "click residentialButton");
            // The click only starts the level 2 construction, and the later levels come from the
            // bots. Each wait uses Until's default 4 s, enough for bots working every 2 s.
            Until(s, "world", "Lot 1: Residential, level 3, ");
            // The auto bar shows while the bots are working.
            Assert.True(Hud.instance.autoBarBGGO.activeSelf);
            Until(s, "world", "Lot 1: Residential, level 4, ");
            // The levels came with no player taps counted.
            Assert.Equal(0, Player.taps);
        }
    }

    [Fact]
    public void HudFollowsEveryFrameAndDemandFollowsTheZoneMix()
    {
        using (var s = Ready(2, 1e9, ("boff0", 5)))
        {
            // Twelve keys show as +12% on the HUD.
            Player.keys = 12;
            string o = s.Do("tap Lot 1", "click residentialButton", "show");
            Assert.Contains("pop 1,000", o);
            Assert.Contains("(+12%)", o);
            Assert.Contains("Build: 1", o); // one of city 2's two slots in use
            // The level bar fills by population over 10,000 here: 1,000 gives 0.1.
            Assert.Equal(1000f / 10000, Hud.instance.lvlBarFill.anchorMax.x);
            s.Do("wait 0.1"); // a few frames, as the branch profit follows the last frame's rate
            double rate = Player.earnRate;
            Player.keys = 0;
            o = s.Do("wait 0.1", "show");
            Assert.DoesNotContain("(+", o);
            // 1.12 is the ratio with and without the twelve keys, with some room for frame timing.
            Assert.InRange(rate / Player.earnRate, 1.11, 1.13); // each key adds 1%

            for (int i = 2; i <= 6; i++) s.Do("wait 0.6", "tap Lot " + i, "click residentialButton");
            o = s.Do("wait 0.6", "tap Lot 7", "show");
            // Six residential lots out of six make the residential share 100%.
            Assert.Contains("100% of city Very Low Demand", o);
            Assert.Contains("[businessButton] Business\n0% of city Very High Demand", o);
            o = s.Do("click businessButton", "wait 0.6", "tap Lot 8", "show");
            // Six residential lots out of seven is 85.7%, shown as 85%, and one business lot is
            // 14.3%, shown as 14%. The shares are cut, not rounded.
            Assert.Contains("85% of city Very Low Demand", o);
            Assert.Contains("14% of city High Demand", o);
            Assert.Contains("Demand: Very Low (-20% earnings)", s.Do("click closeButton", "wait 0.6", "tap Lot 1", "show"));
            // Seven level 2 small lots give 7,000 population.
            Assert.Equal(7000f / 10000, Hud.instance.lvlBarFill.anchorMax.x);
            Player.coins = 5000;
            string coins = CoinLine(s.Do("wait 0.1", "show"));
            Assert.StartsWith("coins 5,", coins);
            // The coin line changes across 0.3 s without any action, so the shown coins follow the
            // earnings.
            Assert.NotEqual(coins, CoinLine(s.Do("wait 0.3", "show")));
        }
    }

    [Fact]
    public void BuildingFocusShowsTheLotAndItsButtonsWork()
    {
        using (var s = Ready(1, 1e7, ("boff0", 5)))
        {
            s.Do("tap Lot 1", "click serviceButton");
            // The negative lookahead waits until Lot 1 is no longer under construction.
            Until(s, "world", "Lot 1: Service, level 2, (?!.*under)");
            // An unlocked special building on the lot
            Lot lot = City.instance.lots.First(l => l.name == "Lot 1");
            // The building id must be unlocked in Player.buildings before it is placed on the
            // emptied lot.
            Player.buildings["32x104"] = 1;
            lot.MakeEmpty();
            lot.SetBuilding(BuildingDefs.infoWithFab("32x104"));
            string o = s.Do("wait 0.6", "tap Lot 1", "show");
            Assert.Contains("== Building Focus ==\nSmall Wildlife Preserve (Special)\nLevel 2\nEarning: ", o);
            Assert.Contains("Demand: Normal\nSpecial Boost: +200%\nFoxes spotted: ", o);
            Assert.Contains("[histButton] [ ] Historical", o);
            Assert.Contains("[buxUpgradeButton] Upgrade bux 1", o);

            o = s.Do("click histButton", "click buxUpgradeButton", "show", "world");
            Assert.Contains("[histButton] [x] Historical", o);
            // Because it is historical, the lot keeps the special building when it levels up.
            Assert.Contains("Small Wildlife Preserve (Special)\nLevel 3", o); // kept, being historical
            // The upgrade cost 1 bux, from the 10 that Ready gives.
            Assert.Contains("bux 9", o);
            Assert.Contains("Lot 1: Service, level 3, Small Wildlife Preserve\n", o); // no construction wait
            // 0.4 bux is under the 1 bux cost, so the button turns disabled.
            Player.bux = 0.4;
            Assert.Contains("[buxUpgradeButton: disabled]", s.Do("wait 0.1", "show"));

            o = s.Do("click shareButtonGO", "wait 0.3");
            // Single fails unless sharing wrote exactly one .txt file into the session's "shared"
            // folder.
            string shared = Directory.GetFiles(Path.Combine(s.Dir, "shared"), "*.txt").Single();
            Assert.StartsWith("Check out my Small Wildlife Preserve in ", File.ReadAllText(shared));

            o = s.Do("click bulldozeButton", "show");
            Assert.Contains("== Dialog ==\nBulldoze Lot?", o);
            // LeftButton cancels the bulldoze, and the lot and its focus stay.
            o = s.Do("click LeftButton", "wait 0.5", "world", "show");
            Assert.Contains("Lot 1: Service, level 3,", o);
            Assert.Contains("== Building Focus ==", o);
            // RightButton confirms the bulldoze: the lot drops to level 1 and empty, its
            // population goes, and it is no longer historical.
            o = s.Do("click bulldozeButton", "click RightButton", "wait 0.5", "world", "show");
            Assert.Contains("Lot 1: Service, level 1, empty", o);
            Assert.Contains("population 0", o);
            Assert.DoesNotContain("Focus ==", o);
            Assert.False(lot.historical);
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    [Fact]
    public void PowerPlantShowsItsFocusAndUpgradesWhenPopulationPassesItsLimit()
    {
        // City 3 with 1e12 coins, so every bulk buy takes all of the offered lots.
        using (var s = Ready(3, 1e12))
        {
            string o = s.Do("tap Power", "show");
            Assert.Contains("== Special Building Focus ==\n1 Wind Turbine\nLevel 1\nPopulation: 0 / 10,000", o);
            // The five large lots (20,000) pass the limit and stay under the next, the ten small ones pass that
            o = s.Do("click closeButton", "wait 0.6", "tap Lot 1", "click bulkButton", "world");
            Assert.Contains("population 20,000", o);
            Assert.Contains("lot Power: Power, level 2, 2 Wind Turbines", o);
            o = s.Do("wait 0.6", "tap Lot 10", "click bulkButton", "world");
            Assert.Contains("population 30,000", o);
            Assert.Contains("lot Power: Power, level 3, 3 Wind Turbines", o);
            o = s.Do("wait 0.6", "tap Power", "show");
            Assert.Contains("3 Wind Turbines\nLevel 3\nPopulation: 30,000 / 50,000", o);
            Assert.Contains("Earning per Lot: coins 150/sec", o); // 50 a level, not times the lots
            // After a restart from the save, the power plant is still at level 3.
            s.Restart();
            Assert.Contains("lot Power: Power, level 3, 3 Wind Turbines", s.Do("world"));
        }
    }
}
