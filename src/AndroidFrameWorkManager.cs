using System.IO;
using UnityEngine;

/// <summary>
/// The device's storage facts, which the Android build asks its own plug-in for; here they come
/// from this machine.
/// </summary>
public class AndroidFrameWorkManager
{
    public static AndroidFrameWorkManager instance = new AndroidFrameWorkManager();

    /// <summary>Free bytes on the drive that holds the persistent folder.</summary>
    public virtual long getSDAvailableSize()
    {
        return new DriveInfo(Application.persistentDataPath).AvailableFreeSpace;
    }
}
