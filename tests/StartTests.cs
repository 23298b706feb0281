/*
 * Tests of a new game: the main menu shown on an empty save, and a five-minute run that taps into
 * every Normal spot coming up. Each step of the run checks that the game stays in play, that the
 * spot, roadside-vehicle and road-piece pools each keep a spare, and that the road is built well
 * ahead of the camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewSaveShowsTheMainMenuAtLevelOneWithNoStars()
    {
        Session.Start();

        string screen = Session.Screen();
        Assert.Contains("LEVEL 1", screen);
        Assert.Contains("[LUCKY WHEEL 0/3] (locked)", screen);
        Assert.Contains("TAP TO PLAY", screen);
        Assert.Equal("New York", The.world.currentEnvironment.levelName);
    }

    [Fact]
    public void TheRoadStreamsForFiveMinutesWithoutAPoolRunningDry()
    {
        Session.Start();
        Var.tutorialComplete = true;
        Host.Tap(true);
        // The goal is raised so far that the five-minute run cannot end in a win.
        Var.scoreToNextLevel = 1000000;
        float cameraStart = The.camera.transform.position.z;

        for (float played = 0; played < 300; played += Host.frameTime)
        {
            ParkingSpot spot = The.world.activeParkingSpots.FirstOrDefault(s => s.type == ParkingSpot.Type.Normal && !s.parked && Session.Ahead(s) > 0.5f && Session.Ahead(s) < 1.5f);
            if (spot)
            {
                Host.Tap(spot.transform.position.x < 0);
                // The tap is counted as a frame of play too, so time spent tapping counts towards
                // the 300 seconds.
                played += Host.frameTime;
            }
            else
            {
                Host.Frame();
            }
            Assert.Equal(GameState.InGame, GameLogic.gameState);
            Assert.Contains(The.world.parkingSpotPool, s => !s.gameObject.activeSelf);
            Assert.Contains(The.world.roadsideVehiclePool, v => !v.gameObject.activeSelf);
            Assert.Contains(The.world.defaultRoadPiecePool, r => !r.gameObject.activeSelf);
            // The left side of the road must always be built more than 20 units ahead of the
            // camera.
            Assert.True(The.world.lastLeftSidePosition > The.camera.transform.position.z + 20);
        }

        Assert.True(The.camera.transform.position.z - cameraStart > 3000);
        Assert.True(Var.score > 100);
    }
}
