/*
 * Each test drives a fresh game session to a chosen situation and checks what the run does there:
 * score, the player's car, game state, screen text and the save file. Session.Start resets the
 * game and loads the scene, and FreeSpot or Session.DriveTo taps to start and drives until a
 * matching spot is 0.5 to 1 unit ahead. Some tests set Var or world fields after Start to force a
 * case, such as a finished tutorial or a control mode. Host taps, presses, clicks and frames then
 * play the moment out, and Session.Until steps frames until a condition holds or its seconds run
 * out.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DriveTests
{
    /// <summary>
    /// The side is judged by world x alone: below zero is left, so an object at exactly 0 counts as
    /// right, and the result is passed straight to Host.Tap as the side to tap.
    /// </summary>
    static bool Left(Component c) { return c.transform.position.x < 0; }

    static ParkingSpot FreeSpot(ParkingSpot.Type type)
    {
        return Session.DriveTo(s => s.type == type && !s.parked);
    }

    [Fact]
    public void ParkingInAFreeSpotEarnsTheCarsBonusAndTheNextCarComes()
    {
        Session.Start();
        ParkingSpot spot = FreeSpot(ParkingSpot.Type.Normal);
        VehicleSkin car = The.player.skin;
        int bonus = car.GetParkingBonus();

        Host.Tap(Left(spot));

        Assert.True(Session.Until(() => spot.parked, 2));
        // The score must equal exactly one bonus, so this park is the run's only earning.
        Assert.Equal(bonus, Var.score);
        Assert.Contains("$" + bonus + " |", Session.Screen());
        Assert.NotSame(car, The.player.skin);
        Assert.Equal(Vehicle.State.Driving, The.player.state);
        // After a park the car drives on faster than the default speed.
        Assert.True(Var.carSpeed > Var.defaultCarSpeed);
    }

    [Fact]
    public void TheTutorialAsksForLeftThenRightAndIsSavedWhenDone()
    {
        Session.Start();

        ParkingSpot first = FreeSpot(ParkingSpot.Type.Normal);
        // The first tutorial spot must be a left one carrying a tutorial object, and the second
        // must be a right one.
        Assert.True(Left(first) && first.tutorialObject);
        Host.Tap(true);
        Assert.True(Session.Until(() => first.parked, 2));
        Assert.True(The.gameLogic.tutorialParkedLeft);
        // The spawned flag is cleared once the first tutorial spot is parked in, before the second
        // tutorial spot is looked for.
        Assert.False(The.gameLogic.tutorialParkingSpotSpawned);

        ParkingSpot second = FreeSpot(ParkingSpot.Type.Normal);
        Assert.True(!Left(second) && second.tutorialObject);
        Host.Tap(false);
        Assert.True(Session.Until(() => second.parked, 2));

        Assert.True(Var.tutorialComplete);
        // Completion must reach the JSON save under persistentDataPath plus dataPathString, not
        // only the static Var field.
        Assert.Contains("\"tutorialComplete\":true", File.ReadAllText(Application.persistentDataPath + Var.dataPathString));
    }

    [Fact]
    public void PassingAFreeSpotIsAMiss()
    {
        Session.Start();
        ParkingSpot spot = FreeSpot(ParkingSpot.Type.Normal);

        // No tap is sent, so driving past the spot must end the run as DidntPark.
        Assert.True(Session.Until(() => GameLogic.gameState == GameState.GameOver, 2));
        Assert.Equal(LoseType.DidntPark, GameLogic.loseType);
        Assert.True(spot.passed);
        Assert.Contains("GAME OVER", Session.Screen());
    }

    [Fact]
    public void ParkingAtAnIllegalSpotBustsAndBreaksItsProp()
    {
        Session.Start();
        Var.tutorialComplete = true;
        // Both are zeroed before the drive, as FreeSpot must then find an Illegal spot within its
        // time limit.
        The.world.currentRealSpotChance = The.world.realSpotChanceIncrease = 0;
        ParkingSpot spot = FreeSpot(ParkingSpot.Type.Illegal);
        // The obstacle that belongs to a spot is the active pooled one within 1 unit of it along z
        // and on the same side.
        IllegalParkingSpot obstacle = The.world.illegalParkingSpotPool.First(o => o.gameObject.activeSelf && Mathf.Abs(o.transform.position.z - spot.transform.position.z) < 1 && Left(o) == Left(spot));
        Prop prop = obstacle.GetComponentInChildren<Prop>();

        Host.Tap(Left(spot));

        Assert.True(Session.Until(() => GameLogic.gameState == GameState.GameOver, 2));
        Assert.Equal(LoseType.IllegalPark, GameLogic.loseType);
        // Unity's bool conversion makes a destroyed object false, so this checks that the prop was
        // destroyed.
        Assert.False(prop);
        GameEffect pieces = Object.FindObjectsOfType<GameEffect>().First(e => e.name == "HydrantPieces(Clone)");
        Rigidbody[] bodies = pieces.GetComponentsInChildren<Rigidbody>();
        Assert.NotEmpty(bodies);
        // Pieces must fly outward from the road at 3 to 5 units a second: for a left spot x is
        // negated, so a velocity of -4 counts as 4 and passes, while +4 fails.
        Assert.All(bodies, rb => Assert.InRange(rb.velocity.x * (Left(spot) ? -1 : 1), 3, 5));
    }

    [Fact]
    public void EachIllegalSpotKeepsItsObstacleWhileOthersAreOnTheRoad()
    {
        Session.Start();
        Var.tutorialComplete = true;
        The.world.currentRealSpotChance = The.world.realSpotChanceIncrease = 0;
        // A short gap between spots gives the 10 seconds below many illegal spots to check.
        The.world.minParkingSpotDist = 5;
        Host.Tap(true);

        // Until returns false only if the condition never held, so no unparked illegal spot may be
        // seen without its obstacle during the 10 seconds.
        Assert.False(Session.Until(() => The.world.activeParkingSpots.Any(s => s.type == ParkingSpot.Type.Illegal && !s.parked &&
            !The.world.illegalParkingSpotPool.Any(o => o.gameObject.activeSelf && Mathf.Abs(o.transform.position.z - s.transform.position.z) < 1 && Left(o) == Left(s))), 10));
    }

    [Fact]
    public void PullingInToARoadsideCarCrashesBothCars()
    {
        Session.Start();
        Var.tutorialComplete = true;
        // Manual direction lets the tapped side choose where the car pulls in, so tapping the
        // spot's side aims it at the roadside car.
        Var.manualDirection = true;
        Vehicle roadside = null;
        // The spot must already be taken by a roadside vehicle on its side within 1 unit of z
        // whose skin has an AdvancedRigidbody. Match runs before the distance checks and
        // FirstOrDefault stops at the first full match, so the roadside value left over belongs to
        // the returned spot.
        ParkingSpot spot = Session.DriveTo(s => s.parked && (roadside = The.world.vehicles.FirstOrDefault(v =>
            Mathf.Abs(v.transform.position.z - s.transform.position.z) < 1 && Left(v) == Left(s))) && roadside.skin.GetComponent<AdvancedRigidbody>());

        Host.Tap(Left(spot));

        Assert.True(Session.Until(() => GameLogic.gameState == GameState.GameOver, 2));
        Assert.Equal(LoseType.Crash, GameLogic.loseType);
        Assert.Equal(Vehicle.State.Crashed, roadside.state);
        Assert.Equal(Vehicle.State.Crashed, The.player.state);
        // The crashed roadside car's box collider must be switched off.
        Assert.False(roadside.skin.boxCollider.enabled);
        GameEffect smoke = Object.FindObjectsOfType<GameEffect>().First(e => e.name == "CrashSmoke(Clone)");
        Assert.NotEqual(Color.white, roadside.skin.color);
        Assert.Equal(roadside.skin.color, smoke.particleSystems[0].main.startColor.color);
    }

    [Fact]
    public void TapToDriftParksOnThePressAndManualDirectionTakesTheTappedSide()
    {
        Session.Start();
        Var.holdToDrift = false;
        Var.manualDirection = true;
        ParkingSpot spot = FreeSpot(ParkingSpot.Type.Normal);

        // With tap to drift the press alone starts parking, without waiting for a release, and it
        // is made on the side away from the spot.
        Host.Press(!Left(spot));
        Assert.Equal(Vehicle.State.Parking, The.player.state);
        Assert.True(Session.Until(() => GameLogic.gameState != GameState.InGame, 2));

        Assert.False(spot.parked);
        // The car must end on the pressed side, away from the spot: for a left spot its x must be
        // positive, so Mathf.Sign gives 1.
        Assert.Equal(Left(spot) ? 1 : -1, Mathf.Sign(The.player.transform.position.x));
    }

    [Fact]
    public void ReachingTheGoalWinsTheLevel()
    {
        Session.Start();
        ParkingSpot spot = FreeSpot(ParkingSpot.Type.Normal);
        // With the score one below the goal, this single park crosses it; the state passes through
        // Won before GameOver with a Win type.
        Var.score = Var.scoreToNextLevel - 1;

        Host.Tap(Left(spot));

        Assert.True(Session.Until(() => GameLogic.gameState == GameState.Won, 2));
        Assert.True(Session.Until(() => GameLogic.gameState == GameState.GameOver, 2));
        Assert.Equal(GameOverType.Win, GameLogic.gameOverType);
        Assert.Contains("LEVEL COMPLETE!", Session.Screen());
    }
}
