using UnityEngine;

/// <summary>
/// The base of every window. WinsManager creates, opens, stacks, hides and destroys windows through
/// these members; a subclass overrides the virtual ones to fill and refresh its view. A window is
/// alive from OpenWins (or SetAliveTrue) until Remove, and shown between RealShowWin and
/// RealHideWin.
/// </summary>
public class Windows : MonoBehaviour
{
    /// <summary>The prefab path the window was opened by, and its serial number in WinsManager.</summary>
    public string winName;
    public int winId;
    /// <summary>The layer object (LayerManager) it sits under.</summary>
    public GameObject layerType;
    /// <summary>When it was last opened or shown (TimeUtil.unscaledTime); a layer's windows are stacked by it.</summary>
    public float activeTime;
    /// <summary>When it was closed (ServerTimeManager.curTime); 0 has it destroyed at the next CheckDispose.</summary>
    public double removeTime;
    /// <summary>How long a closed window is kept to be opened again, in ServerTimeManager.curTime's units; -1 keeps it.</summary>
    public double keepTime;
    /// <summary>Seconds the open queue waits after the window opens on UI or TOP_UI.</summary>
    public float openForzen;
    /// <summary>Seconds its close waits for DelayRemove before it is hidden.</summary>
    public float delayClose;
    /// <summary>The depth SortWin gave it; needReshDepth has it sorted again even when it is alone in its layer.</summary>
    public int winDepth;
    public bool needReshDepth;
    /// <summary>The id UpdateOneWins sends to.</summary>
    public int WinUpdateId;

    public bool isAlive { get; private set; }

    public bool isShow { get; private set; }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    /// <summary>Called once, when WinsManager takes the new window in.</summary>
    public virtual void InitWins()
    {
    }

    /// <summary>Fills the window with the data it is opened with; it is alive from here.</summary>
    public virtual void OpenWins(object obj = null, object openParam = null)
    {
        isAlive = true;
    }

    /// <summary>Closes the window; it is not alive from here until it is opened again.</summary>
    public virtual void Remove(object closeParam = null)
    {
        isAlive = false;
    }

    public void SetAliveTrue()
    {
        isAlive = true;
    }

    /// <summary>Starts the close that takes delayClose seconds, before the window is hidden.</summary>
    public virtual void DelayRemove(object closeParam)
    {
    }

    /// <summary>Registers and removes the window's event handlers while it is alive.</summary>
    public virtual void AddEvent()
    {
    }

    public virtual void RemoveEvent()
    {
    }

    public void RealShowWin()
    {
        isShow = true;
        gameObject.SetActive(true);
    }

    public void RealHideWin()
    {
        isShow = false;
        gameObject.SetActive(false);
    }

    /// <summary>Shows and hides a live window without closing it.</summary>
    public virtual void ShowWin(object param)
    {
        RealShowWin();
    }

    public virtual void HideWin(object param)
    {
        RealHideWin();
    }

    public virtual void SortWin(int depth)
    {
        winDepth = depth;
    }

    /// <summary>Receives what WinsManager.updateAllWin sends to every live window.</summary>
    public virtual void GUpdateWins(string updateType, object obj)
    {
    }

    /// <summary>Receives what WinsManager.UpdateOneWins sends to the windows of its WinUpdateId.</summary>
    public virtual void UpdateWins(int winUpdateId, int cmd, object obj)
    {
    }

    /// <summary>Releases what the window holds, before WinsManager destroys it.</summary>
    public virtual void Dispose()
    {
    }
}
