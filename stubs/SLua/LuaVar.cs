// Stand-in for SLua (SLua.LuaVar, LuaTable, LuaFunction): C# handles on Lua tables and functions.
// Each holds a reference in the Lua registry, let go once the handle itself is collected.
using System;
using System.Collections;
using System.Collections.Generic;
using KeraLua;
using KLua = KeraLua.Lua;

namespace SLua
{
    public abstract class LuaVar
    {
        internal LuaState state;
        internal int valueref;

        ~LuaVar()
        {
            if (state != null)
            {
                state.deadRefs.Enqueue(valueref);
            }
        }

        internal void bind(LuaState s, KLua L, int p)
        {
            state = s;
            L.PushCopy(p);
            valueref = L.Ref(LuaRegistry.Index);
        }

        internal void push(KLua L)
        {
            if (state.closed)
            {
                throw new ObjectDisposedException("LuaState");
            }
            L.RawGetInteger(LuaRegistry.Index, valueref);
        }
    }

    public class LuaTable : LuaVar, IEnumerable<LuaTable.TablePair>
    {
        public struct TablePair
        {
            public object key;
            public object value;
        }

        /// <summary>A handle that LuaState.newtable binds to a new table.</summary>
        public LuaTable()
        {
        }

        internal LuaTable(LuaState s, KLua L, int p)
        {
            bind(s, L, p);
        }

        public object this[string key]
        {
            get { return state.callHelper("index", this, key); }
            set { state.callHelper("newindex", this, key, value); }
        }

        public object this[int index]
        {
            get { return state.callHelper("index", this, index); }
            set { state.callHelper("newindex", this, index, value); }
        }

        /// <summary>The table's length, as Lua's # operator gives it.</summary>
        public int length()
        {
            return Convert.ToInt32(state.callHelper("len", this));
        }

        /// <summary>Lets go of the stack slot newtable gave the table, when it is on top; the table stays usable.</summary>
        public void unref()
        {
            KLua L = state.state;
            push(L);
            L.Pop(L.RawEqual(-1, -2) ? 2 : 1);
        }

        public IEnumerator<TablePair> GetEnumerator()
        {
            KLua L = state.state;
            List<TablePair> pairs = new List<TablePair>();
            L.CheckStack(3);
            push(L);
            L.PushNil();
            while (L.Next(-2))
            {
                pairs.Add(new TablePair { key = state.toObject(L, -2), value = state.toObject(L, -1) });
                L.Pop(1);
            }
            L.Pop(1);
            return pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class LuaFunction : LuaVar
    {
        internal LuaFunction(LuaState s, KLua L, int p)
        {
            bind(s, L, p);
        }

        /// <summary>Calls the function and gives back its first result; an error is logged and gives null.</summary>
        public object call(params object[] args)
        {
            return state.call(valueref, args);
        }
    }
}
