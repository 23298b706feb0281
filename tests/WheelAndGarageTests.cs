/*
 * Tests of the lucky wheel and the garage. OpenTheWheel gives exactly the stars the wheel needs,
 * refreshes the main menu and opens it, spending them all; SpinTheWheel then lets it turn for a
 * second, stops it and waits for the result panel, returning the screen text. The garage tests
 * check the order of its car lists and that only one unlocked entry is open at a time, and the
 * last test counts GetNextCar's picks against its weights.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelAndGarageTests
{
    static void OpenTheWheel()
    {
        Var.stars = Var.luckyWheelStarsNeeded;
        // The main menu is refreshed so its wheel button reflects the new star count before it is
        // clicked.
        The.gameUI.RefreshMainMenu();
        Assert.Null(Host.Click("LuckyWheel"));
        Assert.Equal(0, Var.stars);
    }

    static string SpinTheWheel()
    {
        OpenTheWheel();
        Host.Wait(1);
        Assert.Null(Host.Click("Stop"));
        Assert.True(Session.Until(() => The.luckyWheel.doneUIHolder.activeSelf, 5));
        return Session.Screen();
    }

    [Fact]
    public void TheWheelGivesANewCarAndTheGarageOpensOnIt()
    {
        Session.Start();
        string screen = SpinTheWheel();
        string car = The.luckyWheel.chosenCar.skin.carName;
        Assert.DoesNotContain(Var.unlockedCars, c => c.carName == car);
        Assert.Contains("NEW CAR | " + car, screen);

        Assert.Null(Host.Click("TakePrize"));
        Host.Wait(0.2f);

        Assert.Contains("GARAGE", Session.Screen());
        Assert.Contains(The.garage.GetComponentsInChildren<CarListObject>(), c => c.GetName() == car && c.opened);
        Session.Restart();
        Assert.Contains(Var.unlockedCars, c => c.carName == car && c.carsOwned == 1);
    }

    [Fact]
    public void ASecondWinOfAnOwnedCarUpgradesItsEarnings()
    {
        Session.Start();
        // Owning every car forces the wheel's result to be an upgrade rather than a new car.
        Var.unlockedCars = The.gameLogic.cars.Select(c => new SaveCar(c.carName, 1)).ToList();
        string screen = SpinTheWheel();
        VehicleSkin car = Var.GetCar(The.luckyWheel.chosenCar.skin.carName);
        // The upgrade text shows the earnings at one owned followed by a green plus amount.
        Assert.Contains("UPGRADE | " + car.carName + " | EARNS: $" + car.GetParkingBonus(1) + " <color=#006202>+$", screen);

        Host.Click("TakePrize");

        Assert.Equal(2, Var.unlockedCars.First(c => c.carName == car.carName).carsOwned);
        Assert.Contains("earns: $" + car.GetParkingBonus(2), Session.Screen());
    }

    [Fact]
    public void AStopWhileNoCarIsInEitherApproachZoneKeepsTheWheelSpinning()
    {
        Session.Start();
        The.luckyWheel.carWheelHolder.sizeDelta = new Vector2(600, 500);
        OpenTheWheel();
        // A car is approaching when it is left of centre and below -200, or right of centre and
        // above 200.
        bool Approaching(UIVehicle car)
        {
            Vector3 pos = car.transform.localPosition;
            return (pos.x < 0 && pos.y < -200) || (pos.x > 0 && pos.y > 200);
        }
        Assert.True(Session.Until(() => !The.luckyWheel.cars.Any(Approaching), 2));

        Assert.Null(Host.Click("Stop"));
        Assert.Contains("GET A CAR", Session.Screen());
        // A stop while no car is in either zone is ignored: the wheel keeps spinning and STOP is
        // still offered.
        Assert.Contains("[STOP]", Session.Screen());

        Assert.True(Session.Until(() => The.luckyWheel.cars.Any(Approaching), 2));
        Assert.Null(Host.Click("Stop"));
        // Once a car is in a zone, Stop must end the spin within 5 seconds.
        Assert.True(Session.Until(() => The.luckyWheel.doneUIHolder.activeSelf, 5));
    }

    [Fact]
    public void TheSpinAgainButtonSpinsThroughARewardedAd()
    {
        Session.Start();
        SpinTheWheel();

        Assert.Null(Host.Click("SpinAgain"));

        // After the rewarded ad the wheel spins again and STOP is offered again.
        Assert.Contains("GET A CAR", Session.Screen());
        Assert.Contains("[STOP]", Session.Screen());
    }

    [Fact]
    public void TheGarageListsOwnedCarsCommonFirstAndLockedOnesAndOpensOneAtATime()
    {
        Session.Start();
        Var.unlockedCars.Add(new SaveCar("VAN", 1));

        Assert.Null(Host.Click("Garage"));

        List<CarListObject> everywhere = The.garage.carListParents[0].GetComponentsInChildren<CarListObject>().ToList();
        // The first list puts the commons SEDAN and TAXI first, then the rare VAN.
        Assert.Equal(new[] { "SEDAN", "TAXI", "VAN" }, everywhere.Where(c => c.unlocked).Select(c => c.GetName()));
        Assert.Equal(new[] { CarRarity.Common, CarRarity.Common, CarRarity.Rare }, everywhere.Take(3).Select(c => c.GetRarity()));
        // The second list holds only YELLOW CAB.
        Assert.Equal(new[] { "YELLOW CAB" }, The.garage.carListParents[1].GetComponentsInChildren<CarListObject>().Select(c => c.GetName()));
        Assert.Contains("[LOCKED earns: $", Session.Screen());

        Host.Click("SEDAN");
        Host.Click("VAN");
        // Opening VAN closes SEDAN, so only one entry is open.
        Assert.Equal(new[] { false, false, true }, everywhere.Take(3).Select(c => c.opened));
        Host.Click("LOCKED");
        // Clicking a locked entry must never leave it open.
        Assert.DoesNotContain(The.garage.GetComponentsInChildren<CarListObject>(), c => c.opened && !c.unlocked);

        Assert.Null(Host.Click("Close"));
        Assert.Contains("TAP TO PLAY", Session.Screen());
    }

    [Fact]
    public void GetNextCarWeighsBySpawnWeightAndTheWheelFavoursNewAndLocalCars()
    {
        Session.Start();
        VehicleSkin taxi = Var.GetCar("TAXI"), van = Var.GetCar("VAN"), yellowCab = Var.GetCar("YELLOW CAB");
        // Counts from 2000 draws, with expected values 2000·1000/1500 ≈ 1333 for TAXI,
        // 2000·10500/11500 ≈ 1826 for VAN and 2000·12400/22900 ≈ 1083 for YELLOW CAB; each range
        // allows for random spread.
        int Picks(VehicleSkin wanted, VehicleSkin[] from, bool wheel)
        {
            return Enumerable.Range(0, 2000).Count(i => The.gameLogic.GetNextCar(from, wheel) == wanted);
        }

        // TAXI weighs 1000 and VAN 500.
        Assert.InRange(Picks(taxi, new[] { taxi, van }, false), 1233, 1433);
        // Not owned: VAN weighs 500 + 10000 against the owned TAXI's 1000.
        Assert.InRange(Picks(van, new[] { taxi, van }, true), 1780, 1870);
        // At home in New York: 400 + 10000 + 2000 against 500 + 10000.
        Assert.InRange(Picks(yellowCab, new[] { van, yellowCab }, true), 1010, 1160);
        // Without the wheel flag and drawing only from the owned cars, each of 50 picks must be
        // TAXI or SEDAN, the two cars a new save owns.
        Assert.All(Enumerable.Range(0, 50), i => Assert.Contains(The.gameLogic.GetNextCar(Var.unlockedCars.ToArray()).carName, new[] { "TAXI", "SEDAN" }));
    }
}
