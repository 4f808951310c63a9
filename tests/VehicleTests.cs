using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Cars (garage), planes and satellites (airport), boats and rovers (port): bought from their lists,
/// moving through the city, and paying their bonus when tapped.</summary>
public class VehicleTests
{
    /// <summary>A saved player past the tutorial in the given city, with the missions before
    /// <paramref name="mission"/> done; the game starts again from that save and buys its first lot
    /// (so the city earns and coin bonuses are worth something).</summary>
    static Session At(int city, double coins, string mission = null)
    {
        var s = new Session();
        Player.tutStep = -1;
        Player.cityLvl = city;
        Player.coins = coins;
        Session.MissionsDoneBefore(mission);
        Player.Save();
        s.Restart();
        TapLot(s, "Lot 1");
        s.Do("click residentialButton", "wait 1"); // the city takes no taps for half a second after a menu closes
        Assert.True(Player.earnRate > 0);
        return s;
    }

    /// <summary>Scrolls the view onto a lot (as a player drags there) and taps it.</summary>
    static string TapLot(Session s, string lot)
    {
        TouchCamera.CenterOn(GameObject.Find(lot).transform.position);
        return s.Do("tap " + lot);
    }

    /// <summary>Lets the game run until the city has spawned a vehicle of each type bought.</summary>
    static void Spawned(Session s, List<GameObject> vehicles, int count = 1)
    {
        for (int i = 0; i < 50 && vehicles.Count < count; i++) s.Do("wait 0.1");
        Assert.Equal(count, vehicles.Count);
    }

    /// <summary>Scrolls the view onto the vehicle (as a player drags there), then taps it and checks the
    /// bonus it paid: <paramref name="coinRate"/> × earn rate in coins, or <paramref name="bux"/> bux (×10 when large).</summary>
    static void TapAndCheckPaid(Session s, GameObject v, double coinRate, double bux, string mission)
    {
        Vector3 p = v.transform.position, f = Camera.main.transform.forward, g = p - f * (p.y / f.y);
        if (p.y > 100) s.Do("pinch 0.2"); // zoom out to see the sky over the city's edges
        Vector3 lo = City.instance.minScroll, hi = City.instance.maxScroll;
        TouchCamera.CenterOn(new Vector3(Mathf.Clamp(g.x, lo.x, hi.x), 0, Mathf.Clamp(g.z, lo.z, hi.z)));
        string name = v.name.Replace("(Clone)", "");
        string kind = s.Do("world").Split("vehicle " + name + ": ")[1].Split('\n')[0].Trim();
        double c0 = Player.coins, b0 = Player.bux, er = Player.earnRate, pig0 = Player.pig;
        Assert.Equal("", s.Do("tap " + v.name));
        if (kind == "bux")
        {
            Assert.Contains(Player.bux - b0, new[] { bux, bux * 10 });
        }
        else
        {
            double want = coinRate * er * (kind == "big coin" ? 10 : 1);
            Assert.InRange(Player.coins - c0, want, want + 0.2 * er);
            Assert.Equal(b0, Player.bux);
        }
        Assert.True(Player.pig > pig0);
        Assert.Contains("vehicle " + name + ": no coin", s.Do("world"));
        Assert.Equal(mission, (string)MissionDefs.CurrentMission()["id"]);
        Assert.Equal(1, MissionDefs.curMissionProg);
    }

    // On the straight between its last and next turn point.
    static void AssertOnRoad(Vector3 a, Vector3 p, Vector3 b)
    {
        a.y = b.y = p.y = 0;
        Assert.InRange(Vector3.Distance(a, p) + Vector3.Distance(p, b) - Vector3.Distance(a, b), -0.1f, 0.1f);
    }

    [Fact]
    public void GarageSellsCarsThatDriveTheRoadsAndPayWhenTapped()
    {
        using (var s = At(1, 1e6, "cb1"))
        {
            string list = TapLot(s, "Parking") + s.Do("show");
            Assert.Contains("== Car List ==", list);
            Assert.Contains("Purple Sedan\nFour doors, four wheels and three hubcaps.\n[buyButton] Buy coins 13,330", list);
            Assert.Contains("Red SUV\nGreat sound system, not so great fuel economy.\n[buyButton: disabled] Buy coins 15,624", list);
            double c0 = Player.coins;
            list = s.Do("click buyButton 1", "show");
            Assert.Equal(1, City.carsUnlocked);
            Assert.InRange(c0 - Player.coins, City.CarCost(0) - 100, City.CarCost(0));
            Assert.DoesNotContain("13,330", list);
            Assert.Contains("Red SUV\nGreat sound system, not so great fuel economy.\n[buyButton] Buy coins 15,624", list);

            s.Do("click closeButton");
            Spawned(s, City.instance.roadCars);
            s.Do("wait 1");
            Assert.Contains("Active Cars: 1", TapLot(s, "Parking") + s.Do("show", "click closeButton"));
            Car car = Assert.Single(City.instance.roadCars).GetComponent<Car>();
            Assert.Equal("car001(Clone)", car.name);
            Vector3 p0 = car.transform.position;
            s.Do("wait 1");
            if (car.nextTurnPoint == null) s.Do("wait 0.02"); // it has just reached a turn point
            Assert.InRange(Vector3.Distance(p0, car.transform.position), 8f, 13f);
            AssertOnRoad(car.lastTurnPoint.transform.position, car.transform.position, car.nextTurnPoint.transform.position);

            car.SpawnCoin();
            TapAndCheckPaid(s, car.gameObject, 0.5, 1, "cb1");
        }
    }

