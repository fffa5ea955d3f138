using UnityEngine;

/// <summary>
/// The service's string settings, kept in PlayerPrefs.
/// </summary>
public class PlayerPrefsController
{
    public static string GetStringData(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetStringData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
