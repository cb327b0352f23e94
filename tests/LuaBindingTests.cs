/*
 * Drives bound game classes from Lua scripts and checks the results on both sides. Each test
 * passes a script body to RunTable, which runs it as main() and hands back the table it returns.
 * The test then asserts on that table and on the C# objects it holds. Lua numbers come back to C#
 * as double, which is why most expected values are written as 1.0, 5.0 and so on. Tests that
 * change static fields set them back at the end, because those fields outlive the test.
 */
using System;
using System.Collections;
using System.IO;
using GameFrameWork;
using SLua;
using Xunit;

namespace Program.Tests
{
    /// <summary>Scripts reach the bound classes by their short names, and the rest by reflection.</summary>
    public class LuaBindingTests : LuaScripts
    {
        [Fact]
        public void ScriptsWriteReadAndDeletePersistentFilesAsTextOrBytes()
        {
            // ReadFileByte returns a C# byte array, so bytes.Length is read as a property.
            // WriteFileStream takes an offset and a count, so 'abcdef' from 1 for 3 gives 'bcd',
            // and the table {72, 73} is written as the bytes of 'HI'. The last pcall passes a
            // number where no WriteFile overload accepts one.
            LuaTable r = RunTable(@"
PersistentFileUtil.InitDirectory()
PersistentFileUtil.WriteFile('Text/a.txt', 'hello')
local bytes = PersistentFileUtil.ReadFileByte('Text/a.txt')
PersistentFileUtil.WriteFile('Text/b.bytes', bytes)
PersistentFileUtil.WriteFileStream('Text/c.txt', 'abcdef', 1, 3)
PersistentFileUtil.WriteFileStream('Text/d.txt', {72, 73}, 0, 2)
local r = {b = PersistentFileUtil.ReadFile('Text/b.bytes'), c = PersistentFileUtil.ReadFile('Text/c.txt'), d = PersistentFileUtil.ReadFile('Text/d.txt'),
    len = bytes.Length, path = PersistentFileUtil.GetPersistentFilePath('Text/a.txt')}
PersistentFileUtil.DeleteFile('Text/a.txt')
r.gone = not PersistentFileUtil.IsExistFile('Text/a.txt')
r.ok, r.err = pcall(PersistentFileUtil.WriteFile, 'Text/e.txt', 1)
return r");
            Assert.Equal("hello", r["b"]);
            Assert.Equal("bcd", r["c"]);
            Assert.Equal("HI", r["d"]);
            Assert.Equal(5.0, r["len"]);
            Assert.Equal(PersistentFileUtil.GetPersistentFilePath("Text/a.txt"), r["path"]);
            Assert.Equal(true, r["gone"]);
            Assert.Equal(false, r["ok"]);
            Assert.Contains("No matched override function to call", (string)r["err"]);
        }

        [Fact]
        public void ScriptSetsPingManagerInstanceAndPingsThisMachine()
        {
            // PingManager serves as the component type for AddComponent, and its static instance
            // field is set from Lua. The gone function reads instance afresh on each call, so it
            // can be checked before and after destruction.
            LuaTable r = RunTable(@"
local go = Slua.GetClass('UnityEngine.GameObject')('ping')
PingManager.instance = go:AddComponent(PingManager)
PingManager.instance:StartGetIp('127.0.0.1')
local vo = PingManager.instance:GetPingVO()
return {ip = vo.ip, ms = vo.ms, valid = vo.isvalide, same = PingManager.instance == go:GetComponent(PingManager), gone = function() return PingManager.instance == nil end}");
            Assert.Equal("127.0.0.1", r["ip"]);
            Assert.Equal(1.0, r["valid"]);
            // isvalide comes back as a number, and ms must lie between 0 and the value the last
            // test restores TIMEOUT to.
            Assert.InRange((double)r["ms"], 0, 4000);
            Assert.Equal(true, r["same"]);
            Assert.NotNull(PingManager.instance);
            Assert.Equal(false, ((LuaFunction)r["gone"]).call());
            UnityEngine.Object.Destroy(PingManager.instance.gameObject);
            // Destroy takes effect at the end of the frame, so one frame is run before instance is
            // expected to read as nil.
            Frames(1);
            Assert.Equal(true, ((LuaFunction)r["gone"]).call());
        }

        [Fact]
        public void ARefreshPingsEveryAddressTheScriptSets()
        {
            // updateTime is pushed far below zero. The asserts expect the following GetPingVO call
            // to split ipAllString on commas into cacheList, keeping their order, and to return
            // the first address.
            LuaTable r = RunTable(@"
local manager = Slua.GetClass('UnityEngine.GameObject')('ping'):AddComponent(PingManager)
manager.ipAllString = '127.0.0.1,127.0.0.2'
manager.updateTime = -1000
return {manager = manager, ip = manager:GetPingVO().ip}");
            Assert.Equal("127.0.0.1", r["ip"]);
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, ((PingManager)r["manager"]).cacheList.ConvertAll(vo => vo.ip));
        }

        [Fact]
        public void ScriptsCopyCSharpDataIntoTablesAndTablesIntoNewTables()
        {
            // toLua copies C# values into new tables, and fromLua copies a Lua table into another
            // table. Both are called from C# below, so the Hashtable, ArrayList and PingVO can be
            // passed in as they are.
            LuaTable fns = RunTable(@"
return {
    toLua = function(h, list, obj)
        return {t = LuaSamePropertyObjectUtil.CopyHashtableToLuaTable(h), l = LuaSamePropertyObjectUtil.CopyArrayListToLuaTable(list),
            o = LuaSamePropertyObjectUtil.CopyClassToLuaTable(obj), plain = LuaSamePropertyObjectUtil.CopyObjToLuaTable(5)}
    end,
    fromLua = function()
        local src = {row = {x = 1, y = 's', sub = {z = {w = 2}}}, skip = 5}
        local r = LuaSamePropertyObjectUtil.CopyLuaTableToObj(src)
        return {r = r, fresh = r.row ~= src.row}
    end}");
            PingVO vo = new PingVO("1.2.3.4");
            vo.ms = 5;
            // The Hashtable nests a second Hashtable, a null entry and a PingVO with a null ip, to
            // cover recursion and empty values.
            LuaTable r = (LuaTable)((LuaFunction)fns["toLua"]).call(
                new Hashtable { { "a", 1 }, { "b", "x" }, { "n", new Hashtable { { "c", true } } }, { "none", null }, { "vo", new PingVO(null) } }, new ArrayList { 1, "y" }, vo);
            LuaTable t = (LuaTable)r["t"];
            Assert.Equal(1.0, t["a"]);
            Assert.Equal("x", t["b"]);
            Assert.Equal(true, ((LuaTable)t["n"])["c"]);
            // A null value becomes nil, so the key reads as absent; the PingVO with a null ip
            // still becomes a table, with ms 0.
            Assert.Null(t["none"]);
            Assert.Null(((LuaTable)t["vo"])["ip"]);
            Assert.Equal(0.0, ((LuaTable)t["vo"])["ms"]);
            // The ArrayList is copied into a table indexed from 1, not 0.
            Assert.Equal(1.0, ((LuaTable)r["l"])[1]);
            Assert.Equal("y", ((LuaTable)r["l"])[2]);
            Assert.Equal("1.2.3.4", ((LuaTable)r["o"])["ip"]);
            Assert.Equal(5.0, ((LuaTable)r["o"])["ms"]);
            Assert.Equal(5.0, r["plain"]);

            LuaTable back = (LuaTable)((LuaFunction)fns["fromLua"]).call();
            LuaTable row = (LuaTable)((LuaTable)back["r"])["row"];
            Assert.Equal(1.0, row["x"]);
            Assert.Equal("s", row["y"]);
            Assert.Equal(2.0, ((LuaTable)((LuaTable)row["sub"])["z"])["w"]);
            // In the copy, the top-level number skip is dropped, while the nested table row keeps
            // x, y and sub.z.w. fresh shows that row is a new table, not the source one.
            Assert.Null(((LuaTable)back["r"])["skip"]);
            Assert.Equal(true, back["fresh"]);
        }

        [Fact]
        public void ScriptTunesADynamicBone()
        {
            // A Lua table with x, y and z is assigned to a Vector3 field, and the number 2 to an
            // enum field, which the asserts expect as FreezeAxis.Y.
            LuaTable r = RunTable(@"
local go = Slua.GetClass('UnityEngine.GameObject')('bone')
local bone = go:AddComponent(DynamicBone)
bone.m_Damping = 0.25
bone.m_Gravity = {x = 0, y = -1, z = 0}
bone.m_FreezeAxis = 2
bone.m_Root = go.transform
bone:SetWeight(0.5)
return {bone = bone, weight = bone:GetWeight(), axis = bone.m_FreezeAxis, gravity = bone.m_Gravity.y, root = bone.m_Root == go.transform}");
            DynamicBone bone = (DynamicBone)r["bone"];
            Assert.Equal(0.25f, bone.m_Damping);
            Assert.Equal(-1f, bone.m_Gravity.y);
            Assert.Equal(DynamicBone.FreezeAxis.Y, bone.m_FreezeAxis);
            Assert.Same(bone.transform, bone.m_Root);
            Assert.Equal(0.5f, bone.GetWeight());
            Assert.Equal(0.5, r["weight"]);
            Assert.Equal(2.0, r["axis"]);
            Assert.Equal(-1.0, r["gravity"]);
            Assert.Equal(true, r["root"]);
        }

        [Fact]
        public void ScriptSetsPostProcessingFlagsProfileVignetteAndItsCallback()
        {
            // isOpenProcess and customScale are static and set through the class; the rest are set
            // on the component. The vignette settings are read, changed and assigned back whole
            // before being read again. The delegate field is added to with a {'+=', f} table and
            // removed from with a {'-=', f} table.
            LuaTable r = RunTable(@"
local fx = Slua.GetClass('UnityEngine.GameObject')('cam'):AddComponent(WFX_PostProcessingBehaviour)
WFX_PostProcessingBehaviour.isOpenProcess = true
WFX_PostProcessingBehaviour.customScale = 0.5
fx.isVignetteEndable = true
fx.customWidth = 640
fx.profile = WFX_PostProcessingProfile()
local settings = fx.profile.vignette.settings
settings.intensity = 0.9
settings.mode = 1
settings.center = {x = 0.25, y = 0.75}
fx.profile.vignette.settings = settings
local changed = fx.profile.vignette.settings
local calls = 0
local function onChange() calls = calls + 1 end
fx.OnRenderTextureChange = {'+=', onChange}
return {fx = fx, intensity = changed.intensity, mode = changed.mode, cx = changed.center.x, default = WFX_VignetteModelSettings.defaultSettings.intensity,
    reset = function() fx.profile.vignette:Reset() end, calls = function() return calls end,
    remove = function() fx.OnRenderTextureChange = {'-=', onChange} end}");
            UnityEngine.WFX_PostProcessing.WFX_PostProcessingBehaviour fx = (UnityEngine.WFX_PostProcessing.WFX_PostProcessingBehaviour)r["fx"];
            Assert.True(UnityEngine.WFX_PostProcessing.WFX_PostProcessingBehaviour.isOpenProcess);
            Assert.Equal(0.5f, UnityEngine.WFX_PostProcessing.WFX_PostProcessingBehaviour.customScale);
            Assert.True(fx.isVignetteEndable);
            Assert.Equal(640, fx.customWidth);
            Assert.Equal(0.9f, fx.profile.vignette.settings.intensity);
            Assert.Equal(0.9f, (float)(double)r["intensity"]);
            Assert.Equal(1.0, r["mode"]);
            Assert.Equal(0.25, r["cx"]);
            // Reset on the vignette model brings intensity back to the 0.45 read from
            // defaultSettings.
            Assert.Equal(0.45f, (float)(double)r["default"]);
            ((LuaFunction)r["reset"]).call();
            Assert.Equal(0.45f, fx.profile.vignette.settings.intensity);

            // Invoking the delegate from C# runs the Lua function once; after the '-=' the field
            // is null again, since no other handler was added.
            fx.OnRenderTextureChange();
            Assert.Equal(1.0, ((LuaFunction)r["calls"]).call());
            ((LuaFunction)r["remove"]).call();
            Assert.Null(fx.OnRenderTextureChange);
            UnityEngine.WFX_PostProcessing.WFX_PostProcessingBehaviour.isOpenProcess = false;
            UnityEngine.WFX_PostProcessing.WFX_PostProcessingBehaviour.customScale = 1f;
        }

        [Fact]
        public void ScriptMakesAWaterWaveAndStartsIt()
        {
            // WaterWaveEffect is created with a constructor call, not as a component. Wave is
            // given a table for its position plus true, which the asserts expect to set
            // isIgnoreTimeScale.
            LuaTable r = RunTable(@"
local w = WaterWaveEffect()
w.waveSpeed = 2
w.waveWidth = 0.5
w:Wave({x = 0.25, y = 0.75, z = 0}, true)
return {w = w, speed = w.waveSpeed, ignore = w.isIgnoreTimeScale}");
            WaterWaveEffect wave = (WaterWaveEffect)r["w"];
            Assert.Equal(2f, wave.waveSpeed);
            Assert.Equal(0.5f, wave.waveWidth);
            Assert.True(wave.isIgnoreTimeScale);
            Assert.Equal(2.0, r["speed"]);
            Assert.Equal(true, r["ignore"]);
        }

        [Fact]
        public void AFailureInCSharpBecomesALuaErrorAndALuaErrorGivesCSharpNull()
        {
            // Each case runs under pcall and returns its error message. The cases are: a wrong
            // argument type, a wrong value for a static field, a method called with '.' so self is
            // missing, a C# exception, an unknown method, an unknown class and a module that is
            // not found. Bad is a global whose f raises a Lua error.
            LuaTable r = RunTable(@"
local function err(f) local ok, msg = pcall(f) return msg end
local manager = Slua.GetClass('UnityEngine.GameObject')('p'):AddComponent(PingManager)
Bad = {f = function() error('bad data') end}
return {
    arg = err(function() PersistentFileUtil.GetPersistentFilePath({}) end),
    setter = err(function() PingManager.instance = 5 end),
    self = err(function() manager.GetPingVO() end),
    thrown = err(function() LuaSamePropertyObjectUtil.CopyObjToLuaTable(nil) end),
    missing = err(function() Slua.GetClass('GameFrameWork.EventManager').instance:Nope() end),
    noclass = err(function() Slua.GetClass('No.Such') end),
    nomodule = err(function() require('LuaScript.Missing') end)}");
            Assert.Contains("argument 1: String expected, got table", (string)r["arg"]);
            Assert.Contains("argument 2: PingManager expected, got number", (string)r["setter"]);
            Assert.Contains("object expected for self", (string)r["self"]);
            Assert.Contains("Object reference not set", (string)r["thrown"]);
            Assert.Contains("method 'Nope'", (string)r["missing"]);
            Assert.Contains("no class No.Such", (string)r["noclass"]);
            // require maps the dots in 'LuaScript.Missing' to slashes and adds .lua when it names
            // the file it looked for.
            Assert.Contains("no script 'LuaScript/Missing.lua'", (string)r["nomodule"]);

            // After initLuaData, the error raised in Bad.f reaches C# as a null result rather than
            // as an exception.
            GameGlobalData.instance.initLuaData();
            Assert.Null(GameGlobalData.instance.callLuaFun("Bad", "f"));
        }

        [Fact]
        public void ValuesConvertBothWays()
        {
            // A table is assigned to a Vector3 property, and a Hashtable created in Lua is written
            // with h.k and read with #h and pairs. math.type shows that the float timeScale
            // arrives as a Lua float and the int Count as a Lua integer. A member that does not
            // exist reads as nil.
            LuaTable r = RunTable(@"
local go = Slua.GetClass('UnityEngine.GameObject')('v')
go.transform.localPosition = {x = 1, y = 2, z = 3}
local h = Slua.GetClass('System.Collections.Hashtable')()
h.k = 'v'
local keys = 0
for k, v in pairs(h) do keys = keys + 1 end
return {y = go.transform.localPosition.y, count = h.Count, n = #h, keys = keys,
    f = math.type(Slua.GetClass('UnityEngine.Time').timeScale), i = math.type(h.Count), nothing = go.nothing, hash = h}");
            Assert.Equal(2.0, r["y"]);
            Assert.Equal(1.0, r["count"]);
            Assert.Equal(1.0, r["n"]);
            Assert.Equal(1.0, r["keys"]);
            Assert.Equal("float", r["f"]);
            Assert.Equal("integer", r["i"]);
            Assert.Null(r["nothing"]);
            Assert.Equal("v", ((Hashtable)r["hash"])["k"]);
        }

        [Fact]
        public void LuaFunctionsBecomeDelegatesAndDelegatesAreCalledFromLua()
        {
            // The Lua handler is passed where a delegate is expected and is called with self, the
            // event type and the C# parms array, which Lua indexes from 0. AddHandler's result is
            // what DelHandler takes, so after removal the event carrying 'b' is not recorded.
            LuaTable r = RunTable(@"
local EventManager = Slua.GetClass('GameFrameWork.EventManager')
local got = {}
local function handler(self, type, parms) got[#got + 1] = type .. ':' .. tostring(parms[0]) end
local data = EventManager.instance:AddHandler('LUA_EVENT', handler)
EventManager.instance:SendEvent('LUA_EVENT', nil, 'a')
EventManager.instance:DelHandler('LUA_EVENT', data)
EventManager.instance:SendEvent('LUA_EVENT', nil, 'b')
return {got = table.concat(got, ','), handler = handler}");
            Assert.Equal("LUA_EVENT:a", r["got"]);
            Assert.IsType<LuaFunction>(r["handler"]);
        }

        [Fact]
        public void StaticMembersLiveOnTheClassAndInstanceMembersOnEachObject()
        {
            // Static fields are set once on the class, while updateTime is set on a only, so b
            // keeps 0.
            LuaTable r = RunTable(@"
local LuaManager = Slua.GetClass('GameFrameWork.LuaManager')
LuaManager.socketResponseCount = 3
PingManager.TIMEOUT = 1500
local a = Slua.GetClass('UnityEngine.GameObject')('a'):AddComponent(PingManager)
local b = Slua.GetClass('UnityEngine.GameObject')('b'):AddComponent(PingManager)
a.updateTime = 12
return {a = a.updateTime, b = b.updateTime, timeout = PingManager.TIMEOUT, count = LuaManager.socketResponseCount}");
            Assert.Equal(3, LuaManager.socketResponseCount);
            Assert.Equal(1500.0, PingManager.TIMEOUT);
            Assert.Equal(12.0, r["a"]);
            Assert.Equal(0.0, r["b"]);
            Assert.Equal(1500.0, r["timeout"]);
            Assert.Equal(3.0, r["count"]);
            // Statics are set back so later tests see these values.
            LuaManager.socketResponseCount = 10;
            PingManager.TIMEOUT = 4000;
        }
    }
}
