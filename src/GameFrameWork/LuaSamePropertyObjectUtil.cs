/*
 * Turns C# values into Lua tables through the shared Lua.Instance state. CopyObjToLuaTable picks a
 * converter by the runtime type name, and each converter calls it back for every nested value.
 * Hashtables, ArrayLists and the public members of other objects become nested tables, while
 * strings, numbers, booleans and other matched types pass through unchanged. Every converter makes
 * a table, pushes each key and value, stores them with lua_settable(-3) and calls unref before
 * returning it. CopyJsonToLuaTable enters this path by serializing a JSON node and decoding it
 * into a Hashtable first, and CopyLuaTableToObj copies an existing Lua table into a fresh one.
 */
using UnityEngine;
using System.Collections;
using SLua;
using System;
using System.Reflection;
using GameFrameWork;
namespace GameFrameWork {
    /// <summary>
    /// 使用这个类会导致处理时间增加1倍，大数据量的时候，可以考虑修改SLua源码处理。
    /// 使用前处理时间1~2ms，使用后处理时间2~4ms；
    /// 用来处理lua和c#之间,数据中同样名字的属性copy,包括Hashtable,ArrayList,class,Json
    /// 处理的过程会把数据转为自定义的LuaTable
    /// </summary>
    [CustomLuaClass]
    public class LuaSamePropertyObjectUtil {

        /// <summary>
        /// The node is written out as JSON text and decoded again by Json.Instance, so what gets
        /// converted is the decoded Hashtable, not the node itself.
        /// </summary>
        public static object CopyJsonToLuaTable(JSONNode objJs) {
            string jsonStr = objJs.ToJSON().ToString();
            Hashtable objHas = Json.Instance.jsonDecode(jsonStr);
            return CopyObjToLuaTable(objHas);
        }
        
        /// <summary>
        /// obj must not be null because GetType is called on it; every recursive caller in this
        /// class checks for null first and pushes nil instead. Matching uses IndexOf on the full
        /// type name, so any name containing a listed one matches. A boxed int is System.Int32 and
        /// comes back as is, and a List&lt;string&gt;, whose name contains System.String, also
        /// comes back unchanged instead of going through CopyClassToLuaTable.
        /// </summary>
        public static object CopyObjToLuaTable(object obj) {
            string typeStr = obj.GetType().ToString();

            if (typeStr.IndexOf("System.Collections.Hashtable") > -1) {
                return CopyHashtableToLuaTable(obj as Hashtable);
            }
            if (typeStr.IndexOf("System.Collections.ArrayList") > -1) {
                return CopyArrayListToLuaTable(obj as ArrayList);
            }
            if (typeStr.IndexOf("UnityEngine.Object") > -1 || 
                typeStr.IndexOf("System.String") > -1 ||
                typeStr.IndexOf("System.Single")>-1||
                typeStr.IndexOf("System.Double") > -1||
                typeStr.IndexOf("System.Int32") > -1||
                typeStr.IndexOf("System.Int64") > -1||
                typeStr.IndexOf("System.Boolean")>-1) {
                return obj;
            }
            // Anything not matched above is treated as an object and copied member by member.
            return CopyClassToLuaTable(obj);
        }

        public static LuaTable CopyHashtableToLuaTable(Hashtable objTab) {
            LuaTable luaTab = new LuaTable();
            Lua.Instance.L.newtable(luaTab);
            // Keys are pushed unconverted and only values recurse. A null value is pushed as nil,
            // and assigning nil in Lua stores nothing, so that key is absent from the result.
            foreach (DictionaryEntry entry in objTab) {
                Lua.Instance.L.pushObjectOrNil(entry.Key);
                Lua.Instance.L.pushObjectOrNil(entry.Value == null ? null : CopyObjToLuaTable(entry.Value));
                // The table sits below the pushed key and value, so stack index -3 addresses it.
                Lua.Instance.L.lua_settable(-3);
            }
            //remember to unref the table yourself,even if gc will collect it
            luaTab.unref();
            return luaTab;
        }

        public static LuaTable CopyArrayListToLuaTable(ArrayList objList) {
            LuaTable luaTab = new LuaTable();
            Lua.Instance.L.newtable(luaTab);
            for (int i = 0; i < objList.Count; i++) {
                // Lua sequences start at 1, so element 0 is stored under key 1, element 1 under
                // key 2, and so on. A null element becomes nil and leaves a gap at its key.
                Lua.Instance.L.pushObjectOrNil(i+1);
                Lua.Instance.L.pushObjectOrNil(objList[i] == null ? null : CopyObjToLuaTable(objList[i]));
                Lua.Instance.L.lua_settable(-3);
            }
            luaTab.unref();
            return luaTab;
        }

        public static LuaTable CopyClassToLuaTable(object obj) {
            LuaTable luaTab = new LuaTable();
            Lua.Instance.L.newtable(luaTab);
            Type t = obj.GetType();
            // GetProperties and GetFields with no flags return public members, both instance and
            // static, and each value is read from obj.
            PropertyInfo[] infos = t.GetProperties();
            var len = infos.Length;
            for (int i = 0; i < len; i++) {
                PropertyInfo info = infos[i];
                Lua.Instance.L.pushObjectOrNil(info.Name);
                object value = info.GetValue(obj, null);
                Lua.Instance.L.pushObjectOrNil(value == null ? null : CopyObjToLuaTable(value));
                Lua.Instance.L.lua_settable(-3);
            }
            // Fields are written after properties, so a field sharing a name with a property
            // overwrites that entry.
            FieldInfo[] fieldInfos = t.GetFields();
            for (int i = 0; i < fieldInfos.Length; i++) {
                FieldInfo fieldInfo = fieldInfos[i];
                Lua.Instance.L.pushObjectOrNil(fieldInfo.Name);
                object fieldValue = fieldInfo.GetValue(obj);
                Lua.Instance.L.pushObjectOrNil(fieldValue == null ? null : CopyObjToLuaTable(fieldValue));
                Lua.Instance.L.lua_settable(-3);
            }
            luaTab.unref();
            return luaTab;
        }

        /// <summary>
        /// Only top-level entries whose value is a table are copied, and top-level entries holding
        /// other values are left out. Inside those tables every entry is copied, and any nested
        /// table goes through this method again.
        /// </summary>
        public static LuaTable CopyLuaTableToObj(LuaTable table) {
            LuaTable reTable = new LuaTable();
            Lua.Instance.L.newtable(reTable);
            foreach (var kv in table) {
                if (kv.value is LuaTable) {
                    LuaTable newTable = new LuaTable();
                    Lua.Instance.L.newtable(newTable);
                    foreach (var item in (LuaTable)kv.value) {
                        Lua.Instance.L.pushObjectOrNil(item.key);
                        Lua.Instance.L.pushObjectOrNil(item.value is LuaTable ? CopyLuaTableToObj((LuaTable)item.value) : item.value);
                        Lua.Instance.L.lua_settable(-3);
                    }
                    // The nested table is unref'd before it is pushed under kv.key, the same order
                    // the other converters use before returning.
                    newTable.unref();
                    Lua.Instance.L.pushObjectOrNil(kv.key);
                    Lua.Instance.L.pushObjectOrNil(newTable);
                    Lua.Instance.L.lua_settable(-3);
                }
            }
            reTable.unref();
            return reTable;
        }

    }
}
