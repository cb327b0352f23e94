// Stand-in for the Bugly crash-reporting plug-in (BuglyAgent, LogSeverity): it records the settings
// the game gives it and reports nothing.

/// <summary>The level of a log line, lowest first; logs at or above the configured level are reported.</summary>
public enum LogSeverity
{
    Log,
    LogWarning,
    LogError,
    LogException,
}

public static class BuglyAgent
{
    public static bool debugMode { get; private set; }
    public static bool autoQuitApplication { get; private set; } = true;
    public static string channel { get; private set; }
    public static string appVersion { get; private set; }
    public static string user { get; private set; }
    public static long delay { get; private set; }
    public static LogSeverity autoReportLogLevel { get; private set; } = LogSeverity.LogException;
    public static string appId { get; private set; }
    public static bool exceptionHandlerEnabled { get; private set; }

    public static void ConfigDebugMode(bool enable)
    {
        debugMode = enable;
    }

    public static void ConfigAutoQuitApplication(bool autoQuit)
    {
        autoQuitApplication = autoQuit;
    }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        BuglyAgent.channel = channel;
        appVersion = version;
        BuglyAgent.user = user;
        BuglyAgent.delay = delay;
    }

    public static void SetAppVersion(string version)
    {
        appVersion = version;
    }

    public static void ConfigAutoReportLogLevel(LogSeverity level)
    {
        autoReportLogLevel = level;
    }

    public static void InitWithAppId(string appId)
    {
        BuglyAgent.appId = appId;
    }

    public static void EnableExceptionHandler()
    {
        exceptionHandlerEnabled = true;
    }
}
