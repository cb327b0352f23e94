// Stand-in for SLua (SLua.LuaState, SLua.Lua): one real Lua 5.4 state on KeraLua. It keeps the C#
// objects Lua holds (one userdata each, freed by Lua's collector), the metatables of the bound
// classes, every C# function handed to Lua (so none is collected), and the script loader. Each C#
// function returns true and its results, or false and a message; a Lua-side wrapper turns the
// false into a Lua error, so no Lua error is ever raised across .NET frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;
using LuaInterface;
using UnityEngine;

namespace SLua
{
    public class LuaState : IDisposable
    {
        private const LuaRegistry Registry = LuaRegistry.Index;

        // Run once with the table of raw C# functions; gives back the helpers the state keeps.
        private const string Bootstrap = @"
local cs = ...
local function check(ok, ...)
    if ok then return ... end
    error((...), 2)
end
local function wrap(f)
    return function(...) return check(f(...)) end
end
for k, f in pairs(cs) do cs[k] = wrap(f) end
local function member(o, k, static)
    local isMethod, v = cs.get(o, k)
    if not isMethod then return v end
    if static then return function(...) return cs.call(o, k, ...) end end
    return function(self, ...) return cs.call(self, k, ...) end
end
local R = {__index = member, __newindex = cs.set, __gc = cs.gc, __eq = cs.eq, __tostring = cs.tostring, __len = cs.len,
    __call = function(o, ...) return cs.call(o, 'Invoke', ...) end,
    __pairs = function(o) return next, cs.items(o), nil end}
local C = {__index = function(c, k) return member(c, k, true) end, __newindex = cs.set, __call = cs.new}
Slua = {GetClass = function(name) return setmetatable({__type = cs.type(name)}, C) end}
print = function(...)
    local t = table.pack(...)
    for i = 1, t.n do t[i] = tostring(t[i]) end
    cs.log(table.concat(t, '\t'))
end
table.insert(package.searchers, 2, cs.load)
local function begin(name)
    return {name = name, methods = {}, getters = {}, setters = {}, statics = {}, sgetters = {}, ssetters = {}}
end
local function finish(rec, ctor, type, parent)
    local base = parent or R
    local M = {__gc = R.__gc, __eq = R.__eq, __tostring = R.__tostring, __len = R.__len, __pairs = R.__pairs, __call = R.__call}
    M.__index = function(o, k)
        local m = rec.methods[k]
        if m ~= nil then return m end
        local g = rec.getters[k]
        if g then return g(o) end
        return base.__index(o, k)
    end
    M.__newindex = function(o, k, v)
        local s = rec.setters[k]
        if s then s(o, v) else base.__newindex(o, k, v) end
    end
    rawset(rec.statics, '__type', type)
    _G[rec.name] = setmetatable(rec.statics, {
        __index = function(t, k) local g = rec.sgetters[k] if g then return g(t) end end,
        __newindex = function(t, k, v) local s = rec.ssetters[k] if s then s(t, v) else rawset(t, k, v) end end,
        __call = ctor})
    return M
end
local function getpath(path)
    local v = _G
    for k in path:gmatch('[^.]+') do
        if type(v) ~= 'table' and type(v) ~= 'userdata' then return nil end
        v = v[k]
    end
    return v
end
return {wrap = wrap, R = R, begin = begin, finish = finish, getpath = getpath,
    traceback = function(msg) return debug.traceback(msg, 2) end,
    index = function(t, k) return t[k] end,
    newindex = function(t, k, v) t[k] = v end,
    len = function(t) return #t end}
";

        /// <summary>The state the game runs; set when a state starts, cleared when it closes.</summary>
        public static LuaState main;

        /// <summary>Reads a script by its path ("LuaScript/GameLuaMain.lua"); null when there is none.</summary>
        public Func<string, byte[]> loaderDelegate;

        internal readonly ConcurrentQueue<int> deadRefs = new ConcurrentQueue<int>();
        private readonly KLua _lua;
        private readonly Dictionary<int, object> _objects = new Dictionary<int, object>();
        private readonly Dictionary<object, int> _handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<Type, int> _metatables = new Dictionary<Type, int>();
        private readonly Dictionary<string, int> _helpers = new Dictionary<string, int>();
        private readonly Dictionary<(Type, IntPtr), Delegate> _delegates = new Dictionary<(Type, IntPtr), Delegate>();
        private readonly List<KeraLua.LuaFunction> _keep = new List<KeraLua.LuaFunction>();
        private readonly int _cacheRef;
        private int _nextHandle;
        internal bool closed;

        public LuaState()
        {
            _lua = new KLua();
            // Only Dispose closes the state: a close on the finalizer thread would call back into C# there.
            GC.SuppressFinalize(_lua);
            _lua.Encoding = Encoding.UTF8;
            main = this;
            _lua.NewTable();
            foreach (KeyValuePair<string, LuaCSFunction> f in LuaReflection.functions)
            {
                _lua.PushCFunction(keep(f.Value));
                _lua.SetField(-2, f.Key);
            }
            _lua.LoadString(Bootstrap, "slua");
            _lua.Insert(-2);
            if (_lua.PCall(1, 1, 0) != LuaStatus.OK)
            {
                throw new InvalidOperationException(_lua.ToString(-1, false));
            }
            _lua.PushNil();
            while (_lua.Next(-2))
            {
                _helpers[_lua.ToString(-2, false)] = _lua.Ref(Registry);
            }
            _lua.Pop(1);
            _lua.DoString("return setmetatable({}, {__mode = 'v'})");
            _cacheRef = _lua.Ref(Registry);
        }

        /// <summary>Reads a global by its dotted path ("CityData.isMove"); null when a step is missing.</summary>
        public object this[string path]
        {
            get { return call(_helpers["getpath"], new object[] { path }); }
        }

        /// <summary>Runs a script the loader reads and gives back its first result; errors are logged and give null.</summary>
        public object doFile(string fn)
        {
            byte[] bytes = loaderDelegate(fn);
            if (bytes == null)
            {
                Debug.LogError("Lua script not found: " + fn);
                return null;
            }
            KLua L = state;
            if (L.LoadBuffer(bytes, "@" + fn) != LuaStatus.OK)
            {
                Debug.LogError(L.ToString(-1, false));
                L.Pop(1);
                return null;
            }
            LuaFunction chunk = new LuaFunction(this, L, -1);
            L.Pop(1);
            return chunk.call();
        }

        /// <summary>Closes the state; the C# objects it held are let go.</summary>
        public void Dispose()
        {
            if (!closed)
            {
                closed = true;
                _lua.Close();
                if (main == this)
                {
                    main = null;
                }
            }
        }

        /// <summary>Creates a table for t, leaves it on the stack for lua_settable, and binds t to it.</summary>
        public void newtable(LuaTable t)
        {
            KLua L = state;
            L.CheckStack(2);
            L.NewTable();
            t.bind(this, L, -1);
        }

        public void pushObjectOrNil(object o)
        {
            pushObject(state, o);
        }

        /// <summary>Stores the value on top under the key below it into the table at index, and pops both.</summary>
        public void lua_settable(int index)
        {
            KLua L = state;
            if (L.IsNil(-2))
            {
                throw new ArgumentException("table index is nil");
            }
            L.SetTable(index);
        }

        internal KLua state
        {
            get
            {
                if (closed)
                {
                    throw new ObjectDisposedException("LuaState");
                }
                int r;
                while (deadRefs.TryDequeue(out r))
                {
                    _lua.Unref(Registry, r);
                }
                return _lua;
            }
        }

        /// <summary>Calls the function a reference holds with the arguments and gives back its first result; an error is logged and gives null.</summary>
        internal object call(int fnRef, object[] args)
        {
            KLua L = state;
            int top = L.GetTop();
            L.CheckStack(args.Length + 2);
            L.RawGetInteger(Registry, _helpers["traceback"]);
            L.RawGetInteger(Registry, fnRef);
            foreach (object a in args)
            {
                pushObject(L, a);
            }
            object result = null;
            if (L.PCall(args.Length, 1, top + 1) != LuaStatus.OK)
            {
                Debug.LogError(L.ToString(-1, false));
            }
            else
            {
                result = toObject(L, -1);
            }
            L.SetTop(top);
            return result;
        }

        internal object callHelper(string name, params object[] args)
        {
            return call(_helpers[name], args);
        }

        internal void pushObject(KLua L, object o)
        {
            L.CheckStack(3);
            if (o == null || (o is UnityEngine.Object u && u == null)) // a destroyed engine object reaches Lua as nil
            {
                L.PushNil();
            }
            else if (o is bool)
            {
                L.PushBoolean((bool)o);
            }
            else if (o is string)
            {
                L.PushString((string)o);
            }
            else if (o is LuaVar)
            {
                ((LuaVar)o).push(L);
            }
            else if (o is float || o is double || o is decimal)
            {
                L.PushNumber(Convert.ToDouble(o));
            }
            else if (o is Enum || o.GetType().IsPrimitive)
            {
                L.PushInteger(Convert.ToInt64(o));
            }
            else
            {
                pushUserdata(L, o);
            }
        }

        /// <summary>The Lua value at p as C#: a number as double, a table as LuaTable, a function as LuaFunction.</summary>
        internal object toObject(KLua L, int p)
        {
            switch (L.Type(p))
            {
                case LuaType.Boolean:
                    return L.ToBoolean(p);
                case LuaType.Number:
                    return L.ToNumber(p);
                case LuaType.String:
                    return L.ToString(p, false);
                case LuaType.Table:
                    return new LuaTable(this, L, p);
                case LuaType.Function:
                    return new LuaFunction(this, L, p);
                case LuaType.UserData:
                    return objectAt(L, p);
                default:
                    return null;
            }
        }

        /// <summary>The Lua value at p as the C# type t; throws ArgumentException when it is not one.</summary>
        internal object toType(KLua L, int p, Type t)
        {
            if (t == typeof(object))
            {
                return toObject(L, p);
            }
            LuaType lt = L.Type(p);
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            switch (lt)
            {
                case LuaType.None:
                case LuaType.Nil:
                    if (!t.IsValueType || u != t)
                    {
                        return null;
                    }
                    break;
                case LuaType.Number:
                    if (u.IsEnum)
                    {
                        return Enum.ToObject(u, (long)L.ToNumber(p));
                    }
                    if (u.IsPrimitive && u != typeof(bool))
                    {
                        double d = L.ToNumber(p);
                        return Convert.ChangeType(u == typeof(float) || u == typeof(double) ? d : Math.Truncate(d), u);
                    }
                    break;
                case LuaType.String:
                    if (t == typeof(string))
                    {
                        return L.ToString(p, false);
                    }
                    if (t == typeof(byte[]))
                    {
                        return L.ToBuffer(p, false);
                    }
                    break;
                case LuaType.Boolean:
                    if (u == typeof(bool))
                    {
                        return L.ToBoolean(p);
                    }
                    break;
                case LuaType.Table:
                    if (t.IsAssignableFrom(typeof(LuaTable)))
                    {
                        return new LuaTable(this, L, p);
                    }
                    if (t == typeof(Type))
                    {
                        rawField(L, L.AbsIndex(p), "__type");
                        object type = objectAt(L, -1);
                        L.Pop(1);
                        if (type is Type)
                        {
                            return type;
                        }
                    }
                    else if (u.IsValueType)
                    {
                        return fromTable(L, p, u);
                    }
                    break;
                case LuaType.Function:
                    if (t.IsAssignableFrom(typeof(LuaFunction)))
                    {
                        return new LuaFunction(this, L, p);
                    }
                    if (typeof(Delegate).IsAssignableFrom(t))
                    {
                        return toDelegate(L, p, t);
                    }
                    break;
                case LuaType.UserData:
                    object o = objectAt(L, p);
                    if (t.IsInstanceOfType(o))
                    {
                        return o;
                    }
                    break;
            }
            throw new ArgumentException(string.Format("argument {0}: {1} expected, got {2}", L.AbsIndex(p), t.Name, L.TypeName(lt)));
        }

        internal bool tryType(KLua L, int p, Type t, out object v)
        {
            try
            {
                v = toType(L, p, t);
                return true;
            }
            catch (ArgumentException)
            {
                v = null;
                return false;
            }
        }

        /// <summary>The C# object a userdata at p holds, or null.</summary>
        internal object objectAt(KLua L, int p)
        {
            object o = null;
            if (L.Type(p) == LuaType.UserData)
            {
                _objects.TryGetValue(Marshal.ReadInt32(L.ToUserData(p)), out o);
            }
            return o;
        }

        /// <summary>Puts o in place of the value the userdata at p holds (a struct changed by a setter).</summary>
        internal void setObject(KLua L, int p, object o)
        {
            _objects[Marshal.ReadInt32(L.ToUserData(p))] = o;
        }

        /// <summary>Lets go of the object of a collected userdata.</summary>
        internal void release(KLua L, int p)
        {
            int h = Marshal.ReadInt32(L.ToUserData(p));
            object o;
            int cached;
            if (_objects.Remove(h, out o) && _handles.TryGetValue(o, out cached) && cached == h)
            {
                _handles.Remove(o);
            }
        }

        /// <summary>Keeps the function referenced for as long as the state lives, and gives the form Lua calls.</summary>
        internal KeraLua.LuaFunction keep(LuaCSFunction f)
        {
            KeraLua.LuaFunction raw = new KeraLua.LuaFunction(f);
            _keep.Add(raw);
            return raw;
        }

        /// <summary>Pushes f wrapped so that a false first result becomes a Lua error.</summary>
        internal void pushFunction(KLua L, LuaCSFunction f)
        {
            if (f == null)
            {
                L.PushNil();
                return;
            }
            L.CheckStack(2);
            L.RawGetInteger(Registry, _helpers["wrap"]);
            L.PushCFunction(keep(f));
            L.Call(1, 1);
        }

        /// <summary>Pushes the record a binding fills (getTypeTable).</summary>
        internal void beginClass(KLua L, string name)
        {
            L.RawGetInteger(Registry, _helpers["begin"]);
            L.PushString(name);
            L.Call(1, 1);
        }

        /// <summary>Adds f under key to the part of the record on top (methods, getters, statics...).</summary>
        internal void addToClass(KLua L, string part, string key, LuaCSFunction f)
        {
            L.GetField(-1, part);
            L.PushString(key);
            pushFunction(L, f);
            L.RawSet(-3);
            L.Pop(1);
        }

        /// <summary>Makes the bound class of the record on top: its global, constructor and instance metatable; pops the record.</summary>
        internal void finishClass(KLua L, LuaCSFunction ctor, Type self, Type parent)
        {
            L.CheckStack(6);
            L.RawGetInteger(Registry, _helpers["finish"]);
            L.PushCopy(-2);
            pushFunction(L, ctor);
            pushObject(L, self);
            int parentRef;
            if (parent != null && _metatables.TryGetValue(parent, out parentRef))
            {
                L.RawGetInteger(Registry, parentRef);
            }
            else
            {
                L.PushNil();
            }
            L.Call(4, 1);
            _metatables[self] = L.Ref(Registry);
            L.Pop(1);
        }

        /// <summary>Gives a Lua function as a C# delegate of type t; one delegate per function and type, so -= finds what += added.</summary>
        private Delegate toDelegate(KLua L, int p, Type t)
        {
            Delegate d;
            (Type, IntPtr) key = (t, L.ToPointer(p));
            if (!_delegates.TryGetValue(key, out d))
            {
                d = LuaDelegation.create(t, new LuaFunction(this, L, p));
                _delegates[key] = d;
            }
            return d;
        }

        private object fromTable(KLua L, int p, Type t)
        {
            p = L.AbsIndex(p);
            object o = Activator.CreateInstance(t);
            foreach (System.Reflection.FieldInfo f in t.GetFields())
            {
                if (!f.IsStatic && rawField(L, p, f.Name) != LuaType.Nil)
                {
                    f.SetValue(o, toType(L, -1, f.FieldType));
                }
                L.Pop(1);
            }
            return o;
        }

        private static LuaType rawField(KLua L, int p, string name)
        {
            L.PushString(name);
            return L.RawGet(p);
        }

        private void pushUserdata(KLua L, object o)
        {
            bool cached = !o.GetType().IsValueType;
            int h;
            if (cached && _handles.TryGetValue(o, out h))
            {
                L.RawGetInteger(Registry, _cacheRef);
                if (L.RawGetInteger(-1, h) == LuaType.UserData)
                {
                    L.Remove(-2);
                    return;
                }
                L.Pop(2);
            }
            h = ++_nextHandle;
            _objects[h] = o;
            Marshal.WriteInt32(L.NewUserData(4), h);
            L.RawGetInteger(Registry, metatable(o.GetType()));
            L.SetMetaTable(-2);
            if (cached)
            {
                _handles[o] = h;
                L.RawGetInteger(Registry, _cacheRef);
                L.PushCopy(-2);
                L.RawSetInteger(-2, h);
                L.Pop(1);
            }
        }

        private int metatable(Type t)
        {
            int r;
            for (; t != null; t = t.BaseType)
            {
                if (_metatables.TryGetValue(t, out r))
                {
                    return r;
                }
            }
            return _helpers["R"];
        }
    }

    /// <summary>The running Lua: Instance.L is the state the game's code builds tables on.</summary>
    public class Lua
    {
        public static readonly Lua Instance = new Lua();

        public LuaState L
        {
            get { return LuaState.main; }
        }
    }
}
