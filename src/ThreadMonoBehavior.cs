using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Work that runs on a thread of its own and hands its results to the main thread: the thread
/// passes them to RunOnMainThread, and StaticUpdate, which GameStart calls each frame, runs them
/// there. DestroyThread, at GameStart's teardown, asks every such thread to stop.
/// </summary>
public abstract class ThreadMonoBehavior
{
    private static readonly List<ThreadMonoBehavior> _threads = new List<ThreadMonoBehavior>();
    private static readonly Queue<Action> _mainActions = new Queue<Action>();
    /// <summary>Set when the thread is asked to stop; ThreadHandler looks at it between its steps.</summary>
    protected volatile bool isStop;

    /// <summary>Runs ThreadHandler on a new background thread, after stopping this one's last.</summary>
    protected void StartThread()
    {
        StopThread();
        isStop = false;
        lock (_threads)
        {
            _threads.Add(this);
        }
        new Thread(ThreadHandler) { IsBackground = true }.Start();
    }

    protected abstract void ThreadHandler();

    /// <summary>Called on the worker thread: the action runs on the main thread at the next StaticUpdate.</summary>
    protected static void RunOnMainThread(Action action)
    {
        lock (_mainActions)
        {
            _mainActions.Enqueue(action);
        }
    }

    public void StopThread()
    {
        isStop = true;
        lock (_threads)
        {
            _threads.Remove(this);
        }
    }

    public static void StaticUpdate()
    {
        while (true)
        {
            Action action;
            lock (_mainActions)
            {
                if (_mainActions.Count == 0)
                {
                    return;
                }
                action = _mainActions.Dequeue();
            }
            action();
        }
    }

    public static void DestroyThread()
    {
        ThreadMonoBehavior[] threads;
        lock (_threads)
        {
            threads = _threads.ToArray();
        }
        foreach (ThreadMonoBehavior thread in threads)
        {
            thread.StopThread();
        }
    }
}
