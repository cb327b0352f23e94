using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The hot update, the download queue and the on-demand downloads, against a loopback server.</summary>
    public class DownloadTests : EngineState, IDisposable
    {
        private readonly FileServer _server;

        public DownloadTests()
        {
            _server = new FileServer(Path.Combine(root, "server"));
            ResManager.instance.resIPAddress = _server.url;
            AssetManager.gameStartMono = new GameObject("GameStart").AddComponent<MonoBehaviour>();
            EventManager.instance.Init();
            PredefineUtil.IS_RESOURCES = PredefineUtil.IS_SCRIPT_RESOURCE = false;
            StreamingFileUtil.InitStreamPath();
            PathData.Init();
            WriteResource("DeCompress.txt", "Plain");
        }

        public new void Dispose()
        {
            _server.Dispose();
            AssetManager.DestroyAll();
            LuaManager.OPEN_DYNAMIC_DOWN = false;
            GameVersion.instance.serverVersionTime = string.Empty;
            PredefineUtil.IS_RESOURCES = PredefineUtil.IS_SCRIPT_RESOURCE = true;
            base.Dispose();
        }

        private static string Row(string name, string guid, string hash, bool dynamic = false)
        {
            return "{\"pathName\":\"Assets/ResourcesData/" + name + "\",\"guidName\":\"" + guid + ".assetbundles\",\"abHash\":\"" + hash
                + "\",\"size\":100,\"dynamic\":" + (dynamic ? "true" : "false") + "}";
        }

        private static string Version(string abRows, string notABRows = "")
        {
            return "{\"abList\":[" + abRows + "],\"notABList\":[" + notABRows + "]}";
        }

        private static string Custom(string name, byte[] content)
        {
            return "{\"pathName\":\"" + name + "\",\"md5\":\"" + Convert.ToHexString(MD5.HashData(content)) + "\"}";
        }

        /// <summary>A bundle whose one asset is a prefab of that name, zipped once more when the download is.</summary>
        private static byte[] Bundle(string name, bool zipped = true)
        {
            byte[] bundle = AssetManagerTests.Zip(name + ".prefab", "{\"name\":\"" + name + "\"}");
            return zipped ? AssetManagerTests.Zip(name.ToLowerInvariant() + ".assetbundles", bundle) : bundle;
        }

        private static string Installed(string guidName)
        {
            return PathData.URL_UNCOMPRESS_ASSET + "/" + guidName;
        }

        /// <summary>Frames as GameStart.Update drives them, until done or ten seconds have passed.</summary>
        private static void RunUntil(Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
                Frame(0.02f);
                Thread.Sleep(1);
            }
        }

        private static void Frame(float seconds)
        {
            AssetManager.Update();
            ThreadMonoBehavior.StaticUpdate();
            EngineLoop.RunFrame(seconds);
        }

        [Fact]
        public void AHotUpdateDownloadsWhatTheServerChangedAndSavesTheNewVersion()
        {
            byte[] custom = Encoding.UTF8.GetBytes("new");
            byte[] changed = Bundle("Changed", false);
            string manifest = "{\"pathName\":\"ABAsset\",\"guidName\":\"ABAsset\",\"abHash\":\"";
            string installed = Version(Row("UI/Same.prefab", "same", "h") + "," + Row("UI/Plain.prefab", "plain", "h") + "," + Row("UI/Changed.prefab", "changed", "h")
                + "," + Row("UI/Dyn.prefab", "dyn", "h", true) + "," + Row("UI/Gone.prefab", "gone", "h") + "," + manifest + "m\"}", Custom("CustomAsset/c.txt", new byte[0]));
            WriteResource(GameVersion.VERSION_NAME, installed);
            GameVersion.instance.InitGameVersionConfig(false);
            AssetManagerTests.Ship("same.assetbundles", Bundle("Same"));
            foreach (string file in new[] { Installed("dyn.assetbundles"), Installed("gone.assetbundles"), "CustomAsset/c.txt" })
            {
                PersistentFileUtil.WriteFile(file, "old");
            }
            _server.Put("ResVersionTime.txt", Encoding.UTF8.GetBytes("202001021000"));
            _server.Put("res_202001021000.txt", Encoding.UTF8.GetBytes(Version(Row("UI/Same.prefab", "same", "h") + "," + Row("UI/Plain.prefab", "plain", "h")
                + "," + Row("UI/Changed.prefab", "changed", "h2") + "," + Row("UI/Dyn.prefab", "dyn", "h2", true) + "," + Row("UI/New.prefab", "new", "h")
                + "," + Row("UI/NewDyn.prefab", "newdyn", "h", true) + "," + manifest + "m2\"}", Custom("CustomAsset/c.txt", custom))));
            _server.Put("UnCompressAsset/plain_h.assetbundles", Bundle("Plain", false));
            _server.Put("CompressAsset/changed_h2.zip", AssetManagerTests.Zip("changed.assetbundles", changed));
            _server.Put("CompressAsset/new_h.zip", Bundle("New"));
            _server.Put("CompressAsset/ABAsset_202001021000.zip", AssetManagerTests.Zip("ABAsset", AssetManagerTests.Zip("AssetBundleManifest", "")));
            _server.Put("CustomAsset/c.txt", custom);

            ResUpdate.instance.Init();
            ResUpdate.instance.InitPersistentVersionData(installed);
            ResUpdate.instance.GetServerVersionTime(_server.url + "ResVersionTime.txt", time => GameVersion.instance.serverVersionTime = time);
            RunUntil(() => GameVersion.instance.serverVersionTime != string.Empty);
            Dictionary<string, ResVO> list = null;
            ResUpdate.instance.GetServerVersion(_server.url + "res.txt", back => list = back);
            RunUntil(() => list != null);
            Assert.Equal(new[] { "ABAsset", "Assets/ResourcesData/UI/Changed.prefab", "Assets/ResourcesData/UI/New.prefab", "Assets/ResourcesData/UI/Plain.prefab", "CustomAsset/c.txt" },
                list.Keys.OrderBy(key => key, StringComparer.Ordinal));

            List<bool> ends = new List<bool>();
            new DownQueuest().OnStartDownAssets(_server.url, list, (end, request) => ends.Add(end.isEnd));
            RunUntil(() => ends.Count == 5);
            Assert.Equal(new[] { false, false, false, false, true }, ends);
            Assert.Contains("/CustomAsset/c.txt?version=202001021000", _server.requests);
            Assert.Contains("/UnCompressAsset/plain_h.assetbundles", _server.requests);
            Assert.Equal("/CompressAsset/ABAsset_202001021000.zip", _server.requests.Last());
            ResUpdate.instance.HotUpdateEnd();

            Assert.Equal(changed, PersistentFileUtil.ReadFileByte(Installed("changed.assetbundles")));
            Assert.Equal("new", PersistentFileUtil.ReadFile("CustomAsset/c.txt"));
            Assert.False(PersistentFileUtil.IsExistFile(Installed("dyn.assetbundles")));
            Assert.False(PersistentFileUtil.IsExistFile(Installed("gone.assetbundles")));
            Assert.False(Directory.Exists(PersistentFileUtil.GetPersistentFilePath(PathData.URL_COMPRESS_ASSET)));
            GameVersion.instance.InitGameVersionConfig(false);
            Assert.Equal("202001021000", GameVersion.instance.curVersionTime);
            Assert.Equal("h2", GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Changed.prefab").abHashStr);
            Assert.Equal("h2", GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Dyn.prefab").abHashStr);
            Assert.NotNull(GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/NewDyn.prefab"));
            Assert.Null(GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Gone.prefab"));
            Assert.Equal(Convert.ToHexString(MD5.HashData(custom)), GameVersion.instance.GetCurNotABResVO("CustomAsset/c.txt").md5);
        }
    }
}
