using UnityEngine;

namespace Rennotra
{
    /// <summary>
    /// The player's settings, kept in PlayerPrefs.
    /// </summary>
    public static class Prefs
    {
        const string soundKey = "sound";
        const string vibrationKey = "vibration";

        public static void SaveGameSettings()
        {
            PlayerPrefs.SetInt(soundKey, Audio.enabled ? 1 : 0);
            PlayerPrefs.SetInt(vibrationKey, Vibration.isEnabled ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Both settings are on until saved otherwise.
        /// </summary>
        public static void LoadGameSettings()
        {
            Audio.enabled = PlayerPrefs.GetInt(soundKey, 1) == 1;
            Vibration.isEnabled = PlayerPrefs.GetInt(vibrationKey, 1) == 1;
        }
    }
}
