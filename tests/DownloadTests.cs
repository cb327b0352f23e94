/*
 * Tests the resource download code against a loopback file server, in four areas: version checks,
 * the hot update, the download queue and downloads on demand. The constructor points ResManager at
 * the server and switches the engine to bundle mode. Helpers build version-table JSON and zipped
 * bundles, and the tests put these on the server or in StreamingAssets. Each test then drives
 * engine frames through RunUntil or Frame until callbacks or events arrive, and checks the
 * server's request log and the persistent folder. Dispose resets the global flags a test may have
 * changed before the base class deletes the test folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The hot update, the download queue and the on-demand downloads, against a loopback server.</summary>
    public class DownloadTests : EngineState, IDisposable
    {
        /// <summary>
        /// Serves the files given to Put from root/server and logs every request path in requests;
        /// Requests counts hits in this log. The tests that call Open expect certain downloads not
        /// to finish until that call.
        /// </summary>
        private readonly FileServer _server;

        /// <summary>
        /// The EngineState constructor runs first, so root and Application.dataPath already exist
        /// when the server folder and DeCompress.txt are made here.
        /// </summary>
        public DownloadTests()
        {
            _server = new FileServer(Path.Combine(root, "server"));
            // Every download URL the engine builds from resIPAddress now goes to the loopback
            // server.
            ResManager.instance.resIPAddress = _server.url;
            AssetManager.gameStartMono = new GameObject("GameStart").AddComponent<MonoBehaviour>();
            EventManager.instance.Init();
            // Both Resources modes are turned off before InitStreamPath and PathData.Init, the
            // same order ShipVersion uses, so the bundle paths are the ones set up.
            PredefineUtil.IS_RESOURCES = PredefineUtil.IS_SCRIPT_RESOURCE = false;
            StreamingFileUtil.InitStreamPath();
            PathData.Init();
            // The DeCompress list names the bundles that ship unzipped; here only Plain, which the
            // hot update test expects to fetch from UnCompressAsset.
            WriteResource("DeCompress.txt", "Plain");
        }

        /// <summary>
        /// The class lists IDisposable again, so the interface maps to this method rather than the
        /// hidden base one, and the base cleanup runs last, after the server has stopped.
        /// </summary>
        public new void Dispose()
        {
            _server.Dispose();
            LuaManager.OPEN_DYNAMIC_DOWN = false;
            // AHotUpdate waits for serverVersionTime to become non-empty, so a value left here
            // would end that wait before any request.
            GameVersion.instance.serverVersionTime = string.Empty;
            base.Dispose();
        }

        /// <summary>
        /// One abList row with a fixed size of 100. For example, Row("UI/Atlas", "atlas", "h")
        /// gives pathName "Assets/ResourcesData/UI/Atlas" and guidName "atlas.assetbundles".
        /// </summary>
        private static string Row(string name, string guid, string hash, bool dynamic = false)
        {
            return "{\"pathName\":\"Assets/ResourcesData/" + name + "\",\"guidName\":\"" + guid + ".assetbundles\",\"abHash\":\"" + hash
                + "\",\"size\":100,\"dynamic\":" + (dynamic ? "true" : "false") + "}";
        }

        /// <summary>
        /// Callers join several rows with commas before passing them in; notABList is empty unless
        /// given.
        /// </summary>
        private static string Version(string abRows, string notABRows = "")
        {
            return "{\"abList\":[" + abRows + "],\"notABList\":[" + notABRows + "]}";
        }

        /// <summary>
        /// A notABList row whose md5 is the uppercase hex MD5 of content, the same form the hot
        /// update test compares against.
        /// </summary>
        private static string Custom(string name, byte[] content)
        {
            return "{\"pathName\":\"" + name + "\",\"md5\":\"" + Convert.ToHexString(MD5.HashData(content)) + "\"}";
        }

        /// <summary>A bundle whose one asset is a prefab of that name, zipped once more when the download is.</summary>
        private static byte[] Bundle(string name, bool zipped = true)
        {
            // The inner zip holds one entry, the prefab, whose JSON names it. Bundle("Panel")
            // wraps it as the entry "panel.assetbundles" inside an outer zip.
            byte[] bundle = Zip(name + ".prefab", "{\"name\":\"" + name + "\"}");
            return zipped ? Zip(name.ToLowerInvariant() + ".assetbundles", bundle) : bundle;
        }

        /// <summary>
        /// A bundle's relative path. It is read through PersistentFileUtil, and once prefixed with
        /// StreamingAssets it matches Shipped.
        /// </summary>
        private static string Installed(string guidName)
        {
            return PathData.URL_UNCOMPRESS_ASSET + "/" + guidName;
        }

        /// <summary>
        /// The bundle mode on a shipped version that names Panel (needing Atlas), Other, Lost and
        /// StallC, none of them shipped; the server has each but Lost, zipped.
        /// </summary>
        private void ShipBundles()
        {
            // The manifest line makes panel depend on atlas. DeCompress lists only Plain, so each
            // of the five counts as zipped. With hash "h", the server names each file
            // CompressAsset/<name>_h.zip.
            ShipVersion("Plain", Version(Row("UI/Panel.prefab", "panel", "h") + "," + Row("UI/Atlas", "atlas", "h") + "," + Row("UI/Other.prefab", "other", "h")
                + "," + Row("UI/Lost.prefab", "lost", "h") + "," + Row("UI/StallC.prefab", "stallc", "h")), "panel_h.assetbundles: atlas_h.assetbundles\n");
            // Lost is left off the server, so every request for it gets 404.
            foreach (string name in new[] { "Panel", "Atlas", "Other", "StallC" })
            {
                _server.Put("CompressAsset/" + name.ToLowerInvariant() + "_h.zip", Bundle(name));
            }
        }

        /// <summary>The kinds (PROGRESS, COMPLETE, ERROR) of the download events of a path, as they come, with their arguments.</summary>
        private static List<object[]> Listen(string path)
        {
            // A single list serves all three kinds, so the order across kinds is the order the
            // events came in.
            List<object[]> events = new List<object[]>();
            foreach (string kind in new[] { "PROGRESS", "COMPLETE", "ERROR" })
            {
                // Each entry is the kind followed by the event's own arguments, so e[0] is the
                // kind and e[1] onward are the arguments.
                EventManager.instance.AddHandler("DYNAMIC_RES_DOWN_LOAD_" + kind + "_" + path, (self, type, parms) => events.Add(new object[] { kind }.Concat(parms).ToArray()));
            }
            return events;
        }

        private int Requests(string part)
        {
            // Matches on a substring, so request paths that carry a query such as ?version= still
            // count.
            return _server.requests.Count(request => request.Contains(part));
        }

        /// <summary>Frames as GameStart.Update drives them until done; the game's clock stands still in them, so only Frame(seconds) makes a download stall.</summary>
        private static void RunUntil(Func<bool> done)
        {
            // With a zero time step the engine clock never moves, so no download times out during
            // these frames.
            RunUntil(done, () => Frame(0f));
        }

        /// <summary>
        /// Pumps the asset manager, then the callbacks ThreadMonoBehavior passes back to the main
        /// thread, then one engine frame of the given length.
        /// </summary>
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
            // The manifest row is completed with hash m in the installed table and m2 on the
            // server, so the manifest counts as changed.
            string manifest = "{\"pathName\":\"ABAsset\",\"guidName\":\"ABAsset\",\"abHash\":\"";
            // Installed: Dyn is dynamic, Gone will be removed by the server table, and the custom
            // file's md5 is that of empty bytes, so the new content counts as changed.
            string installed = Version(Row("UI/Same.prefab", "same", "h") + "," + Row("UI/Plain.prefab", "plain", "h") + "," + Row("UI/Changed.prefab", "changed", "h")
                + "," + Row("UI/Dyn.prefab", "dyn", "h", true) + "," + Row("UI/Gone.prefab", "gone", "h") + "," + manifest + "m\"}", Custom("CustomAsset/c.txt", new byte[0]));
            WriteResource(GameVersion.VERSION_NAME, installed);
            GameVersion.instance.InitGameVersionConfig(false);
            // Same ships in StreamingAssets with an unchanged hash, so it must be absent from the
            // download list.
            Ship("same.assetbundles", Bundle("Same"));
            // Old copies in the persistent folder. The update must delete dyn and gone and
            // overwrite c.txt.
            foreach (string file in new[] { Installed("dyn.assetbundles"), Installed("gone.assetbundles"), "CustomAsset/c.txt" })
            {
                PersistentFileUtil.WriteFile(file, "old");
            }
            // The server's table is fetched as res_<time>.txt, so these two names must agree.
            _server.Put("ResVersionTime.txt", Encoding.UTF8.GetBytes("202001021000"));
            _server.Put("res_202001021000.txt", Encoding.UTF8.GetBytes(Version(Row("UI/Same.prefab", "same", "h") + "," + Row("UI/Plain.prefab", "plain", "h")
                + "," + Row("UI/Changed.prefab", "changed", "h2") + "," + Row("UI/Dyn.prefab", "dyn", "h2", true) + "," + Row("UI/New.prefab", "new", "h")
                + "," + Row("UI/NewDyn.prefab", "newdyn", "h", true) + "," + manifest + "m2\"}", Custom("CustomAsset/c.txt", custom))));
            _server.Put("UnCompressAsset/plain_h.assetbundles", Bundle("Plain", false));
            _server.Put("CompressAsset/changed_h2.zip", Zip("changed.assetbundles", changed));
            _server.Put("CompressAsset/new_h.zip", Bundle("New"));
            _server.Put("CompressAsset/ABAsset_202001021000.zip", Zip("ABAsset", Zip("AssetBundleManifest", "")));
            _server.Put("CustomAsset/c.txt", custom);

            ResUpdate.instance.Init();
            ResUpdate.instance.InitPersistentVersionData(installed);
            ResUpdate.instance.GetServerVersionTime(_server.url + "ResVersionTime.txt", time => GameVersion.instance.serverVersionTime = time);
            RunUntil(() => GameVersion.instance.serverVersionTime != string.Empty);
            Dictionary<string, ResVO> list = null;
            ResUpdate.instance.GetServerVersion(_server.url + "res.txt", back => list = back);
            RunUntil(() => list != null);
            // Changed and New come in by hash, Plain because it does not ship, the manifest and
            // c.txt by hash or md5. Same, Dyn, NewDyn and Gone are left out. Ordinal order puts
            // "ABAsset" first, since 'B' sorts before 's'.
            Assert.Equal(new[] { "ABAsset", "Assets/ResourcesData/UI/Changed.prefab", "Assets/ResourcesData/UI/New.prefab", "Assets/ResourcesData/UI/Plain.prefab", "CustomAsset/c.txt" },
                list.Keys.OrderBy(key => key, StringComparer.Ordinal));

            List<bool> ends = new List<bool>();
            // The callback runs once per finished item, and only the last one carries isEnd.
            new DownQueuest().OnStartDownAssets(_server.url, list, (end, request) => ends.Add(end.isEnd));
            RunUntil(() => ends.Count == 5);
            Assert.Equal(new[] { false, false, false, false, true }, ends);
            // The custom file is requested with the server time as its version query, while the
            // unzipped bundle on the next line carries no query.
            Assert.Contains("/CustomAsset/c.txt?version=202001021000", _server.requests);
            Assert.Contains("/UnCompressAsset/plain_h.assetbundles", _server.requests);
            // The manifest zip, named with the server time, is requested last.
            Assert.Equal("/CompressAsset/ABAsset_202001021000.zip", _server.requests.Last());
            ResUpdate.instance.HotUpdateEnd();

            // The zip is unpacked, so the installed file is the inner bundle bytes.
            Assert.Equal(changed, PersistentFileUtil.ReadFileByte(Installed("changed.assetbundles")));
            Assert.Equal("new", PersistentFileUtil.ReadFile("CustomAsset/c.txt"));
            Assert.False(PersistentFileUtil.IsExistFile(Installed("dyn.assetbundles")));
            Assert.False(PersistentFileUtil.IsExistFile(Installed("gone.assetbundles")));
            // HotUpdateEnd leaves no compressed download folder in the persistent folder.
            Assert.False(Directory.Exists(PersistentFileUtil.GetPersistentFilePath(PathData.URL_COMPRESS_ASSET)));
            GameVersion.instance.InitGameVersionConfig(false);
            Assert.Equal("202001021000", GameVersion.instance.curVersionTime);
            Assert.Equal("h2", GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Changed.prefab").abHashStr);
            // The saved table takes Dyn's new hash and NewDyn's row even though neither was
            // downloaded.
            Assert.Equal("h2", GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Dyn.prefab").abHashStr);
            Assert.NotNull(GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/NewDyn.prefab"));
            Assert.Null(GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Gone.prefab"));
            Assert.Equal(Convert.ToHexString(MD5.HashData(custom)), GameVersion.instance.GetCurNotABResVO("CustomAsset/c.txt").md5);
        }

        [Fact]
        public void AFailedVersionRequestSendsTheUpdateError()
        {
            List<object> errors = new List<object>();
            EventManager.instance.AddHandler("GAME_UPDATE_ERROR", (self, type, parms) => errors.Add(parms[0]));
            string time = "unset";
            // An empty URL answers null at once, with no frames run.
            ResUpdate.instance.GetServerVersionTime(string.Empty, answer => time = answer);
            Assert.Null(time);
            ResUpdate.instance.GetServerVersionTime(_server.url + "none.txt", answer => time = answer);
            RunUntil(() => errors.Count == 1);
            // A failed time request sends GAME_UPDATE_ERROR with its message after the "version:"
            // prefix.
            Assert.Equal("version:404 Not Found", errors[0]);
            GameVersion.instance.serverVersionTime = "1";
            ResUpdate.instance.GetServerVersion(_server.url + "res.txt", list => time = "listed");
            RunUntil(() => errors.Count == 2);
            Assert.Equal("versionTime:404 Not Found", errors[1]);
            // The table request uses the set time, so it goes to res_1.txt with a version query.
            Assert.Contains("/res_1.txt?version=", _server.requests.Last());
            // The table callback never ran, so time still holds the null from the first call.
            Assert.Null(time);
        }

        [Fact]
        public void ADownloadFailsOnA404AWrongMd5AndAStallAfterTwoRestarts()
        {
            // None of these is zipped. The md5 "00" matches no content, and only the .txt entry is
            // marked as a custom asset.
            Dictionary<string, ResVO> list = new Dictionary<string, ResVO>();
            foreach (string name in new[] { "lost", "stall", "CustomAsset/bad.txt" })
            {
                ResVO resVO = new ResVO();
                resVO.SetResData(name, name + ".assetbundles", name, false);
                resVO.abHashStr = "h";
                resVO.isCustomAsset = name.EndsWith(".txt");
                resVO.md5 = "00";
                list[name] = resVO;
            }
            _server.Put("CustomAsset/bad.txt", Encoding.UTF8.GetBytes("bad"));
            Dictionary<string, RequestErorr> errors = new Dictionary<string, RequestErorr>();
            Frame(1f);
            // With MAX_LOAD_REQUEST at 3, all three start at once; any completion fails the test.
            new DownQueuest { MAX_LOAD_REQUEST = 3 }.OnStartDownAssets(_server.url, list, (end, request) => Assert.Fail("completed"), null,
                (request, error) => errors.Add(request.resVO.name, error));
            RunUntil(() => errors.Count == 2);
            Assert.Equal("404 Not Found", errors["lost"].error);
            // The custom file fails its md5 check and is not kept in the persistent folder.
            Assert.Equal("MD5校验不一致", errors["CustomAsset/bad.txt"].error);
            Assert.False(PersistentFileUtil.IsExistFile("CustomAsset/bad.txt"));
            // Each 11-second frame restarts the stalled download, shown as one more logged
            // request, without adding an error.
            for (int restarts = 1; restarts <= 2; restarts++)
            {
                Frame(11f);
                RunUntil(() => Requests("/UnCompressAsset/stall_h.assetbundles") == restarts + 1);
                Assert.Equal(2, errors.Count);
            }
            // After two restarts, the third long frame reports the stall with isOverTime set.
            Frame(11f);
            Assert.True(errors["stall"].isOverTime);
        }

        [Fact]
        public void AFailedDownloadOrUnpackingStartsTheNextWaitingOne()
        {
            // Each is zipped: lost is missing (404), bad is not a zip and fails unpacking, kept is
            // valid.
            Dictionary<string, ResVO> list = new Dictionary<string, ResVO>();
            foreach (string name in new[] { "lost", "bad", "kept" })
            {
                ResVO resVO = new ResVO();
                resVO.SetResData(name, name + ".assetbundles", name, false);
                resVO.abHashStr = "h";
                resVO.isZip = true;
                list[name] = resVO;
            }
            _server.Put("CompressAsset/bad_h.zip", Encoding.UTF8.GetBytes("bad"));
            _server.Put("CompressAsset/kept_h.zip", Bundle("Kept"));
            List<string> errors = new List<string>();
            List<string> done = new List<string>();
            new DownQueuest().OnStartDownAssets(_server.url, list, (end, request) => done.Add(request.resVO.name), null, (request, error) => errors.Add(request.resVO.name));
            RunUntil(() => done.Count == 1);
            // Both failures arrive in list order, and kept still downloads and installs after
            // them.
            Assert.Equal(new[] { "lost", "bad" }, errors);
            Assert.True(PersistentFileUtil.IsExistFile(Installed("kept.assetbundles")));
        }

        [Fact]
        public void ALoadDownloadsTheMissingBundleAndItsDependencyThenAnswers()
        {
            ShipBundles();
            List<object[]> events = Listen("UI/Panel.prefab");
            object loaded = null;
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => loaded = go, null);
            // Panel and its dependency Atlas are both missing: 100 + 100 from Row gives 200.
            Assert.True(AssetManager.CheckPathNeedDown("UI/Panel.prefab", out float progress, out int totalSize));
            Assert.Equal(200, totalSize);
            RunUntil(() => loaded != null);
            Assert.Equal("Panel", ((GameObject)loaded).name);
            Assert.Equal("PROGRESS", events[0][0]);
            // The first event is PROGRESS; the last is COMPLETE, with the path as its first
            // argument.
            Assert.Equal(new object[] { "COMPLETE", "UI/Panel.prefab" }, events.Last().Take(2));
            Assert.True(PersistentFileUtil.IsExistFile(Installed("atlas.assetbundles")));

            List<object[]> lost = Listen("UI/Lost.prefab");
            AssetManager.LoadAsset("UI/Lost.prefab", (go, parm) => Assert.Fail("loaded"), null);
            RunUntil(() => lost.Any(e => (string)e[0] == "ERROR"));
            // After the kind, index 3 holds the error object carrying the server's message.
            Assert.Contains("404 Not Found", ((AsynErrorVO)lost.Last()[3]).msg);
            // Lost is requested twice before the ERROR event.
            Assert.Equal(2, Requests("/CompressAsset/lost_h.zip"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DownLoadAssetFetchesABundleAheadOfUse(bool dynamicDown)
        {
            ShipBundles();
            LuaManager.OPEN_DYNAMIC_DOWN = dynamicDown;
            ResVO other = GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Other.prefab");
            List<object[]> events = Listen(other.name);
            AssetManager.DownLoadAsset(other);
            RunUntil(() => events.Any(e => (string)e[0] == "COMPLETE"));
            // COMPLETE carries the name, the ResVO and false after a real download.
            Assert.Equal(new object[] { "COMPLETE", other.name, other, false }, events.Last());
            Assert.True(PersistentFileUtil.IsExistFile(Installed("other.assetbundles")));
            AssetManager.DownLoadAsset(other);
            // A bundle already installed gets COMPLETE at once, with no frames run, and true as
            // its last argument.
            Assert.Equal(new object[] { "COMPLETE", other.name, other, true }, events.Last());

            ResVO lost = GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Lost.prefab");
            List<object[]> lostEvents = Listen(lost.name);
            AssetManager.DownLoadAsset(lost);
            RunUntil(() => lostEvents.Any(e => (string)e[0] == "ERROR"));
            Assert.Contains("404 Not Found", ((AsynErrorVO)lostEvents.Last()[3]).msg);
        }

        [Fact]
        public void ABackgroundGroupWaitsWhileAForegroundOneDownloads()
        {
            ShipBundles();
            List<string> loaded = new List<string>();
            AssetManager.LoadAssetBackground("UI/Other.prefab", (go, parm) => loaded.Add(((GameObject)go).name), null);
            AssetManager.LoadAssetBackground("UI/Panel.prefab", (go, parm) => loaded.Add(((GameObject)go).name), null);
            // A foreground load of StallC, made after both background loads.
            AssetManager.LoadAsset("UI/StallC.prefab", (go, parm) => loaded.Add(((GameObject)go).name), null);
            RunUntil(() => loaded.Count == 1);
            Assert.Equal("Other", loaded[0]);
            // While StallC downloads, the background Panel group waits and sends no request.
            Assert.True(DownLoadResComponent.GetPathInWatiingDown("UI/Panel.prefab"));
            Assert.Equal(0, Requests("panel"));
            _server.Open();
            RunUntil(() => loaded.Count == 3);
            // Once the server opens, StallC finishes before the waiting Panel.
            Assert.Equal(new[] { "Other", "StallC", "Panel" }, loaded);
        }

        [Fact]
        public void AFileAddedToAWaitingGroupCountsInItsProgress()
        {
            ShipBundles();
            // Listing Atlas in DeCompress and shipping it makes the dependency count as shipped,
            // so the first Panel load needs only Panel.
            Ship("atlas.assetbundles", Zip("a.txt", "atlas"));
            WriteResource("DeCompress.txt", "Atlas");
            GameVersion.instance.InitGameVersionConfig(false);
            _server.Put("CompressAsset/panel_h.zip", new byte[0]);
            List<string> loaded = new List<string>();
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => loaded.Add(((GameObject)go).name), null);
            AssetManager.LoadAsset("UI/StallC.prefab", (go, parm) => loaded.Add(((GameObject)go).name), null);
            // Panel's zip starts out empty. The wait holds until Panel has been requested once and
            // its path is listed as waiting.
            RunUntil(() => Requests("panel") == 1 && DownLoadResComponent.GetPathInWatiingDown("UI/Panel.prefab"));
            // Deleting the shipped atlas makes the dependency missing. The background load of
            // Panel that follows is made while Panel waits.
            File.Delete(Application.streamingAssetsPath + "/" + Installed("atlas.assetbundles"));
            _server.Put("CompressAsset/panel_h.zip", Bundle("Panel"));
            AssetManager.LoadAssetBackground("UI/Panel.prefab", (go, parm) => loaded.Add(((GameObject)go).name), null);
            _server.Open();
            RunUntil(() => loaded.Count == 3);
            // Both Panel callbacks fire after StallC.
            Assert.Equal(new[] { "StallC", "Panel", "Panel" }, loaded);
        }

        [Fact]
        public void TheObbWindowShowsTheDownloadThenAsksForTheRestartOnce()
        {
            // Three MiB, which the window's size label shows as "3MB / 3MB".
            _server.Put("main.obb", new byte[3 * 1024 * 1024]);
            ObbDownWin win = new GameObject("ObbDownWin").AddComponent<ObbDownWin>();
            win.ProgressBar = win.gameObject.AddComponent<UIProgressBar>();
            win.DescLabel1 = new GameObject("1").AddComponent<UILabel>();
            win.DescLabel2 = new GameObject("2").AddComponent<UILabel>();
            win.DescLabel3 = new GameObject("3").AddComponent<UILabel>();
            win.DescLabel4 = new GameObject("4").AddComponent<UILabel>();
            string file = Path.Combine(root, "obb", "main.obb");
            // The missing file goes first, so its 404 text stays in DescLabel2 after the second
            // download succeeds.
            foreach (string url in new[] { "none.obb", "main.obb" })
            {
                ObbHttpManager.instance.StartDown(_server.url + url, file);
                // Only the thread callbacks are pumped until the download ends; the 30 short
                // frames then let the window update its labels.
                RunUntil(() => ObbHttpManager.instance.loadSuccess || ObbHttpManager.instance.loadFail, ThreadMonoBehavior.StaticUpdate);
                Frames(30, 0.02f);
            }
            Assert.Equal("404 Not Found", win.DescLabel2.text);
            // After those frames the success flag reads false again.
            Assert.False(ObbHttpManager.instance.loadSuccess);
            Assert.Equal(3 * 1024 * 1024, new FileInfo(file).Length);
            Assert.StartsWith("100%(", win.DescLabel1.text);
            Assert.Equal("3MB / 3MB", win.DescLabel3.text);
            Assert.Equal(1f, win.ProgressBar.value);
            Assert.Equal("Downloading resources. Please wait.", win.DescLabel4.text);
        }
    }
}
