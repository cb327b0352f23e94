// Stand-in for SLua (SLua.LuaDelegation): Lua functions as C# delegates of any type, and the
// {"+=", f} / {"-=", f} forms a script assigns a delegate property with.
using System;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;
using KLua = KeraLua.Lua;

namespace SLua
{
    public class LuaDelegation : LuaObject
    {
        /// <summary>Reads the delegate at p; gives 0 to replace the property's delegate, 1 to add to it (+=), 2 to remove from it (-=).</summary>
        public static int checkDelegate(IntPtr l, int p, out Action ua)
        {
            KLua L = KLua.FromIntPtr(l);
            if (L.Type(p) != LuaType.Table)
            {
                checkType(l, p, out ua);
                return 0;
            }
            L.RawGetInteger(p, 1);
            string op = L.ToString(-1, false);
            L.RawGetInteger(p, 2);
            checkType(l, -1, out ua);
            L.Pop(2);
            if (op != "+=" && op != "-=")
            {
                throw new ArgumentException("argument " + p + ": {\"+=\", f} or {\"-=\", f} expected");
            }
            return op == "+=" ? 1 : 2;
        }

        /// <summary>A delegate of type t that calls f with its arguments and gives back f's first result.</summary>
        internal static Delegate create(Type t, LuaFunction f)
        {
            MethodInfo invoke = t.GetMethod("Invoke");
            ParameterExpression[] ps = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType, p.Name));
            Expression body = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("call"),
                Expression.NewArrayInit(typeof(object), Array.ConvertAll(ps, p => (Expression)Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void))
            {
                MethodInfo change = typeof(LuaDelegation).GetMethod("changeType", BindingFlags.NonPublic | BindingFlags.Static);
                body = Expression.Convert(Expression.Call(change, body, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
            }
            return Expression.Lambda(t, body, ps).Compile();
        }

        private static object changeType(object o, Type t)
        {
            if (o == null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            return t.IsInstanceOfType(o) ? o : Convert.ChangeType(o, t);
        }
    }
}
