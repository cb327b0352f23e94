/*
 * These tests drive the window manager through the frames GameStart runs, with a stub window that
 * records every call the manager makes to it. UiScene builds the scene before each test: the UI
 * Root, its camera and the layers. It also records each window event as a "name params" string and
 * supplies helpers that write window prefabs and asset bundles for the tests to load. Queued opens
 * and closes are checked frame by frame. Other tests cover depth stacking, keep times, atlas
 * loads, broadcasts and the shipped alert dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameFrameWork;
using SLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>A window that records what WinsManager asks of it.</summary>
    public class RecordingWindow : Windows
    {
        /// <summary>
        /// Each override below appends one entry, so a test can compare the whole list in order;
        /// OpenWins with a null object records "open " with a trailing space.
        /// </summary>
        public readonly List<string> calls = new List<string>();

        public override void OpenWins(object obj = null, object openParam = null)
        {
            // The base call runs first, so the base open logic has finished before the entry is
            // recorded.
            base.OpenWins(obj, openParam);
            calls.Add("open " + obj);
        }

        public override void GUpdateWins(string updateType, object obj)
        {
            calls.Add(updateType + " " + obj);
        }

        public override void UpdateWins(int winUpdateId, int cmd, object obj)
        {
            calls.Add(cmd + " " + obj);
        }

        public override void DelayRemove(object closeParam)
        {
            calls.Add("delay");
        }

        public override void Dispose()
        {
            calls.Add("dispose");
        }
    }

    /// <summary>The lines of GameStart's frame that drive the windows and the assets.</summary>
    public class WindowFrames : MonoBehaviour
    {
        /// <summary>
        /// The order mirrors GameStart's frame. The unscaled time is copied before
        /// WinsManager.Update, so window timing within a frame reads that frame's clock, and asset
        /// loads advance after the window queue.
        /// </summary>
        private void Update()
        {
            TimeUtil.unscaledTime = Time.unscaledTime;
            WinsManager.instance.Update();
            AssetManager.Update();
        }

        private void LateUpdate()
        {
            // Runs after every Update, so atlas loads started during the frame are checked in the
            // same frame.
            WebUIAtlasManager.instance.LoopCheck();
        }
    }

    /// <summary>
    /// The scene GameStart makes for the windows (UI Root, its camera, the layers), the shipped
    /// Assets, and the window events as they are sent.
    /// </summary>
    public abstract class UiScene : EngineState, IDisposable
    {
        /// <summary>
        /// Each entry is the event name followed by its parameters joined by spaces, for example
        /// "WINDOW_LIFE_READY_OPEN UI/T/A.prefab True"; tests that inspect the background flag
        /// split an entry on spaces and take the third field.
        /// </summary>
        protected readonly List<string> events = new List<string>();

        protected UiScene()
        {
            // Windows and handlers left behind by an earlier test are removed before the new
            // handlers are registered.
            WinsManager.instance.KillAllWin();
            EventManager.instance.Init();
            // The list is the set of window events the tests look at; the names are kept exactly
            // as the manager sends them, including WINDOW_LIEF_READY_CLOSE.
            foreach (string type in new[] { "WINDOW_LIFE_READY_OPEN", "WINDOW_OPEN", "WINDOW_LIEF_READY_CLOSE", "WINDOW_CLOSE", "WINDOW_SHOW", "WINDOW_LOAD_STOP" })
            {
                EventManager.instance.AddHandler(type, (self, name, parms) => events.Add(name + " " + string.Join(" ", parms)));
            }
            ShipAssets();
            XLocalizationManager.instance.ChangeLg("en");
            // UI Root and its orthographic camera are created before CameraManager and
            // LayerManager are initialised, so those init calls run against a scene that already
            // holds them.
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            camera.transform.SetParent(uiRoot.transform);
            CameraManager.instance.init();
            LayerManager.instance.init();
            // Without this component no frame would drive WinsManager or AssetManager, and queued
            // operations would never run.
            new GameObject("GameStart").AddComponent<WindowFrames>();
        }

        /// <summary>
        /// Because the class lists IDisposable again, this new method is the one xUnit calls after
        /// each test; it tears down Lua, the hovered UI object and the atlases before the base
        /// engine cleanup runs.
        /// </summary>
        public new void Dispose()
        {
            LuaManager.DestoryLua();
            UICamera.hoveredObject = null;
            WebUIAtlasManager.instance.DestroyAll();
            base.Dispose();
        }

        /// <summary>Starts Lua and the shipped main script as GameStart does, then runs script's main() and gives back its table.</summary>
        protected static LuaTable StartLua(string script)
        {
            // The script is written under the .txt name but started as UiTest.lua, the same way
            // the main script is started.
            File.WriteAllText(Application.streamingAssetsPath + "/LuaScript/UiTest.txt", script);
            // InitLua is handed a callback that starts the shipped main script and stores its
            // table, so LuaManager.mainTable is set before the global data is read.
            LuaManager.InitLua(() => LuaManager.mainTable = (LuaTable)LuaManager.luaSvr.start("LuaScript/GameLuaMain.lua"));
            GameGlobalData.instance.initLuaData();
            return (LuaTable)LuaManager.luaSvr.start("LuaScript/UiTest.lua");
        }

        /// <summary>Writes a window prefab of RecordingWindow with the given fields.</summary>
        protected void WritePanel(string path, string fields = "")
        {
            // The fields text goes verbatim into a JSON object, so callers pass ready-quoted pairs
            // such as "\"keepTime\":-1"; the prefab name is the path's file name without its
            // extension.
            WriteResource(path, "{\"name\":\"" + Path.GetFileNameWithoutExtension(path) + "\",\"components\":[{\"type\":\"Program.Tests.RecordingWindow\",\"fields\":{" + fields + "}}]}");
        }

        /// <summary>Opens a window at once, as GameAlert and GameStart do.</summary>
        protected RecordingWindow OpenNow(string prefab, GameObject layer, string fields = "")
        {
            WritePanel(prefab, fields);
            // Resources.Load takes the path without ".prefab", so the extension is stripped before
            // loading.
            GameObject win = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab.Replace(".prefab", string.Empty)));
            // RealyOpenWin skips the queue, so the window is open as soon as this returns and
            // tests need no frames before using it.
            WinsManager.instance.RealyOpenWin(win, prefab, layer, null);
            return win.GetComponent<RecordingWindow>();
        }

        /// <summary>The bundle mode on a shipped version of one bundle holding asset (under Assets/ResourcesData), loaded over later frames.</summary>
        protected void ShipBundle(string asset, string content)
        {
            // Switching off synchronous bundle loading makes the load complete over later frames,
            // which is what the close-during-load and atlas tests depend on.
            AssetManager.isSyncLoadAB = false;
            Ship("b.assetbundles", Zip(Path.GetFileName(asset), content));
            // The version list maps the asset's full path to the single bundle; the hash value is
            // not checked by these tests.
            ShipVersion("Assets/ResourcesData", "{\"abList\":[{\"pathName\":\"Assets/ResourcesData/" + asset + "\",\"guidName\":\"b.assetbundles\",\"abHash\":\"h\"}]}", string.Empty);
        }
    }

    /// <summary>
    /// Every test builds a fresh UiScene, so the window manager and the event list start empty.
    /// </summary>
    public class WindowsTests : UiScene
    {
        private const string A = "UI/T/A.prefab";

        [Fact]
        public void AWindowOpensOnTheSecondFrameAndClosesOverTheNextTwo()
        {
            WritePanel(A);
            Windows back = null;
            // OpenWin only queues the open, and the callback fires once the window exists.
            WinsManager.instance.OpenWin(A, LayerManager.instance.UI, "data", win => back = win);
            // A queued open already counts as showing, before any frame has run.
            Assert.True(WinsManager.instance.isWindowShowing(A));
            Frames(1);
            // The first frame sends only the ready-open event with its flag; no window instance
            // exists yet.
            Assert.Equal(new[] { "WINDOW_LIFE_READY_OPEN " + A + " True" }, events);
            Assert.Null(WinsManager.instance.GetWin(A));
            Frames(1);
            RecordingWindow win = (RecordingWindow)WinsManager.instance.GetWin(A);
            // The second frame creates the window and hands the same instance to the callback.
            Assert.Same(win, back);
            Assert.Equal(new[] { "open data" }, win.calls);
            Assert.Same(LayerManager.instance.UI.transform, win.transform.parent);
            Assert.True(win.isAlive && win.gameObject.activeInHierarchy);
            Assert.Equal("WINDOW_OPEN " + A, events[1]);

            // Time is read before the close so that removeTime can be checked against a range
            // covering the two closing frames.
            double closing = ServerTimeManager.instance.curTime;
            WinsManager.instance.CloseWin(A, false);
            Frames(1);
            // The close also takes two frames: the ready-close event arrives first while the
            // window is still alive, and the close event follows once it has been deactivated.
            Assert.Equal("WINDOW_LIEF_READY_CLOSE " + A, events[2]);
            Assert.True(win.isAlive);
            Frames(1);
            Assert.Equal("WINDOW_CLOSE " + A, events[3]);
            Assert.False(win.isAlive || win.gameObject.activeSelf);
            Assert.InRange(win.removeTime, closing, ServerTimeManager.instance.curTime);

            // Reopening reuses the hidden instance rather than making a new one, so its call list
            // keeps growing.
            WinsManager.instance.OpenWin(A, LayerManager.instance.UI, "again");
            Frames(2);
            Assert.Same(win, WinsManager.instance.GetWin(A));
            Assert.Equal(new[] { "open data", "open again" }, win.calls);
            Assert.True(win.isAlive && win.gameObject.activeSelf);
        }

        [Fact]
        public void TheQueueTakesOneOperationAFrameAndWaitsOutTheFreezes()
        {
            const string frozen = "UI/T/Frozen.prefab";
            const string delayed = "UI/T/Delayed.prefab";
            // openForzen makes the queue hold for one second after this window opens; delayClose
            // of 0.5 makes a close go through DelayRemove.
            WritePanel(frozen, "\"openForzen\":1");
            WritePanel(delayed, "\"delayClose\":0.5");
            WinsManager.instance.OpenWin(frozen, LayerManager.instance.UI);
            WinsManager.instance.OpenWin(delayed, LayerManager.instance.TIPS);
            Frames(2);
            Assert.NotNull(WinsManager.instance.GetWin(frozen));
            // Four frames of 0.2 s add up to 0.8 s, still inside the one-second freeze, so the
            // second queued open has not started.
            Frames(4, 0.2f);
            Assert.Equal(2, events.Count);
            Assert.True(WinsManager.instance.isWindowShowing(delayed));
            // This 0.3 s frame brings the time to 1.1 s, past the freeze, so the delayed window's
            // ready-open is sent.
            Frames(1, 0.3f);
            Assert.Equal("WINDOW_LIFE_READY_OPEN " + delayed + " True", events[2]);
            Frames(1);
            RecordingWindow win = (RecordingWindow)WinsManager.instance.GetWin(delayed);

            WinsManager.instance.CloseWin(delayed, false);
            Frames(1);
            // The close calls DelayRemove, recorded after the open, rather than deactivating the
            // window at once.
            Assert.Equal("delay", win.calls[1]);
            Frames(4);
            Assert.True(win.isAlive);
            Frames(1, 0.2f);
            Assert.False(win.isAlive);
        }

        [Fact]
        public void ACloseDuringTheLoadCancelsTheOpen()
        {
            ShipBundle("UI/T/Slow.prefab", "{\"name\":\"Slow\",\"components\":[{\"type\":\"Program.Tests.RecordingWindow\"}]}");
            WinsManager.instance.OpenWin("UI/T/Slow.prefab", LayerManager.instance.UI);
            // The close is queued behind an open whose bundle is still loading.
            WinsManager.instance.CloseWin("UI/T/Slow.prefab", false);
            Frames(2);
            // Two frames in, the bundle load has not finished and the window still counts as
            // showing.
            Assert.True(WinsManager.instance.isWindowShowing("UI/T/Slow.prefab"));
            Frames(10);
            // Once the load finishes, the pending close cancels it: a load-stop event is sent, no
            // open event, and no instance or clone is left.
            Assert.Contains("WINDOW_LOAD_STOP UI/T/Slow.prefab", events);
            Assert.DoesNotContain("WINDOW_OPEN UI/T/Slow.prefab", events);
            Assert.False(WinsManager.instance.HasInstance("UI/T/Slow.prefab"));
            Assert.Null(GameObject.Find("Slow(Clone)"));

            // The cancelled load leaves nothing behind that would block a later open of the same
            // prefab.
            WinsManager.instance.OpenWin("UI/T/Slow.prefab", LayerManager.instance.UI);
            Frames(10);
            Assert.True(WinsManager.instance.GetWin("UI/T/Slow.prefab").isAlive);
        }

        [Fact]
        public void ALayersWindowsStackByOpenTimeAndAskedWindowsAnswer()
        {
            GameObject ui = LayerManager.instance.UI;
            RecordingWindow a = OpenNow("UI/T/A.prefab", ui);
            Frames(1);
            RecordingWindow b = OpenNow("UI/T/B.prefab", ui);
            Frames(1);
            RecordingWindow c = OpenNow("UI/T/C.prefab", ui);
            // Each window opened in a layer is placed 1000 above the last, starting at 10000.
            Assert.Equal(new[] { 10000, 11000, 12000 }, new[] { a.winDepth, b.winDepth, c.winDepth });
            Assert.True(WinsManager.instance.WinIsTopInLayer("UI/T/C.prefab"));
            Frames(1);
            WinsManager.instance.ShowWin("UI/T/A.prefab");
            // Showing A lifts it to the top depth and moves B and C down one step each, keeping
            // their order.
            Assert.Equal(new[] { 12000, 10000, 11000 }, new[] { a.winDepth, b.winDepth, c.winDepth });
            Assert.True(WinsManager.instance.WinIsTopInLayer("UI/T/A.prefab"));
            Assert.False(WinsManager.instance.WinIsTopInLayer("UI/T/C.prefab"));
            // Hiding deactivates A but keeps it alive, and C becomes the top window in the layer
            // again.
            WinsManager.instance.HideWin("UI/T/A.prefab");
            Assert.False(a.gameObject.activeSelf);
            Assert.True(a.isAlive);
            Assert.True(WinsManager.instance.WinIsTopInLayer("UI/T/C.prefab"));
            Assert.Equal(3, WinsManager.instance.GetWindowsByLayer(ui).Count);
            // With true, the query leaves out the listed prefab and the hidden A, so only B
            // remains.
            Assert.Equal(new ArrayList { b }, WinsManager.instance.GetWindowsByLayer(ui, new ArrayList { "UI/T/C.prefab" }, true));

            Assert.True(WinsManager.instance.HasWinOpenInLayer(ui, new ArrayList { "UI/T/B.prefab" }));
            // B and C are both excluded here and A is hidden, so the layer has no other open
            // window.
            Assert.False(WinsManager.instance.HasWinOpenInLayer(ui, new ArrayList { "UI/T/B.prefab", "UI/T/C.prefab" }));
            WinsManager.instance.OpenWin("UI/T/D.prefab", ui);
            // The queued, not yet loaded D already counts as open in the layer.
            Assert.True(WinsManager.instance.HasWinOpenInLayer(ui, new ArrayList { "UI/T/B.prefab", "UI/T/C.prefab" }));
            Assert.False(WinsManager.instance.HasWinOpenInLayer(LayerManager.instance.TIPS, null));
            // One showing view in the list is enough; the unknown prefab is ignored.
            Assert.True(WinsManager.instance.CheckHasViewShow(new[] { "UI/T/None.prefab", "UI/T/A.prefab" }));
            Assert.True(WinsManager.instance.HasInstance("UI/T/B.prefab"));
        }

        [Fact]
        public void TheBackgroundFlagFollowsTheLayerAndThePanel()
        {
            LayerManager layers = LayerManager.instance;
            // The layers and panel names pair up by index, and the expected flags below follow
            // that same order, one per window.
            GameObject[] on = { layers.MENU, layers.EFFECT, layers.EFFECT, layers.TIPS, layers.TIPS, layers.TOP_UI };
            string[] names = { "A", "ConfirmBoxPanel", "E", "T", "CommonToolTip", "Top" };
            for (int i = 0; i < names.Length; i++)
            {
                OpenNow("UI/T/" + names[i] + ".prefab", on[i]);
                WinsManager.instance.ShowWin("UI/T/" + names[i] + ".prefab");
            }
            // The flag is the third field of each WINDOW_SHOW entry: the name, the prefab path,
            // and then the flag.
            Assert.Equal(new[] { "False", "True", "False", "True", "False", "True" }, events.FindAll(e => e.StartsWith("WINDOW_SHOW")).ConvertAll(e => e.Split(' ')[2]));
        }

        [Fact]
        public void ClosedWindowsAreDestroyedOnceTheirKeepTimeHasPassed()
        {
            GameObject ui = LayerManager.instance.UI;
            // A keepTime of -1 is never destroyed, 60000 waits after its removeTime, and 0 belongs
            // to a window that stays open here.
            RecordingWindow kept = OpenNow("UI/T/Kept.prefab", ui, "\"keepTime\":-1");
            RecordingWindow timed = OpenNow("UI/T/Timed.prefab", ui, "\"keepTime\":60000");
            RecordingWindow open = OpenNow("UI/T/Open.prefab", ui, "\"keepTime\":0");
            // CloseWinType closes every window in the layer except the listed ones and returns
            // those it closed.
            Assert.Equal(new ArrayList { kept, timed }, WinsManager.instance.CloseWinType(ui, new ArrayList { "UI/T/Open.prefab" }));
            Assert.False(kept.isAlive || timed.isAlive);
            Assert.True(open.isAlive);

            WinsManager.instance.CheckDispose();
            Frames(1);
            // Here == null is Unity's overloaded comparison, which becomes true once the object is
            // destroyed; the C# reference stays usable, which is why timed.calls can still be read
            // below.
            Assert.True(timed != null && kept != null);
            // Moving removeTime back 61000 puts the timed window past its 60000 keep time; the
            // kept window survives even with a removeTime of 0.
            timed.removeTime -= 61000;
            kept.removeTime = 0;
            WinsManager.instance.CheckDispose();
            Frames(1);
            Assert.True(timed == null && kept != null);
            // The destroy ends with the window's own Dispose.
            Assert.Equal("dispose", timed.calls[timed.calls.Count - 1]);
            Assert.False(WinsManager.instance.HasInstance("UI/T/Timed.prefab"));

            WinsManager.instance.OpenWin("UI/T/A.prefab", ui);
            // KillAllWin also drops the still-queued open of A and destroys every window,
            // including the kept and open ones.
            WinsManager.instance.KillAllWin();
            Frames(3);
            Assert.True(open == null && kept == null);
            Assert.False(WinsManager.instance.isWindowShowing("UI/T/A.prefab") || WinsManager.instance.HasInstance("UI/T/Kept.prefab"));
        }

        [Fact]
        public void NoWindowIsDestroyedWhileAnAtlasLoads()
        {
            ShipBundle("UI/Atlas/a.txt", "material");
            RecordingWindow win = OpenNow("UI/T/A.prefab", LayerManager.instance.UI);
            // The window is closed and hidden before the atlas load starts, so it is already
            // waiting to be destroyed.
            WinsManager.instance.CloseWin("UI/T/A.prefab", true);
            Frames(2);
            object loaded = null;
            WebUIAtlasManager.instance.GetRes("UI/Atlas/a.txt", (res, parm) => loaded = res, new GameObject("atlas").AddComponent<UIAtlas>(), null);
            WinsManager.instance.CheckDispose();
            Frames(1);
            // While the atlas is loading, CheckDispose leaves the closed window in place.
            Assert.True(win != null && loaded == null);
            Frames(10);
            // After the bundle loads, the callback receives the shipped text asset, and the next
            // CheckDispose destroys the window.
            Assert.Equal("material", Assert.IsType<TextAsset>(loaded).text);
            WinsManager.instance.CheckDispose();
            Frames(1);
            Assert.True(win == null);
        }

        [Fact]
        public void BroadcastsReachTheLiveWindowsOfTheirId()
        {
            RecordingWindow a = OpenNow("UI/T/Id7.prefab", LayerManager.instance.UI, "\"WinUpdateId\":7");
            RecordingWindow b = OpenNow("UI/T/Id8.prefab", LayerManager.instance.UI, "\"WinUpdateId\":8");
            // Shares id 7 with the first window but is closed before the broadcasts, so it must
            // receive neither.
            RecordingWindow c = OpenNow("UI/T/Closed7.prefab", LayerManager.instance.UI, "\"WinUpdateId\":7");
            WinsManager.instance.RealyCloseWin("UI/T/Closed7.prefab", false);
            // updateAllWin reaches every live window whatever its id; UpdateOneWins reaches only
            // live windows with the given id.
            WinsManager.instance.updateAllWin("gold", 5);
            WinsManager.instance.UpdateOneWins(7, 2, "x");
            Assert.Equal(new[] { "open ", "gold 5", "2 x" }, a.calls);
            Assert.Equal(new[] { "open ", "gold 5" }, b.calls);
            Assert.Equal(new[] { "open " }, c.calls);
        }

        [Fact]
        public void TheAlertShowsItsTextsAndButtonsAndCallsBackOnAClick()
        {
            object clicked = null;
            // The alert opens at once in the EFFECT layer with a single button; the click passes
            // the given parameter to the callback.
            GameAlert.CallAlertWindow("Broken", "OK", p => clicked = p, "param");
            GameAlert alert = (GameAlert)WinsManager.instance.GetWin("UI/Alert/GameAlert.prefab");
            Assert.Same(LayerManager.instance.EFFECT.transform, alert.transform.parent);
            Assert.Equal("Broken", alert.TxtContent.text);
            Assert.Equal("OK", alert.ButtonLabel.text);
            Assert.False(alert.Btn1.gameObject.activeSelf);
            UICamera.Notify(alert.Btn.gameObject, "OnClick", null);
            Assert.Equal("param", clicked);

            // The second call reuses the same alert, shows the second button with its Cancel
            // label, and places the two buttons at x 0 and 240.
            GameAlert.CallAlertWindowTwo("Repair?", "Yes", p => clicked = "two", null);
            Assert.Same(alert, WinsManager.instance.GetWin("UI/Alert/GameAlert.prefab"));
            Assert.True(alert.Btn1.gameObject.activeSelf);
            Assert.Equal("Cancel", alert.ButtonLabel1.text);
            Assert.Equal(new[] { 0f, 240f }, new[] { alert.Btn.transform.localPosition.x, alert.Btn1.transform.localPosition.x });
            UICamera.Notify(alert.Btn.gameObject, "OnClick", null);
            Assert.Equal("two", clicked);
            Frames(1);
            UICamera.Notify(alert.Btn1.gameObject, "OnClick", null);
            // A click on the second button closes the alert, which takes the usual close frames.
            Frames(2);
            Assert.False(alert.isAlive || alert.gameObject.activeSelf);

            // Destroying the alert and running CheckDispose removes the instance, and the next
            // call builds a new one with the new text.
            GameAlert.DestoryAlertWindow();
            Frames(2);
            WinsManager.instance.CheckDispose();
            Frames(1);
            Assert.True(alert == null);
            GameAlert.CallAlertWindow("Again", "OK", null);
            Assert.Equal("Again", ((GameAlert)WinsManager.instance.GetWin("UI/Alert/GameAlert.prefab")).TxtContent.text);
        }
    }
}
