using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state (scene, folders, clock) is global, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Gives each test its own Assets and persistent folders and an empty scene.</summary>
    public abstract class EngineState : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));

        protected EngineState()
        {
            EngineLoop.Reset();
            Application.dataPath = Path.Combine(root, "Assets");
            Application.persistentDataPath = Path.Combine(root, "persistent");
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
        }

        protected void WriteResource(string relativePath, string content)
        {
            string path = Path.Combine(Application.dataPath, "Resources", relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(root, true);
        }
    }
}
