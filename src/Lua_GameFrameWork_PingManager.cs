/*
 * Exposes a PingManager component to Lua through SLua. Instance wrappers get the component from
 * slot 1 with checkSelf and read any argument from slot 2, while the static members skip
 * checkSelf. Each wrapper pushes true, plus a value for the getters and GetPingVO, and sends
 * exceptions to error(l, e). reg registers the three methods and six fields with MonoBehaviour as
 * the base type. It passes no constructor, unlike the PersistentFileUtil and
 * LuaSamePropertyObjectUtil bindings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LuaInterface;
using SLua;
using GameFrameWork;

public class Lua_GameFrameWork_PingManager : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetPingVO(IntPtr l) {
        try {
            // The object from slot 1 is cast to PingManager, so a call made on any other object
            // throws into the catch.
            PingManager self = (PingManager)checkSelf(l);
            // This may refresh the cache and ping synchronously before returning; the result is
            // null when the cache is empty.
            PingVO result = self.GetPingVO();
            pushValue(l, true);
            pushValue(l, (object)result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int DestroyPingList(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            List<PingVO> list;
            // DestroyPingList skips null entries in the list, but a null list itself throws in its
            // first foreach.
            checkType<List<PingVO>>(l, 2, out list);
            self.DestroyPingList(list);
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int StartGetIp(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            string allIp;
            checkType(l, 2, out allIp);
            // Blocks until every address has been pinged or has timed out.
            self.StartGetIp(allIp);
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_instance(IntPtr l) {
        try {
            pushValue(l, true);
            // No code in PingManager assigns this field, so it holds whatever set_instance last
            // stored, or null.
            pushValue(l, (UnityEngine.Object)PingManager.instance);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_instance(IntPtr l) {
        try {
            PingManager value;
            checkType<PingManager>(l, 2, out value);
            PingManager.instance = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_cacheList(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            pushValue(l, true);
            // Pushes the list object currently held in the cacheList field.
            pushValue(l, (object)self.cacheList);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_cacheList(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            List<PingVO> value;
            checkType<List<PingVO>>(l, 2, out value);
            // GetPingVO and DestroyPingList work on whatever list is assigned here, and a null
            // list makes both throw at their next cache access.
            self.cacheList = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_updateTime(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.updateTime);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_updateTime(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            double value;
            checkType(l, 2, out value);
            // Moves the refresh clock: setting it to the current Time.time delays the next refresh
            // by 300 s, and setting 0 refreshes on the next call once Time.time exceeds 300.
            self.updateTime = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_TIMEOUT(IntPtr l) {
        try {
            pushValue(l, true);
            pushValue(l, PingManager.TIMEOUT);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_TIMEOUT(IntPtr l) {
        try {
            double value;
            checkType(l, 2, out value);
            // Milliseconds allowed per address, shared by every PingManager because the field is
            // static.
            PingManager.TIMEOUT = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_allPing(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            pushValue(l, true);
            pushValue(l, (object)self.allPing);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_allPing(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            StringBuilder value;
            checkType<StringBuilder>(l, 2, out value);
            // StartGetIp empties this builder, StartPing appends each result to it and StartGetIp
            // logs it, so it holds the last round's results.
            self.allPing = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_ipAllString(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.ipAllString);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_ipAllString(IntPtr l) {
        try {
            PingManager self = (PingManager)checkSelf(l);
            string value;
            checkType(l, 2, out value);
            // GetPingVO reads this at each refresh, so the change takes effect at the next one.
            // Stale entries for addresses dropped from the list are still appended behind the
            // fresh results.
            self.ipAllString = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    public static void reg(IntPtr l) {
        getTypeTable(l, "PingManager");
        addMember(l, GetPingVO);
        addMember(l, DestroyPingList);
        addMember(l, StartGetIp);
        // instance and TIMEOUT are static, hence false; the other fields belong to each component
        // and pass true.
        addMember(l, "instance", get_instance, set_instance, false);
        addMember(l, "cacheList", get_cacheList, set_cacheList, true);
        addMember(l, "updateTime", get_updateTime, set_updateTime, true);
        addMember(l, "TIMEOUT", get_TIMEOUT, set_TIMEOUT, false);
        addMember(l, "allPing", get_allPing, set_allPing, true);
        addMember(l, "ipAllString", get_ipAllString, set_ipAllString, true);
        // null stands in the constructor slot, and MonoBehaviour is given as the base type.
        createTypeMetatable(l, null, typeof(PingManager), typeof(UnityEngine.MonoBehaviour));
    }
}
