using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shared helpers: logging, number and time formats, stored switches (remove ads, volume, rated),
/// random numbers and the network check.
/// </summary>
public static class AppUtils
{
    public const int APP_VERSION = 1;

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static long CurrentTimeMiliseconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Thousands separators: 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatNumber(long number)
    {
        return number.ToString("#,##0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Thousands separators and up to two decimals: 2.99 gives "2.99", 200.0 gives "200".
    /// </summary>
    public static string FormatNumber(double number)
    {
        return number.ToString("#,##0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A short form for a rank: 999 stays "999", 1500 gives "1.5K", 2300000 gives "2.3M".
    /// </summary>
    public static string FormatSortNumber(long number)
    {
        if (number >= 1000000)
        {
            return (number / 1000000.0).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        }
        if (number >= 1000)
        {
            return (number / 1000.0).ToString("0.#", CultureInfo.InvariantCulture) + "K";
        }
        return number.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Seconds as m:ss, e.g. 75 gives "1:15".
    /// </summary>
    public static string FormatTime(long seconds)
    {
        return (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }

    public static int GetAppVersion()
    {
        return APP_VERSION;
    }

    public static bool GetRemoveAds()
    {
        return AntiCheatPref.GetInt("pref_remove_ads", 0) == 1;
    }

    public static void SetRemoveAds()
    {
        AntiCheatPref.SetInt("pref_remove_ads", 1);
    }

    /// <summary>
    /// The stored volume, 1 until it is set.
    /// </summary>
    public static float GetVolume()
    {
        return PlayerPrefs.GetFloat("pref_volume", 1f);
    }

    public static void SetVolume(float volume)
    {
        AudioListener.volume = volume;
        PlayerPrefs.SetFloat("pref_volume", volume);
    }

    public static string I2Format(string format, params object[] args)
    {
        return string.Format(format, args);
    }

    public static bool InternetAvaiable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static bool IsRated()
    {
        return AntiCheatPref.GetInt("pref_rated", 0) > 0;
    }

    /// <summary>
    /// Records the player's rating (the stars given); the caller decides whether to open the store.
    /// </summary>
    public static void Rate(int star)
    {
        AntiCheatPref.SetInt("pref_rated", star);
    }

    /// <summary>
    /// Upper bound exclusive, as Random.Range.
    /// </summary>
    public static int RandomInt(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static float RandomFloat(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static void RemoveAllChild(this GameObject gameObject)
    {
        foreach (Transform child in gameObject.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
}
