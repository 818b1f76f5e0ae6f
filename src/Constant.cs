/// <summary>
/// Values the app config sets at run time.
/// </summary>
public class Constant
{
    /// <summary>
    /// The server's ads switch (AppConfig.useAds): 0 turns ads off.
    /// </summary>
    public static int USE_ADS = 1;
}
