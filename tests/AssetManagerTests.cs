/*
 * Exercises AssetManager through the calls the start and the windows make, first in Resources mode
 * with files written by WriteResource, then in bundle mode on the five bundles and version table
 * that ShipBundles ships. Bundle loads finish only as RunFrames alternates AssetManager.Update
 * with an engine frame. So a typical test starts a load, runs a few frames, then checks the
 * callback, the cached object and which bundles HasAB still reports. Static switches such as
 * isSyncLoadAB and the PredefineUtil flags are set inside the tests that need them.
 */
using System.IO;
using System.Text;
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>AssetManager as the start and the windows call it, in the Resources mode and on bundles the tests ship.</summary>
    public class AssetManagerTests : EngineState
    {
        /// <summary>
        /// Prefab body used in both modes; its name field is what later asserts read back as the
        /// GameObject's name, Panel.
        /// </summary>
        private const string PANEL_JSON = "{\"name\":\"Panel\"}";

        private static string Entry(string path, string guid)
        {
            // Builds one abList row: the path gets the Assets/ResourcesData/ prefix, the guid gets
            // .assetbundles, and every row carries hash h. A row such as Entry("UI/Icons",
            // "icons") names a whole folder.
            return "{\"pathName\":\"Assets/ResourcesData/" + path + "\",\"guidName\":\"" + guid + ".assetbundles\",\"abHash\":\"h\"}";
        }

        /// <summary>
        /// The bundle mode on a shipped version: UI/Panel.prefab needs the Atlas and Font folder bundles,
        /// the Icons folder (A.prefab, B.prefab) needs the Atlas, and the LuaScript folder holds Main.
        /// The DeCompress list names the bundles that ship unzipped.
        /// </summary>
        private void ShipBundles(string unzipped = "Assets/ResourcesData")
        {
            // Each bundle is built from name/content pairs; icons holds two prefabs so one can be
            // destroyed while the other keeps the bundle loaded.
            Ship("panel.assetbundles", Zip("Panel.prefab", PANEL_JSON));
            Ship("atlas.assetbundles", Zip("a.txt", "atlas"));
            Ship("font.assetbundles", Zip("f.txt", "font"));
            Ship("icons.assetbundles", Zip("A.prefab", "{\"name\":\"A\"}", "B.prefab", "{\"name\":\"B\"}"));
            Ship("lua.assetbundles", Zip("Main.bytes", "return 2"));
            // The third argument is the manifest text, naming bundles as guid_hash: panel depends
            // on atlas and font, icons on atlas only. The default unzipped list,
            // Assets/ResourcesData, is a substring of every pathName, so every bundle counts as
            // shipped unzipped.
            ShipVersion(unzipped, "{\"abList\":[" + Entry("UI/Panel.prefab", "panel") + "," + Entry("UI/Atlas", "atlas") + ","
                + Entry("UI/Font", "font") + "," + Entry("UI/Icons", "icons") + "," + Entry("LuaScript", "lua")
                + "],\"notABList\":[{\"pathName\":\"CustomAsset/c.txt\"}]}",
                "panel_h.assetbundles: atlas_h.assetbundles font_h.assetbundles\nicons_h.assetbundles: atlas_h.assetbundles\n");
        }

        /// <summary>Frames as GameStart.Update drives AssetManager.</summary>
        private static void RunFrames(int count)
        {
            // Each count is one AssetManager.Update followed by one 0.02 s engine frame.
            for (int i = 0; i < count; i++)
            {
                AssetManager.Update();
                EngineLoop.RunFrame(0.02f);
            }
        }

        [Fact]
        public void ResourcesModeAnswersAtOnceAndScriptsComeFromDisk()
        {
            // No bundles are shipped here, so the prefab comes from the Resources folder and the
            // callback runs before LoadAsset returns, handing back the param win.
            WriteResource("UI/ResPanel.prefab", PANEL_JSON);
            object loaded = null;
            object back = null;
            AssetManager.LoadAsset("UI/ResPanel.prefab", (go, parm) => { loaded = go; back = parm; }, "win");
            GameObject panel = Assert.IsType<GameObject>(loaded);
            Assert.Equal("win", back);
            // Deleting the file shows that the sync load is served from the object cached by the
            // first load.
            File.Delete(Path.Combine(Application.dataPath, "Resources/UI/ResPanel.prefab"));
            Assert.Same(panel, AssetManager.LoadAssetSync("UI/ResPanel.prefab"));
            // A prefab path yields no sprite array, while a png path yields an Object[] even
            // though no file was written for it.
            AssetManager.LoadSpritesAsset("UI/ResPanel.prefab", (go, parm) => back = go, null);
            Assert.Null(back);
            AssetManager.LoadSpritesAsset("UI/ResIcons.png", (go, parm) => back = go, null);
            Assert.IsType<Object[]>(back);
            // A .unity path answers null rather than an object.
            AssetManager.LoadAsset("Scenes/Res.unity", (go, parm) => back = go, null);
            Assert.Null(back);
            // Presetting none shows that a missing prefab never calls back, rather than calling
            // back with null; LoadAllManifest does call back in this mode, with null.
            back = "none";
            AssetManager.LoadAsset("UI/ResMissing.prefab", (go, parm) => back = go, null);
            Assert.Equal("none", back);
            AssetManager.LoadAllManifest(manifest => back = manifest ?? (object)"none");
            Assert.Equal("none", back);

            // A .lua request is read from the .txt file of the same name under StreamingAssets;
            // HasAsset finds it too, and a missing script gives null.
            Directory.CreateDirectory(Application.streamingAssetsPath + "/LuaScript");
            File.WriteAllText(Application.streamingAssetsPath + "/LuaScript/Main.txt", "return 1");
            Assert.Equal("return 1", Encoding.UTF8.GetString(AssetManager.LoadTextFileByteSync("LuaScript/Main.lua")));
            Assert.Equal("return 1", AssetManager.LoadTextFileStringSync("LuaScript/Main.lua"));
            Assert.True(AssetManager.HasAsset("LuaScript/Main.lua"));
            Assert.Null(AssetManager.LoadTextFileByteSync("LuaScript/None.lua"));

            // With IS_RELEASE false, even the cached prefab is refused: the sync load gives null
            // and the async load never calls back.
            PredefineUtil.IS_RELEASE = false;
            back = null;
            Assert.Null(AssetManager.LoadAssetSync("UI/ResPanel.prefab"));
            AssetManager.LoadAsset("UI/ResPanel.prefab", (go, parm) => back = "called", null);
            Assert.Null(back);
        }

        [Fact]
        public void APngLoadedAsAnAssetStillLoadsAsItsSprites()
        {
            // An empty png is enough; the sprite array built after a single-asset load holds
            // exactly that same object, not a second one.
            WriteResource("UI/ResBoth.png", string.Empty);
            object single = null;
            object sprites = null;
            AssetManager.LoadAsset("UI/ResBoth.png", (go, parm) => single = go, null);
            AssetManager.LoadSpritesAsset("UI/ResBoth.png", (go, parm) => sprites = go, null);
            Assert.Same(single, Assert.Single(Assert.IsType<Object[]>(sprites)));
        }

        [Fact]
        public void TheManifestComesFromPersistentStorageWhenACopyIsThere()
        {
            ShipBundles();
            // These dependencies come from the manifest text ShipBundles wrote; an unknown bundle
            // gets an empty list, not null.
            Assert.Equal(new[] { "atlas_h.assetbundles", "font_h.assetbundles" }, AssetManager.GetAllDependencies("panel_h.assetbundles"));
            Assert.Empty(AssetManager.GetAllDependencies("none_h.assetbundles"));

            // A manifest written to the unpack folder in persistent storage replaces the shipped
            // one once LoadAllManifest runs, so panel now depends on font alone.
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + PathData.MAIN_FEAST_NAME,
                Zip("AssetBundleManifest", "panel_h.assetbundles: font_h.assetbundles"));
            AssetManager.LoadAllManifest(manifest => Assert.NotNull(manifest));
            Assert.Equal(new[] { "font_h.assetbundles" }, AssetManager.GetAllDependencies("panel_h.assetbundles"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LoadAssetAnswersAfterItsDependenciesAndALoadedBundleAtOnce(bool isSyncLoadAB)
        {
            ShipBundles();
            // isSyncLoadAB is static, so each case sets it before loading; both modes must look
            // the same from the callback's side.
            AssetManager.isSyncLoadAB = isSyncLoadAB;
            object loaded = null;
            object back = null;
            bool dependenciesLoaded = false;
            // The callback records whether both dependency bundles were already LoadOk when it
            // ran, which shows they load first.
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) =>
            {
                loaded = go;
                back = parm;
                dependenciesLoaded = AssetManager.GetAB(Shipped("atlas.assetbundles")).abState == ABAsset.ABState.LoadOk
                    && AssetManager.GetAB(Shipped("font.assetbundles")).abState == ABAsset.ABState.LoadOk;
            }, "p");
            // Even with synchronous bundle loads, the callback has not run when LoadAsset returns;
            // eight frames are enough for the bundle and its two dependencies.
            Assert.Null(loaded);
            RunFrames(8);
            Assert.Equal("Panel", Assert.IsType<GameObject>(loaded).name);
            Assert.Equal("p", back);
            Assert.True(dependenciesLoaded);
            Assert.Same(loaded, AssetManager.GetAssetsByPath("UI/Panel.prefab"));

            // Once the asset is cached, a second LoadAsset answers during the call itself, with no
            // frame run.
            object again = null;
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => again = go, null);
            Assert.Same(loaded, again);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ABundleThatFailsToLoadAnswersNullAndHoldsUpNoOtherLoad(bool isSyncLoadAB)
        {
            ShipBundles();
            AssetManager.isSyncLoadAB = isSyncLoadAB;
            // Holding the panel file open makes AssetManager's own load of it fail. The panel
            // callback then gets null, while the icons, which share only the atlas with it, still
            // load.
            AssetBundle held = AssetBundle.LoadFromFile(Shipped("panel.assetbundles"));
            object panel = "none";
            object icon = null;
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => panel = go, null);
            AssetManager.LoadAsset("UI/Icons/A.prefab", (go, parm) => icon = go, null);
            RunFrames(10);
            Assert.Null(panel);
            Assert.Equal("A", Assert.IsType<GameObject>(icon).name);
            // Releases the bundle this test opened itself.
            held.Unload(false);
        }

        [Fact]
        public void TheReturnQueueAnswersOneLoadAFrameInOrderAndLoadAssetsEndsWithTheBatch()
        {
            ShipBundles();
            string order = string.Empty;
            // LoadAssetBackground queues behind LoadAsset, and each frame answers one load: P
            // after the first frame, PA after the second.
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => order += "P", null);
            AssetManager.LoadAssetBackground("UI/Icons/A.prefab", (go, parm) => order += ((GameObject)go).name, null);
            RunFrames(1);
            Assert.Equal("P", order);
            RunFrames(1);
            Assert.Equal("PA", order);

            // The per-asset callback gets each object's name, B then f, and the batch callback
            // gets all only after the last one, so order ends PAB…f|all.
            AssetManager.LoadAssets(new[] { "UI/Icons/B.prefab", "UI/Font/f.txt" }, parm => order += "|" + parm,
                (go, parm) => order += ((Object)go).name, "all");
            RunFrames(3);
            Assert.Equal("PAB", order.Substring(0, 3));
            Assert.EndsWith("f|all", order);

            object package = null;
            // A sprite load from a folder bundle of text assets still gives an array, here the
            // single TextAsset a.txt.
            AssetManager.LoadSpritesAsset("UI/Atlas/a.txt", (go, parm) => package = go, null);
            Assert.Equal("atlas", ((TextAsset)Assert.Single(Assert.IsType<Object[]>(package))).text);
        }

        [Fact]
        public void AStoppedLoadNeverCallsBack()
        {
            ShipBundles();
            object loaded = "none";
            // StopLoadAsset before any frame cancels the callback but not the bundle load, which
            // HasAB still reports afterwards.
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => loaded = go, null);
            AssetManager.StopLoadAsset("UI/Panel.prefab");
            RunFrames(4);
            Assert.Equal("none", loaded);
            Assert.True(AssetManager.HasAB(Shipped("panel.assetbundles")));
        }

        [Fact]
        public void ABundleUnloadsWithItsLastAssetAndFreesTheDependenciesNoOneElseHolds()
        {
            ShipBundles();
            GameObject a = null;
            // Icons is held by both A and B, and panel also holds the atlas, so each destroy below
            // frees only what lost its last holder.
            AssetManager.LoadAsset("UI/Icons/A.prefab", (go, parm) => a = (GameObject)go, null);
            AssetManager.LoadAsset("UI/Icons/B.prefab", (go, parm) => { }, null);
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => { }, null);
            RunFrames(4);

            AssetManager.DestroyAsset("UI/Icons/A.prefab");
            Assert.True(AssetManager.HasAB(Shipped("icons.assetbundles")));
            AssetManager.DestroyAsset("UI/Icons/B.prefab");
            Assert.False(AssetManager.HasAB(Shipped("icons.assetbundles")));
            // Unity-style equality: the destroyed GameObject compares equal to null although the
            // variable still refers to it.
            Assert.True(a == null);
            Assert.True(AssetManager.HasAB(Shipped("atlas.assetbundles")));

            // The atlas goes first: the panel that holds it goes with it, and still frees the font after it.
            AssetManager.DestroyAsset("UI/Atlas/a.txt");
            Assert.False(AssetManager.HasAB(Shipped("panel.assetbundles")));
            Assert.False(AssetManager.HasAB(Shipped("font.assetbundles")));
        }

        /// <summary>Runs an asset coroutine to its end.</summary>
        private static void RunToEnd(System.Collections.IEnumerator routine)
        {
            // MoveNext is called until it returns false, with no engine frame in between.
            while (routine.MoveNext())
            {
            }
        }

        [Fact]
        public void AnAsyncRequestForACachedAssetAnswersTheCachedOne()
        {
            ShipBundles();
            object loaded = null;
            object again = null;
            AssetManager.LoadAsset("UI/Icons/A.prefab", (go, parm) => loaded = go, null);
            RunFrames(4);
            // Asking the icons bundle for A.prefab after the load hands back the cached object,
            // not a second instance.
            RunToEnd(AssetManager.GetAB(Shipped("icons.assetbundles")).GetAssetByNameAsync("A.prefab", (go, parm) => again = go, null));
            Assert.Same(Assert.IsType<GameObject>(loaded), again);
        }

        [Fact]
        public void AnAsyncRequestOnADiscardedBundleEndsQuietly()
        {
            ShipBundles();
            AssetManager.LoadAsset("UI/Icons/A.prefab", (go, parm) => { }, null);
            RunFrames(4);
            ABAsset icons = AssetManager.GetAB(Shipped("icons.assetbundles"));
            // Destroying the only asset taken from icons marks its ABAsset discarded; the
            // reference kept above can still start a request.
            AssetManager.DestroyAsset("UI/Icons/A.prefab");
            Assert.True(icons.isDiscard);
            object back = "none";
            // The request runs to its end without calling back, leaving back at none.
            RunToEnd(icons.GetAssetByNameAsync("B.prefab", (go, parm) => back = go, null));
            Assert.Equal("none", back);
        }

        [Fact]
        public void ACustomDependencyGoesWithItsParentAndDestroyAllForgetsEverything()
        {
            ShipBundles();
            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => { }, null);
            AssetManager.LoadAsset("UI/Icons/A.prefab", (go, parm) => { }, null);
            RunFrames(4);
            // A parent path that names no bundle is refused; both arguments are full
            // Assets/ResourcesData paths, and here the Icons folder is tied to Panel.prefab.
            Assert.False(AssetManager.AddCustomLoadDependencies("Assets/ResourcesData/UI/None", "Assets/ResourcesData/UI/Panel.prefab"));
            Assert.True(AssetManager.AddCustomLoadDependencies("Assets/ResourcesData/UI/Icons", "Assets/ResourcesData/UI/Panel.prefab"));
            // Destroying the panel now also frees icons, even though A.prefab from it is still
            // loaded, and frees the atlas, which loses both of its holders.
            AssetManager.DestroyAsset("UI/Panel.prefab");
            Assert.False(AssetManager.HasAB(Shipped("icons.assetbundles")));
            Assert.False(AssetManager.HasAB(Shipped("atlas.assetbundles")));

            AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => { }, null);
            RunFrames(2);
            // After DestroyAll the bundle lookup gives null, and the dependency lookup gives null
            // rather than an empty list, so the manifest table is gone too.
            AssetManager.DestroyAll();
            Assert.Null(AssetManager.GetAB(Shipped("panel.assetbundles")));
            Assert.Null(AssetManager.GetAllDependencies("panel_h.assetbundles"));
        }

        [Fact]
        public void SynchronousLoadsReadBundlesInBundleModeAndScriptsFromDiskOtherwise()
        {
            ShipBundles();
            // In bundle mode a .lua path is read from the LuaScript folder bundle, whose
            // Main.bytes entry holds return 2.
            Assert.Equal("return 2", Encoding.UTF8.GetString(AssetManager.LoadTextFileByteSync("LuaScript/Main.lua")));
            Assert.Equal("return 2", AssetManager.LoadTextFileStringSync("LuaScript/Main.lua"));
            // A synchronous asset load also loads its dependency bundles, as HasAB on font shows.
            Assert.Equal("Panel", ((GameObject)AssetManager.LoadAssetSync("UI/Panel.prefab")).name);
            Assert.True(AssetManager.HasAB(Shipped("font.assetbundles")));

            // IS_SCRIPT_RESOURCE sends script reads back to the .txt files under StreamingAssets,
            // even in bundle mode.
            PredefineUtil.IS_SCRIPT_RESOURCE = true;
            Directory.CreateDirectory(Application.streamingAssetsPath + "/LuaScript");
            File.WriteAllText(Application.streamingAssetsPath + "/LuaScript/Main.txt", "return 1");
            Assert.Equal("return 1", AssetManager.LoadTextFileStringSync("LuaScript/Main.lua"));
        }

        [Fact]
        public void UnCompressFileReadsItsListAndMatchesBySubstring()
        {
            UnCompressFile list = new UnCompressFile();
            // Before InitData the list is empty, so nothing matches.
            Assert.False(list.IsNoCompressFile("build/ui_main"));
            // Entries are split on ; and on line breaks, then trimmed, leaving ui and sound. The
            // blank entries must be dropped, since an empty string would also match music.
            // Matching is by substring, so build/ui_main counts.
            WriteResource("DeCompress.txt", " ui;\r\nsound ;\n; ");
            list.InitData();
            Assert.True(list.IsNoCompressFile("build/ui_main"));
            Assert.True(list.IsNoCompressFile("sound/click"));
            Assert.False(list.IsNoCompressFile("music"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AZippedShippedBundleIsUnpackedBeforeItLoads(bool sync)
        {
            // Only Font, Icons and LuaScript are on the unzipped list, so panel and atlas are
            // shipped wrapped: an outer archive whose single entry, named after the bundle, holds
            // the bundle itself.
            ShipBundles("Font;Icons;LuaScript");
            Ship("panel.assetbundles", Zip("panel.assetbundles", Zip("Panel.prefab", PANEL_JSON)));
            Ship("atlas.assetbundles", Zip("atlas.assetbundles", Zip("a.txt", "atlas")));
            object loaded = sync ? AssetManager.LoadAssetSync("UI/Panel.prefab") : null;
            if (!sync)
            {
                AssetManager.LoadAsset("UI/Panel.prefab", (go, parm) => loaded = go, null);
                RunFrames(4);
            }
            Assert.Equal("Panel", Assert.IsType<GameObject>(loaded).name);
            // In both modes, each wrapped bundle is first unpacked under its guid name into the
            // persistent unpack folder and loaded from there, and that persistent path is what
            // HasAB is keyed on.
            foreach (string guidName in new[] { "panel.assetbundles", "atlas.assetbundles" })
            {
                string installed = PathData.URL_UNCOMPRESS_ASSET + "/" + guidName;
                Assert.True(PersistentFileUtil.IsExistFile(installed));
                Assert.True(AssetManager.HasAB(PersistentFileUtil.GetPersistentFilePath(installed)));
            }
        }

        [Fact]
        public void TheInstalledVersionIsUsedUntilTheAppShipsNewerResources()
        {
            ShipBundles();
            // No installed version exists yet, so the app counts as new.
            Assert.True(GameVersion.instance.IsNewApp());
            // The installed time is an hour later than the shipped one, so InitGameVersionConfig
            // keeps the installed table: GetGuidName gives panel2, while GetStreamResVO still
            // reads the shipped table.
            WriteResource(GameVersion.VERSION_TIME_NAME, "2020-01-02 10:00");
            string installed = PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_NAME;
            PersistentFileUtil.WriteFile(installed, "{\"abList\":[" + Entry("UI/Panel.prefab", "panel2") + "]}");
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_TIME_NAME, "2020-01-02 11:00");
            GameVersion.instance.InitGameVersionConfig(false);
            Assert.False(GameVersion.instance.IsNewApp());
            Assert.Equal("2020-01-02 11:00", GameVersion.instance.curVersionTime);
            Assert.Equal("panel2.assetbundles", GameVersion.instance.GetGuidName("Assets/ResourcesData/UI/Panel.prefab"));
            Assert.Equal("panel.assetbundles", GameVersion.instance.GetStreamResVO("Assets/ResourcesData/UI/Panel.prefab").guidName);

            // An installed time earlier than the shipped one makes the app new again, and the
            // shipped time and table take over.
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_TIME_NAME, "2020-01-01 11:00");
            GameVersion.instance.InitGameVersionConfig(false);
            Assert.True(GameVersion.instance.IsNewApp());
            Assert.Equal("2020-01-02 10:00", GameVersion.instance.curVersionTime);
            Assert.Equal("panel.assetbundles", GameVersion.instance.GetGuidName("Assets/ResourcesData/UI/Panel.prefab"));
        }

        [Fact]
        public void QueriesAnswerFromTheVersionTablesAndTheFiles()
        {
            ShipBundles();
            Assert.True(AssetManager.HasAsset("UI/Panel.prefab"));
            // Z.prefab is shipped nowhere, yet it counts because UI/Icons is a folder entry;
            // UI/None matches no entry.
            Assert.True(AssetManager.HasAsset("UI/Icons/Z.prefab"));
            Assert.False(AssetManager.HasAsset("UI/None.prefab"));
            // A notABList path counts only once its file is present in persistent storage.
            Assert.False(AssetManager.HasAssetsInNotAB("CustomAsset/c.txt"));
            PersistentFileUtil.WriteFile("CustomAsset/c.txt", "c");
            Assert.True(AssetManager.HasAssetsInNotAB("CustomAsset/c.txt"));
            // A shipped bundle needs no download.
            Assert.False(AssetManager.CheckPathNeedDown("UI/Panel.prefab", out float progress, out int size));

            ResVO panel = GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Panel.prefab");
            // The check fails once the file is deleted. After reshipping it still fails when the
            // current version names hash h2 while the shipped table has h.
            Assert.True(AssetManager.CheckResExists(panel));
            File.Delete(Shipped("panel.assetbundles"));
            Assert.False(AssetManager.CheckResExists(panel));
            Ship("panel.assetbundles", Zip("Panel.prefab", PANEL_JSON));
            GameVersion.instance.InitCurVersionVO("{\"abList\":[" + Entry("UI/Panel.prefab", "panel").Replace("\"h\"", "\"h2\"") + "]}");
            Assert.False(AssetManager.CheckResExists(GameVersion.instance.GetCurResVO("Assets/ResourcesData/UI/Panel.prefab")));
        }

        [Fact]
        public void ADownloadedCustomAssetIsReadWhereItWasWritten()
        {
            ShipBundles();
            PersistentFileUtil.WriteFile("CustomAsset/c.txt", "c");
            // The realPath of a notAB entry points at the persistent copy once one has been
            // written.
            Assert.Equal(PersistentFileUtil.GetPersistentFilePath("CustomAsset/c.txt"), GameVersion.instance.GetCurNotABResVO("CustomAsset/c.txt").realPath);
        }
    }
}
