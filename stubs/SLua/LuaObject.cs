// Stand-in for SLua (SLua.LuaObject): the helpers the generated bindings are written with. They
// read arguments as the C# types asked for, push results, report a failure as false and a
// message, and register a binding's members on its class.
using System;
using System.Reflection;
using LuaInterface;
using KLua = KeraLua.Lua;

namespace SLua
{
    public class LuaObject
    {
        public static void pushValue(IntPtr l, object o)
        {
            LuaState.main.pushObject(KLua.FromIntPtr(l), o);
        }

        public static void pushEnum(IntPtr l, int e)
        {
            KLua.FromIntPtr(l).PushInteger(e);
        }

        /// <summary>Reports the failure: false and the message, which the caller's Lua wrapper raises as a Lua error.</summary>
        public static int error(IntPtr l, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            KLua L = KLua.FromIntPtr(l);
            L.PushBoolean(false);
            L.PushString(e.Message);
            return 2;
        }

        /// <summary>The object an instance member is called on (argument 1).</summary>
        public static object checkSelf(IntPtr l)
        {
            object o = LuaState.main.objectAt(KLua.FromIntPtr(l), 1);
            if (o == null)
            {
                throw new ArgumentException("argument 1: object expected for self");
            }
            return o;
        }

        public static bool checkType<T>(IntPtr l, int p, out T v)
        {
            v = (T)LuaState.main.toType(KLua.FromIntPtr(l), p, typeof(T));
            return true;
        }

        public static bool checkValueType<T>(IntPtr l, int p, out T v) where T : struct
        {
            return checkType(l, p, out v);
        }

        public static bool checkEnum<T>(IntPtr l, int p, out T v) where T : struct
        {
            return checkType(l, p, out v);
        }

        /// <summary>An array at p: a C# array, a table of elements, or for bytes a Lua string.</summary>
        public static bool checkArray<T>(IntPtr l, int p, out T[] v)
        {
            KLua L = KLua.FromIntPtr(l);
            if (L.Type(p) != KeraLua.LuaType.Table)
            {
                return checkType(l, p, out v);
            }
            v = new T[L.RawLen(p)];
            for (int i = 0; i < v.Length; i++)
            {
                L.RawGetInteger(p, i + 1);
                checkType(l, -1, out v[i]);
                L.Pop(1);
            }
            return true;
        }

        /// <summary>Whether the total arguments are, from argument from on, of the types given.</summary>
        public static bool matchType(IntPtr l, int total, int from, params Type[] t)
        {
            if (total - from + 1 != t.Length)
            {
                return false;
            }
            KLua L = KLua.FromIntPtr(l);
            object v;
            for (int i = 0; i < t.Length; i++)
            {
                if (!LuaState.main.tryType(L, from + i, t[i], out v))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Writes the changed copy of a struct back into argument 1.</summary>
        public static void setBack(IntPtr l, object o)
        {
            LuaState.main.setObject(KLua.FromIntPtr(l), 1, o);
        }

        /// <summary>Starts registering the class Lua names name; addMember and createTypeMetatable follow.</summary>
        public static void getTypeTable(IntPtr l, string name)
        {
            LuaState.main.beginClass(KLua.FromIntPtr(l), name);
        }

        /// <summary>Adds a method under its own name: a name ending in _s is a static method, without the _s.</summary>
        public static void addMember(IntPtr l, LuaCSFunction f)
        {
            string name = f.Method.Name;
            bool isStatic = name.EndsWith("_s");
            LuaState.main.addToClass(KLua.FromIntPtr(l), isStatic ? "statics" : "methods", isStatic ? name.Substring(0, name.Length - 2) : name, f);
        }

        /// <summary>Adds a property with its getter and setter (either may be null), of each object or of the class.</summary>
        public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool isInstance)
        {
            KLua L = KLua.FromIntPtr(l);
            if (get != null)
            {
                LuaState.main.addToClass(L, isInstance ? "getters" : "sgetters", name, get);
            }
            if (set != null)
            {
                LuaState.main.addToClass(L, isInstance ? "setters" : "ssetters", name, set);
            }
        }

        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self)
        {
            createTypeMetatable(l, con, self, null);
        }

        /// <summary>Ends the registration: members not found on the class are looked for on its parent.</summary>
        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent)
        {
            LuaState.main.finishClass(KLua.FromIntPtr(l), con, self, parent);
        }
    }
}
