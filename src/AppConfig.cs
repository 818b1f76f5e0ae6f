/*
 * Keeps the server-sent app configuration in the static CONFIG and persists it as JSON under a
 * preference key. InitAppConfig restores it at startup and copies useAds into Constant.USE_ADS.
 * SaveNewConfig replaces and stores it, and GetExtData reads one '#'-separated field of extData.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class AppConfig
{
    public int newAdsVersion32;
    public int newAdsVersion64;
    public string extData;
    public int useAds;
    public static AppConfig CONFIG;

    public static void InitAppConfig()
    {
        AppUtils.Log("InitAppConfig: Start Init");
        try
        {
            var configPref = AntiCheatPref.GetString("pref_app_config");

            AppUtils.Log("InitAppConfig: configPref=" + configPref);
            if (configPref != null && configPref.Length > 0)
            {
                CONFIG = (AppConfig)JsonConvert.DeserializeObject(configPref, typeof(AppConfig));
                Constant.USE_ADS = CONFIG.useAds;
            }
            else
            {
                // With nothing stored, CONFIG gets a default instance and Constant.USE_ADS is left
                // untouched.
                CONFIG = new AppConfig();
            }
        }
        catch (Exception e)
        {
            // If parsing fails, CONFIG keeps whatever value it had before, which may be null.
            Debug.LogException(e);
        }
    }

    public static void SaveNewConfig(AppConfig appConfig)
    {
        CONFIG = appConfig;
        Debug.Log("AppConfig: SaveNewConfig: " + JsonConvert.SerializeObject(CONFIG));
        AntiCheatPref.SetString("pref_app_config", JsonConvert.SerializeObject(CONFIG));
    }

    public static string GetExtData(int index)
    {
        try
        {
            if (CONFIG != null && CONFIG.extData != null && CONFIG.extData.Length > 0)
            {
                // For example, extData "a#b#c" with index 1 gives "b". An out-of-range index
                // throws, and the catch returns null.
                return CONFIG.extData.Split('#')[index];
            }
            return null;
        }
        catch (Exception) { return null; }
    }
}
