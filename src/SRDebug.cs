using SRDebugger.Services;
using SRDebugger.Services.Implementation;
using SRF;
using SRF.Service;

/// <summary>
/// Static class for accessing SRDebugger properties and methods
/// </summary>
public static class SRDebug
{
    public const string Version = "1.6.2";

    /// <summary>
    /// Returns the debug service
    /// </summary>
    public static IDebugService Instance 
    {
        get
        {
            return SRServiceManager.GetService<IDebugService>();
        }
    }

    /// <summary>
    /// Initialize the debug system. This is only required if you have disabled SRDebugger's default initialization and wish to
    /// initialize at a non-default time.
    /// </summary>
    public static void Init()
    {
        // The console service is created before the debug service starts. The new instance is not
        // kept, so its constructor must register it.
        if (!SRServiceManager.HasService<IConsoleService>())
        {
            new StandardConsoleService();
        }

        // Start initializing the debug service
        SRServiceManager.GetService<IDebugService>();
    }
}
