/*
 * Outgoing session-start message whose fields are filled at construction from the app version and
 * device info, with platform 1.
 */
using UnityEngine;

[MessageAttribute(MessageConst.CS_INIT_SESSION)]
public class CSInitSession : MessageOut
{
    public int platform = 1;
    public int appVersion = AppUtils.GetAppVersion();
    public string operatingSystem = SystemInfo.operatingSystem;
    public string deviceModel = SystemInfo.deviceModel;
}
