/*
 * Drives the game through Session commands to test progress: moving to the next city, the move to
 * the moon, the population goals, prestige from city 16, the Double Time and fast-forward boosts,
 * and the review prompt. Each test starts from InCity, which writes player statics, saves them and
 * restarts so the new run loads them. The tests then check the text Session.Do returns and the
 * game's statics afterwards. BigBuxCar forces a large bux coin onto a car and TwoDaysOn makes the
 * stored review time already due, so the review tests can trigger the prompt on demand.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Next city, prestige, boosts and the review request.</summary>
public class ProgressTests
{
    /// <summary>A player past the tutorial in the given city, with a key (no Double Time demo); full: every regular
    /// lot bought (population at the limit).</summary>
    static Session InCity(int city, bool full)
    {
        var s = new Session();
        Player.cityLvl = city;
        Player.tutStep = -1;
        Player.keys = 1;
        // Restart puts every static of the game back to its declared value (Session.ResetGame), so
        // the values set above reach the new run only through this save.
        Player.Save();
        s.Restart();
        if (full)
        {
            // The city's lots exist only after the first restart has loaded it, so buying them
            // needs a second save and restart; special lots are skipped, and level 2 is the bought
            // level.
            foreach (Lot l in City.instance.lots)
                if (!l.IsSpecial()) l.lotLvl = 2;
            Player.Save();
            s.Restart();
        }
        return s;
    }

    [Fact]
    public void NextCityLoadsWithItsIntroStartingCoinsAndTheEarlierCitysEarnRate()
    {
        using (var s = InCity(1, true))
        {
            string dlg = s.Do("wait 1", "click levelButton", "show");
            Assert.Contains("Congratulations!", dlg);
            Assert.Contains("[RightButton] Next City", dlg);
            // The expected earlier-city rate is the current earn rate raised by 0.2% per bank lot
            // level; for example, bank level 5 gives a factor of 1.01, and the check below accepts
            // 5% either side.
            double rate = Player.earnRate * (1 + 0.002 * City.instance.bankLot.lotLvl);
            string o = s.Do("click RightButton", "show");
            Assert.Contains("Welcome to Peanut Park!", o);
            Assert.Contains("coins 4,0", o);
            Assert.Equal(2, Player.cityLvl);
            Assert.InRange(Player.pastEarnRates["1"], rate * 0.95, rate * 1.05);
            Assert.True(Player.earnRate > 0, "branch profits pay in the new, empty city");
            // After a restart, the new city and the stored rate of city 1 must both come back from
            // the save.
            s.Restart();
            Assert.Contains("Peanut Park", s.Do("show"));
            Assert.True(Player.pastEarnRates.ContainsKey("1"));
            Assert.DoesNotContain("Exception", s.Log);
        }
    }

    [Fact]
    public void LevelButtonWaitsForThePopulationCancelStaysAndTheMoonIsANewWorld()
    {
        using (var s = InCity(8, true))
        {
            // A stored rate for city 7 shows that the move to the moon empties the past earn
            // rates.
            Player.pastEarnRates["7"] = 100;
            // LeftButton cancels the Next City dialog, which leaves the player in city 8.
            s.Do("wait 1", "click levelButton", "click LeftButton", "wait 1");
            Assert.Equal(8, Player.cityLvl);
            string o = s.Do("click levelButton", "click RightButton", "show", "world");
            Assert.Contains("Welcome to Moon Base Alpha!", o);
            Assert.Contains("coins 2.00Million", o);
            Assert.Contains("Moon Bank", o);
            Assert.Contains("Solar Panel", o);
            Assert.Empty(Player.pastEarnRates);
            // On the moon the level button refuses with Insufficient Population, and the city
            // level stays 9.
            o = s.Do("click closeButton", "wait 1", "click levelButton", "show", "click RightButton", "wait 1");
            Assert.Contains("Insufficient Population", o);
            Assert.Equal(9, Player.cityLvl);
        }
    }

    [Fact]
    public void EachCityHoldsItsIntrosGoalSoThePopulationMissionsAndTheLevelButtonCanBeMet()
    {
        using (var s = InCity(8, false))
        {
            // 50,000 people: twelve large lots and two small, with the missions before pr3 done
            int large = 12, small = 2;
            foreach (Lot l in City.instance.lots)
                if (!l.IsSpecial() && (l.lotSize > 32 ? large-- : small--) > 0) l.lotLvl = 2;
            Session.MissionsDoneBefore("pr3");
            Player.Save();
            s.Restart();
            string m = s.Do("wait 0.1", "click missionButton", "wait 0.1", "show");
            Assert.Contains("Reach a population of 50,000.", m);
            Assert.Contains("[collectButton] Complete", m);
            Assert.Contains("Building Boom", s.Do("click collectButton", "show"));

            // every lot but the last bought: 1,000 short of 1.11 million
            Lot last = City.instance.lots.Last(l => !l.IsSpecial());
            foreach (Lot l in City.instance.lots)
                if (!l.IsSpecial() && l != last) l.lotLvl = 2;
            Player.Save();
            s.Restart();
            Assert.Contains("You must reach a population of 1.11 Million", s.Do("wait 1", "click levelButton", "show"));
            // Centring the camera on the held-back lot keeps the tap on it.
            TouchCamera.CenterOn(last.transform.position);
            // After the dialog is dismissed with its RightButton, tapping the lot and choosing
            // residential buys it and lifts the population to the goal.
            s.Do("click RightButton", "wait 1", "tap " + last.name, "click residentialButton", "wait 1");
            Assert.Contains("[RightButton] Next City", s.Do("click levelButton", "show"));
        }
    }

    [Fact]
    public void PrestigeFromTheLastCityReturnsToCity1WithTheKeysEarned()
    {
        using (var s = InCity(16, true))
        {
            // Bux set here must survive prestige.
            Player.bux = 7;
            string o = s.Do("wait 1", "click levelButton", "show");
            Assert.Contains("You've made it through all 16 cities! Prestige to return to City 1!", o);
            Assert.DoesNotContain("Next City", o);
            o = s.Do("click RightButton", "wait 1", "click keyButton", "show");
            Assert.Contains("Collect Keys keys +131,069", o);
            // Declining the confirmation with LeftButton leaves the city and the keys unchanged.
            o = s.Do("click collectButton", "show", "click LeftButton", "wait 1");
            Assert.Contains("collect 131069 keys?", o);
            Assert.Equal(16, Player.cityLvl);
            Assert.Equal(1, Player.keys);
            // Confirming resets the player to city 1 and adds the earned keys to the one held: 1 +
            // 131,069 = 131,070.
            o = s.Do("click collectButton", "click RightButton", "show");
            Assert.Contains("Welcome to Cactus Town!", o);
            Assert.Contains("coins 2,000", o);
            Assert.Equal(1, Player.cityLvl);
            Assert.Equal(131070, Player.keys);
            Assert.Equal(1, Player.completions);
            Assert.Equal(7, Player.bux);
            Assert.Empty(Player.pastEarnRates);
        }
    }

    [Fact]
    public void DoubleTimeAsksAdConsentOnceDoublesSpeedAndItsExpiryRestartsThroughTheAd()
    {
        using (var s = InCity(1, true))
        {
            string o = s.Do("wait 1", "click boostsButton", "click doubleTimeButton", "show");
            Assert.Contains("16 or older", o);
            // Agreeing plays one ad and starts about 600 seconds of boost at double time scale.
            s.Do("click RightButton", "wait 1");
            Assert.Equal(1, NBAdManager.adsPlayed);
            Assert.Equal(2f, Time.timeScale);
            Assert.InRange(Player.boostLeft, 595, 600);
            double left = Player.boostLeft;
            // Two seconds of waiting leave about 598 s, shown as 9m 58s, so boostLeft falls by
            // about 2.
            Assert.Contains("Boosts 9m 5", s.Do("wait 2", "show"));
            Assert.InRange(left - Player.boostLeft, 1.9, 2.1);
            // With half a second left, the next one-second wait runs the boost out.
            Player.boostLeft = 0.5;
            o = s.Do("wait 1", "show");
            Assert.Contains("Double Time Expired!", o);
            Assert.Contains("[LeftButton] Restart", o);
            Assert.Equal(1f, Time.timeScale);
            // Restart plays the ad again without asking for consent and renews the full boost.
            o = s.Do("click LeftButton", "wait 1", "show");
            Assert.DoesNotContain("16 or older", o);
            Assert.Equal(2, NBAdManager.adsPlayed);
            Assert.InRange(Player.boostLeft, 595, 600);
            Assert.Equal(2f, Time.timeScale);
        }
    }

    [Fact]
    public void FastForwardPaysMinutesOfEarningsForBuxAndTheClosedStoreRefusesInfinite()
    {
        using (var s = InCity(1, true))
        {
            // 300 bux pay for both fast-forwards: the first costs 50 (300 to 250) and the second
            // costs the remaining 250 (to 0).
            Player.bux = 300;
            s.Do("wait 1", "click boostsButton");
            double coins = Player.coins, rate = Player.earnRate;
            s.Do("click ff1Button");
            Assert.Equal(250, Player.bux);
            // The first pays 600 seconds of earnings; the upper bound leaves room for a few
            // seconds earned during the commands.
            Assert.InRange(Player.coins - coins, 600 * rate, 605 * rate);
            coins = Player.coins;
            string o = s.Do("click ff2Button", "show");
            Assert.Equal(0, Player.bux);
            Assert.InRange(Player.coins - coins, 3600 * rate, 3605 * rate);
            Assert.Contains("[ff1Button: disabled]", o);
            Assert.Contains("[ff2Button: disabled]", o);
            // The store is closed, so buying Infinite fails and the time scale stays 1.
            o = s.Do("click infiniteButton", "show");
            Assert.Contains("Purchase Failed", o);
            Assert.False(Player.infinite);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void RefusingAdConsentGivesNoBoostAndLeavesVideosDisabled()
    {
        using (var s = InCity(1, true))
        {
            s.Do("wait 1", "click boostsButton", "click doubleTimeButton", "click LeftButton", "wait 1");
            Assert.Equal(0, Player.boostLeft);
            // After a refusal the button reports that videos are disabled instead of asking again,
            // and it plays no ad.
            string o = s.Do("click doubleTimeButton", "show");
            Assert.Contains("Videos Disabled", o);
            Assert.Equal(0, NBAdManager.adsPlayed);
            Assert.Equal(0, Player.boostLeft);
        }
    }

    /// <summary>Puts a big bux coin on the city's first car (SpawnCoin with a seed that draws bux, then the large size).</summary>
    static string BigBuxCar(Session s)
    {
        // With no car on the road, one car is unlocked and a three-second wait lets it appear.
        if (City.instance.roadCars.Count == 0)
        {
            City.carsUnlocked = 1;
            s.Do("wait 3");
        }
        Car car = City.instance.roadCars[0].GetComponent<Car>();
        // The private coin field is cleared so SpawnCoin puts a new coin on this car.
        typeof(Car).GetField("coin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(car, null);
        int seed = 0;
        // Tries seeds 0, 1, 2 and so on until a System.Random with that seed gives a first draw
        // where draw + 1 is divisible by 13 and a second draw divisible by 10. When the first test
        // fails the second draw is skipped, and each next seed gets a fresh generator.
        for (var r = new System.Random(0); (r.Next() + 1) % 13 != 0 || r.Next() % 10 != 0; r = new System.Random(++seed)) { }
        RXRandom.Seed(seed);
        car.SpawnCoin();
        // Random seeding is restored so later draws are not fixed.
        RXRandom.RandomizeSeed();
        // The tap command is returned for Session.Do, so the coin is collected in the same call as
        // the show that follows it.
        return "tap " + car.name;
    }

    /// <summary>
    /// Storing a time one tick before now makes the saved review time already due, as if the two
    /// days had passed.
    /// </summary>
    static void TwoDaysOn() => PlayerPrefs.SetString("rr_time", (DateTime.UtcNow.Ticks - 1).ToString());

    [Fact]
    public void AfterABigVehicleBonusTwoDaysOnTheReviewPromptAsksOnceAndSureOpensTheStorePage()
    {
        using (var s = InCity(1, true))
        {
            // The first big coin pays 10 bux and only schedules the prompt.
            Assert.DoesNotContain("Enjoying", s.Do(BigBuxCar(s), "show"));
            Assert.Equal(10, Player.bux);
            // The stored time lies within one minute before two days from now.
            Assert.InRange(long.Parse(PlayerPrefs.GetString("rr_time")) - DateTime.UtcNow.Ticks, TimeSpan.TicksPerDay * 2 - TimeSpan.TicksPerMinute, TimeSpan.TicksPerDay * 2);
            TwoDaysOn();
            string o = s.Do(BigBuxCar(s), "show");
            Assert.Contains("Enjoying", o);
            Assert.Contains("[RightButton] Sure!", o);
            s.Do("click RightButton", "wait 1");
            Assert.Contains("open url: market://details?id=", s.Log);
            // Once the prompt has been answered, no later bonus asks again.
            Assert.DoesNotContain("Enjoying", s.Do(BigBuxCar(s), "show"));
        }
    }

    [Fact]
    public void NoThanksStopsTheReviewPromptEvenForANewVersion()
    {
        using (var s = InCity(1, true))
        {
            s.Do(BigBuxCar(s));
            TwoDaysOn();
            Assert.Contains("[LeftButton] No Thanks", s.Do(BigBuxCar(s), "show"));
            s.Do("click LeftButton", "wait 1");
            // No Thanks opens no page.
            Assert.DoesNotContain("open url", s.Log);
            // A new version string does not bring the prompt back; the finally block restores
            // "1.0" for later tests even if the assert fails.
            Application.version = "2.0";
            TwoDaysOn();
            try { Assert.DoesNotContain("Enjoying", s.Do(BigBuxCar(s), "show")); }
            finally { Application.version = "1.0"; }
            // The refusal also holds after a restart.
            s.Restart();
            TwoDaysOn();
            Assert.DoesNotContain("Enjoying", s.Do(BigBuxCar(s), "show"));
        }
    }
}
