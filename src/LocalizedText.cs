using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets its Text from a key of the table in Resources/Localization ("KEY=text", with {0} for arguments).
/// </summary>
public class LocalizedText : MonoBehaviour
{
    static Dictionary<string, string> table;

    public void SetText(string key)
    {
        SetText(key, new string[0]);
    }

    public void SetText(string key, string[] args)
    {
        GetComponent<Text>().text = string.Format(Lookup(key), args);
    }

    /// <summary>
    /// A key missing from the table shows as itself.
    /// </summary>
    static string Lookup(string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        string text;
        return table.TryGetValue(key, out text) ? text : key;
    }
}
