/// <summary>
/// Install attribution. Only its start is logged here.
/// </summary>
public static class AppsFlyerManager
{
    public static void InitAppsFlyer()
    {
        AppUtils.Log("AppsFlyerManager: InitAppsFlyer");
    }
}
