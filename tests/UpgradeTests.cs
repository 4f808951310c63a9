/*
 * Drives the game through Session scripts of taps, clicks, waits and text dumps ("show" for menus,
 * "world" for lots), then checks the printed UI and the static Player, UpgradeDefs, MissionDefs
 * and City state. Every test starts from Saved, so the game under test loads its starting state
 * from a save rather than from live fields. Several tests restart again to prove a purchase was
 * persisted. Count reads how many of an upgrade were bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>City Hall upgrades, bank, missions, special-building shop, building list, Double Time demo.</summary>
public class UpgradeTests
{
    // A saved player past the tutorial, with the given state, started again from that save.
    static Session Saved(Action set)
    {
        var s = new Session();
        // Marks the tutorial as finished; set() runs afterwards, so the caller's fields apply on
        // top of it.
        Player.tutStep = -1;
        set();
        // Saving before the restart makes the new game read these values back from the save
        // instead of depending on what stayed in memory.
        Player.Save();
        s.Restart();
        return s;
    }

    /// <summary>
    /// An upgrade id that was never bought has no entry, and TryGetValue turns that into a count of
    /// 0.
    /// </summary>
    static int Count(string id) => UpgradeDefs.uCounts.TryGetValue(id, out int n) ? n : 0;

    [Fact]
    public void CityHallSellsTierUpgradesForCoinsAndGameTabEpicsForKeys()
    {
        using (var s = Saved(() => { Player.coins = 1e6; Player.keys = 100; }))
        {
            // The short wait lets the City Hall menu open before show prints its text.
            string list = s.Do("tap Cityhall", "wait 0.1", "show");
            Assert.Contains("== Upgrade List ==", list);
            Assert.Contains("Property Tax", list);
            Assert.Contains("[buyButton] Increase 10% coins 25", list);
            Assert.Contains("Req. City 2", list);
            Assert.Contains("[buyButton: disabled] Increase by 15% coins 91,572", list); // tier 2 (Housing Tax) locked
            string after = s.Do("click buyButton 1", "show");
            // The count against the upgrade's maximum goes from 0 to 1 after one purchase.
            Assert.Contains("1 / 50", after);
            Assert.Equal(1, Count("ltax0"));
            // Precision 0 compares after rounding to whole coins, so 1,000,000 − 25 must be met to
            // the coin.
            Assert.Equal(1e6 - 25, Player.coins, 0);
            // One purchase of the 10% tax sets AllLotMult to 0.1, so each level adds its
            // percentage as a fraction.
            Assert.Equal(0.1, UpgradeDefs.GetVar(UpgradeVar.AllLotMult), 6);

            string epic = s.Do("click gameTab", "wait 0.1", "show");
            Assert.Contains("Day Trading", epic);
            Assert.Contains("[buyButton] Increase by 25% keys 15", epic);
            Assert.Contains("Game (14)", epic);
            s.Do("click buyButton 1");
            Assert.Equal(85, Player.keys);
            // The balance and the spent total move separately: 100 − 15 leaves 85 keys, and
            // keysSpent records the 15.
            Assert.Equal(15, Player.keysSpent);
            Assert.Equal(1, Count("ebmult"));
            Assert.Contains("1 / 10", s.Do("show"));
            s.Restart(); // the purchases were saved
            Assert.Equal(1, Count("ltax0"));
            // EpicBankCapMult reads 0.25 after reloading, matching the "Increase by 25%" text of
            // one Day Trading level.
            Assert.Equal(0.25, UpgradeDefs.GetVar(UpgradeVar.EpicBankCapMult), 6);
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    [Fact]
    public void UpgradesStayShutWithoutTheMoneyTheTierOrBelowMax()
    {
        using (var s = Saved(() => { Player.coins = 1e12; Player.keys = 100; Player.cityLvl = 2; }))
        {
            string list = s.Do("tap Cityhall", "wait 0.1", "show");
            // At city level 2, the header shows that tier 2 opens once two of the four tier-1
            // upgrades are complete.
            Assert.Contains("Tier 2 Complete 2/4 of prev. tier", list);
            Assert.Contains("buyButton is disabled", s.Do("click buyButton 5")); // Housing Tax: tier 1 not done
            Assert.Equal(0, Count("rtax0"));
            // Max Ticket Quotas (10) and Equipment Upgrades (5): two of four done completes tier 1.
            for (int i = 0; i < 10; i++) s.Do("click buyButton 3");
            for (int i = 0; i < 5; i++) s.Do("click buyButton 4");
            // A sixth click on the five-level upgrade is refused, and its row shows 5 / 5 and
            // MAXED.
            string maxed = s.Do("click buyButton 4", "show");
            Assert.Contains("buyButton is disabled", maxed);
            Assert.Contains("5 / 5", maxed);
            Assert.Contains("MAXED", maxed);
            // Now that two tier-1 upgrades are maxed, the Housing Tax row that was refused earlier
            // sells.
            s.Do("click buyButton 5");
            Assert.Equal(1, Count("rtax0"));

            // Capturing the balance lets the test prove that the refused epic purchase charged
            // nothing; 100 keys is below its price.
            double keys = Player.keys;
            Assert.Contains("buyButton is disabled", s.Do("click gameTab", "wait 0.1", "click buyButton 2")); // 223 keys
            Assert.Equal(keys, Player.keys);
            // Ten coins is below the 25-coin tax, so the click is refused and the balance stays at
            // 10.
            Player.coins = 10;
            Assert.Contains("buyButton is disabled", s.Do("click cityTab", "wait 0.1", "click buyButton 1")); // 25+ coins
            Assert.Equal(10, Player.coins);
        }
    }

    [Fact]
    public void BankUpgradeRaisesAwaySavingsAndListsEarlierBranches()
    {
        using (var s = Saved(() =>
        {
            Player.coins = 1e6; Player.cityLvl = 3;
            // Past earn rates are keyed by city level as a string. The bank lists each of those
            // cities as a branch paying 1% of its rate: 50000 gives 500/sec and 1000 gives 10/sec.
            Player.pastEarnRates = new Dictionary<string, double> { { "1", 1000 }, { "2", 50000 } };
        }))
        {
            string bank = s.Do("tap Bank", "wait 0.1", "show");
            Assert.Contains("Greenville Branch", bank);
            Assert.Contains("Level 1: Away Savings, 10% up to 15m 00s", bank);
            Assert.Contains("Peanut Park Branch\nBranch Profits:   coins 500/sec", bank);
            Assert.Contains("Cactus Town Branch\nBranch Profits:   coins 10/sec", bank);
            // The next bank level costs 31,623 coins, which the million-coin balance covers.
            Assert.Contains("[UpgradeButton] Upgrade Bank coins 31,623", bank);
            double before = Player.coins;
            string up = s.Do("click UpgradeButton", "show");
            // Upgrading to level 2 doubles the away-savings cap from 15 to 30 minutes, which
            // BankMinCap reports in minutes.
            Assert.Contains("Level 2: Away Savings, 10% up to 30m 00s", up);
            Assert.Equal(30, City.BankMinCap());
            Assert.InRange(before - Player.coins, 31000, 31624); // less what one frame earns
            // 1,000 coins cannot pay for level 3, so the button is disabled and the bank stays at
            // level 2.
            Player.coins = 1000;
            Assert.Contains("UpgradeButton is disabled", s.Do("wait 0.1", "click UpgradeButton"));
            Assert.Equal(2, City.instance.bankLot.lotLvl);
            // The bank level survives a restart, so it is part of the save.
            s.Restart();
            Assert.Equal(2, City.instance.bankLot.lotLvl);
        }
        // Branches of another world are not listed: the Moon's first city shows none of Earth's.
        using (var s = Saved(() =>
        {
            // City level 10 opens on the Moon. Only the entry keyed "9" appears, at 2000 × 1% =
            // 20/sec, and no row for "8" follows it.
            Player.cityLvl = 10;
            Player.pastEarnRates = new Dictionary<string, double> { { "8", 1000 }, { "9", 2000 } };
        }))
        {
            string bank = s.Do("tap Bank", "wait 0.1", "show");
            Assert.Contains("First Lunar Bank", bank);
            Assert.Contains("Moon Base Alpha Branch", bank);
            Assert.Contains("Branch Profits:   coins 20/sec\n[closeButton]", bank); // no older row after the Moon's
        }
    }

    [Fact]
    public void MissionProgressFollowsPlayAndCompletePaysBuxThenShowsTheNext()
    {
        // Marking hc1 done makes the bank-upgrade mission current.
        using (var s = Saved(() => { Player.coins = 1e6; MissionDefs.completed["hc1"] = 1; }))
        {
            string m = s.Do("click missionButton", "wait 0.1", "show");
            Assert.Contains("Bank Upgrade!", m);
            // Until progress reaches its goal of 2, the collect button is disabled and clicking it
            // pays nothing.
            Assert.Contains("[collectButton: disabled] 0/2 bux  20", m);
            Assert.Contains("collectButton is disabled", s.Do("click collectButton"));
            Assert.Equal(0, Player.bux);
            // The 0.6-second wait lets the city accept taps again after the mission menu closes,
            // before the bank is tapped.
            s.Do("click closeButton", "wait 0.6", "tap Bank", "wait 0.1", "click UpgradeButton", "click closeButton");
            // A single bank upgrade takes progress from 0 to 2, so this mission's progress follows
            // the bank level, not the number of purchases.
            Assert.Equal(2, MissionDefs.curMissionProg);
            Assert.Contains("[collectButton] Complete bux  20", s.Do("click missionButton", "wait 0.1", "show"));
            // Completing pays the 20 bux and brings up the next mission at 0/5,000 with a 30-bux
            // reward.
            string next = s.Do("click collectButton", "show");
            Assert.Equal(20, Player.bux);
            Assert.Contains("Tiny Town", next);
            Assert.Contains("[collectButton: disabled] 0/5,000 bux  30", next);
            s.Restart();
            // After a restart the current mission is still pr1 and the bux remain, so both were
            // saved.
            Assert.Equal("pr1", (string)MissionDefs.CurrentMission()["id"]);
            Assert.Equal(20, Player.bux);
        }
    }

    [Fact]
    public void SpecialShopUnlocksWithBuxAtTheSalePriceAndTheSpecialIsThenBuilt()
    {
        using (var s = Saved(() => { Player.coins = 1e12; Player.bux = 1000; }))
        {
            // Setting the sale day to today's day of the year makes the stored sale building count
            // as today's sale.
            PlayerPrefs.SetInt("sbsaleday", DateTime.Now.DayOfYear);
            PlayerPrefs.SetString("sbsalefab", "32x094"); // Fireworks Stand, 300 bux, on sale today
            string shop = s.Do("tap Cityhall", "wait 0.1", "click specialButton", "wait 0.1", "show");
            // The shop opens on the first of the 60 specials, and none are unlocked yet.
            Assert.Contains("Sky Burger\n1 of 60", shop);
            Assert.Contains("[UnlockedTabBtn] Unlocked (0)", shop);
            Assert.Contains("[LockedTabBtn: disabled] Locked (60)", shop);
            Assert.Contains("[upgradeButton] Unlock bux 300", shop);
            // Going back from the first item wraps around to the 60th.
            Assert.Contains("Neuschwanstein Castle\n60 of 60", s.Do("click prevButton", "show"));
            // Two steps forward from 60 wrap to 1 and then to 2, the sale building.
            string sale = s.Do("click nextButton", "click nextButton", "show");
            Assert.Contains("Fireworks Stand (25% OFF!)\n2 of 60", sale);
            // 25% off the 300-bux price gives 225.
            Assert.Contains("[upgradeButton] Unlock bux 225", sale);
            Assert.Contains("[upgradeButton: disabled] Unlocked! bux 225", s.Do("click upgradeButton", "show"));
            // 1000 − 225 leaves 775 bux, and the building's id is added to Player.buildings.
            Assert.Equal(775, Player.bux);
            Assert.True(Player.buildings.ContainsKey("32x094"));
            string unlocked = s.Do("click UnlockedTabBtn", "wait 0.1", "show");
            Assert.Contains("Fireworks Stand (25% OFF!)\n1 of 1", unlocked);
            Assert.Contains("[LockedTabBtn] Locked (59)", unlocked);
            // The 134 regular buildings plus the 60 specials make the 194 that the building list
            // counts.
            Assert.Contains("[OrigTabBtn: disabled] Regular (134)", s.Do("click OrigTabBtn", "wait 0.1", "show"));
            Player.bux = 100;
            // 100 bux is short of Sky Burger's 300, so the unlock is refused and nothing is
            // charged.
            Assert.Contains("upgradeButton is disabled", s.Do("click LockedTabBtn", "wait 0.1", "click upgradeButton")); // Sky Burger 300
            Assert.Equal(100, Player.bux);
            s.Do("click closeButton");

            // The stand now joins the small business buildings a construction draws from.
            RXRandom.Seed(8); // a draw is random: one of 9 at this level; the loop keeps drawing
            // Each pass builds a business on Lot 2 and reads the world dump. Later passes first
            // end construction early, bulldoze and confirm, then build again, stopping at 60 tries
            // or once the stand is drawn.
            Lot lot = GameObject.Find("Lot 2").GetComponent<Lot>();
            string w = "";
            for (int tries = 0; tries < 60 && !w.Contains("Lot 2: Business, level 2, Fireworks Stand"); tries++)
            {
                if (tries > 0)
                {
                    lot.constructTime = DateTime.Now; // built: the lot can be tapped
                    s.Do("wait 0.6", "tap Lot 2", "wait 0.1", "click bulldozeButton", "click RightButton");
                }
                w = s.Do("wait 0.6", "tap Lot 2", "wait 0.1", "click businessButton", "world");
            }
            Assert.Contains("Lot 2: Business, level 2, Fireworks Stand", w);
            // Once built, the stand's lot has its historical flag set.
            Assert.True(lot.historical);
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    [Fact]
    public void BuildingListCountsTheUnlockedBuildings()
    {
        using (var s = Saved(() => { Player.bux = 1000; }))
        {
            // Opens the building list straight from the Hud, with no tap.
            Hud.ShowBuildingList();
            Assert.Contains("Unlocked Buildings\n0 of 194", s.Do("wait 0.1", "show"));
            // Buys the first special in the shop (Sky Burger) with 300 of the 1000 bux.
            s.Do("click closeButton", "wait 0.6", "tap Cityhall", "wait 0.1", "click specialButton", "wait 0.1", "click upgradeButton",
                 "click closeButton");
            Hud.ShowBuildingList();
            string list = s.Do("wait 0.1", "show");
            Assert.Contains("Unlocked Buildings\n1 of 194", list);
            Assert.Contains("Sky Burger", list);
            // Closing the list returns to the Hud canvas and clears showingMenu.
            Assert.Contains("== Hud Canvas ==", s.Do("click closeButton", "show"));
            Assert.Null(Hud.instance.showingMenu);
        }
    }

    [Fact]
    public void TheLotThatLeavesTwoEmptyOffersAFreeDoubleTime()
    {
        using (var s = Saved(() => { Player.coins = 1e7; }))
        {
            // Building on the first lot alone brings up no demo.
            Assert.DoesNotContain("Double Time Demo", s.Do("tap Lot 1", "wait 0.1", "click residentialButton", "wait 0.1", "show"));
            string dlg = s.Do("wait 0.6", "tap Lot 2", "wait 0.1", "click businessButton", "wait 0.1", "show");
            Assert.Contains("Double Time Demo", dlg);
            Assert.Contains("[RightButton] Double Time", dlg);
            Assert.Equal(0, Player.boostLeft);
            // Accepting the demo grants about 600 seconds of boost; the range allows for time
            // spent counting down during the waits, and the game then runs at double speed.
            s.Do("click RightButton", "wait 0.1");
            Assert.InRange(Player.boostLeft, 590, 600);
            Assert.Equal(2f, Time.timeScale);
        }
        // Not for a player who has keys.
        using (var s = Saved(() => { Player.coins = 1e7; Player.keys = 1; }))
        {
            // The same two builds by a player holding one key complete without the demo dialog.
            string o = s.Do("tap Lot 1", "wait 0.1", "click residentialButton", "wait 0.6", "tap Lot 2", "wait 0.1",
                            "click businessButton", "wait 0.1", "show");
            Assert.Contains("lot Lot 2: Business, level 2", s.Do("world"));
            Assert.DoesNotContain("Double Time Demo", o);
            Assert.Equal(0, Player.boostLeft);
        }
    }
}
