/*
 * Server reply to session start. Execute stores any appConfig it carries and applies its ads
 * setting; a useAds of zero also switches off all ads through AdsManager.
 */
using UnityEngine;

[MessageAttribute(MessageConst.SC_INIT_SESSION)]
public class SCInitSession : MessageIn
{
    public AppConfig appConfig;

    public override void Execute()
    {
        if (appConfig != null)
        {
            AppConfig.SaveNewConfig(appConfig);
            Constant.USE_ADS = appConfig.useAds;
            if (appConfig.useAds == 0)
                AdsManager.serverDisableAll = true;
        }
    }
}
