using UnityEngine;

/// <summary>
/// The bridge to the game's Android code: androidCall, its Java class, which only an Android
/// player has; on every other platform it stays null and the callers skip it.
/// </summary>
public class AndroidBright
{
    public static readonly AndroidBright instance = new AndroidBright();
    public AndroidJavaClass androidCall;
}