    [Fact]
    public void AirportSellsPlanesThatFlyAndPayWhenTapped()
    {
        using (var s = At(4, 1e9, "pb1"))
        {
            string list = TapLot(s, "Airport") + s.Do("show");
            Assert.Contains("Active Planes: 0", list);
            Assert.Contains("Crop Duster\nFlying low, spraying slow.\n[buyButton] Buy coins 570,025", list);
            Assert.Contains("Seaplane\nLands anywhere wet.\n[buyButton: disabled] Buy coins 15.66M", list);
            s.Do("click buyButton 1", "click closeButton");
            Assert.Equal(1, City.planesUnlocked);
            Spawned(s, City.instance.airPlanes);
            GameObject plane = Assert.Single(City.instance.airPlanes);
            Assert.Equal("plane001(Clone)", plane.name);
            s.Do("wait 0.5"); // one that came in beyond the world's edge has been sent in again
            Vector3 p0 = plane.transform.position;
            s.Do("wait 1");
            Assert.Equal(200, plane.transform.position.y);
            Assert.InRange(Vector3.Distance(p0, plane.transform.position), 13f, 16f);
            // It came in far outside the city: let it reach the middle of its pass over the city.
            plane.transform.Translate(0, 0, -1500);
            TapAndCheckPaid(s, plane, 5, 5, "pb1");

            // A plane gets its next coin only when it flies in again: tapping it now pays nothing.
            double b0 = Player.bux, pig0 = Player.pig;
            s.Do("tap " + plane.name);
            Assert.Equal(b0, Player.bux);
            Assert.Equal(pig0, Player.pig);
            Assert.Equal(1, MissionDefs.curMissionProg);
        }
    }

    [Fact]
    public void PortSellsBoatsThatSailTheirRouteAndPayWhenTapped()
    {
        using (var s = At(5, 1e12, "cs1"))
        {
            string list = TapLot(s, "Port") + s.Do("show");
            Assert.Contains("Active Boats: 0", list);
            Assert.Contains("Sail Boat\nWhere did the wind go?\n[buyButton] Buy coins 324.18M", list);
            Assert.Contains("Fishing Boat\nFishing is the reel deal.\n[buyButton: disabled] Buy coins 8.82B", list);
            s.Do("click buyButton 1", "click closeButton");
            Assert.Equal(1, City.boatsUnlocked);
            Spawned(s, City.instance.boats);
            Boat boat = Assert.Single(City.instance.boats).GetComponent<Boat>();
            Assert.Equal("boat005(Clone)", boat.name);
            Assert.True(boat.gameObject.activeInHierarchy);
            Vector3 next = Boat.turnPoints[boat.lastTurnPoint + 1].transform.position;
            float d0 = Vector3.Distance(boat.transform.position, next);
            s.Do("wait 1");
            Assert.InRange(d0 - Vector3.Distance(boat.transform.position, next), 6f, 8f);
            TapAndCheckPaid(s, boat.gameObject, 15, 10, "cs1");
        }
    }

    [Fact]
    public void OnlyTheNextAffordableCarSellsAndBoughtCarsStay()
    {
        using (var s = At(2, 1e6, "cb1"))
        {
            Player.coins = City.CarCost(0) + 1000;
            TapLot(s, "Parking");
            Assert.Contains("buyButton is disabled", s.Do("click buyButton 2"));
            Assert.Equal(0, City.carsUnlocked);
            s.Do("click buyButton 1");
            Assert.Equal(1, City.carsUnlocked);
            double c0 = Player.coins;
            Assert.Contains("buyButton is disabled", s.Do("click buyButton 1"));
            Assert.Equal(1, City.carsUnlocked);
            Assert.InRange(Player.coins - c0, 0, 100);

            // The purchase was saved; city 2 runs two cars of each bought type.
            s.Restart();
            Assert.Equal(1, City.carsUnlocked);
            Spawned(s, City.instance.roadCars, 2);
            s.Do("wait 1");
            Assert.Equal(2, City.instance.roadCars.Count);
            Assert.All(City.instance.roadCars, c => Assert.Equal("car001(Clone)", c.name));
        }
    }

    [Fact]
    public void MoonCitiesFlySatellitesAndDriveRovers()
    {
        using (var s = At(12, 1e30))
        {
            string list = TapLot(s, "Airport") + s.Do("show");
            Assert.Contains("Active Satellites: 0", list);
            Assert.Contains("Weather Satellite\nCloudy with a chance of moon dust.\n[buyButton] Buy coins", list);
            s.Do("click buyButton 1", "click closeButton");
            Spawned(s, City.instance.airPlanes);
            GameObject sat = Assert.Single(City.instance.airPlanes);
            Assert.Equal("sat001(Clone)", sat.name);
            Assert.Equal(250, sat.transform.position.y);
        }
        using (var s = At(15, 1e30))
        {
            string list = TapLot(s, "Port") + s.Do("show");
            Assert.Contains("Active Rovers: 0", list);
            Assert.Contains("Scout Rover\nIs there GPS on the Moon?\n[buyButton] Buy coins", list);
            s.Do("click buyButton 1", "click closeButton");
            Spawned(s, City.instance.boats);
            GameObject rover = Assert.Single(City.instance.boats);
            Assert.Equal("rover1(Clone)", rover.name);
            Assert.True(rover.activeInHierarchy);
        }
    }
}
