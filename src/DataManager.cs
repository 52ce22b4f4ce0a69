using UnityEngine;

/// <summary>
/// Settings kept in PlayerPrefs: music on or off (on by default) and whether ads were removed.
/// </summary>
public static class DataManager
{
    const string MUSIC = "MUSIC";
    const string REMOVE_ADS = "REMOVE_ADS";

    public static bool GetMusic()
    {
        return PlayerPrefs.GetInt(MUSIC, 1) == 1;
    }

    public static void SetMusic(bool isOn)
    {
        PlayerPrefs.SetInt(MUSIC, isOn ? 1 : 0);
    }

    public static bool ISRemoveAds()
    {
        return PlayerPrefs.GetInt(REMOVE_ADS, 0) == 1;
    }

    public static void SetRemoveAds(bool isRemoved)
    {
        PlayerPrefs.SetInt(REMOVE_ADS, isRemoved ? 1 : 0);
    }
}
