using System;
using System.Text;
using System.Text.Json;
using SLua;

namespace GameFrameWork
{
    /// <summary>
    /// Starts and closes the game's Lua, holds the main script's table and the functions GameStart
    /// takes from it, the switches the scripts read, and turns JSON into Lua or C# data.
    /// </summary>
    public class LuaManager
    {
        /// <summary>Dynamic resources download through DynamicDownManager when on.</summary>
        public static bool OPEN_DYNAMIC_DOWN = false;
        public static bool isDebugDevelop;
        public static bool isShowLog;
        public static bool isGuid;
        public static bool isWorldNetwork;
        /// <summary>realtimeSinceStartup when GameStart woke.</summary>
        public static float startupTime;
        /// <summary>After a resume from the background, this many queued replies mean the replies are requested again.</summary>
        public static int socketResponseCount = 10;
        /// <summary>Seconds in the background after which the queued replies are counted.</summary>
        public static float bgTimeout = 30;
        /// <summary>Seconds in the background after which the replies are always requested again.</summary>
        public static float maxBgTimeout = 300;
        public static LuaSvr luaSvr;
        /// <summary>What the main script's main() returned.</summary>
        public static LuaTable mainTable;
        public static LuaFunction mainUpdate;
        public static LuaFunction mainFixUpdate;
        public static LuaFunction addLuaUpdate;
        public static LuaFunction removeLuaUpdate;
        public static LuaFunction addLuaFixedUpdate;
        public static LuaFunction removeLuaFixedUpdate;
        /// <summary>True from InitLua until DestoryLua; initLuaProgress is the part of the bindings registered, in percent.</summary>
        public static bool isInitLua;
        public static int initLuaProgress;

        /// <summary>
        /// Starts Lua: a new state that reads scripts through AssetManager, with the game's bindings
        /// registered; then calls callback.
        /// </summary>
        public static void InitLua(Action callback)
        {
            luaSvr = new LuaSvr();
            luaSvr.luaState.loaderDelegate = AssetManager.LoadTextFileByteSync;
            isInitLua = true;
            initLuaProgress = 0;
            luaSvr.init(progress => initLuaProgress = progress, callback, BindCustom.GetBindList());
        }

        /// <summary>Closes the running Lua, and lets go of everything taken from it.</summary>
        public static void DestoryLua()
        {
            if (luaSvr != null)
            {
                luaSvr.luaState.Dispose();
                luaSvr = null;
            }
            mainTable = null;
            mainUpdate = mainFixUpdate = addLuaUpdate = removeLuaUpdate = addLuaFixedUpdate = removeLuaFixedUpdate = null;
            isInitLua = false;
            initLuaProgress = 0;
        }

        /// <summary>A new empty table in the running Lua.</summary>
        public static LuaTable CreatLuaTable()
        {
            LuaTable table = new LuaTable();
            Lua.Instance.L.newtable(table);
            table.unref();
            return table;
        }

        /// <summary>The JSON text in the first length bytes as Lua data: objects and arrays as tables; nil for text that is not JSON.</summary>
        public static object ByteToCJson(byte[] bytes, int length)
        {
            object data = GetJsonData(Encoding.UTF8.GetString(bytes, 0, length));
            return data == null ? null : LuaSamePropertyObjectUtil.CopyObjToLuaTable(data);
        }

        /// <summary>The JSON text as C# data: objects as Hashtable, arrays as ArrayList, numbers as double.</summary>
        public static object GetJsonData(string json)
        {
            return Json.Instance.decode(json);
        }

        public static string ObjectToJsonString(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }
    }
}
