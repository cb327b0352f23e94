/*
 * Queues window open and close requests and runs them one at a time from Update, so Update must be
 * called every frame. A queued open is first parked in _nextFrameOpen, announced, and carried out
 * on the next Update. It then either reuses a window already in _winDepot or loads the prefab
 * through AssetManager, and LoadWinComplete instantiates and registers the result. After an open
 * or a delayed close, _forzenTime keeps the queue waiting. Closed windows stay cached for reuse
 * until CheckDispose or KillWin destroys them, and SortActiveWin restacks a layer by activeTime
 * after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GameFrameWork;
using UnityEngine;

public class WinsManager
{
    /// <summary>
    /// Shared instance; Update and the load callback work on it.
    /// </summary>
    public static readonly WinsManager instance = new WinsManager();

    //增加一个显示栈用于控制打开和关闭窗体频率已免在同帧上执行可能冲突的操作
    private List<WindowsOperData> _openList = new List<WindowsOperData>();

    /// <summary>
    /// Keyed by the serial number from SnManager, not by prefab, so lookups by prefab scan every
    /// value and take the first window whose winName matches.
    /// </summary>
    private Dictionary<int, Windows> _winDepot;
    private Dictionary<int, bool> _tempHash;
    /// <summary>
    /// Prefab paths with an asset load in progress; the value is always true. It blocks repeat
    /// loads, and removing an entry cancels the pending result in LoadWinComplete.
    /// </summary>
    private Hashtable _loadingSn;
    /// <summary>
    /// Open request taken off the queue in one Update and carried out in the next; the query
    /// methods treat it as already open.
    /// </summary>
    private WindowsOperData _nextFrameOpen;

    /// <summary>
    /// When set, the next CheckCamera clears it and sends FULL_SCREEN_WIN_CHANGE with true.
    /// </summary>
    public bool closeCamera;
    /// <summary>
    /// Unscaled time before which Update takes no further queued operation; opens in the UI and
    /// TOP_UI layers and delayed closes push it forward.
    /// </summary>
    private float _forzenTime;

    public WinsManager()
    {
        _winDepot = new Dictionary<int, Windows>();
        _tempHash = new Dictionary<int, bool>();
        _loadingSn = new Hashtable();
    }

    /// <summary>
    /// These overloads pass null for the missing arguments.
    /// </summary>
    public void OpenWin(string prefab, GameObject layerType)
    {
        OpenWin(prefab, layerType, null, null);
    }

    public void OpenWin(string prefab, GameObject layerType, object data)
    {
        OpenWin(prefab, layerType, data, null);
    }

    public void OpenWin(string prefab, GameObject layerType, object data, Action<Windows> back)
    {
        OpenWin(prefab, layerType, data, back, null);
    }

    /// <summary>
    /// Only queues the request; nothing is loaded or shown until Update reaches it, and back runs
    /// once the window is open. An empty prefab throws at once.
    /// </summary>
    public void OpenWin(string prefab, GameObject layerType, object data, Action<Windows> back, object openParam)
    {
        if (string.IsNullOrEmpty(prefab))
        {
            throw new Exception("传入的prefa字符串为空，请检查");
        }
        WindowsOperData operData = new WindowsOperData();
        operData.prefab = prefab;
        operData.layerType = layerType;
        operData.openData = data;
        operData.openParam = openParam;
        operData.back = back;
        operData.state = WindowsOperData.OPEN_STATE;
        _openList.Add(operData);
    }
    #region 真正的打开对应的窗体操作
    //真正的打开对应窗体的操作;gameObj表示预加载执行 prefab表示对应窗体的路径
    public void RealyOpenWin(GameObject gameObj, string prefab, GameObject layerType, object data, object openParam = null)
    {
        //通过路径检查窗体是否已加载 已加载的话则dic可以找到它
        Windows baseWin = GetWin(prefab);
        // A window registered under this prefab is reused instead of the preloaded object.
        if (baseWin != null)
        {
            baseWin.layerType = layerType;
            // Assigning the parent keeps the world transform, which changes the local values, so
            // the saved local position and scale are written back afterwards.
            if (baseWin.transform.parent == null)
            {
                Vector3 posi = baseWin.transform.localPosition;
                Vector3 scale = baseWin.transform.localScale;
                baseWin.transform.parent = layerType.transform;
                baseWin.transform.localScale = scale;
                baseWin.transform.localPosition = posi;
            }
            // A fresh activeTime sorts this window last in SortActiveWin, which gives it the
            // highest depth in its layer.
            baseWin.activeTime = TimeUtil.unscaledTime;
            bool _isShowNewWindow = false;
            // A window that is not alive was closed but kept cached. It is shown, opened and given
            // its events again, and only this case counts as a new window for WINDOW_OPEN.
            if (!baseWin.isAlive)
            {
                baseWin.RealShowWin();
                baseWin.OpenWins(data, openParam);

                // Events are added only if the object still exists and the component is active and
                // enabled after OpenWins.
                if (baseWin.gameObject && baseWin.isActiveAndEnabled)
                {
                    baseWin.AddEvent();
                }

                _isShowNewWindow = true;
            }
            else
            {
                // An alive window that was hidden is shown again before it gets the new data.
                if (!baseWin.isShow)
                {
                    baseWin.RealShowWin();
                }
                baseWin.OpenWins(data, openParam);
            }
            // Sorting comes after showing, because SortActiveWin skips windows that are not shown
            // or are inactive.
            SortActiveWin(layerType);

            if (_isShowNewWindow)
            {
                EventManager.instance.SendEvent("WINDOW_OPEN", null, prefab);
            }
            // In the UI and TOP_UI layers the queue waits openForzen seconds, for example 0.5
            // stops Update for half a second; in other layers the next operation may run on the
            // next Update.
            if (layerType == LayerManager.instance.UI || layerType == LayerManager.instance.TOP_UI)
            {
                _forzenTime = TimeUtil.unscaledTime + baseWin.openForzen;
            }
            else
            {
                _forzenTime = TimeUtil.unscaledTime;
            }
            return;
        }
        //没加载过 直接取preload的游戏体
        baseWin = gameObj.GetComponent<Windows>();
        baseWin.winName = prefab;
        // The serial number is the key in _winDepot and goes back to SnManager in KillWin.
        int sn = SnManager.instance.GetSn();
        baseWin.winId = sn;
        baseWin.InitWins();
        _winDepot[sn] = baseWin;
        baseWin.layerType = layerType;
        if (baseWin.transform.parent == null)
        {
            Vector3 posi = baseWin.transform.localPosition;
            Vector3 scale = baseWin.transform.localScale;
            baseWin.transform.parent = layerType.transform;
            baseWin.transform.localScale = scale;
            baseWin.transform.localPosition = posi;
        }
        if (layerType == LayerManager.instance.UI || layerType == LayerManager.instance.TOP_UI)
        {
            _forzenTime = TimeUtil.unscaledTime + baseWin.openForzen;
        }
        else
        {
            _forzenTime = TimeUtil.unscaledTime;
        }
        baseWin.activeTime = TimeUtil.unscaledTime;
        if (!baseWin.isAlive)
        {
            baseWin.RealShowWin();
            baseWin.OpenWins(data, openParam);
            if (baseWin.gameObject && baseWin.isActiveAndEnabled)
            {
                baseWin.AddEvent();
            }
        }
        else
        {
            baseWin.OpenWins(data, openParam);
        }
        SortActiveWin(layerType);
        // The preload path sends WINDOW_OPEN on every call, even for an alive window.
        EventManager.instance.SendEvent("WINDOW_OPEN", null, prefab);
    }


    /// <summary>
    /// Called from Update with a dequeued open request. It reuses a cached window at once, or
    /// starts an asynchronous load that LoadWinComplete finishes.
    /// </summary>
    public void RealyOpenWin(string prefab, GameObject layerType, object data, Action<Windows> back, object openParam = null)
    {
        Windows baseWin = GetWin(prefab);
        if (baseWin != null)
        {
            baseWin.layerType = layerType;
            if (baseWin.transform.parent == null)
            {
                Vector3 posi = baseWin.transform.localPosition;
                Vector3 scale = baseWin.transform.localScale;
                baseWin.transform.parent = layerType.transform;
                baseWin.transform.localScale = scale;
                baseWin.transform.localPosition = posi;
            }
            baseWin.activeTime = TimeUtil.unscaledTime;
            bool _isShowNewWindow = false;
            if (!baseWin.isAlive)
            {
                baseWin.RealShowWin();
                baseWin.OpenWins(data, openParam);
                if (baseWin.gameObject && baseWin.isActiveAndEnabled)
                {
                    baseWin.AddEvent();
                }

                _isShowNewWindow = true;
            }
            else
            {
                if (!baseWin.isShow)
                {
                    baseWin.RealShowWin();
                }
                baseWin.OpenWins(data, openParam);
            }
            SortActiveWin(layerType);
            // The callback gets the window after it is shown and sorted, before WINDOW_OPEN is
            // sent.
            if (back != null)
            {
                back(baseWin);
            }

            if (_isShowNewWindow)
            {
                EventManager.instance.SendEvent("WINDOW_OPEN", null, prefab);
            }

            if (layerType == LayerManager.instance.UI || layerType == LayerManager.instance.TOP_UI)
            {
                _forzenTime = TimeUtil.unscaledTime + baseWin.openForzen;
            }
            else
            {
                _forzenTime = TimeUtil.unscaledTime;
            }
        }
        else
        {
            // While the first load is pending, a second open of the same prefab is dropped
            // together with its data and callback.
            if (_loadingSn.ContainsKey(prefab))//防止短时间连续操作的问题
            {
                return;
            }
            if (layerType == LayerManager.instance.UI || layerType == LayerManager.instance.TOP_UI)
            {
                if (_loadingSn.Count < 0)
                {
                    _forzenTime = TimeUtil.unscaledTime + 0.8f;
                }
                else
                {
                    _forzenTime = TimeUtil.unscaledTime;
                }
            }
            else
            {
                _forzenTime = TimeUtil.unscaledTime;
            }

            // The prefab is marked as loading before the request, because LoadWinComplete discards
            // any result whose prefab is not marked.
            EventManager.instance.SendEvent("WINDOW_LOAD", null, prefab);
            _loadingSn.Add(prefab, true);
            // LoadWinComplete reads these values back by the same key names, so the keys in both
            // places must match.
            Hashtable loadParam = new Hashtable();
            loadParam.Add("prefab", prefab);
            loadParam.Add("layer", layerType);
            loadParam.Add("data", data);
            loadParam.Add("back", back);
            loadParam.Add("openParam", openParam);
            AssetManager.LoadAsset(prefab, LoadWinComplete, loadParam);
        }
    }
    #endregion

    /// <summary>
    /// obj is the loaded asset and obj2 is the Hashtable passed to AssetManager.LoadAsset.
    /// </summary>
    private void LoadWinComplete(System.Object obj, System.Object obj2)
    {
        if (obj2 == null)
        {
            LogManager.instance.LogWarning("WinsManager.LoadWinComplete 回调的obj2的参数有异常 请检查");
            return;
        }
        Hashtable openParam = obj2 as Hashtable;
        if (openParam == null)
        {
            LogManager.instance.LogWarning("WinsManager.LoadWinComplete 回调的obj2的参数有异常 请检查");
            return;
        }
        string prefab = openParam["prefab"] as string;

        // WINDOW_LOAD_COMPLEGE is sent before the cancel check, so it also goes out for loads that
        // are then discarded.
        EventManager.instance.SendEvent("WINDOW_LOAD_COMPLEGE", null, prefab);
        GameObject layerType = openParam["layer"] as GameObject;
        object data = null;
        Action<Windows> back = null;
        object winOpenParam = null;
        // A missing or null entry leaves the value null.
        if (openParam.ContainsKey("data") && openParam["data"] != null)
        {
            data = openParam["data"];
        }
        if (openParam.ContainsKey("back") && openParam["back"] != null)
        {
            back = openParam["back"] as Action<Windows>;
        }
        if (openParam.ContainsKey("openParam") && openParam["openParam"] != null)
        {
            winOpenParam = openParam["openParam"];
        }

        Windows currWin = null;
        // The mark is gone when a close ran while loading, since CloseWinDelayControl and
        // RealyCloseWin remove it, so the loaded asset is never instantiated.
        if (!_loadingSn.ContainsKey(prefab))
        {
            _loadingSn.Remove(prefab);
            return;
        }
        _loadingSn.Remove(prefab);
        // The loading mark is already cleared here, so a later open starts a new load.
        if (obj == null)
        {
            LogManager.instance.LogWarning("WinsManager open的回调 加载结果为null 请检查 prefab：" + prefab);
            return;
        }
        GameObject win = null;
        try
        {
            // Instantiation and setup failures are caught and logged, then the window is closed
            // immediately so a half-built entry does not stay visible, and an unregistered copy is
            // destroyed.
            win = GameObject.Instantiate((GameObject)obj);
            currWin = win.GetComponent<Windows>();
            currWin.winName = prefab;
            int sn = SnManager.instance.GetSn();
            currWin.winId = sn;
            currWin.InitWins();
            _winDepot[sn] = currWin;
            currWin.layerType = layerType;
            if (currWin.transform.parent == null)
            {
                Vector3 posi = currWin.transform.localPosition;
                Vector3 scale = currWin.transform.localScale;
                currWin.transform.parent = layerType.transform;
                currWin.transform.localScale = scale;
                currWin.transform.localPosition = posi;
            }
        }
        catch (Exception e)
        {
            LogManager.instance.LogWarning("WinsManager.instance:ReadyOpen加载回调出错--prefab:" + prefab + "\n" + e.Message + "," + e.StackTrace);
            WinsManager.instance.RealyCloseWin(prefab, true, null);
            if (win != null && GetWin(prefab) == null) GameObject.Destroy(win);
            return;
        }
        // Same queue wait as for a reused window.
        if (layerType == LayerManager.instance.UI || layerType == LayerManager.instance.TOP_UI)
        {
            _forzenTime = TimeUtil.unscaledTime + currWin.openForzen;
        }
        else
        {
            _forzenTime = TimeUtil.unscaledTime;
        }
        currWin.activeTime = TimeUtil.unscaledTime;
        if (!currWin.isAlive)
        {
            currWin.RealShowWin();
            currWin.OpenWins(data, winOpenParam);

            if (currWin.gameObject && currWin.isActiveAndEnabled)
            {
                currWin.AddEvent();
            }
        }
        else
        {
            currWin.OpenWins(data, winOpenParam);
        }
        SortActiveWin(layerType);

        // The callback runs after the window is opened and sorted.
        if (back != null)
        {
            back(currWin);
        }
        EventManager.instance.SendEvent("WINDOW_OPEN", null, prefab);
    }

    /// <summary>
    /// Hides at once, outside the queue; the window stays alive and registered, and its layer is
    /// restacked.
    /// </summary>
    public void HideWin(string prefab, object param = null)
    {
        Windows baseWin = GetWin(prefab);
        if (baseWin == null)
        {
            return;
        }
        baseWin.HideWin(param);
        SortActiveWin(baseWin.layerType);
        EventManager.instance.SendEvent("WINDOW_HIDE", null, prefab);
    }

    /// <summary>
    /// Shows a registered window at once, outside the queue. A closed cached window is made alive
    /// and gets its events back first, and WINDOW_SHOW carries whether a background is needed.
    /// </summary>
    public void ShowWin(string prefab, object param = null)
    {
        Windows baseWin = GetWin(prefab);
        if (baseWin == null)
        {
            return;
        }
        baseWin.activeTime = TimeUtil.unscaledTime;
        if (!baseWin.isAlive)
        {
            baseWin.SetAliveTrue();
            baseWin.AddEvent();
        }
        baseWin.ShowWin(param);
        EventManager.instance.SendEvent("WINDOW_SHOW", null, prefab, CheckNeedWindowBg(prefab, baseWin.layerType));
        SortActiveWin(baseWin.layerType);
    }

    /// <summary>
    /// Queues two entries that run on separate Updates: a delayed-close step, then the real close.
    /// The delay step can hold the queue, e.g. delayClose 0.3 makes the close run at least 0.3
    /// seconds later.
    /// </summary>
    public void CloseWin(string prefab, bool rightNowKill = false, object closeParam = null)
    {
        if (string.IsNullOrEmpty(prefab))
        {
            return;
        }
        Windows currWin = GetWin(prefab);
        // A zero removeTime lets CheckDispose destroy the window once it is no longer alive.
        if (rightNowKill && currWin) currWin.removeTime = 0;

        WindowsOperData preData = new WindowsOperData();
        preData.prefab = prefab;
        preData.rightNowKill = rightNowKill;
        preData.closeParam = closeParam;
        preData.state = WindowsOperData.DELAY_CLOSE_STATE;
        _openList.Add(preData);

        WindowsOperData data = new WindowsOperData();
        data.prefab = prefab;
        data.rightNowKill = rightNowKill;
        data.closeParam = closeParam;
        data.state = WindowsOperData.CLOSE_STATE;
        _openList.Add(data);
    }

    public void CloseWin(string prefab, bool rightNowKill = false)
    {
        CloseWin(prefab, rightNowKill, null);
    }

    /// <summary>
    /// First close step. If no window is registered, the load is stopped and its mark cleared, so a
    /// later load result is discarded. Otherwise a positive delayClose runs DelayRemove and holds
    /// the queue that many seconds.
    /// </summary>
    private void CloseWinDelayControl(string prefab, object closeParam = null)
    {
        Windows currWin = GetWin(prefab);
        if (currWin == null)
        {
            AssetManager.StopLoadAsset(prefab);
            EventManager.instance.SendEvent("WINDOW_LOAD_STOP", null, prefab);
            if (_loadingSn.ContainsKey(prefab))
            {
                _loadingSn.Remove(prefab);
            }
            return;
        }
        if (currWin.delayClose > 0)
        {
            _forzenTime = TimeUtil.unscaledTime + currWin.delayClose;
            currWin.DelayRemove(closeParam);
        }
        else
        {
            _forzenTime = TimeUtil.unscaledTime;
        }
        EventManager.instance.SendEvent("WINDOW_LIEF_READY_CLOSE", null, prefab);
    }

    /// <summary>
    /// An alive window loses its events, runs Remove, gets removeTime in server time and sends
    /// WINDOW_CLOSE. Every window found is then hidden and stays in _winDepot for reuse until
    /// CheckDispose.
    /// </summary>
    public void RealyCloseWin(string prefab, bool rightNowKill, object closeParam = null)
    {
        Windows currWin = GetWin(prefab);
        if (currWin == null)
        {
            AssetManager.StopLoadAsset(prefab);
            if (_loadingSn.ContainsKey(prefab))
            {
                _loadingSn.Remove(prefab);
            }
            return;
        }
        if (currWin.isAlive)
        {
            currWin.RemoveEvent();
            currWin.Remove(closeParam);
            currWin.removeTime = ServerTimeManager.instance.curTime;
            EventManager.instance.SendEvent("WINDOW_CLOSE", null, prefab);
        }
        // With rightNowKill, e.g. curTime 5000 gives diff 5000 - 0, larger than a keepTime of 30,
        // so the next CheckDispose destroys it unless keepTime is -1.
        if (rightNowKill)
        {
            currWin.removeTime = 0;
        }
        currWin.RealHideWin();
        // activeTime 0 sorts the window first if it is shown again without a new timestamp.
        currWin.activeTime = 0;
        SortActiveWin(currWin.layerType);
    }

    /// <summary>
    /// True if the pending open, any queued entry, or a registered window active in the hierarchy
    /// belongs to the layer, skipping names in exceptList. Queued close entries carry no layerType,
    /// so they match only a null layer.
    /// </summary>
    public bool HasWinOpenInLayer(GameObject layer, ArrayList exceptList)
    {
        bool hasExcept = false;
        if (_nextFrameOpen != null)
        {
            hasExcept = false;
            if (exceptList != null)
            {
                foreach (string except in exceptList)
                {
                    if (_nextFrameOpen.prefab == except)
                    {
                        hasExcept = true;
                        break;
                    }
                }
            }
            if (!hasExcept)
            {
                if (_nextFrameOpen.layerType == layer)
                {
                    return true;
                }
            }
        }
        if (_openList != null)
        {
            foreach (WindowsOperData data in _openList)
            {
                hasExcept = false;
                if (exceptList != null)
                {
                    foreach (string except in exceptList)
                    {
                        if (data.prefab == except)
                        {
                            hasExcept = true;
                            break;
                        }
                    }
                }
                if (hasExcept)
                {
                    continue;
                }
                if (data.layerType == layer)
                {
                    return true;
                }
            }
        }

        // Registered windows count only while active in the hierarchy.
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            foreach (Windows win in array)
            {
                hasExcept = false;
                if (exceptList != null)
                {
                    foreach (string except in exceptList)
                    {
                        if (win.winName == except)
                        {
                            hasExcept = true;
                            break;
                        }
                    }
                }
                if (hasExcept)
                {
                    continue;
                }
                if (win.layerType == layer && win.gameObject.activeInHierarchy)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 窗口是否在模块最上层窗口
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns></returns>
    public bool WinIsTopInLayer(string prefab)
    {
        // A pending open counts as top before its window exists.
        if (_nextFrameOpen != null && _nextFrameOpen.prefab == prefab)
        {
            return true;
        }
        Windows currWin = GetWin(prefab);
        if (currWin == null || !currWin.gameObject.activeInHierarchy)
        {
            return false;
        }
        ArrayList array = new ArrayList(_winDepot.Values);
        foreach (Windows win in array)
        {
            // Windows are compared by winName to skip the one being checked.
            if (currWin.winName == win.winName)
            {
                continue;
            }
            if (win.layerType == currWin.layerType && win.gameObject.activeInHierarchy)
            {
                // Only a strictly greater winDepth in the same layer counts, so equal depths still
                // give true.
                if (win.winDepth > currWin.winDepth)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /*
     * layer所在模块的窗体都关闭掉 extraArray指定关闭那个窗体
     多数用于切换大场景时把层里面的所有窗口关掉的情况
     */
    public ArrayList CloseWinType(GameObject layer, ArrayList extraArray = null)
    {
        // Closes every registered window in the layer at once, bypassing the queue and any
        // delayClose. The returned list also holds windows that were already closed, since
        // GetWindowsByLayer includes cached ones.
        ArrayList closeArray = GetWindowsByLayer(layer, extraArray);
        int closeLeth = closeArray.Count;
        if (closeLeth <= 0) return closeArray;
        for (int i = 0; i < closeLeth; i++)
        {
            RealyCloseWin((closeArray[i] as Windows).winName, false);
        }
        return closeArray;
    }

    /// <summary>
    /// extraArray lists winName values to leave out, and null is treated as empty. onlyOpening
    /// keeps only windows active in the hierarchy.
    /// </summary>
    public ArrayList GetWindowsByLayer(GameObject layer, ArrayList extraArray = null, bool onlyOpening = false)
    {
        ArrayList getArray = new ArrayList();
        if (extraArray == null)
        {
            extraArray = new ArrayList();
        }
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                if (win.layerType == layer && extraArray.IndexOf(win.winName) < 0)
                {
                    if (onlyOpening)
                    {
                        if (win.gameObject.activeInHierarchy)
                        {
                            getArray.Add(win);
                        }
                    }
                    else
                    {
                        getArray.Add(win);
                    }
                }
            }
        }
        return getArray;
    }

    /// <summary>
    /// Returns null when nothing is registered under the prefab, including while it is still
    /// loading.
    /// </summary>
    public Windows GetWin(string prefab)
    {
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                string winName = win.winName;
                if (winName == prefab)
                {
                    return win;
                }
            }
        }
        return null;
    }

    public bool HasInstance(string prefab)
    {
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                string winName = win.winName;
                if (winName == prefab)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Also true while the prefab is loading, pending, or has any queued entry, including a queued
    /// close.
    /// </summary>
    public bool isWindowShowing(string prefab)
    {
        if (_loadingSn.ContainsKey(prefab))
        {
            return true;
        }
        if (_nextFrameOpen != null)
        {
            if (_nextFrameOpen.prefab == prefab)
            {
                return true;
            }
        }
        if (_openList != null)
        {
            foreach (var data in _openList)
            {
                if (data.prefab == prefab)
                {
                    return true;
                }
            }
        }
        Windows win = GetWin(prefab);
        if (win == null)
        {
            return false;
        }
        return win.gameObject.activeInHierarchy;
    }


    /// <summary>
    /// Removes the window entirely: it leaves _winDepot, its serial is released, it is disposed and
    /// destroyed, and its asset is released by name. A later open loads it again.
    /// </summary>
    public void KillWin(Windows baseWin)
    {
        int sn = baseWin.winId;
        _winDepot.Remove(sn);
        SnManager.instance.DisposeSn(sn);
        baseWin.Dispose();
        GameObject.Destroy(baseWin.gameObject);
        AssetManager.DestroyAsset(baseWin.winName);
    }

    public void KillAllWin()
    {
        // Queued and pending operations are dropped, but _loadingSn is kept, so a load already in
        // flight still completes and opens its window.
        _nextFrameOpen = null;
        _openList.Clear();
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                RealyCloseWin(win.winName, true);
            }
        }
        // CheckDispose destroys only windows past keepTime or with removeTime 0, and none while
        // atlases load, so the windows it leaves are destroyed here too.
        CheckDispose();
        // Iterating a copy matters here, because KillWin removes entries from _winDepot during the
        // loop.
        array = new ArrayList(_winDepot.Values);
        for (int i = 0; i < array.Count; i++)
        {
            KillWin(array[i] as Windows);
        }
        this._winDepot.Clear();
    }

    /// <summary>
    /// Every alive window gets the update, including windows hidden by HideWin.
    /// </summary>
    public void updateAllWin(string updateType, object obj)
    {
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                int sn = win.winId;
                if (!win.isAlive)
                {
                    continue;
                }
                win.GUpdateWins(updateType, obj);
            }
        }
    }

    /*
     * 专门用于更新某些窗口 把winUpdateId定义为指定值 
     * cmd:1  是什么命令 虚拟UI处理用到的 如果全满框体没有用到虚拟UI这个随便写0 
     * obj:传递的数据
     */
    public void UpdateOneWins(int winUpdateId, int cmd, object obj)
    {
        // Only alive windows whose WinUpdateId equals the given id are updated.
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                int sn = win.winId;
                if (!win.isAlive)
                {
                    continue;
                }
                if (win.WinUpdateId == winUpdateId)
                {
                    win.UpdateWins(winUpdateId, cmd, obj);
                }
            }
        }
    }

    /// <summary>
    /// Restacks a layer: alive, shown, active windows are sorted by activeTime ascending and given
    /// depth layDepth + 1000 * i. For example, activeTimes 2, 5, 9 with layDepth 3000 give 3000,
    /// 4000 and 5000, so the most recently opened window is on top.
    /// </summary>
    private void SortActiveWin(GameObject layer)
    {
        ArrayList showArray = GetWindowsByLayer(layer);
        List<Windows> openArray = new List<Windows>();
        int layDepth = LayerManager.instance.GetDepth(layer);//层的最小深度值
        for (int i = 0; i < showArray.Count; i++)
        {
            Windows win = showArray[i] as Windows;
            if (!win.isAlive)
            {
                continue;
            }
            if (!win.isShow)
            {
                continue;
            }
            // Unity's equality also treats a destroyed object as null here.
            if (win.gameObject == null)
            {
                continue;
            }
            if (win.gameObject.activeSelf == false)
            {
                continue;
            }
            openArray.Add(win);
        }
        if (openArray.Count <= 0)
        {
            return;
        }
        // A single window already at or above the layer's base depth is left alone unless it asks
        // for a refresh.
        if (openArray.Count == 1 && openArray[0].winDepth >= layDepth && openArray[0].needReshDepth == false)
        {
            return;
        }
        if (openArray.Count >= 2)
        {
            openArray.Sort(sortHandler);
        }
        int openLeth = openArray.Count;
        for (int i = 0; i < openLeth; ++i)
        {
            Windows baseWin = openArray[i];
            baseWin.SortWin(layDepth + 1000 * i);
        }
        return;
    }

    /// <summary>
    /// Orders by activeTime ascending. Ties return 0, and List.Sort is not stable, so tied windows
    /// may come out in any order.
    /// </summary>
    private int sortHandler(Windows win1, Windows win2)
    {
        double a = win1.activeTime;
        double b = win2.activeTime;
        if (a > b)
        {
            return 1;
        }
        else if (a < b)
        {
            return -1;
        }
        return 0;
    }

     
    /*
     * 销毁不活跃视图 
       1：非保留UI&&非活跃
       2：超出保留时间&&非活跃 
       即保留时间内仍然可以重新激活视图
     */
    public void CheckDispose()
    {
        // Nothing is destroyed while WebUIAtlasManager reports a load.
        if (WebUIAtlasManager.instance.checkLoad())
        {
            Debug.Log("有资源正在加载 不销毁窗体");
            return;
        }
        ArrayList killArray = new ArrayList();
        double curTime = ServerTimeManager.instance.curTime;
        double diff = 0;
        ArrayList array = new ArrayList(_winDepot.Values);
        {
            Windows win;
            for (int i = 0; i < array.Count; i++)
            {
                win = array[i] as Windows;
                int sn = win.winId;
                // Only closed windows are considered. A keepTime of -1 keeps a window forever;
                // otherwise it is killed once the server-time gap since removeTime exceeds
                // keepTime. For example, curTime 1000, removeTime 970 and keepTime 20 give 30 >
                // 20, so it is killed.
                if (!win.isAlive)
                {
                    diff = curTime - win.removeTime;
                    if (win.keepTime != -1)
                    {
                        if (diff > win.keepTime)
                        {
                            killArray.Add(win);
                        }
                        else if (PlatformManager.instance.IsLowIphone())
                        {
                            killArray.Add(win);
                        }
                    }
                }
            }
        }
        if (killArray.Count <= 0)
        {
            return;
        }
        // Windows are collected first and killed afterwards, because KillWin changes _winDepot.
        Windows baseWin;
        for (int i = 0, leth = killArray.Count; i < leth; i++)
        {
            baseWin = killArray[i] as Windows;
            KillWin(baseWin);
        }
        killArray.Clear();
    }

    /// <summary>
    /// True if any listed prefab is registered and alive; a window hidden by HideWin still counts,
    /// a loading one does not.
    /// </summary>
    public bool CheckHasViewShow(string[] strList)
    {
        int lenth = strList.Length;
        for (int i = 0; i < lenth; i++)
        {
            Windows view = GetWin(strList[i]);
            if (view != null && view.isAlive)
            {
                return true;
            }
        }
        return false;
    }
    
    public void CheckCamera()
    {
        if (closeCamera)
        {
            closeCamera = false;
            EventManager.instance.SendEvent("FULL_SCREEN_WIN_CHANGE", null, true);
        }
    }

    /// <summary>
    /// A pending open always runs first and ignores _forzenTime; nothing else is dequeued on that
    /// call. Otherwise at most one queued entry is taken, and only after _forzenTime has passed.
    /// </summary>
    public void Update()
    {
        CheckCamera();

        if (_nextFrameOpen != null)
        {
            GameObject openLayerType = _nextFrameOpen.layerType;
            object openData = _nextFrameOpen.openData;
            Action<Windows> openBack = _nextFrameOpen.back;
            object openParam = _nextFrameOpen.openParam;
            string openPrefab = _nextFrameOpen.prefab;
            // Cleared before the open runs, so an open that throws is not repeated on every
            // Update.
            _nextFrameOpen = null;
            instance.RealyOpenWin(openPrefab, openLayerType, openData, openBack, openParam);
        }
        else
        {
            if (_openList.Count <= 0)
            {
                return;
            }
            if (TimeUtil.unscaledTime < _forzenTime)
            {
                return;
            }
            WindowsOperData temMasg = _openList[0];
            _openList.RemoveAt(0);
            int state = temMasg.state;
            string prefab = temMasg.prefab;
            if (state == WindowsOperData.OPEN_STATE)
            {
                // An open is only parked and announced here; the window opens on the next Update,
                // one call after WINDOW_LIFE_READY_OPEN.
                _nextFrameOpen = temMasg;
                EventManager.instance.SendEvent("WINDOW_LIFE_READY_OPEN", null, prefab, CheckNeedWindowBg(prefab, temMasg.layerType));
            }
            else if (state == WindowsOperData.DELAY_CLOSE_STATE)
            {
                instance.CloseWinDelayControl(prefab, temMasg.closeParam);
            }
            else if (state == WindowsOperData.CLOSE_STATE)
            {
                instance.RealyCloseWin(prefab, temMasg.rightNowKill, temMasg.closeParam);
                // A finished close resets the wait, so the next entry can run on the next Update.
                _forzenTime = TimeUtil.unscaledTime;
            }
            temMasg = null;
        }
    }

    /// <summary>
    /// UI and TOP_UI always need a background. In EFFECT only paths containing
    /// ConfirmBoxPanel.prefab do, and in TIPS every path does except the three tooltip or fly-word
    /// prefabs. Other layers never do, and paths are matched by substring.
    /// </summary>
    private bool CheckNeedWindowBg(string prefab, GameObject layerType)
    {
        if (string.IsNullOrEmpty(prefab))
        {
            return false;
        }
        if (layerType == LayerManager.instance.UI || layerType == LayerManager.instance.TOP_UI)
        {
            return true;
        }
        if (layerType == LayerManager.instance.EFFECT)
        {
            if (prefab.Contains("ConfirmBoxPanel.prefab"))
            {
                return true;
            }
        }
        if (layerType == LayerManager.instance.TIPS)
        {
            if (prefab.Contains("UIFlyWordPanel.prefab"))
            {
                return false;
            }
            else if (prefab.Contains("ItemGridTooltip.prefab"))
            {
                return false;
            }
            else if (prefab.Contains("CommonToolTip.prefab"))
            {
                return false;
            }
            return true;
        }
        return false;
    }
}
