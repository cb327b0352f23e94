// Stand-in for the vp_Timer plug-in: calls a method after a delay, once or repeatedly. The timers
// live on an object that a scene load keeps, whose Update, run by the frame loop, fires those that
// are due.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
    public delegate void Callback();

    private static vp_Timer _instance;
    private readonly List<Handle> _timers = new List<Handle>();

    private static vp_Timer Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Timers");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<vp_Timer>();
            }
            return _instance;
        }
    }

    public static void In(float delay, Callback callback, Handle timerHandle = null)
    {
        In(delay, callback, 1, 0f, timerHandle);
    }

    /// <summary>
    /// Calls back after delay seconds, then every interval seconds until it has been called
    /// iterations times; a count of zero or less repeats until cancelled. A handle given is
    /// cancelled first and then stands for the new timer.
    /// </summary>
    public static void In(float delay, Callback callback, int iterations, float interval, Handle timerHandle = null)
    {
        Handle handle = timerHandle ?? new Handle();
        handle.Cancel();
        handle.callback = callback;
        handle.iterations = iterations;
        handle.interval = interval;
        handle.dueTime = Time.time + delay;
        Instance._timers.Add(handle);
    }

    public static void CancelAll()
    {
        if (_instance != null)
        {
            _instance._timers.Clear();
        }
    }

    /// <summary>Cancels every timer and removes the object that runs them.</summary>
    public static void DestroyAll()
    {
        CancelAll();
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
        _instance = null;
    }

    private void Update()
    {
        foreach (Handle handle in _timers.ToArray())
        {
            if (_timers.Contains(handle) && Time.time >= handle.dueTime)
            {
                handle.Fire();
            }
        }
    }

    public class Handle
    {
        internal Callback callback;
        internal int iterations;
        internal float interval;
        internal float dueTime;

        public void Cancel()
        {
            if (_instance != null)
            {
                _instance._timers.Remove(this);
            }
        }

        internal void Fire()
        {
            if (iterations > 0 && --iterations == 0)
            {
                Cancel();
            }
            else
            {
                dueTime += interval;
            }
            callback();
        }
    }
}
