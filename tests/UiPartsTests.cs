/*
 * Tests a set of game UI components by building scene objects directly, calling their public
 * methods, sending events or NGUI notifications, letting frames pass, and checking what the player
 * would see: label text, mesh data, positions, pooled placeholders and values written into Lua
 * tables. Several shared singletons keep state across calls within a test. These are the
 * localisation, atlas, rich-label, layer, event and window managers. So the order of steps inside
 * each test is part of what it checks. Expected strings come from the Text helper, so they follow
 * whichever language is active.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameFrameWork;
using SLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class UiPartsTests : UiScene
    {
        /// <summary>
        /// Reads a key from Login.txt through the shared localisation manager at the moment of the
        /// call, so after ChangeLg it returns the new language's string.
        /// </summary>
        private static string Text(string key)
        {
            return XLocalizationManager.instance.GetValue("Login.txt", key);
        }

        [Fact]
        public void AControllersIndexSwitchesTheItemsLocalisedKey()
        {
            GameObject go = new GameObject("label");
            UILabel label = go.AddComponent<UILabel>();
            XUILocalize localize = go.AddComponent<XUILocalize>();
            localize.fileName = "Login.txt";
            UIControllerItem_XUILocalizeKeyName item = go.AddComponent<UIControllerItem_XUILocalizeKeyName>();
            // The label shows the localised value rather than the key, so XUILocalize writes the
            // lookup result into the UILabel on the same object.
            localize.Text("Login_tips_1");
            Assert.NotEqual("Login_tips_1", label.text);
            // Saving with indexes 0 and 1 stores Login_tips_1 for both. Then the key changes and
            // only index 1 is saved again, so index 1 maps to Login_tips_2 and index 0 keeps
            // Login_tips_1.
            item.chosenIndexs = new List<int> { 0, 1 };
            item.SaveChange();
            localize.Text("Login_tips_2");
            item.chosenIndexs = new List<int> { 1 };
            // IsChanged is true because the current key and chosen indexes differ from what was
            // saved, and saving clears it.
            Assert.True(item.IsChanged());
            item.SaveChange();
            Assert.False(item.IsChanged());

            UIControllerPiece piece = new UIControllerPiece("state");
            piece.itemList.Add(item);
            // This first assignment of 0 leaves the label at Login_tips_2. Only the later switch
            // back to 0 from another value applies index 0's key.
            piece.selectedIndex = 0;
            Assert.Equal(Text("Login_tips_2"), label.text);
            // Indexes 5 and -1 have no saved key, so the label keeps its text instead of being
            // cleared.
            piece.selectedIndex = 5;
            piece.selectedIndex = -1;
            Assert.Equal(Text("Login_tips_2"), label.text);
            piece.selectedIndex = 0;
            Assert.Equal(Text("Login_tips_1"), label.text);
            piece.selectedIndex = 1;
            Assert.Equal(Text("Login_tips_2"), label.text);

            // OnControllerChanged overwrites the typed text with the key for the piece's current
            // index 1, and it records the piece's name as the item's controller.
            label.text = "typed";
            item.OnControllerChanged(piece);
            Assert.Equal("state", item.controller);
            Assert.Equal(Text("Login_tips_2"), label.text);
            // After ChangeLg the label is filled again from its key, replacing "typed" with the
            // string in the new language.
            label.text = "typed";
            XLocalizationManager.instance.ChangeLg("en");
            Assert.Equal(Text("Login_tips_2"), label.text);
        }

        [Fact]
        public void TheGuideMaskBuildsItsHoleOnStartAndRebuildsOnlyForANewSize()
        {
            GameObject go = new GameObject("mask");
            MeshFilter filter = go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            GuideMask mask = go.AddComponent<GuideMask>();
            mask.SetPosAndSize(0f, 0f, 200f, 100f);
            // Setting the size alone builds nothing. The mesh stays empty until a frame lets the
            // mask start.
            Assert.Empty(filter.mesh.vertices);
            Frames(1);
            // The first four vertices are the outer corners at ±1500, and the last four are the
            // hole's corners at half the size: 200 × 100 gives x ±100 and y ±50. The 24 indices
            // form eight triangles that join each outer edge to the matching inner edge, leaving
            // the centre uncovered.
            Vector3[] v = filter.mesh.vertices;
            Assert.Equal(new[] { -1500f, 1500f, -1500f, 1500f, -100f, 100f, -100f, 100f }, System.Array.ConvertAll(v, p => p.x));
            Assert.Equal(new[] { 1500f, 1500f, -1500f, -1500f, 50f, 50f, -50f, -50f }, System.Array.ConvertAll(v, p => p.y));
            Assert.Equal(new[] { 0, 1, 4, 4, 1, 5, 5, 1, 7, 7, 1, 3, 7, 3, 2, 7, 2, 6, 6, 2, 4, 4, 2, 0 }, filter.mesh.triangles);

            // After the mesh is cleared, the same size with a new position only moves the
            // transform, and the empty vertices show there was no rebuild. A width of 300
            // rebuilds, putting inner vertex 5 at 300 / 2 = 150.
            filter.mesh.Clear();
            mask.SetPosAndSize(10f, 20f, 200f, 100f);
            Assert.Equal(new Vector3(10f, 20f, 0f), go.transform.localPosition);
            Assert.Empty(filter.mesh.vertices);
            mask.SetPosAndSize(10f, 20f, 300f, 100f);
            Assert.Equal(150f, filter.mesh.vertices[5].x);
        }

        [Fact]
        public void TheHudAnchorsArePlacedOnTheUi()
        {
            Screen.width = 1000;
            Screen.height = 500;
            GameObject main = new GameObject("main");
            main.tag = "MainCamera";
            Camera camera = main.AddComponent<Camera>();
            camera.orthographic = true;
            main.transform.localPosition = new Vector3(0f, 0f, -10f);
            HUDTriger hud = new GameObject("hud").AddComponent<HUDTriger>();
            hud.HUD_TOP = new GameObject("top").transform;
            hud.HUD_TOP.SetParent(hud.transform);
            hud.HUD_TOP.localPosition = new Vector3(2f, 1f, 0f);

            // On screen (600, 300) of 1000 x 500; the UI camera's half height is 1, so (0.4, 0.2), at depth 1.
            Near(new Vector3(0.4f, 0.2f, 1f), hud.PosTop());
            // HUD_BOTTOM is unset here, and PosBottom gives the same point as PosTop. Pointing it
            // at the parent at the origin maps it to the screen centre.
            Near(hud.PosTop(), hud.PosBottom());
            hud.HUD_BOTTOM = hud.HUD_TOP.parent;
            Near(new Vector3(0f, 0f, 1f), hud.PosBottom());
            // The anchors go with their character: moved by (-2, -1), its top is at the centre.
            hud.transform.localPosition = new Vector3(-2f, -1f, 0f);
            Near(new Vector3(0f, 0f, 1f), hud.PosTop());
        }

        [Fact]
        public void AtlasMaterialsLoadOnceACopyAndPlaceholdersArePooled()
        {
            WriteResource("UI/Atlas/a.mat", "Unlit/Transparent Colored");
            UIAtlas atlas = new GameObject("atlas").AddComponent<UIAtlas>();
            List<object> loaded = new List<object>();
            // The first callback gets its own parm back, "first". The second gets the material, an
            // instantiated copy named "a(Clone)", and the third request gets that same instance.
            WebUIAtlasManager.instance.GetRes("UI/Atlas/a.mat", (res, parm) => loaded.Add(parm), atlas, "first");
            WebUIAtlasManager.instance.GetRes("UI/Atlas/a.mat", (res, parm) => loaded.Add(res), atlas, null);
            Material material = Assert.IsType<Material>(loaded[1]);
            Assert.Equal("first", loaded[0]);
            Assert.Equal("a(Clone)", material.name);
            WebUIAtlasManager.instance.GetRes("UI/Atlas/a.mat", (res, parm) => loaded.Add(res), atlas, null);
            Assert.Same(material, loaded[2]);
            // checkLoad reports false once these requests have completed.
            Assert.False(WebUIAtlasManager.instance.checkLoad());

            GameObject template = new GameObject("loading");
            WebLoadingUI placeholder = template.AddComponent<WebLoadingUI>();
            placeholder.content = new GameObject("spinner");
            placeholder.content.transform.SetParent(template.transform);
            // The registered template supplies the placeholder, and its content child is the
            // spinner that is shown or hidden.
            WebUIAtlasManager.instance.SetObject(template);
            UISprite sprite = Sprite(atlas, 40, 80);
            // Adding the same sprite twice still leaves one placeholder child. Its scale depends
            // on the sprite's size: 1.5 for this 40 × 80 sprite and 2 for the 20 × 80 one below.
            WebUIAtlasManager.instance.AddSprite(sprite);
            WebUIAtlasManager.instance.AddSprite(sprite);
            Assert.Equal(1, sprite.transform.childCount);
            WebLoadingUI ui = sprite.GetComponentInChildren<WebLoadingUI>();
            Assert.Equal(new Vector3(1.5f, 1.5f, 1f), ui.transform.localScale);
            // While the atlas has no material the spinner stays visible with state 1. Once the
            // material is set it is hidden with state 2. After a frame the placeholder sits
            // inactive under the pool layer, and atlasLoadCompleteMap is empty.
            WebUIAtlasManager.instance.CheckSprite(sprite);
            Assert.True(ui.content.activeSelf && ui.state == 1);

            atlas.spriteMaterial = material;
            WebUIAtlasManager.instance.CheckSprite(sprite);
            Assert.False(ui.content.activeSelf);
            Assert.Equal(2, ui.state);
            Frames(1);
            Assert.Same(LayerManager.instance.LAYER_POOL.transform, ui.transform.parent);
            Assert.False(ui.gameObject.activeSelf);
            Assert.Empty(UIAtlas.atlasLoadCompleteMap);

            // A sprite with no atlas reuses the pooled placeholder, which is reparented,
            // reactivated, shown and rescaled.
            UISprite narrow = Sprite(null, 20, 80);
            WebUIAtlasManager.instance.AddSprite(narrow);
            Assert.Same(narrow.transform, ui.transform.parent);
            Assert.True(ui.gameObject.activeSelf && ui.content.activeSelf);
            Assert.Equal(new Vector3(2f, 2f, 1f), ui.transform.localScale);
            // Removing a sprite whose object is inactive destroys its placeholder after a frame
            // instead of pooling it, and Unity's equality reports the destroyed object as null.
            narrow.gameObject.SetActive(false);
            WebUIAtlasManager.instance.RemoveSprite(narrow);
            Frames(1);
            Assert.True(ui == null);

            // Removing an active sprite pools its placeholder. DestroyAll destroys pooled ones,
            // after which AddSprite attaches no placeholder at all.
            WebUIAtlasManager.instance.AddSprite(sprite);
            WebUIAtlasManager.instance.RemoveSprite(sprite);
            WebLoadingUI pooled = LayerManager.instance.LAYER_POOL.GetComponentInChildren<WebLoadingUI>(true);
            WebUIAtlasManager.instance.DestroyAll();
            Frames(1);
            Assert.True(pooled == null);
            WebUIAtlasManager.instance.AddSprite(sprite);
            Assert.Equal(0, sprite.transform.childCount);
        }

        /// <summary>
        /// Builds a UISprite with the given atlas and size. The width is what changes the
        /// placeholder scale in the atlas test.
        /// </summary>
        private static UISprite Sprite(UIAtlas atlas, int width, int height)
        {
            UISprite sprite = new GameObject("sprite").AddComponent<UISprite>();
            sprite.atlas = atlas;
            sprite.width = width;
            sprite.height = height;
            return sprite;
        }

        [Fact]
        public void TweenSettingsReachTheirNamesakesAndAPathMovesItsTarget()
        {
            TweenSettingManager settings = TweenSettingManager.instance;
            Transform target = new GameObject("mover").transform;
            Tween tween = target.DOLocalPath(new[] { new Vector3(10f, 0f, 0f), new Vector3(10f, 10f, 0f) }, 2f);
            List<string> calls = new List<string>();
            settings.SetEase(tween, Ease.Linear);
            settings.OnWaypointChange(tween, () => calls.Add("waypoint " + target.localPosition));
            settings.OnStepComplete(tween, () => calls.Add("step"));
            settings.OnComplete(tween, () => calls.Add("complete"));
            // The path is 20 units long, run over 2 s with a linear ease, so 0.5 s covers a
            // quarter of it: (5, 0, 0). At 1.5 s the target is 15 units along, at (10, 5, 0), and
            // the waypoint callback logs that position in the frame it fires.
            Frames(1, 0.5f);
            Near(new Vector3(5f, 0f, 0f), target.localPosition);
            Frames(2, 0.5f);
            Near(new Vector3(10f, 5f, 0f), target.localPosition);
            Assert.Equal(new[] { "waypoint (10.00, 5.00, 0.00)" }, calls);
            // At 2.5 s the tween is past its end. It rests on (10, 10, 0) and logs the second
            // waypoint, then step, then complete, in that order.
            Frames(2, 0.5f);
            Near(new Vector3(10f, 10f, 0f), target.localPosition);
            Assert.Equal(new[] { "waypoint (10.00, 5.00, 0.00)", "waypoint (10.00, 10.00, 0.00)", "step", "complete" }, calls);

            Transform curved = new GameObject("curved").transform;
            // The manager's DOLocalPath returns null yet still moves the target along a CatmullRom
            // curve. Halfway through, both coordinates have left zero, and at the end it reaches
            // the last point.
            Assert.Null(settings.DOLocalPath(curved, new[] { new Vector3(0f, 4f, 0f), new Vector3(4f, 4f, 0f) }, 1f, PathType.CatmullRom));
            Frames(1, 0.5f);
            Assert.True(curved.localPosition.x > 0f && curved.localPosition.y > 0f);
            Frames(1, 0.5f);
            Near(new Vector3(4f, 4f, 0f), curved.localPosition);
        }

        [Fact]
        public void RichTextTurnsItsCodesIntoNguisAndMeasuresAndCachesIt()
        {
            LuaTable lua = StartLua("local got = {} function main() return {got = got, link = function(...) got.link = {...} end} end");
            RichLabelManager rich = RichLabelManager.intance;
            ExtendLabel label = new GameObject("rich").AddComponent<ExtendLabel>();
            label.defaultColor = new Color(1f, 0.5f, 0f);
            // The default colour (1, 0.5, 0) becomes FF8000 around the whole text, with a closing
            // [-] at the end. Within it, [#C1] becomes 3F9FFF, [#C2] becomes FFFFFF, [#BR] becomes
            // a newline and [#CEND] becomes [-].
            label.text = "[#C1]gold[#CEND][#BR][#C2]x[#CEND]";
            rich.ForMatColor(label.gameObject);
            Assert.Equal("[FF8000][3F9FFF]gold[-]\n[FFFFFF]x[-][-]", label.text);
            // FormatNguiCode strips bold, colour, [-] and url codes, leaving only printed text.
            // FormatColorCode strips [#..] codes, including one written with a space and a
            // full-width ＃.
            Assert.Equal("Hi y", rich.FormatNguiCode("[b][3F9FFF]Hi[-][/b] [url=x]y[/url]"));
            Assert.Equal("ab", rich.FormatColorCode("[ ＃C12]a[#CEND]b"));

            int calls = 0;
            // A second registration for "{name}" does not replace the first: each {name} becomes
            // "Ann" plus the info "!".
            rich.RegisterTransKeyValues("{name}", (key, info) => "Ann" + info);
            rich.RegisterTransKeyValues("{name}", (key, info) => "Bob");
            // Returning its own key leaves {self} in place. The count pins how many times
            // TransString calls this handler for this input.
            rich.RegisterTransKeyValues("{self}", (key, info) =>
            {
                calls++;
                return key;
            });
            Assert.Equal("Hi Ann!Ann! {self}", rich.TransString("Hi {name}{name} {self}", "!"));
            Assert.Equal(31, calls);

            rich.RegisterLinkKeyHandler("item", (LuaFunction)lua["link"]);
            // The Lua function receives key, value, object and number, and the number arrives as
            // 5.0 because Lua numbers are doubles. An unregistered key such as "none" leaves the
            // recorded call unchanged.
            rich.SendLinkKeyHandler("item", "sword", label.gameObject, 5);
            rich.SendLinkKeyHandler("none", "shield", null, null);
            LuaTable link = (LuaTable)((LuaTable)lua["got"])["link"];
            Assert.Equal(new object[] { "item", "sword", label.gameObject, 5.0 }, new[] { link[1], link[2], link[3], link[4] });

            // Half the size a printed character, the whole size a full-width one; codes are not printed.
            Assert.Equal(40, rich.GetTextWidth("[FF0000]ab[-]中", 20, null));
            // Two half-size characters at size 30 measure 15 + 15 = 30.
            Assert.Equal(30, rich.GetTextWidth("ab", 30, null));
            // Measuring uses a label kept under the pool layer, and a given font is set as its
            // bitmap font.
            Assert.Same(LayerManager.instance.LAYER_POOL.transform, rich.labelObj.transform.parent);
            UIFont font = new GameObject("font").AddComponent<UIFont>();
            rich.GetTextWidth("ab", 30, font);
            Assert.Same(font, rich.labelObj.GetComponent<UILabel>().bitmapFont);

            rich.ClearAllCache();
            // The cache is keyed by text and width, so t0 at width 200 misses. Of 250 inserts,
            // t200 is found but t201 is not. ClearAllCache then empties what was kept.
            for (int i = 0; i < 250; i++)
            {
                rich.AddStringToCache("t" + i, new Hashtable(), 300);
            }
            Assert.NotNull(rich.GetStringMapFromCache("t200", 300));
            Assert.Null(rich.GetStringMapFromCache("t201", 300));
            Assert.Null(rich.GetStringMapFromCache("t0", 200));
            rich.ClearAllCache();
            Assert.Null(rich.GetStringMapFromCache("t0", 300));
        }

        [Fact]
        public void ADragReleaseCallsLuaWithTheItemAndTheSurfaceAndPutsTheItemBack()
        {
            LuaTable lua = StartLua("local got = {} function main() return {got = got, drop = function(t, s) got.t = t got.s = s end} end");
            UIDragDropLuaCallItem item = new GameObject("item").AddComponent<UIDragDropLuaCallItem>();
            item.transform.localPosition = new Vector3(5f, 5f, 0f);
            UICamera.hoveredObject = new GameObject("slot");
            // Without a release function, OnDragEnd leaves the item where it was.
            UICamera.Notify(item.gameObject, "OnDragEnd", null);
            Assert.Equal(new Vector3(5f, 5f, 0f), item.transform.localPosition);
            item.SetLuaReleaseFunc((LuaFunction)lua["drop"]);
            // With one set, the function gets the item's transform and the hovered object, and the
            // item returns to local zero.
            UICamera.Notify(item.gameObject, "OnDragEnd", null);
            LuaTable got = (LuaTable)lua["got"];
            Assert.Same(item.transform, got["t"]);
            Assert.Same(UICamera.hoveredObject, got["s"]);
            Assert.Equal(Vector3.zero, item.transform.localPosition);
        }

        [Fact]
        public void TheStartScreenWeighsItsStagesFollowsItsEventsAndItsFixButtonMarksARepair()
        {
            GameObject win = Object.Instantiate(Resources.Load<GameObject>("UI/GameStart/GameStartContent"));
            WinsManager.instance.RealyOpenWin(win, "UI/GameStart/GameStartContent.prefab", LayerManager.instance.MENU, null);
            GameStartProgress screen = win.GetComponent<GameStartProgress>();
            Frames(1);
            // Stage 1 is 10 % of the bar and stage 2 40 %: half of stage 1, then all of stage 2 on top of stage 1's whole share.
            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, 1, 0.5f, 0.1f, false);
            // 0.5 × 0.1 = 0.05.
            Frames(2);
            Assert.Equal(0.05f, screen.progress.value, 4);
            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, 2, 1f, 0.4f, false);
            Frames(20);
            // 0.1 + 1 × 0.4 = 0.5, shown as "50%".
            Assert.Equal(0.5f, screen.progress.value, 4);
            Assert.Equal("50%", screen.loaingMoveTip.text);
            // A pre-ready goal (0.5 + 0.2 * 0.5) is crept towards by 0.0003 a frame.
            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS", null, 3, 0.2f, 0.5f, true);
            Frames(10);
            // 10 frames × 0.0003 = 0.003 above 0.5.
            Assert.Equal(0.503f, screen.progress.value, 4);

            // The start event shows LoadingTip1, and the update event replaces it with the given
            // string. A show flag of 0 hides a bar and 1 shows it.
            EventManager.instance.SendEvent("START_GAME_START_PROGRESS_TIPS");
            Assert.Equal(Text("LoadingTip1"), screen.loaingTip.GetComponent<UILabel>().text);
            EventManager.instance.SendEvent("UPDATE_GAME_START_PROGRESS_TIPS", null, "unpacking");
            Assert.Equal("unpacking", screen.loaingTip.GetComponent<UILabel>().text);
            EventManager.instance.SendEvent("GAME_START_SET_PROGRESS_SHOW", null, 0);
            EventManager.instance.SendEvent("GAME_START_SET_TIPS_SHOW", null, 1);
            Assert.False(screen.progressBar.activeSelf);
            Assert.True(screen.tipsBar.activeSelf);
            EventManager.instance.SendEvent("DISABLE_GAME_START_PROGRESS");
            Assert.False(screen.enabled);

            // The fix button only opens an alert with the loading9 text. The repair file is
            // written, containing "fixgame", only when the alert's button is clicked.
            UICamera.Notify(screen.fixBtn.gameObject, "OnClick", null);
            GameAlert alert = (GameAlert)WinsManager.instance.GetWin("UI/Alert/GameAlert.prefab");
            Assert.Equal(XLocalizationManager.instance.GetResourcesLanguage("loading9"), alert.TxtContent.text);
            Assert.False(PersistentFileUtil.IsExistFile(PathData.URL_FIXGAME_FILE));
            UICamera.Notify(alert.Btn.gameObject, "OnClick", null);
            Assert.Equal("fixgame", PersistentFileUtil.ReadFile(PathData.URL_FIXGAME_FILE));
        }
    }
}
