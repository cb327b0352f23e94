using System.IO;
using GameFrameWork;
using SLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The start: scenes that Lua tables stand behind, and the city's buildings.</summary>
    public class StartTests : LuaScripts
    {
        /// <summary>Ships the game's scripts, starts the main one and takes its functions, as GameStart does.</summary>
        private void StartMain()
        {
            foreach (string file in Directory.GetFiles(LuaTests.FindRepoFolder("Assets/StreamingAssets/LuaScript")))
            {
                WriteScript(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
            }
            LuaManager.InitLua(() => { });
            LuaManager.mainTable = (LuaTable)LuaManager.luaSvr.start("LuaScript/GameLuaMain.lua");
            GameGlobalData.instance.initLuaData();
            LuaManager.mainUpdate = (LuaFunction)LuaManager.mainTable["Update"];
            LuaManager.mainFixUpdate = (LuaFunction)LuaManager.mainTable["FixedUpdate"];
            LuaManager.addLuaUpdate = (LuaFunction)LuaManager.mainTable["AddUpdateFun"];
            LuaManager.removeLuaUpdate = (LuaFunction)LuaManager.mainTable["RemoveUpdateFun"];
            LuaManager.addLuaFixedUpdate = (LuaFunction)LuaManager.mainTable["AddFixedUpdateFun"];
            LuaManager.removeLuaFixedUpdate = (LuaFunction)LuaManager.mainTable["RemoveFixedUpdateFun"];
        }

        [Fact]
        public void LevelManagerChangesLuaScenesAndTheirUpdatesRunThroughTheMainTable()
        {
            StartMain();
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
            LuaTable scenes = (LuaTable)LuaManager.luaSvr.luaState.doFile("LuaScript/Scenes.lua");
            LuaTable a = (LuaTable)scenes["a"], b = (LuaTable)scenes["b"];
            LuaFunction log = (LuaFunction)scenes["log"];

            LevelManager.instance.ChangeScene(new LuaScene(a, "City"));
            LevelManager.instance.ChangeScene(new LuaScene(b, "City"));
            Assert.Equal("a.BeforeInit(false) a.Init(false) a.BeforeDispose(true) b.BeforeInit(true) a.Dispose(true) b.Init(true)", log.call());
            LuaManager.mainUpdate.call(33, false, 0.0);
            LuaManager.mainFixUpdate.call();
            Assert.Equal(new object[] { 0.0, 0.0, 1.0, 1.0 }, new[] { a["updates"], a["fixed"], b["updates"], b["fixed"] });

            LevelManager.instance.Destroy();
            Assert.Equal("b.BeforeDispose(false) b.Dispose(false)", log.call());
            LuaManager.mainUpdate.call(33, false, 0.0);
            LuaManager.mainFixUpdate.call();
            Assert.Equal(new object[] { 1.0, 1.0 }, new[] { b["updates"], b["fixed"] });
        }

        [Fact]
        public void BuildingTapsReachTheLuaTableUnlessOverUiMovingOrTwoFingers()
        {
            StartMain();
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
            Assert.Equal("OnMouseDown:barracks OnMouseUp:barracks OnMouseClick:barracks OnMouseOut:barracks ", table["taps"]);

            table["taps"] = string.Empty;
            UICamera.hoveredObject = new GameObject("window");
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
            RunFrames(10);
            UIAnchor anchor = panel.GetComponent<UIAnchor>();
            Assert.True(anchor.enabled);
            Assert.Equal(144f, anchor.pixelOffset.y, 3);
            UIInput.selection = new GameObject("other").AddComponent<UIInput>();
            RunFrames(10);
            Assert.Equal(0f, anchor.pixelOffset.y);

            keyboard.SetLuaF((LuaFunction)lift["f"]);
            UIInput.selection = input;
            RunFrames(10);
            UIInput.selection = null;
            Assert.Equal(144.0, (double)lift["height"], 3);
            Assert.Same(anchor, lift["anchor"]);
            Assert.Equal(0f, anchor.pixelOffset.y);
        }

        private static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.RunFrame(0.1f);
            }
        }
    }
}
