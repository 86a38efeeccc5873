using UnityEngine;

/// <summary>
/// String values kept through PlayerPrefs; each set is written out at once.
/// </summary>
public static class PlayerPrefsDict
{
    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
