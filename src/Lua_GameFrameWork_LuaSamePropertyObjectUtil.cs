/*
 * Exposes LuaSamePropertyObjectUtil's static copy methods to Lua through SLua. Each wrapper reads
 * its one argument from stack slot 1 with checkType and calls the matching method. It then pushes
 * true and the result and returns 2, the count of values pushed; any exception goes to error(l, e)
 * instead. reg builds the type table, adds the six wrappers and finishes with createTypeMetatable,
 * which also registers the constructor.
 */
using System;
using System.Collections;
using LuaInterface;
using SLua;
using GameFrameWork;

public class Lua_GameFrameWork_LuaSamePropertyObjectUtil : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int constructor(IntPtr l) {
        try {
            LuaSamePropertyObjectUtil created = new LuaSamePropertyObjectUtil();
            pushValue(l, true);
            pushValue(l, (object)created);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CopyJsonToLuaTable_s(IntPtr l) {
        try {
            JSONNode json;
            // Slot 1 holds the node; Lua stack slots for arguments start at 1.
            checkType<JSONNode>(l, 1, out json);
            object result = LuaSamePropertyObjectUtil.CopyJsonToLuaTable(json);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CopyObjToLuaTable_s(IntPtr l) {
        try {
            object source;
            // Any Lua value is accepted as object here, so the type dispatch happens in
            // CopyObjToLuaTable, not in the binding.
            checkType<object>(l, 1, out source);
            object result = LuaSamePropertyObjectUtil.CopyObjToLuaTable(source);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CopyHashtableToLuaTable_s(IntPtr l) {
        try {
            Hashtable source;
            checkType<Hashtable>(l, 1, out source);
            LuaTable result = LuaSamePropertyObjectUtil.CopyHashtableToLuaTable(source);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CopyArrayListToLuaTable_s(IntPtr l) {
        try {
            ArrayList source;
            checkType<ArrayList>(l, 1, out source);
            LuaTable result = LuaSamePropertyObjectUtil.CopyArrayListToLuaTable(source);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CopyClassToLuaTable_s(IntPtr l) {
        try {
            object source;
            checkType<object>(l, 1, out source);
            // Unlike CopyObjToLuaTable_s, this skips the type dispatch and goes straight to
            // member-by-member copying.
            LuaTable result = LuaSamePropertyObjectUtil.CopyClassToLuaTable(source);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CopyLuaTableToObj_s(IntPtr l) {
        try {
            LuaTable table;
            // The non-generic checkType overload fills the LuaTable from slot 1.
            checkType(l, 1, out table);
            object result = LuaSamePropertyObjectUtil.CopyLuaTableToObj(table);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    /// <summary>
    /// Members are added between getTypeTable and createTypeMetatable, the order each reg in these
    /// bindings follows. A new wrapper needs an addMember call here to be reachable from Lua.
    /// </summary>
    public static void reg(IntPtr l) {
        getTypeTable(l, "LuaSamePropertyObjectUtil");
        addMember(l, CopyJsonToLuaTable_s);
        addMember(l, CopyObjToLuaTable_s);
        addMember(l, CopyHashtableToLuaTable_s);
        addMember(l, CopyArrayListToLuaTable_s);
        addMember(l, CopyClassToLuaTable_s);
        addMember(l, CopyLuaTableToObj_s);
        createTypeMetatable(l, constructor, typeof(LuaSamePropertyObjectUtil));
    }
}
