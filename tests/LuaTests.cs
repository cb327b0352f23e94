/*
 * Starts Lua the way the game does and checks what scripts and C# hand each other. LuaScripts
 * writes a script into StreamingAssets/LuaScript as a .txt file, runs LuaManager.InitLua, and
 * starts the script by its .lua name, so the loader finds the .txt file for it. The tests then
 * call into Lua through GameGlobalData.callLuaFun and getLuaData, through LuaManager's JSON
 * helpers, and through functions of the shipped GameLuaMain script.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GameFrameWork;
using SLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>Runs scripts as the game does: LuaManager starts Lua and the loader reads them from StreamingAssets.</summary>
    public abstract class LuaScripts : EngineState, IDisposable
    {
        /// <summary>Ships script as LuaScript/Test.lua, starts Lua, and gives back what its main() returns.</summary>
        protected object Run(string script)
        {
            WriteScript("Test", script);
            bool started = false;
            // InitLua runs its callback before returning, which the assert checks; start then
            // returns main()'s result.
            LuaManager.InitLua(() => started = true);
            Assert.True(started);
            return LuaManager.luaSvr.start("LuaScript/Test.lua");
        }

        protected LuaTable RunTable(string body)
        {
            // The body is wrapped in a main function, and the cast expects that function to return
            // a table.
            return (LuaTable)Run("function main() " + body + " end");
        }

        protected static void WriteScript(string name, string script)
        {
            Directory.CreateDirectory(Application.streamingAssetsPath + "/LuaScript");
            File.WriteAllText(Application.streamingAssetsPath + "/LuaScript/" + name + ".txt", script);
        }

        /// <summary>
        /// Declared new to hide EngineState's Dispose. Because LuaScripts lists IDisposable again,
        /// the interface call runs this method, which shuts Lua down and clears streamingAssetsPath
        /// before the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            LuaManager.DestoryLua();
            Application.streamingAssetsPath = null;
            base.Dispose();
        }
    }

    public class LuaTests : LuaScripts
    {
        [Fact]
        public void InitLuaRegistersTheBindingsAndStartRunsMainThroughTheLoader()
        {
            // Mod is shipped next to Test, so require('LuaScript.Mod') loads it through the same
            // loader.
            WriteScript("Mod", "return {value = 7}");
            LuaTable main = RunTable("return {mod = require('LuaScript.Mod').value, ping = PingManager ~= nil, file = PersistentFileUtil ~= nil, copy = LuaSamePropertyObjectUtil ~= nil}");
            Assert.True(LuaManager.isInitLua);
            Assert.Equal(100, LuaManager.initLuaProgress);
            Assert.Equal(7.0, main["mod"]);
            Assert.Equal(true, main["ping"]);
            Assert.Equal(true, main["file"]);
            Assert.Equal(true, main["copy"]);

            // After DestoryLua, tables from the old state can no longer be read and throw
            // ObjectDisposedException.
            LuaManager.DestoryLua();
            Assert.Null(LuaManager.luaSvr);
            Assert.False(LuaManager.isInitLua);
            Assert.Throws<ObjectDisposedException>(() => main["mod"]);
        }

        [Fact]
        public void ShippedMainScriptRaisesStartGameLuaMainAfterMainReturnedAndAnswersTheGame()
        {
            Application.streamingAssetsPath = Example.FindAssets() + "/StreamingAssets";
            LuaTable mainTableWhenRaised = null;
            EventData handler = null;
            // The handler is added in the InitLua callback, so it is in place before GameLuaMain
            // starts. The asserts expect START_GAME_LUA_MAIN to be raised only on the next frame,
            // by which time mainTable holds the table start returned.
            LuaManager.InitLua(() => handler = EventManager.instance.AddHandler("START_GAME_LUA_MAIN", (self, type, parms) => mainTableWhenRaised = LuaManager.mainTable));
            LuaManager.mainTable = (LuaTable)LuaManager.luaSvr.start("LuaScript/GameLuaMain.lua");
            Assert.Null(mainTableWhenRaised);
            EngineLoop.RunFrame(0.1f);
            EventManager.instance.DelHandler("START_GAME_LUA_MAIN", handler);
            Assert.Same(LuaManager.mainTable, mainTableWhenRaised);

            // Each lookup takes a file name, an attribute name and a filter, which may be a C#
            // Hashtable or a Lua table; a filter with no matching row gives null.
            GameGlobalData.instance.initLuaData();
            LuaTable row = (LuaTable)GameGlobalData.instance.callLuaFun("BaseDataManager", "getSingleBaseDataByAttr", "LanguageChange", new Hashtable { { "language", "English" } }, false);
            Assert.Equal("en", row["dataName"]);
            LuaTable param = LuaManager.CreatLuaTable();
            param["colorType"] = "#C1";
            Assert.Equal("#3F9FFF", ((LuaTable)GameGlobalData.instance.callLuaFun("BaseDataManager", "getSingleBaseDataByAttr", "ChatColor", param))["color"]);
            Assert.Null(GameGlobalData.instance.callLuaFun("BaseDataManager", "getSingleBaseDataByAttr", "LanguageChange", new Hashtable { { "language", "Klingon" } }, false));
            Assert.Equal(false, GameGlobalData.instance.getLuaData("CityData.isMove"));
            Assert.Equal(3.0, GameGlobalData.instance.getLuaData("UserDeviceInfo.memoryLevel"));

            Instruction instruction = new Instruction(1, 2, null, "1", 0, null, true, 0, "");
            GameGlobalData.instance.callLuaFun("WaitingPanelManager", "Open", true, "wait_1_2", string.Empty, true, instruction);
            Assert.Same(instruction, GameGlobalData.instance.getLuaData("WaitingPanelManager.open.wait_1_2"));
            GameGlobalData.instance.callLuaFun("WaitingPanelManager", "Close", "wait_1_2", true, instruction);
            Assert.Null(GameGlobalData.instance.getLuaData("WaitingPanelManager.open.wait_1_2"));

            Action<object> restart = p => { };
            GameGlobalData.instance.callLuaFun("ConfirmBoxPanelManager", "OpenNoClose", "lost", null, restart, true);
            Assert.Same(restart, GameGlobalData.instance.getLuaData("ConfirmBoxPanelManager.current.callback"));

            LuaTable scene = LuaManager.CreatLuaTable();
            // The update function receives the 33 passed to the first Update. After
            // RemoveUpdateFun the 50 is not added, so delta stays 33.
            double delta = 0;
            ((LuaFunction)LuaManager.mainTable["AddUpdateFun"]).call((Action<LuaTable, double, double>)((t, d, now) => delta += d), scene);
            ((LuaFunction)LuaManager.mainTable["Update"]).call(33, false, 0.0);
            ((LuaFunction)LuaManager.mainTable["RemoveUpdateFun"]).call(scene);
            ((LuaFunction)LuaManager.mainTable["Update"]).call(50, false, 0.0);
            Assert.Equal(33.0, delta);
            // With a = 3 and b = 1, 'a * 2 + b' evaluates to 7.
            Assert.Equal(7.0, ((LuaFunction)LuaManager.mainTable["FormulaByString"]).call("a * 2 + b", new Hashtable { { "a", 3 }, { "b", 1 } }));
        }

        [Fact]
        public void CallLuaFunAndGetLuaDataPassCSharpValuesBothWays()
        {
            Run(@"
Echo = {}
function Echo.types(...)
    local t = {}
    for i = 1, select('#', ...) do t[i] = type((select(i, ...))) end
    return table.concat(t, ',')
end
function Echo.hash(h) h.added = h.n + 1 return h end
function Echo.call(f, x) return f(x) end
function Echo.field(o) return o.cmd + o.socketClientVO.duration end
function Echo.list() return {10, 20, 30, name = 'x'} end
function Echo.key(h, k) return h[k] end
Data = {a = {b = {c = 2}}, text = '中文'}
function main() end");
            GameGlobalData gd = GameGlobalData.instance;
            // getLuaData gives null before initLuaData has run, and the script's values after it.
            Assert.Null(gd.getLuaData("Data.text"));
            gd.initLuaData();

            // Each C# value arrives in Lua as follows: null as nil, a Hashtable and a plain object
            // as userdata, a LuaTable as table, and the value read back through getLuaData as
            // function.
            Assert.Equal("number,string,boolean,nil,userdata,userdata,table,function", gd.callLuaFun("Echo", "types", 1, "s", true, null, new Hashtable(), new object(), LuaManager.CreatLuaTable(), gd.getLuaData("Echo.types")));
            Hashtable h = new Hashtable { { "n", 4 } };
            // The Hashtable is passed by reference, so the script's h.added = 4 + 1 lands in the
            // caller's object.
            Assert.Same(h, gd.callLuaFun("Echo", "hash", h));
            Assert.Equal(5.0, h["added"]);
            Assert.Equal("five", gd.callLuaFun("Echo", "key", new Hashtable { { 5, "five" } }, 5));
            // An int key is found in a Hashtable by the Lua number 5; with key 6 the Dictionary
            // has no entry, and the result is null.
            Assert.Null(gd.callLuaFun("Echo", "key", new Dictionary<int, string> { { 5, "five" } }, 6));
            // A C# Func is callable from Lua, and the Lua 3 comes back formatted as 3 in the
            // string.
            Assert.Equal("got 3", gd.callLuaFun("Echo", "call", (Func<double, string>)(x => "got " + x), 3));
            Assert.Equal(9.0, gd.callLuaFun("Echo", "field", new Instruction(1, 4, null, "1", 0, null, false, 5, "")));
            // getLuaData walks a dotted path, and a missing segment gives null rather than an
            // error.
            Assert.Equal(2.0, gd.getLuaData("Data.a.b.c"));
            Assert.Equal("中文", gd.getLuaData("Data.text"));
            Assert.Null(gd.getLuaData("Data.a.missing.c"));
            Assert.Null(gd.callLuaFun("Echo", "missing"));

            LuaTable list = (LuaTable)gd.callLuaFun("Echo", "list");
            // length() counts only the array part, while enumeration also yields the name entry,
            // giving 4 pairs.
            Assert.Equal(3, list.length());
            Assert.Equal(20.0, list[2]);
            int count = 0;
            foreach (LuaTable.TablePair pair in list)
            {
                count++;
            }
            Assert.Equal(4, count);
        }

        [Fact]
        public void JsonBecomesLuaTablesOrCSharpDataAndObjectsBecomeJson()
        {
            Run("function main() end");
            byte[] bytes = Encoding.UTF8.GetBytes("{\"result\":0,\"name\":\"王\",\"list\":[1,{\"a\":true}],\"none\":null}trailing");
            // Only the first n bytes are parsed, so the JSON text is read and the trailing word is
            // left out.
            LuaTable table = (LuaTable)LuaManager.ByteToCJson(bytes, bytes.Length - "trailing".Length);
            Assert.Equal(0.0, table["result"]);
            Assert.Equal("王", table["name"]);
            Assert.Equal(true, ((LuaTable)((LuaTable)table["list"])[2])["a"]);
            Assert.Null(table["none"]);
            bytes = Encoding.UTF8.GetBytes("[1,null,3]");
            LuaTable list = (LuaTable)LuaManager.ByteToCJson(bytes, bytes.Length);
            // A JSON null inside an array leaves a nil at index 2, while 3 stays at index 3.
            Assert.Equal(new object[] { 1.0, null, 3.0 }, new[] { list[1], list[2], list[3] });
            // The first two bytes, '[1', are not complete JSON, so null comes back.
            Assert.Null(LuaManager.ByteToCJson(bytes, 2));

            // GetJsonData gives C# Hashtable and ArrayList values with numbers as double, and null
            // for text it cannot parse.
            Hashtable data = (Hashtable)LuaManager.GetJsonData("{\"fileInfo\":{\"a\":{\"length\":12}},\"list\":[\"x\"]}");
            Assert.Equal(12.0, ((Hashtable)((Hashtable)data["fileInfo"])["a"])["length"]);
            Assert.Equal("x", ((ArrayList)data["list"])[0]);
            Assert.Null(LuaManager.GetJsonData("{broken"));

            Assert.Equal("{\"deviceId\":\"d1\"}", LuaManager.ObjectToJsonString(new Hashtable { { "deviceId", "d1" } }));
        }
    }
}
