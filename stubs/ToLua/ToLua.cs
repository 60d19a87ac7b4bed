// Stand-in for tolua's LuaInterface.ToLua, TypeTraits, StackTraits, TypeChecker and DelegateTraits:
// how the wraps read arguments from the Lua stack and push results, with tolua's checks (a wrong
// argument becomes a LuaException that the wrap turns into a Lua error).
using System;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void Push(IntPtr L, object o) { LuaState.Push(L, o); }
        public static void PushObject(IntPtr L, object o) { LuaState.Push(L, o); }
        public static void PushSealed(IntPtr L, object o) { LuaState.Push(L, o); }

        public static object ToObject(IntPtr L, int pos) { return LuaState.ToObject(L, pos); }

        public static string ToString(IntPtr L, int pos)
        {
            LuaTypes t = LuaDLL.lua_type(L, pos);
            return t == LuaTypes.LUA_TSTRING || t == LuaTypes.LUA_TNUMBER ? LuaDLL.lua_tostring(L, pos) : null;
        }

        // Any Lua value as C#: numbers as double (as in tolua on Lua 5.1; an integer beyond double's
        // exact range stays long), tables and functions as references, userdata as their object.
        public static object ToVarObject(IntPtr L, int pos)
        {
            switch (LuaDLL.lua_type(L, pos))
            {
                case LuaTypes.LUA_TNUMBER:
                    if (LuaDLL.lua_isinteger(L, pos) == 0) return LuaDLL.lua_tonumber(L, pos);
                    long v = LuaDLL.lua_tointeger(L, pos);
                    return v >= -9007199254740992L && v <= 9007199254740992L ? (object)(double)v : v;
                case LuaTypes.LUA_TSTRING: return LuaDLL.lua_tostring(L, pos);
                case LuaTypes.LUA_TBOOLEAN: return LuaDLL.lua_toboolean(L, pos) != 0;
                case LuaTypes.LUA_TTABLE: return new LuaTable(Ref(L, pos), LuaState.Get(L));
                case LuaTypes.LUA_TFUNCTION: return new LuaFunction(Ref(L, pos), LuaState.Get(L));
                case LuaTypes.LUA_TUSERDATA: return ToObject(L, pos);
                default: return null;
            }
        }

        static int Ref(IntPtr L, int pos)
        {
            LuaDLL.lua_pushvalue(L, pos);
            return LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
        }

        public static object[] ToParamsObject(IntPtr L, int pos, int count)
        {
            object[] list = new object[count];
            for (int i = 0; i < list.Length; i++) list[i] = ToVarObject(L, pos + i);
            return list;
        }

        public static object CheckObject(IntPtr L, int pos, Type type)
        {
            if (LuaDLL.lua_type(L, pos) == LuaTypes.LUA_TNIL) return null;
            object o = ToObject(L, pos);
            if (o != null && type.IsInstanceOfType(o)) return o;
            throw ArgError(L, pos, type.FullName);
        }

        public static object CheckObject<T>(IntPtr L, int pos) { return CheckObject(L, pos, typeof(T)); }

        public static string CheckString(IntPtr L, int pos)
        {
            LuaTypes t = LuaDLL.lua_type(L, pos);
            if (t == LuaTypes.LUA_TNIL) return null;
            if (t == LuaTypes.LUA_TSTRING || t == LuaTypes.LUA_TNUMBER) return LuaDLL.lua_tostring(L, pos);
            throw ArgError(L, pos, "string");
        }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count) throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int pos)
        {
            LuaTypes t = LuaDLL.lua_type(L, pos);
            if (t == LuaTypes.LUA_TNIL) return null;
            if (t != LuaTypes.LUA_TFUNCTION) throw ArgError(L, pos, "function");
            return new LuaFunction(Ref(L, pos), LuaState.Get(L));
        }

        public static LuaTable CheckLuaTable(IntPtr L, int pos)
        {
            LuaTypes t = LuaDLL.lua_type(L, pos);
            if (t == LuaTypes.LUA_TNIL) return null;
            if (t != LuaTypes.LUA_TTABLE) throw ArgError(L, pos, "table");
            return new LuaTable(Ref(L, pos), LuaState.Get(L));
        }

        public static Delegate CheckDelegate<T>(IntPtr L, int pos)
        {
            switch (LuaDLL.lua_type(L, pos))
            {
                case LuaTypes.LUA_TNIL: return null;
                case LuaTypes.LUA_TFUNCTION: return (Delegate)(object)DelegateTraits<T>.Create(CheckLuaFunction(L, pos));
                case LuaTypes.LUA_TUSERDATA: if (ToObject(L, pos) is T d) return (Delegate)(object)d; break;
            }
            throw ArgError(L, pos, typeof(T).FullName);
        }

        public static byte[] CheckByteBuffer(IntPtr L, int pos)
        {
            switch (LuaDLL.lua_type(L, pos))
            {
                case LuaTypes.LUA_TNIL: return null;
                case LuaTypes.LUA_TSTRING: return LuaDLL.lua_tobytes(L, pos);
                case LuaTypes.LUA_TUSERDATA: if (ToObject(L, pos) is byte[] b) return b; break;
            }
            throw ArgError(L, pos, "string");
        }

        // __tostring of the wrapped classes.
        public static int op_ToString(IntPtr L)
        {
            try
            {
                object o = ToObject(L, 1);
                LuaDLL.lua_pushstring(L, o == null ? "null" : o.ToString());
                return 1;
            }
            catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
        }

        internal static LuaException ArgError(IntPtr L, int pos, string expected)
        {
            object o = ToObject(L, pos);
            string got = o != null ? o.GetType().FullName : LuaDLL.luaL_typename(L, pos);
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", pos, expected, got));
        }
    }

    public static class TypeTraits<T>
    {
        public static Func<IntPtr, int, bool> Check = (L, pos) => TypeChecker.Matches(typeof(T), L, pos);
    }

    public static class StackTraits<T>
    {
        public static Action<IntPtr, T> Push;
    }

    public static class TypeChecker
    {
        public static bool CheckTypes<T1>(IntPtr L, int pos) { return Check<T1>(L, pos); }
        public static bool CheckTypes<T1, T2>(IntPtr L, int pos) { return Check<T1>(L, pos) && Check<T2>(L, pos + 1); }

        static bool Check<T>(IntPtr L, int pos)
        {
            if (!TypeTraits<T>.Check(L, pos)) return false;
            // The overload wraps read a delegate argument with ToObject, so a Lua function that
            // matched a delegate type is replaced on the stack by the delegate made from it.
            if (typeof(Delegate).IsAssignableFrom(typeof(T)) && LuaDLL.lua_type(L, pos) == LuaTypes.LUA_TFUNCTION)
            {
                ToLua.Push(L, DelegateTraits<T>.Create(ToLua.CheckLuaFunction(L, pos)));
                LuaDLL.lua_replace(L, pos);
            }
            return true;
        }

        public static bool CheckEnumType(Type type, IntPtr L, int pos)
        {
            object o = ToLua.ToObject(L, pos);
            return o != null && o.GetType() == type;
        }

        internal static bool Matches(Type t, IntPtr L, int pos)
        {
            switch (LuaDLL.lua_type(L, pos))
            {
                case LuaTypes.LUA_TNIL: return !t.IsValueType;
                case LuaTypes.LUA_TNUMBER: return t == typeof(object) || t.IsPrimitive && t != typeof(bool);
                case LuaTypes.LUA_TSTRING: return t == typeof(string) || t == typeof(object) || t == typeof(byte[]);
                case LuaTypes.LUA_TBOOLEAN: return t == typeof(bool) || t == typeof(object);
                case LuaTypes.LUA_TFUNCTION: return t == typeof(LuaFunction) || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t);
                case LuaTypes.LUA_TTABLE: return t == typeof(LuaTable) || t == typeof(object);
                case LuaTypes.LUA_TUSERDATA: object o = ToLua.ToObject(L, pos); return o != null && t.IsInstanceOfType(o);
                default: return false;
            }
        }
    }

    // Turns a Lua function (and an optional self table) into a delegate of type T; the creators
    // come from the game's DelegateFactory through Init.
    public static class DelegateTraits<T>
    {
        static Func<LuaFunction, LuaTable, bool, T> create;

        public static void Init(Func<LuaFunction, LuaTable, bool, T> func) { create = func; }

        public static T Create(LuaFunction func) { return Create(func, null); }

        public static T Create(LuaFunction func, LuaTable self)
        {
            if (create == null) throw new LuaException(string.Format("Delegate {0} not register", typeof(T).FullName));
            return func == null ? default(T) : create(func, self, self != null);
        }
    }
}
