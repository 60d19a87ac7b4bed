// Stand-in for tolua's LuaInterface.LuaBaseRef, LuaFunction, LuaTable and LuaException: Lua
// functions and tables held from C# as references in the Lua registry, released by Dispose.
using System;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg) { }
    }

    public abstract class LuaBaseRef : IDisposable
    {
        protected int reference;
        protected LuaState luaState;

        protected LuaBaseRef(int reference, LuaState state)
        {
            this.reference = reference;
            luaState = state;
        }

        public int GetReference() { return reference; }
        public bool IsAlive { get { return reference > 0 && luaState.L != IntPtr.Zero; } }

        /// <summary>
        /// Dispose frees the registry slot at once on every call; tolua's LuaBaseRef counts AddRef
        /// calls and frees the reference only when that count falls to zero.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsAlive) LuaDLL.luaL_unref(luaState.L, LuaIndexes.LUA_REGISTRYINDEX, reference);
            reference = -1;
        }

        protected IntPtr CheckAlive()
        {
            if (!IsAlive) throw new LuaException(GetType().Name + " has been disposed");
            return luaState.L;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        public LuaFunction(int reference, LuaState state) : base(reference, state) { }

        public void Call() { Invoke(null, false); }
        public void Call(params object[] args) { Invoke(args, false); }
        public void Call<T1>(T1 arg1) { Invoke(new object[] { arg1 }, false); }
        public void Call<T1, T2>(T1 arg1, T2 arg2) { Invoke(new object[] { arg1, arg2 }, false); }
        public object[] LazyCall(params object[] args) { return Invoke(args, true); }

        object[] Invoke(object[] args, bool results)
        {
            CheckAlive();
            return luaState.Call(luaState.BeginCall(reference), args, results);
        }
    }

    public class LuaTable : LuaBaseRef
    {
        public LuaTable(int reference, LuaState state) : base(reference, state) { }

        // As in tolua, a string key goes through the table's metamethods (a Lua error becomes a
        // LuaException) and an index is raw.
        public object this[string key]
        {
            get { CheckAlive(); return luaState.Call(luaState.BeginCall(luaState.getFieldRef), new object[] { this, key }, true)[0]; }
            set { CheckAlive(); luaState.Call(luaState.BeginCall(luaState.setFieldRef), new object[] { this, key, value }, false); }
        }
        public object this[int key] { get { return RawGet(key); } set { RawSet(key, value); } }

        public LuaFunction GetLuaFunction(string name)
        {
            object o = this[name];
            if (o is LuaFunction f) return f;
            (o as LuaBaseRef)?.Dispose();
            return null;
        }

        public void AddTable(string name) { RawSet(name, null, true); }
        public void AddTable(int index) { RawSet(index, null, true); }

        object RawGet(object key)
        {
            IntPtr L = CheckAlive();
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_getref(L, reference);
            LuaState.Push(L, key);
            LuaDLL.lua_rawget(L, -2);
            object o = ToLua.ToVarObject(L, -1);
            LuaDLL.lua_settop(L, top);
            return o;
        }

        void RawSet(object key, object value, bool newTable = false)
        {
            IntPtr L = CheckAlive();
            if (key == null) throw new LuaException("table index is nil");
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_getref(L, reference);
            LuaState.Push(L, key);
            if (newTable) LuaDLL.lua_newtable(L); else LuaState.Push(L, value);
            LuaDLL.lua_rawset(L, -3);
            LuaDLL.lua_settop(L, top);
        }
    }
}
