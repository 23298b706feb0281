using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new game session for each test: the engine, the static state of the game and its stand-ins as at their first load,
/// an empty save folder, then the example's scene loaded with a fixed seed.
/// </summary>
public static class Session
{
    static List<(FieldInfo field, object value)> initialStatics;

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is IEnumerable && !(value is string)) return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    /// <summary>
    /// With a saves folder, the session goes on from what an earlier one saved there, as when the game starts again.
    /// </summary>
    public static void Start(int seed = 1, string saves = null)
    {
        EngineHost.Reset();
        if (initialStatics == null)
        {
            Type[] types = typeof(GameLogic).Assembly.GetTypes().Concat(new[] { typeof(SayKit), typeof(Vibration), typeof(Store), typeof(AudioListener) }).ToArray();
            initialStatics = types.Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => (f, Copy(f.GetValue(null)))).ToList();
        }
        foreach (var (field, value) in initialStatics)
            field.SetValue(null, Copy(value));

        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
            saves ?? Path.Combine(Path.GetTempPath(), "parking-tests", Guid.NewGuid().ToString("N")));
        Host.Start(seed);
    }

    public static void Restart() { Start(1, Application.persistentDataPath); }

    /// <summary>
    /// Runs frames until the condition holds; false if it did not within the time.
    /// </summary>
    public static bool Until(Func<bool> condition, float seconds = 30)
    {
        for (int frame = 0; frame < seconds / Host.frameTime; frame++)
        {
            if (condition()) return true;
            Host.Frame();
        }
        return condition();
    }

    public static string Screen() { return Host.Screen(); }

    /// <summary>
    /// Taps to start the run, then drives until a spot that matches is just ahead of the car.
    /// </summary>
    public static ParkingSpot DriveTo(Func<ParkingSpot, bool> match)
    {
        if (GameLogic.gameState == GameState.MainMenu) Host.Tap(true);
        ParkingSpot found = null;
        Assert.True(Until(() => (found = The.world.activeParkingSpots.FirstOrDefault(s => match(s) && Ahead(s) > 0.5f && Ahead(s) < 1)) != null));
        return found;
    }

    public static float Ahead(ParkingSpot spot) { return spot.transform.position.z - The.player.transform.position.z; }
}
