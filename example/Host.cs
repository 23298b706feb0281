/*
 * Runs the game without a player through EngineHost. Start registers ParkingScene.Build as the
 * scene, loads it and runs one frame. After that, each input helper moves time forward in whole
 * 1/30 s frames. Taps go through EngineHost.SetPointer, while Click finds a Button and invokes it
 * directly. Screen turns the live objects into text: loose labels, buttons, the road around the
 * player's car and the sounds playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part: loads the scene, runs frames of 1/30 s, passes taps and clicks, and tells what the screen shows.
/// </summary>
public static class Host
{
    public const float frameTime = 1f / 30;

    /// <summary>
    /// Seeding Unity's Random before the scene loads makes seeded runs pick the same random values;
    /// with no seed the state is left untouched.
    /// </summary>
    public static void Start(int? seed = null)
    {
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        EngineHost.SetScreen(1080, 1920);
        EngineHost.RegisterScene(new ParkingScene().Build);
        SceneManager.LoadScene(0);
        Frame();
    }

    public static void Frame() { EngineHost.Step(frameTime); }

    public static void Wait(float seconds)
    {
        // The frame count is rounded to the nearest whole frame: 0.5 s gives 15 frames, 0.01 s
        // gives none.
        for (int i = 0; i < Mathf.RoundToInt(seconds / frameTime); i++) Frame();
    }

    /// <summary>
    /// Left presses land at a quarter of the screen width and right ones at three quarters, both at
    /// half the height.
    /// </summary>
    static Vector2 Side(bool left) { return new Vector2(UnityEngine.Screen.width * (left ? 0.25f : 0.75f), UnityEngine.Screen.height * 0.5f); }

    public static void Press(bool left)
    {
        EngineHost.SetPointer(true, Side(left));
        Frame();
    }

    public static void Release()
    {
        EngineHost.SetPointer(false, Input.mousePosition);
        Frame();
    }

    public static void Tap(bool left)
    {
        Press(left);
        Release();
    }

    /// <summary>
    /// Clicks the active button with that name or label, if it is interactable, then runs a frame.
    /// </summary>
    public static string Click(string name)
    {
        // The name or any child text must match, ignoring case, so "garage" finds the Garage
        // button. When several buttons match, such as the NoThanks ones, the first one found wins.
        // It returns null on success and otherwise a message for the caller.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => Names(b).Contains(name, StringComparer.OrdinalIgnoreCase));
        if (!button) return "no button '" + name + "' on the screen";
        if (!button.interactable) return "'" + name + "' is not interactable";
        button.onClick.Invoke();
        Frame();
        return null;
    }

    static IEnumerable<string> Names(Button button)
    {
        yield return button.name;
        foreach (Text label in button.GetComponentsInChildren<Text>()) yield return label.text;
    }

    public static string Screen()
    {
        var screen = new StringBuilder();
        // Empty texts and texts under a Button are left out, since ButtonText already lists button
        // captions.
        screen.AppendLine("screen: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "" && !t.GetComponentInParent<Button>()).Select(t => t.text)));
        screen.AppendLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(ButtonText)));
        if (The.player && The.player.skin) Road(screen);
        // A sound counts only if it is playing with volume above zero while the listener is
        // unmuted, so the lucky wheel's silent car loop is not listed.
        string[] playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.volume > 0 && AudioListener.volume > 0).Select(s => s.clip.name).ToArray();
        if (playing.Length > 0) screen.AppendLine("sounds: " + string.Join(", ", playing));
        return screen.ToString();
    }

    static string ButtonText(Button button)
    {
        string label = string.Join(" ", button.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != ""));
        // All non-empty child texts are joined, e.g. "[SOUND [on]]" for the options sound button,
        // and non-interactable buttons are marked.
        return "[" + label + "]" + (button.interactable ? "" : " (locked)");
    }

    static T GetComponentInParent<T>(this Component c) where T : Component
    {
        for (Transform t = c.transform.parent; t; t = t.parent)
            if (t.GetComponent<T>()) return t.GetComponent<T>();
        return null;
    }

    static void Road(StringBuilder screen)
    {
        Player player = The.player;
        float z = player.transform.position.z;
        screen.AppendLine(string.Format("road: {0} {1} at {2:0.0}/s, {3:0.0} along the road ({4})", player.skin.carName, player.state, Var.carSpeed, z, GameLogic.gameState));
        foreach (ParkingSpot spot in The.world.activeParkingSpots.OrderBy(s => s.transform.position.z))
        {
            Vector3 p = spot.transform.position;
            // Only spots from 3 units behind to 12 ahead of the car are listed, in order of z.
            if (p.z < z - 3 || p.z > z + 12) continue;
            // Negative x is the left side. The offset is signed and right-aligned in six
            // characters: a spot at z 105 with the car at 100 prints "  +5.0".
            screen.AppendLine(string.Format("  {0} {1,6:+0.0;-0.0;0.0}  {2}", p.x < 0 ? "left " : "right", p.z - z, Describe(spot)));
        }
    }

    static string Describe(ParkingSpot spot)
    {
        Vector3 p = spot.transform.position;
        if (spot.type == ParkingSpot.Type.Normal)
            return (spot.parked ? "spot, taken" : "spot, free") + (spot.tutorialObject && !spot.parked ? "  <- park here" : "");
        // A vehicle belongs to this spot when it is on the same side and within half a spot length
        // along z.
        Vehicle car = The.world.vehicles.FirstOrDefault(v => Near(v.transform.position, p, Var.parkingSpotSize / 2));
        if (spot.parked) return car && car.state == Vehicle.State.Crashed ? "roadside car, crashed" : "roadside car";
        IllegalParkingSpot obstacle = The.world.illegalParkingSpotPool.FirstOrDefault(o => o.gameObject.activeSelf && Near(o.transform.position, p, o.GetSize() / 2));
        return "no parking" + (obstacle && !obstacle.GetComponentInChildren<Prop>() ? ", prop broken" : "");
    }

    /// <summary>
    /// Mathf.Sign returns 1 for zero, so x = 0 counts as the right side, as it does in Road.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float reach) { return Mathf.Sign(a.x) == Mathf.Sign(b.x) && Mathf.Abs(a.z - b.z) <= reach; }
}
