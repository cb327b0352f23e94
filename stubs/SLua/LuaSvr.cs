// Stand-in for SLua (SLua.LuaSvr): starts a Lua state, registers the game's bindings and runs the
// main script.
using System;

namespace SLua
{
    public class LuaSvr
    {
        public readonly LuaState luaState = new LuaState();

        /// <summary>Registers each binding in the order given, reporting progress in percent, then calls complete.</summary>
        public void init(Action<int> tick, Action complete, Action<IntPtr>[] bindList)
        {
            for (int i = 0; i < bindList.Length; i++)
            {
                bindList[i](luaState.state.Handle);
                tick((i + 1) * 100 / bindList.Length);
            }
            complete();
        }

        /// <summary>Runs the main script, then its global main(), and gives back what main() returns.</summary>
        public object start(string main)
        {
            luaState.doFile(main);
            LuaFunction f = luaState["main"] as LuaFunction;
            return f == null ? null : f.call();
        }
    }
}
