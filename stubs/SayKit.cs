// Stand-in for SayKit (the publisher's ads, analytics and remote config SDK): shows no ad and sends nothing; remote config gives its defaults.
using System;
using UnityEngine;

public static class SayKit
{
    public class GameConfig
    {
        public float maxSpeedIncrease = 7;
        public float speedIncreasePerPoint = 0.01f;
        public float locationCarMultiplier = 2;
        public float reviveTreshold = 0.1f;
        public float revivePointsTreshold = 20;
        public int reviveAmount = 1;
        public int rateLevel = 3;
        public int levelsInEnvironment = 2;
        public int luckyWheelStarsNeeded = 3;
    }

    public static GameConfig gameConfig = new GameConfig();

    /// <summary>How a rewarded ad ends: watched, unless a test's own call says otherwise.</summary>
    public static bool rewardedAdWatched = true;

    public static bool gdprConsent = true;

    public static void showRewarded(string place, Action<bool> onClose)
    {
        Debug.Log("SayKit: rewarded ad '" + place + "' " + (rewardedAdWatched ? "watched" : "not watched"));
        onClose(rewardedAdWatched);
    }

    public static void revokeGdprConsent()
    {
        gdprConsent = false;
        Debug.Log("SayKit: consent revoked");
    }

    public static void trackLevelFailed(int level, int score)
    {
        Debug.Log("SayKit: level " + level + " failed with " + score);
    }
}
