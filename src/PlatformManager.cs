using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// The device and store platform the game runs on. This build runs on a desktop: there is no
/// platform SDK to start, no advertising id and no Android version code, and the app's name and
/// version are those of this assembly.
/// </summary>
public class PlatformManager
{
    public static readonly PlatformManager instance = new PlatformManager();

    /// <summary>How the player signs in; 0 is the plain login, 1 the platform's own.</summary>
    public int loginType = 0;
    /// <summary>The largest screen size the start screen lays out for.</summary>
    public int curMaxScreenSize;
    /// <summary>The device's screen height in pixels.</summary>
    public int screenHeight
    {
        get { return UnityEngine.Screen.height; }
    }

    /// <summary>Reads the platform SDK's parameters; a desktop has none.</summary>
    public void InitPlatformInfo()
    {
    }

    /// <summary>Starts the platform SDK; a desktop has none.</summary>
    public void Init()
    {
    }

    public string getHardWareUniqueCode
    {
        get { return Environment.MachineName; }
    }

    public string GetAppPackageName()
    {
        return Assembly.GetExecutingAssembly().GetName().Name;
    }

    public string GetAppPackageVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    /// <summary>The "version" and "versionCode" of the Android package; empty elsewhere.</summary>
    public Hashtable GetAndroidVersionCode()
    {
        return new Hashtable();
    }

    /// <summary>The advertising id; a desktop has none.</summary>
    public string GetAdId()
    {
        return string.Empty;
    }

    /// <summary>The device's language, by the name the language table uses.</summary>
    public string getLanguage()
    {
        return UnityEngine.Application.systemLanguage.ToString();
    }

    /// <summary>Whether the device is an old, low-memory iPhone.</summary>
    public bool IsLowIphone()
    {
        return false;
    }
}
