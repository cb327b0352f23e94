// Stand-in for SLua's reflection access: objects of classes without a binding are reached from Lua
// through their public fields, properties and methods, dictionaries and lists by key, and classes
// through Slua.GetClass(name). These are the raw functions the state's Lua wrappers call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using KeraLua;
using LuaInterface;
using UnityEngine;
using KLua = KeraLua.Lua;

namespace SLua
{
    internal static class LuaReflection
    {
        internal static readonly Dictionary<string, LuaCSFunction> functions = new Dictionary<string, LuaCSFunction>
        {
            { "get", guard(get) }, { "set", guard(set) }, { "call", guard(call) }, { "new", guard(create) }, { "gc", guard(gc) },
            { "eq", guard(eq) }, { "tostring", guard(tostring) }, { "len", guard(len) }, { "items", guard(items) },
            { "type", guard(type) }, { "load", guard(load) }, { "log", guard(log) },
        };

        /// <summary>f, with an exception it throws reported as a failure.</summary>
        private static LuaCSFunction guard(LuaCSFunction f)
        {
            return l =>
            {
                try
                {
                    return f(l);
                }
                catch (Exception e)
                {
                    return LuaObject.error(l, e);
                }
            };
        }

        /// <summary>(target, key): true, whether key names a method, and otherwise the value.</summary>
        private static int get(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            Type t;
            object target = targetOf(L, out t);
            object key = LuaState.main.toObject(L, 2);
            IDictionary dict = target as IDictionary;
            if (dict != null && key is double d && d == (int)d && !dict.Contains(key))
            {
                key = (int)d; // Lua's numbers arrive as double; a whole one also finds an int key
            }
            if (dict != null && key != null && dict.Contains(key))
            {
                return push(l, false, dict[key]);
            }
            if (target is IList && key is double)
            {
                return push(l, false, ((IList)target)[(int)(double)key]);
            }
            string name = key as string;
            if (name == null)
            {
                return push(l, false, null);
            }
            BindingFlags flags = flagsOf(target);
            FieldInfo f = t.GetField(name, flags);
            if (f != null)
            {
                return push(l, false, f.GetValue(target));
            }
            PropertyInfo p = property(t, name, flags);
            if (p != null)
            {
                return push(l, false, p.GetValue(target));
            }
            return push(l, t.GetMember(name, MemberTypes.Method, flags).Length > 0, null);
        }

        /// <summary>(target, key, value): sets a dictionary entry, a field or a property.</summary>
        private static int set(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            LuaState s = LuaState.main;
            Type t;
            object target = targetOf(L, out t);
            IDictionary dict = target as IDictionary;
            if (dict != null)
            {
                dict[s.toObject(L, 2)] = s.toObject(L, 3);
                return push(l);
            }
            string name = L.ToString(2, false);
            BindingFlags flags = flagsOf(target);
            FieldInfo f = t.GetField(name, flags);
            PropertyInfo p = property(t, name, flags);
            // A readonly field is not set: C# code cannot assign one after construction either.
            if (f != null && !f.IsInitOnly)
            {
                f.SetValue(target, s.toType(L, 3, f.FieldType));
            }
            else if (p != null)
            {
                p.SetValue(target, s.toType(L, 3, p.PropertyType));
            }
            else
            {
                throw new MissingMemberException(t.Name, name);
            }
            return push(l);
        }

        /// <summary>(target, name, args...): calls the first method of that name the arguments fit.</summary>
        private static int call(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            Type t;
            object target = targetOf(L, out t);
            string name = L.ToString(2, false);
            object[] args;
            foreach (MethodInfo m in t.GetMethods(flagsOf(target)))
            {
                if (m.Name == name && !m.ContainsGenericParameters && bind(L, 3, m.GetParameters(), out args))
                {
                    object result = m.Invoke(target, args);
                    return m.ReturnType == typeof(void) ? push(l) : push(l, result);
                }
            }
            throw new MissingMethodException(t.Name + "." + name + " taking " + (L.GetTop() - 2) + " argument(s)");
        }

        /// <summary>(class, args...): a new object from the first constructor the arguments fit.</summary>
        private static int create(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            Type t;
            targetOf(L, out t);
            object[] args;
            if (t.IsValueType && L.GetTop() == 1)
            {
                return push(l, Activator.CreateInstance(t));
            }
            foreach (ConstructorInfo c in t.GetConstructors())
            {
                if (bind(L, 2, c.GetParameters(), out args))
                {
                    return push(l, c.Invoke(args));
                }
            }
            throw new MissingMethodException(t.Name + " has no constructor taking " + (L.GetTop() - 1) + " argument(s)");
        }

