/*
 * Tests of how a run ends: the revive offer after a miss and its countdown, reviving through a
 * rewarded ad, declining, and the win and loss screens with their stars and level progress.
 * MissASpot drives to a free Normal spot, sets the score and waits until the spot is passed, so
 * each miss is judged at the score the test chose. Later steps click the end screens' buttons and
 * check the level, the save file and the main menu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunEndTests
{
    static void MissASpot(float score)
    {
        ParkingSpot spot = Session.DriveTo(s => s.type == ParkingSpot.Type.Normal && !s.parked);
        // The score is set after the spot is found but before it is passed, so the miss is judged
        // with this value.
        Var.score = score;
        Assert.True(Session.Until(() => spot.passed, 2));
    }

    [Fact]
    public void AMissWithARevivePastTheThresholdsOffersItAndTheCountdownEndsTheRun()
    {
        Session.Start();
        // A score of 30 must clear the revive threshold, since the offer is expected here.
        MissASpot(30);

        Assert.Equal(GameState.Revive, GameLogic.gameState);
        Assert.Equal(1, Var.currentReviveCount);
        Assert.Contains("MISSED THE SPOT! | 5", Session.Screen());
        Host.Wait(2.5f);
        // The countdown starts at 5; 2.5 seconds in, 2.5 seconds remain and the screen must
        // already show 3.
        Assert.Contains("MISSED THE SPOT! | 3", Session.Screen());

        // Once the countdown runs out without a choice, the run ends and the revive text is gone.
        Assert.True(Session.Until(() => GameLogic.gameState == GameState.GameOver, 3));
        Assert.Contains("GAME OVER", Session.Screen());
        Assert.DoesNotContain("MISSED THE SPOT!", Session.Screen());
    }

    [Fact]
    public void ALossBelowTheScoreThresholdIsGameOverAtOnce()
    {
        Session.Start();
        MissASpot(Var.reviveTreshold * Var.scoreToNextLevel - 1);

        Assert.Equal(GameState.GameOver, GameLogic.gameState);
        Assert.Equal(0, Var.currentReviveCount);
    }

    [Fact]
    public void AWatchedAdRevivesTheRunAndTheNextLossHasNoRevive()
    {
        Session.Start();
        Var.tutorialComplete = true;
        MissASpot(30);
        float z = The.player.transform.position.z;

        // Host.Click gives null when the click went through and a message otherwise.
        Assert.Null(Host.Click("Revive"));
        Host.Wait(1);

        Assert.Equal(GameState.InGame, GameLogic.gameState);
        Assert.Equal(Vehicle.State.Driving, The.player.state);
        // The revived car is moved more than 5 units past where it missed.
        Assert.True(The.player.transform.position.z > z + 5);
        Assert.DoesNotContain("MISSED THE SPOT!", Session.Screen());

        // The second miss, at the same score, must go straight to GameOver with no offer.
        MissASpot(30);
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
    }

    [Fact]
    public void AnUnwatchedAdLeavesTheOfferAndNoThanksEndsTheRun()
    {
        Session.Start();
        MissASpot(30);
        // With no ad watched, the Revive click must leave the offer open.
        SayKit.rewardedAdWatched = false;

        Host.Click("Revive");
        Assert.Equal(GameState.Revive, GameLogic.gameState);

        Host.Click("NoThanks");
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
    }

    [Fact]
    public void AWinCountsTheScoreAwardsThreeStarsAndTheMainMenuShowsTheNextLevel()
    {
        Session.Start();
        Host.Tap(true);
        // The level 1 goal is $250, so this score wins as soon as the run ends.
        Var.score = 250;

        Assert.True(Session.Until(() => GameLogic.gameState == GameState.GameOver, 2));
        Assert.Equal(2, Var.currentLevel);
        Assert.Contains("\"currentLevel\":2", File.ReadAllText(Application.persistentDataPath + Var.dataPathString));
        // The end screen counts the score up from $0; two seconds later it shows the full $250.
        Assert.Contains("LEVEL COMPLETE! | GOAL: $250 | SCORE | $0", Session.Screen());

        Host.Wait(2);
        Assert.Contains("SCORE | $250", Session.Screen());
        Assert.Equal(3, Var.stars);
        Assert.Contains("[LUCKY WHEEL watch]", Session.Screen());
        Host.Wait(5);

        Assert.Null(Host.Click("NoThanks"));
        Assert.Contains("LEVEL 2", Session.Screen());
        // Level 2's goal is 300.
        Assert.Equal(300, Var.scoreToNextLevel);
    }

    [Fact]
    public void ALossKeepsTheLevelAndAwardsStarsByShareOfTheGoal()
    {
        Session.Start();
        Host.Tap(true);
        Host.Frame();
        The.gameLogic.GameOver(LoseType.DidntPark, GameOverType.Lose, false);
        // The score is set after GameOver is called, and the end screen still awards by it: 0.8 of
        // the goal gives 2 stars.
        Var.score = 0.8f * Var.scoreToNextLevel;

        Host.Wait(3);

        Assert.Equal(2, Var.stars);
        Assert.Contains("[CONTINUE], [LUCKY WHEEL 2/3] (locked)", Session.Screen());
        Assert.Null(Host.Click("Continue"));
        Assert.Equal(1, Var.currentLevel);
        Assert.Contains("LEVEL 1", Session.Screen());
        Assert.Equal(GameState.MainMenu, GameLogic.gameState);
    }
}
