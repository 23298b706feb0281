// Stand-in for the Vibration plug-in (the phone's vibration motor): it logs a buzz instead of vibrating.
using UnityEngine;

public static class Vibration
{
    public static bool isEnabled = true;

    /// <summary>The device vibrates only while vibration is on.</summary>
    public static void Vibrate()
    {
        if (isEnabled) Debug.Log("Vibration: buzz");
    }
}