        private static int gc(IntPtr l)
        {
            LuaState.main.release(KLua.FromIntPtr(l), 1);
            return push(l);
        }

        private static int eq(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            return push(l, Equals(LuaState.main.objectAt(L, 1), LuaState.main.objectAt(L, 2)));
        }

        private static int tostring(IntPtr l)
        {
            return push(l, LuaState.main.objectAt(KLua.FromIntPtr(l), 1).ToString());
        }

        private static int len(IntPtr l)
        {
            return push(l, ((ICollection)LuaState.main.objectAt(KLua.FromIntPtr(l), 1)).Count);
        }

        /// <summary>(object): a table of a dictionary's entries, or of a list's items by index, for pairs.</summary>
        private static int items(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            LuaState s = LuaState.main;
            object o = s.objectAt(L, 1);
            L.PushBoolean(true);
            L.NewTable();
            IDictionary dict = o as IDictionary;
            if (dict != null)
            {
                foreach (DictionaryEntry entry in dict)
                {
                    s.pushObject(L, entry.Key);
                    s.pushObject(L, entry.Value);
                    L.RawSet(-3);
                }
                return 2;
            }
            int i = 0;
            foreach (object item in (IEnumerable)o)
            {
                s.pushObject(L, item);
                L.RawSetInteger(-2, i++);
            }
            return 2;
        }

        /// <summary>(name): the class of that full name, from any loaded assembly.</summary>
        private static int type(IntPtr l)
        {
            string name = KLua.FromIntPtr(l).ToString(1, false);
            Type t = Type.GetType(name);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = t ?? a.GetType(name);
            }
            if (t == null)
            {
                throw new TypeLoadException("no class " + name);
            }
            return push(l, t);
        }

        /// <summary>require's searcher: module "a.b" is the script "a/b.lua" the state's loader reads.</summary>
        private static int load(IntPtr l)
        {
            KLua L = KLua.FromIntPtr(l);
            string fn = L.ToString(1, false).Replace('.', '/') + ".lua";
            byte[] bytes = LuaState.main.loaderDelegate(fn);
            if (bytes == null)
            {
                return push(l, "\n\tno script '" + fn + "'");
            }
            L.PushBoolean(L.LoadBuffer(bytes, "@" + fn) == LuaStatus.OK);
            L.Insert(-2);
            return 2;
        }

        private static int log(IntPtr l)
        {
            Debug.Log(KLua.FromIntPtr(l).ToString(1, false));
            return push(l);
        }

        /// <summary>Argument 1: an object, or a class table whose static members are meant.</summary>
        private static object targetOf(KLua L, out Type t)
        {
            if (L.Type(1) == LuaType.Table)
            {
                t = (Type)LuaState.main.toType(L, 1, typeof(Type));
                return null;
            }
            object o = LuaObject.checkSelf(L.Handle);
            t = o.GetType();
            return o;
        }

        private static BindingFlags flagsOf(object target)
        {
            return BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
        }

        private static PropertyInfo property(Type t, string name, BindingFlags flags)
        {
            foreach (PropertyInfo p in t.GetProperties(flags))
            {
                if (p.Name == name && p.GetIndexParameters().Length == 0)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>Reads the arguments from index from on as the parameters' types, with defaults and params arrays.</summary>
        private static bool bind(KLua L, int from, ParameterInfo[] ps, out object[] args)
        {
            LuaState s = LuaState.main;
            int count = L.GetTop() - from + 1;
            args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                ParameterInfo p = ps[i];
                if (i == ps.Length - 1 && p.IsDefined(typeof(ParamArrayAttribute)))
                {
                    Type e = p.ParameterType.GetElementType();
                    Array rest = Array.CreateInstance(e, Math.Max(0, count - i));
                    object v;
                    for (int j = 0; j < rest.Length; j++)
                    {
                        if (!s.tryType(L, from + i + j, e, out v))
                        {
                            return false;
                        }
                        rest.SetValue(v, j);
                    }
                    args[i] = rest;
                    return true;
                }
                if (i < count)
                {
                    if (!s.tryType(L, from + i, p.ParameterType, out args[i]))
                    {
                        return false;
                    }
                }
                else if (p.HasDefaultValue)
                {
                    args[i] = p.DefaultValue;
                }
                else
                {
                    return false;
                }
            }
            return count <= ps.Length;
        }

        /// <summary>Pushes true and the values; gives their count.</summary>
        private static int push(IntPtr l, params object[] values)
        {
            KLua L = KLua.FromIntPtr(l);
            L.PushBoolean(true);
            foreach (object v in values)
            {
                LuaState.main.pushObject(L, v);
            }
            return values.Length + 1;
        }
    }
}
