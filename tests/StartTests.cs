/*
 * Boots the game through the example host with the shipped assets and checks the start chain,
 * language choice, pause handling, restart, repair, quit, Lua scene changes, building taps and
 * keyboard lifting. Boot points SceneManager.sceneLoader at Example.BuildScene, so scene loads,
 * including those a restart makes, go through the host; Dispose sets the loader back to null.
 * Frames runs engine frames, and LuaStarted waits until the start screen has set LoginData's
 * state. Listen records sent events as strings such as ON_APPLICATION_PAUSE(True). Many checks
 * read and reset static or singleton state, which outlives each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GameFrameWork;
using SLua;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    /// <summary>The start as the example drives it, the scenes that Lua tables stand behind, the city's buildings and the keyboard.</summary>
    public class StartTests : LuaScripts, IDisposable
    {
        private readonly List<string> _events = new List<string>();

        public new void Dispose()
        {
            SceneManager.sceneLoader = null;
            base.Dispose();
        }

        /// <summary>Starts the game as the example does, with the shipped assets: the start scene through the host's loader, up to its Awake.</summary>
        private void Boot()
        {
            ShipAssets();
            WinsManager.instance.KillAllWin();
            EventManager.instance.Init();
            SceneManager.sceneLoader = Example.BuildScene;
            Example.BuildScene(LevelManager.LOGIN_SCENE);
        }

        /// <summary>Records each sending of the events, with its values.</summary>
        private void Listen(params string[] types)
        {
            foreach (string type in types)
            {
                // The event's values are joined with commas inside the brackets, so an event with
                // none reads APPLICATION_RESTART().
                EventManager.instance.AddHandler(type, (self, t, parms) => _events.Add(t + "(" + string.Join(",", parms) + ")"));
            }
        }

        /// <summary>Runs the frames the start screen takes to reach 100%, where it sets LoginData's state; its last stage comes from Lua's Start.</summary>
        private static void LuaStarted()
        {
            Frames(40);
            Assert.Equal(1.0, GameGlobalData.instance.getLuaData("LoginData.state"));
        }

        [Fact]
        public void ColdStartRunsTheChainToLuaStartAndEachFrameDrivesTheShaderTimeAndLua()
        {
            Boot();
            Frames(1);
            // One frame after boot the frame rate is capped at 30, and the start screen is up,
            // registered as the window of its prefab path.
            Assert.Equal(30, Application.targetFrameRate);
            GameStartProgress screen = LayerManager.instance.MENU.GetComponentInChildren<GameStartProgress>();
            Assert.Equal("Version 2026-12-14 10:00\nGoogleVersion:.", screen.versionTxt.text);
            Assert.Same(screen, WinsManager.instance.GetWin("UI/GameStart/GameStartContent.prefab"));
            LuaStarted();
            UIProgressBar bar = screen.GetComponentInChildren<UIProgressBar>();
            // At 100% the progress bar is full.
            Assert.Equal(1f, bar.value);

            LuaTable scene = LuaManager.CreatLuaTable();
            double delta = -1;
            // Registers a per-frame Lua update for the scene table; the callback gets the delta
            // and the current time.
            LuaManager.addLuaUpdate.call((Action<LuaTable, double, double>)((t, d, now) => delta = d), scene);
            EngineLoop.RunFrame(0.25f);
            float t = Time.unscaledTime;
            // The 0.25 s frame reaches Lua as 250, in milliseconds.
            Assert.Equal(250.0, delta);
            // _RealTime is built from unscaled time as (t/20, t, 2t, 3t).
            Assert.Equal(new Vector4(t / 20, t, t * 2, t * 3), Shader.GetGlobalVector("_RealTime"));
        }

        [Fact]
        public void AwakeReadsTheInstalledVersionBeforeBuglyIsConfiguredAndTakesTheSceneObjects()
        {
            // A version-time file is written into the uncompressed asset folder before boot, and
            // Awake must read it before BuglyAgent is given its app version.
            PersistentFileUtil.InitDirectory();
            Directory.CreateDirectory(PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET));
            PersistentFileUtil.WriteFile(PathData.URL_UNCOMPRESS_ASSET + "/" + GameVersion.VERSION_TIME_NAME, "2030-01-02 03:04");
            LuaManager.InitLua(() => { });
            Boot();
            // The Lua server started before Boot is gone afterwards.
            Assert.Null(LuaManager.luaSvr);
            Assert.Equal("2030-01-02 03:04", GameVersion.instance.curVersionTime);
            Assert.Equal("2030-01-02 03:04", BuglyAgent.appVersion);
            Assert.Equal(PlatformManager.instance.getHardWareUniqueCode, BuglyAgent.user);
            // BuglyAgent takes the hardware code as its user, reports from LogError up and has its
            // exception handler enabled.
            Assert.Equal(LogSeverity.LogError, BuglyAgent.autoReportLogLevel);
            Assert.True(BuglyAgent.exceptionHandlerEnabled);
            GameObject uiRoot = GameObject.Find("UI Root");
            // Awake takes the UI Root from the scene and expects the MENU layer and the UI camera
            // under it.
            Assert.Same(uiRoot, GameManager.instance.uiRoot);
            Assert.Same(uiRoot.transform, LayerManager.instance.MENU.transform.parent);
            Assert.Same(uiRoot.GetComponentInChildren<Camera>(), CameraManager.instance.ui_camera);
        }

        /// <summary>
        /// Cases: a saved French gives fr; no saved value with a zh-CN system gives zh; an unknown
        /// saved name falls to the English row, eng, and with no English row to the plain en.
        /// </summary>
        [Theory]
        [InlineData("French", "en-US", true, "fr")]
        [InlineData(null, "zh-CN", true, "zh")]
        [InlineData("Klingon", "en-US", true, "eng")]
        [InlineData("Klingon", "en-US", false, "en")]
        public void TheLanguageIsTheSavedOneElseTheSystemsThenEnglishThenEn(string saved, string culture, bool englishRow, string chosen)
        {
            Boot();
            // This stub stands in for BaseDataManager with rows looked up by language; the English
            // row is there only when englishRow is set.
            WriteScript("BaseDataManager", "BaseDataManager = {} local rows = {{language = 'French', dataName = 'fr'}, {language = 'ChineseSimplified', dataName = 'zh'}"
                + (englishRow ? ", {language = 'English', dataName = 'eng'}" : "") + "}\n"
                + "function BaseDataManager.getSingleBaseDataByAttr(name, attrs) for _, row in ipairs(rows) do if row.language == attrs.language then return row end end end");
            foreach (string language in new[] { "fr", "zh", "eng", "en" })
            {
                // Each language's resource file holds chosen=<code>, so reading the key chosen
                // shows which file was loaded.
                WriteResource("Localization/" + language + "/ResourcesLanguage.txt", "chosen=" + language);
            }
            Frames(1);
            // Chosen while the game runs, and read by the restart's boot.
            LocalData.data["LocalLanguageKey"] = saved;
            CultureInfo before = CultureInfo.CurrentUICulture;
            // The UI culture is changed only around the restart, whose boot reads it together with
            // the saved key, and is put back in finally.
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            try
            {
                GameManager.instance.RestartGame();
                Frames(5);
            }
            finally
            {
                CultureInfo.CurrentUICulture = before;
            }
            Assert.Equal(chosen, XLocalizationManager.instance.GetResourcesLanguage("chosen"));
        }

        [Fact]
        public void PauseAndResumeReachTheGameAndAResumeIsJudgedByTheTimeAwayOnTheNextFrame()
        {
            Boot();
            Frames(1);
            Listen("ON_APPLICATION_PAUSE");
            try
            {
                // A resume with no pause before it is not reported.
                EngineLoop.SendApplicationPause(false);
                Frames(1);
                Assert.Empty(_events);
                // Away for less than bgTimeout, for bgTimeout with fewer or as many queued replies as count, for maxBgTimeout.
                foreach ((float bg, float maxBg, int count, string resumed) in new[] { (30f, 300f, 10, "False"), (0f, 300f, 1, "False"), (0f, 300f, 0, "True"), (0f, 0f, 10, "True") })
                {
                    LuaManager.bgTimeout = bg;
                    LuaManager.maxBgTimeout = maxBg;
                    LuaManager.socketResponseCount = count;
                    EngineLoop.SendApplicationPause(true);
                    EngineLoop.SendApplicationPause(false);
                    // The pause is sent at once, while the resume waits for the next frame.
                    Assert.Equal(new[] { "ON_APPLICATION_PAUSE(True)" }, _events);
                    Frames(1);
                    Assert.Equal(new[] { "ON_APPLICATION_PAUSE(True)", "ON_APPLICATION_PAUSE(False," + resumed + ")" }, _events);
                    _events.Clear();
                }
            }
            finally
            {
                // The static thresholds outlive the test, so they are set back to their usual
                // values.
                LuaManager.bgTimeout = 30;
                LuaManager.maxBgTimeout = 300;
                LuaManager.socketResponseCount = 10;
            }
        }

        [Fact]
        public void AnErrorConfirmedRestartsOnceTearsDownAndTheHostLoadsTheStartSceneForANewBoot()
        {
            Boot();
            Frames(1);
            GameObject oldStart = GameManager.instance.gameStart, oldRoot = GameManager.instance.uiRoot;
            LuaTable oldMain = LuaManager.mainTable;
            GameObject overlay = GameObject.Find("ResetGameObject_System").transform.Find("ChildGameObject").gameObject;
            Listen("APPLICATION_RESTART");
            // The error opens a confirm box with the text, and calling its callback with null
            // confirms it.
            GameManager.instance.ShowErrorAndRefresh("lost");
            Assert.Equal("lost", GameGlobalData.instance.getLuaData("ConfirmBoxPanelManager.current.text"));
            ((Action<object>)GameGlobalData.instance.getLuaData("ConfirmBoxPanelManager.current.callback"))(null);
            GameManager.instance.RestartGame();
            // The reset overlay shows as soon as the restart is asked for.
            Assert.True(overlay.activeSelf);
            Frames(1);
            Assert.Empty(_events);
            EngineLoop.RunFrame(0.15f);
            // The restart waits: one plain frame sends nothing, and a 0.15 s frame sends
            // APPLICATION_RESTART exactly once.
            Assert.Equal(new[] { "APPLICATION_RESTART()" }, _events);
            // Destroyed Unity objects compare equal to null, so the old start object and UI Root
            // are gone, and a new start object replaces them.
            Assert.True(oldStart == null && oldRoot == null);
            Assert.NotNull(GameManager.instance.gameStart);
            Assert.NotSame(oldStart, GameManager.instance.gameStart);

            Frames(1);
            // The next frame builds a new Lua main table, and the overlay hides once Lua has
            // started.
            Assert.NotSame(oldMain, LuaManager.mainTable);
            LuaStarted();
            Assert.False(overlay.activeSelf);
            // Listening again adds a new handler; exactly two entries in all show that the handler
            // from before the restart no longer fires.
            Listen("APPLICATION_RESTART");
            GameManager.instance.RestartGame();
            Frames(3);
            Assert.Equal(new[] { "APPLICATION_RESTART()", "APPLICATION_RESTART()" }, _events);
        }

        [Fact]
        public void AFixAskedForRepairsTheAssetFoldersAtTheNextStartAndQuitEndsTheLoop()
        {
            Boot();
            Frames(1);
            string stale = PathData.URL_UNCOMPRESS_ASSET + "/stale.assetbundles";
            string copy = Application.persistentDataPath + "/" + DecompressPackage.PACKAGE_NAME + "_0";
            PersistentFileUtil.WriteFile(stale, "x");
            File.WriteAllText(copy, "x");
            // BtnFixGame asks for a repair at the next start, which the restart brings about.
            GameManager.instance.BtnFixGame();
            GameManager.instance.RestartGame();
            Frames(4);
            // After the restart the repair marker is gone, the stale bundle and the package copy
            // are deleted, and the asset folder is made again.
            Assert.False(PersistentFileUtil.IsExistFile(PathData.URL_FIXGAME_FILE));
            Assert.False(PersistentFileUtil.IsExistFile(stale) || File.Exists(copy));
            Assert.True(Directory.Exists(PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET)));
            LuaStarted();

            GameManager.instance.ClearAllCache();
            // ClearAllCache deletes the whole uncompressed asset folder.
            Assert.False(Directory.Exists(PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET)));
            Listen("APPLICATION_QUIT");
            try
            {
                Assert.NotNull(CameraManager.instance.ui_camera);
                GameManager.instance.QuitGame();
                Assert.True(EngineLoop.hasQuit);
                // Quit ends the engine loop, drops the UI camera, sends APPLICATION_QUIT and sets
                // exitGame.
                Assert.Null(CameraManager.instance.ui_camera);
                Assert.Equal(new[] { "APPLICATION_QUIT()" }, _events);
                Assert.True(ObbHttpManager.instance.exitGame);
            }
            finally
            {
                ObbHttpManager.instance.exitGame = false;
                // exitGame and BigDataManager's private _isEnd belong to singletons that outlive
                // the test, so both are set back to false; the private field is reached through
                // reflection.
                typeof(BigDataManager).GetField("_isEnd", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(BigDataManager.instance, false);
            }
        }

        [Fact]
        public void LevelManagerChangesLuaScenesAndTheirUpdatesRunThroughTheMainTable()
        {
            Boot();
            Frames(1);
            WriteScript("Scenes", @"
local log = {}
local function scene(name)
    local s = {name = name, updates = 0, fixed = 0}
    for _, step in ipairs({'BeforeInit', 'Init', 'BeforeDispose', 'Dispose'}) do
        s[step] = function(self, same) log[#log + 1] = self.name .. '.' .. step .. '(' .. tostring(same) .. ')' end
    end
    function s:Update() self.updates = self.updates + 1 end
    function s:FixedUpdate() self.fixed = self.fixed + 1 end
    return s
end
return {a = scene('a'), b = scene('b'), log = function() local text = table.concat(log, ' ') log = {} return text end}");
            // doFile runs the script and returns its table: scenes a and b and a log reader that
            // also empties the log.
            LuaTable scenes = (LuaTable)LuaManager.luaSvr.luaState.doFile("LuaScript/Scenes.lua");
            LuaTable a = (LuaTable)scenes["a"], b = (LuaTable)scenes["b"];
            LuaFunction log = (LuaFunction)scenes["log"];

            LevelManager.instance.ChangeScene(new LuaScene(a, "City"));
            LevelManager.instance.ChangeScene(new LuaScene(b, "City"));
            // Changing from a to b runs a.BeforeDispose before b.BeforeInit and a.Dispose before
            // b.Init; the flag is false for the first scene and true for this second change.
            Assert.Equal("a.BeforeInit(false) a.Init(false) a.BeforeDispose(true) b.BeforeInit(true) a.Dispose(true) b.Init(true)", log.call());
            LuaManager.mainUpdate.call(33, false, 0.0);
            LuaManager.mainFixUpdate.call();
            // The main update and fixed update reach only the current scene, b.
            Assert.Equal(new object[] { 0.0, 0.0, 1.0, 1.0 }, new[] { a["updates"], a["fixed"], b["updates"], b["fixed"] });

            LevelManager.instance.Destroy();
            // Destroy disposes b with the flag false, and after that the main updates no longer
            // reach b: its counts stay at 1.
            Assert.Equal("b.BeforeDispose(false) b.Dispose(false)", log.call());
            LuaManager.mainUpdate.call(33, false, 0.0);
            LuaManager.mainFixUpdate.call();
            Assert.Equal(new object[] { 1.0, 1.0 }, new[] { b["updates"], b["fixed"] });
        }

        [Fact]
        public void BuildingTapsReachTheLuaTableUnlessOverUiMovingOrTwoFingers()
        {
            Boot();
            Frames(1);
            WriteScript("Building", @"
local b = {taps = ''}
for _, f in ipairs({'OnMouseClick', 'OnMouseDown', 'OnMouseUp', 'OnMouseOut'}) do
    b[f] = function(self, item) self.taps = self.taps .. f .. ':' .. item.gameObject.name .. ' ' end
end
return b");
            LuaTable table = (LuaTable)LuaManager.luaSvr.luaState.doFile("LuaScript/Building.lua");
            GameObject building = new GameObject("barracks");
            building.AddComponent<LuaBuildItems>().luaTable = table;
            string[] messages = { "OnPointerDown", "OnPointerUp", "OnPointerClick", "OnPointerExit" };
            foreach (string message in messages)
            {
                UICamera.Notify(building, message, building);
            }
            // Pointer messages map to the table's functions: down, up, click and exit become
            // OnMouseDown, OnMouseUp, OnMouseClick and OnMouseOut, each given the item.
            Assert.Equal("OnMouseDown:barracks OnMouseUp:barracks OnMouseClick:barracks OnMouseOut:barracks ", table["taps"]);

            table["taps"] = string.Empty;
            UICamera.hoveredObject = new GameObject("window");
            // A tap is ignored while a UI object is hovered, while CityData.isMove is true, or
            // while two fingers touch; each flag is set back right after its check.
            UICamera.Notify(building, "OnPointerClick", building);
            UICamera.hoveredObject = null;
            LuaTable cityData = (LuaTable)GameGlobalData.instance.getLuaData("CityData");
            cityData["isMove"] = true;
            UICamera.Notify(building, "OnPointerDown", building);
            cityData["isMove"] = false;
            SceneMove.isTouchTwo = true;
            UICamera.Notify(building, "OnPointerUp", building);
            SceneMove.isTouchTwo = false;
            Assert.Equal(string.Empty, table["taps"]);
        }

        [Fact]
        public void KeyboardTestLiftsItsAnchorOrCallsLuaWhileOneOfItsInputsHasFocus()
        {
            LuaTable lift = RunTable("local t = {} t.f = function(height, anchor) t.height = height t.anchor = anchor end return t");
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.SetParent(uiRoot.transform, false);
            cameraObject.AddComponent<Camera>().orthographic = true;
            // The UI camera is taken from the orthographic camera under UI Root.
            CameraManager.instance.init();
            GameObject panel = new GameObject("chat");
            KeyboardTest keyboard = panel.AddComponent<KeyboardTest>();
            GameObject field = new GameObject("input");
            field.transform.SetParent(panel.transform, false);
            field.transform.localPosition = new Vector3(0f, -6f, 1f);
            UIInput input = field.AddComponent<UIInput>();
            input.label = field.AddComponent<UILabel>();
            input.label.width = input.label.height = 2;

            // The label's bottom edge lies 144 pixels below the screen; the keyboard of this platform has no height.
            Screen.width = 1280;
            Screen.height = 720;
            UIInput.selection = input;
            Frames(10);
            UIAnchor anchor = panel.GetComponent<UIAnchor>();
            Assert.True(anchor.enabled);
            // With the input focused, the panel gets an enabled anchor whose offset lifts the
            // label by 144 pixels, back onto the screen.
            Assert.Equal(144f, anchor.pixelOffset.y, 3);
            UIInput.selection = new GameObject("other").AddComponent<UIInput>();
            Frames(10);
            // Focus on another input puts the offset back to 0.
            Assert.Equal(0f, anchor.pixelOffset.y);

            // With a Lua function set, the height and the anchor go to Lua instead, and the anchor
            // itself is not moved.
            keyboard.SetLuaF((LuaFunction)lift["f"]);
            UIInput.selection = input;
            Frames(10);
            UIInput.selection = null;
            Assert.Equal(144.0, (double)lift["height"], 3);
            Assert.Same(anchor, lift["anchor"]);
            Assert.Equal(0f, anchor.pixelOffset.y);
        }
    }
}
