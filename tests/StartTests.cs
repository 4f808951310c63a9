/*
 * Tests the start of a game and its tutorial, pay for time away, pause and resume with
 * notifications and the weekly gift, and the dialog queue with Escape. EarningCity closes the
 * first two tutorial screens and buys Lot 1 so the city earns. Away stops the run, moves the saved
 * last earn time back and starts again, so the next run pays for that gap. AwayCoins reads the
 * amount the open dialog offers, and SavedGame reads the save from the prefs file on disk, so the
 * tests can compare what was paid with what was stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using DIP;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerGetsCactusTownUnderTheTutorialAndResumesFromTheSave()
    {
        using (var s = new Session())
        {
            string first = s.Do("show");
            // A new player starts in Cactus Town with 2,000 coins, under the tutorial focus.
            Assert.Contains("== TutFocus ==", first);
            Assert.Contains("Basics", first);
            Assert.Contains("Cactus Town", first);
            Assert.Contains("coins 2,000", first);
            Assert.Contains("Buy Land!", first);
            Assert.Contains("Buying Lots", s.Do("click closeButton", "show"));
            // After a restart the tutorial resumes at the same lesson.
            s.Restart();
            Assert.Contains("Buying Lots", s.Do("show"));
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    // A city earning coins: the first lot bought (its construction earns at once).
    static Session EarningCity()
    {
        var s = new Session();
        // Each close is followed by 0.6 s before the next input; Lot 1 is then bought as a
        // residential building.
        s.Do("click closeButton", "wait 0.6", "click closeButton", "wait 0.6", "tap Lot 1", "click residentialButton");
        Assert.True(Player.earnRate > 0);
        return s;
    }

    // Closes the game, makes its save's last earn time older, and starts it again.
    static void Away(Session s, TimeSpan t)
    {
        s.Runner.Stop();
        JObject gs = JObject.Parse(PlayerPrefs.GetString(Player.SaveKey));
        // Subtracting the span's ticks makes the absence look longer; for example, two hours are
        // 72,000,000,000 ticks.
        gs["cLastEarnTime"] = (long)gs["cLastEarnTime"] - t.Ticks;
        PlayerPrefs.SetString(Player.SaveKey, gs.ToString());
        // Flushes the prefs so the restarted run reads the changed save.
        PlayerPrefs.Save();
        s.Start();
    }

    // The city's last earn time, which a resume pays the absence from.
    static readonly System.Reflection.FieldInfo lastEarn =
        typeof(City).GetField("lastEarningsTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    /// <summary>
    /// The welcome-back dialog carries its payment as a double in its stub's data.
    /// </summary>
    static double AwayCoins() => (double)NavController.CurrentDialog().stub.data;

    /// <summary>
    /// prefs.json holds pref strings under "strings", and the save is itself a JSON string inside
    /// that, hence the two parses.
    /// </summary>
    static JObject SavedGame(Session s) =>
        JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(s.Dir, "prefs.json")))["strings"][Player.SaveKey]);

    [Fact]
    public void TimeAwayPaysWelcomeBackDoubledThroughTheAdThenOffersTheDailySale()
    {
        using (var s = EarningCity())
        {
            Away(s, TimeSpan.FromHours(2));
            string o = s.Do("show");
            Assert.Contains("Welcome Back!", o);
            Assert.Contains("[LeftButton] Collect 2x! (video)", o);
            Assert.Contains("[RightButton] Collect", o);
            // Two hours are capped at the level 1 bank's 15 minutes, of which 10% is paid.
            double away = AwayCoins(), before = Player.coins;
            // The check allows 1% either side of 10%; with an earn rate of 4, that is 360 coins,
            // accepted from 324 to 396.
            Assert.InRange(away, 900 * Player.earnRate * 0.09, 900 * Player.earnRate * 0.11);
            // First time: the ad agreement; "Yes" plays the ad, which doubles the coins.
            Assert.Contains("16 or older", s.Do("click LeftButton", "wait 0.3", "show"));
            o = s.Do("click RightButton", "wait 0.3", "show");
            Assert.Equal(1, NBAdManager.adsPlayed);
            // The extra 200 allows for coins earned during the waits.
            Assert.InRange(Player.coins - before, 2 * away, 2 * away + 200);
            Assert.Contains("Special Building Sale!", o);
            Assert.Contains("25% OFF today only!", o);
            Assert.NotNull(BuildingDefs.infoWithFab(PlayerPrefs.GetString("sbsalefab")));

            // Agreed: Collect 2x! plays the ad stand-in; the sale was already offered today.
            Away(s, TimeSpan.FromHours(2));
            away = AwayCoins();
            before = Player.coins;
            o = s.Do("click LeftButton", "wait 0.3", "show");
            Assert.Equal(1, NBAdManager.adsPlayed);
            Assert.InRange(Player.coins - before, 2 * away, 2 * away + 200);
            // The daily sale was already offered today, so no dialog follows.
            Assert.DoesNotContain("== Dialog ==", o);
        }
    }

    [Fact]
    public void ShortAbsenceIsPaidSilentlyAndRefusingTheAdAgreementPaysOnce()
    {
        using (var s = EarningCity())
        {
            // Stopping first fixes the coins before the absence is added.
            s.Runner.Stop();
            double saved = Player.coins;
            Away(s, TimeSpan.FromSeconds(50));
            Assert.DoesNotContain("Welcome Back!", s.Do("show"));
            // Fifty seconds are paid without a dialog, at no less than 9% of their earnings.
            Assert.True(Player.coins > saved + 50 * Player.earnRate * 0.09);

            Away(s, TimeSpan.FromHours(1));
            double away = AwayCoins(), before = Player.coins;
            // The first LeftButton asks for consent and the second refuses it, which still pays
            // the plain amount once and plays no ad.
            s.Do("click LeftButton", "wait 0.3", "click LeftButton", "wait 0.3");
            Assert.InRange(Player.coins - before, away, away + 200);
            Assert.Equal(0, NBAdManager.adsPlayed);
            Assert.False(NavController.IsShowingDialog());
        }
    }

    [Fact]
    public void PauseSavesAndSchedulesNotificationsResumeCancelsThemPaysAndAWeekGivesASpecialBuilding()
    {
        using (var s = EarningCity())
        {
            // Pause writes the scheduled notifications here, one per line, tab-separated with the
            // time first.
            string notes = Path.Combine(s.Dir, "notifications.txt");
            Player.bux = 7;
            s.Do("pause");
            Assert.Equal(7, (double)SavedGame(s)["pBux"]);
            string[] lines = File.ReadAllLines(notes);
            Assert.Equal(2, lines.Length);
            Assert.Contains("\tBank Full!\t", lines[0]);
            // The Bank Full note is due in 14.5 to 15 minutes, the level 1 bank's fill time.
            Assert.InRange((DateTime.Parse(lines[0].Split('\t')[0]).ToUniversalTime() - DateTime.UtcNow).TotalMinutes, 14.5, 15);
            Assert.Contains("\tSpecial Building Gift!\t", lines[1]);

            // The pause left the run going, so the city's private last earn time is moved back a
            // week directly instead of through the save.
            lastEarn.SetValue(City.instance, DateTime.UtcNow.AddDays(-7).Ticks);
            string o = s.Do("resume", "show");
            // Resume cancels the notifications by deleting the file.
            Assert.False(File.Exists(notes));
            // Exactly one building was unlocked, and its name appears in the gift dialog, which
            // comes before the welcome back.
            string fab = Player.buildings.Keys.Single();
            Assert.Contains("Special Building Gift!\n" + BuildingDefs.infoWithFab(fab)["name"] + " has been unlocked!", o);
            double before = Player.coins;
            o = s.Do("click RightButton", "wait 0.3", "show");
            Assert.Contains("Welcome Back!", o);
            double away = AwayCoins();
            s.Do("click RightButton", "wait 0.3");
            Assert.InRange(Player.coins - before, away, away + 200);
        }
    }

    [Fact]
    public void NoGiftUnderAWeekNorWhenEverySpecialBuildingIsUnlocked()
    {
        using (var s = EarningCity())
        {
            s.Do("pause");
            // One minute short of a week gives no gift.
            lastEarn.SetValue(City.instance, DateTime.UtcNow.AddDays(-7).AddMinutes(1).Ticks);
            string o = s.Do("resume", "show");
            Assert.Contains("Welcome Back!", o);
            Assert.DoesNotContain("Gift", o);
            Assert.Empty(Player.buildings);

            foreach (DSO info in BuildingDefs.BuildingInfoList(true)) Player.buildings[(string)info["fab"]] = 1;
            int unlocked = Player.buildings.Count;
            Away(s, TimeSpan.FromDays(8));
            // With every special building unlocked, pause schedules only the Bank Full note.
            Assert.Contains("\tBank Full!\t", File.ReadAllLines(Path.Combine(s.Dir, "notifications.txt")).Single());
            Assert.DoesNotContain("Gift", s.Do("show"));
            Assert.Equal(unlocked, Player.buildings.Count);
        }
    }

    [Fact]
    public void DialogsQueueOneAtATimeAndEscapeClosesAMenuOrSavesAndQuits()
    {
        using (var s = new Session())
        {
            s.Do("click closeButton", "wait 0.6", "click closeButton", "wait 0.6");
            var picked = new List<string>();
            // The callback gets the button index and the dialog: LeftButton gives 0 and
            // RightButton gives 1, so the picks read First0 and Second1. Dialogs show one at a
            // time, in the order they were queued.
            NavController.ShowDialog("First", "one", "No", "Yes", (i, d) => picked.Add(d.title + i));
            NavController.ShowDialog("Second", "two", "", "OK", (i, d) => picked.Add(d.title + i));
            string o = s.Do("show");
            Assert.Contains("First", o);
            Assert.DoesNotContain("Second", o);
            // Escape under a dialog neither quits nor closes it.
            Assert.Contains("First", s.Do("key Escape", "show"));
            Assert.True(s.Runner.Running);
            o = s.Do("click LeftButton", "wait 0.3", "show");
            Assert.Contains("Second", o);
            // An empty left label leaves the second dialog without a LeftButton.
            Assert.DoesNotContain("LeftButton", o);
            s.Do("click RightButton", "wait 0.3");
            Assert.Equal(new[] { "First0", "Second1" }, picked);
            Assert.False(NavController.IsShowingDialog());

            Assert.Contains("== MainMenu ==", s.Do("click menuButton", "show"));
            // Escape closes the open menu and keeps the game running.
            Assert.DoesNotContain("== MainMenu ==", s.Do("key Escape", "show"));
            Assert.True(s.Runner.Running);
            Player.bux = 7;
            // With nothing open, Escape saves and quits; the saved bux confirm the save.
            s.Do("wait 0.6", "key Escape");
            Assert.False(s.Runner.Running);
            Assert.Equal(7, (double)SavedGame(s)["pBux"]);
        }
    }

    [Fact]
    public void TutorialLessonsAdvanceAsThePlayerDoesEachThenCityIntro()
    {
        using (var s = new Session())
        {
            // Plenty of coins, so no purchase in the lessons is refused.
            Player.coins = 1e9;
            UpgradeDefs.IncVar(UpgradeVar.BuildTimeOff, 10); // every build takes its 1 s minimum
            Assert.Contains("Buying Lots", s.Do("click closeButton", "show"));
            Assert.Contains("Build Baby Build!", s.Do("click closeButton", "wait 0.6", "tap Lot 1", "click residentialButton", "wait 1.5", "show"));
            Lot lot = City.instance.lots.Single(l => l.name == "Lot 1");
            // Level 3 makes one more build reach 4, which moves the tutorial to step 2.
            lot.lotLvl = 3;
            s.Do("click closeButton", "click buildButton", "wait 1.5");
            Assert.Equal(4, lot.lotLvl);
            Assert.Equal(2, Player.tutStep);
            Assert.Contains("City Upgrades", s.Do("click buildButton", "wait 1.5", "show"));
            // Closing the City Hall list without buying leaves the lesson.
            s.Do("click closeButton", "click upgradesButton", "click closeButton", "wait 0.6");
            Assert.Equal(3, Player.tutStep);
            Assert.Contains("Unlock Cars", s.Do("click upgradesButton", "click buyButton 1", "click closeButton", "show"));
            // Buying the first parking upgrade unlocks a car and ends the tutorial.
            Assert.Contains("Tutorial Complete!", s.Do("click closeButton", "wait 0.6", "tap Parking", "click buyButton 1", "click closeButton", "show"));
            Assert.Equal(1, City.carsUnlocked);
            Assert.DoesNotContain("tutorialButton", s.Do("click closeButton", "show"));
            Assert.Equal(-1, Player.tutStep);

            City.popLimits[0] = 1000; // one lot's population reaches the next city
            Assert.Contains("Welcome to Peanut Park!", s.Do("wait 0.6", "click levelButton", "click RightButton", "wait 0.3", "show"));
            s.Do("click closeButton");
            // The tutorial stays finished in the new city.
            Assert.Equal(-1, Player.tutStep);
            Assert.DoesNotContain("Exception", s.Log);
        }
    }
}
