using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using GameFrameWork;
using UnityEngine;
using Xunit;

// The engine's state (scene, folders, clock) is global, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// Gives each test its own Assets and persistent folders and an empty scene, and puts the modes,
    /// the screen and the time scale back as the example runs them.
    /// </summary>
    public abstract class EngineState : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));

        protected EngineState()
        {
            EngineLoop.Reset();
            LocalData.data.Clear();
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

        /// <summary>Copies the shipped Assets (the repository's) into the test's Assets.</summary>
        protected static void ShipAssets()
        {
            string shipped = Example.FindAssets();
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(Application.dataPath, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }

        /// <summary>A zip file's bytes from pairs of entry name and content (text or bytes).</summary>
        internal static byte[] Zip(params object[] entries)
        {
            using (MemoryStream file = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(file, ZipArchiveMode.Create))
                {
                    for (int i = 0; i < entries.Length; i += 2)
                    {
                        using (Stream entry = zip.CreateEntry((string)entries[i]).Open())
                        {
                            entry.Write(entries[i + 1] as byte[] ?? Encoding.UTF8.GetBytes((string)entries[i + 1]));
                        }
                    }
                }
                return file.ToArray();
            }
        }

        /// <summary>Where a bundle ships: the bundle folder in StreamingAssets.</summary>
        protected static string Shipped(string guidName)
        {
            return Application.streamingAssetsPath + "/" + PathData.URL_UNCOMPRESS_ASSET + "/" + guidName;
        }

        protected static void Ship(string guidName, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Shipped(guidName)));
            File.WriteAllBytes(Shipped(guidName), bytes);
        }

        /// <summary>
        /// The bundle mode on a shipped version table and manifest (its lines of "bundle: dependencies");
        /// the DeCompress list names the bundles that ship unzipped. The bundles are shipped with Ship.
        /// </summary>
        protected void ShipVersion(string unzipped, string version, string manifest)
        {
            PredefineUtil.IS_RESOURCES = PredefineUtil.IS_SCRIPT_RESOURCE = false;
            StreamingFileUtil.InitStreamPath();
            PathData.Init();
            WriteResource("DeCompress.txt", unzipped);
            WriteResource(GameVersion.VERSION_NAME, version);
            Ship(PathData.MAIN_FEAST_NAME, Zip("AssetBundleManifest", manifest));
            GameVersion.instance.InitGameVersionConfig(false);
            AssetManager.LoadAllManifest(loaded => Assert.NotNull(loaded));
        }

        protected static void Frames(int count, float deltaTime = 0.1f)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.RunFrame(deltaTime);
            }
        }

        /// <summary>Runs step, as a frame or a poll, until done holds; fails after twenty seconds.</summary>
        protected static void RunUntil(Func<bool> done, Action step)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
                step();
                Thread.Sleep(1);
            }
        }

        protected static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
        }

        /// <summary>Points (x, y, 0) given as x, y pairs.</summary>
        protected static void Near(float[] expected, Vector3[] actual)
        {
            Assert.Equal(expected.Length / 2, actual.Length);
            for (int i = 0; i < actual.Length; i++)
            {
                Assert.Equal(expected[2 * i], actual[i].x, 4);
                Assert.Equal(expected[2 * i + 1], actual[i].y, 4);
                Assert.Equal(0f, actual[i].z);
            }
        }

        protected static void Near(float[] expected, Vector2[] actual)
        {
            Near(expected, Array.ConvertAll(actual, uv => (Vector3)uv));
        }

        public void Dispose()
        {
            AssetManager.DestroyAll();
            EngineLoop.Reset();
            AssetManager.isSyncLoadAB = true;
            PredefineUtil.IS_RESOURCES = PredefineUtil.IS_RELEASE = PredefineUtil.IS_SCRIPT_RESOURCE = true;
            Screen.width = 1280;
            Screen.height = 720;
            Time.timeScale = 1f;
            Directory.Delete(root, true);
        }
    }
}
