// Stand-in for SLua's LuaInterface namespace: the C function type the generated bindings are written
// as, the attribute that marks them, and the two raw stack calls the bindings make, on KeraLua.
using System;

namespace LuaInterface
{
    /// <summary>A C# function Lua calls: it reads its arguments from the stack and returns how many values it pushed.</summary>
    public delegate int LuaCSFunction(IntPtr l);

    /// <summary>Marks a method that native code calls back.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr l)
        {
            return KeraLua.Lua.FromIntPtr(l).GetTop();
        }

        public static void lua_pushstring(IntPtr l, string s)
        {
            KeraLua.Lua.FromIntPtr(l).PushString(s);
        }
    }
}
