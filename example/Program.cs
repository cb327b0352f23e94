// The start: plays Unity's part for the game and no more. It points the engine's folders at this
// repository's Assets and a folder of its own, builds the start scene's objects whenever the engine
// loads that scene, runs the frames at the rate the game asks for, and passes the host's pause,
// resume and quit on: type "pause", "resume" or "quit" and Enter, or press Ctrl+C to quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Example
{
    private static readonly ConcurrentQueue<string> _commands = new ConcurrentQueue<string>();
    private static readonly Dictionary<UILabel, string> _shown = new Dictionary<UILabel, string>();

    public static void Main()
    {
        Application.dataPath = FindAssets();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "Program-example");
        Console.WriteLine("[host] Assets " + Application.dataPath + ", persistent files " + Application.persistentDataPath);
        BigDataManager.instance._url = "http://127.0.0.1/log/";
        SceneManager.sceneLoader = BuildScene;
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            _commands.Enqueue("quit");
        };
        new Thread(ReadCommands) { IsBackground = true }.Start();
        BuildScene(LevelManager.LOGIN_SCENE);
        Stopwatch clock = Stopwatch.StartNew();
        while (!EngineLoop.hasQuit)
        {
            while (_commands.TryDequeue(out string command))
            {
                Pass(command);
            }
            EngineLoop.RunFrame();
            ShowScreen();
            double frame = 1000.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            int wait = (int)(frame - clock.Elapsed.TotalMilliseconds);
            Thread.Sleep(Math.Max(wait, 0));
            clock.Restart();
        }
        Console.WriteLine("[host] the frame loop has ended");
    }

    /// <summary>Shows, as text, what the screen shows: each label under the UI Root whose text has changed.</summary>
    private static void ShowScreen()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot == null)
        {
            return;
        }
        foreach (UILabel label in uiRoot.GetComponentsInChildren<UILabel>())
        {
            if (!_shown.TryGetValue(label, out string text) || text != label.text)
            {
                _shown[label] = label.text;
                Console.WriteLine("[screen] " + label.name + ": " + label.text.Replace("\n", " "));
            }
        }
    }

    /// <summary>Builds the objects the start scene holds.</summary>
    public static void BuildScene(string sceneName)
    {
        Console.WriteLine("[host] scene " + sceneName);
        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.AddComponent<UIRoot>();
        AddChild(uiRoot, "Camera", true).AddComponent<Camera>().orthographic = true;
        GameObject restart = new GameObject("ResetGameObject_System");
        AddChild(restart, "ChildGameObject", false);
        AddChild(restart, "ResetGameObject_System_Camera", false).AddComponent<Camera>();
        new GameObject("GameStart").AddComponent<GameStart>();
    }

    private static GameObject AddChild(GameObject parent, string name, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    private static void Pass(string command)
    {
        Console.WriteLine("[host] " + command);
        if (command == "pause" || command == "resume")
        {
            EngineLoop.SendApplicationPause(command == "pause");
        }
        else if (command == "quit")
        {
            Application.Quit();
        }
    }

    private static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            _commands.Enqueue(line.Trim());
        }
    }

    /// <summary>The repository's Assets folder, above the program's own folder.</summary>
    public static string FindAssets()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string assets = Path.Combine(dir.FullName, "Assets");
            if (Directory.Exists(Path.Combine(assets, "StreamingAssets")))
            {
                return assets;
            }
        }
        throw new DirectoryNotFoundException("Assets");
    }
}
