// Stand-in for tolua's LuaInterface.LuaState: one Lua 5.4 state with tolua's conventions. Modules
// are nested tables, each registered type has a class table that is also the metatable of its
// instances (functions, RegVar getters/setters, then the base type's table); a C# object is one
// userdata per object that maps back to the same object; DoFile/require read through
// LuaFileUtils.Instance.ReadFile; print writes through UnityEngine.Debug.Log.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        public IntPtr L;
        internal const int Magic = 0x756C6F74; // marks userdata that hold a C# object id
        const int REG = LuaIndexes.LUA_REGISTRYINDEX;

        static readonly List<LuaState> states = new List<LuaState>();
        static readonly Dictionary<Delegate, IntPtr> pinned = new Dictionary<Delegate, IntPtr>();

        readonly List<object> objects = new List<object> { null };
        readonly Stack<int> freeIds = new Stack<int>();
        readonly Dictionary<object, int> ids = new Dictionary<object, int>(new Identity());
        readonly Dictionary<Type, int> metas = new Dictionary<Type, int>();
        readonly Dictionary<Type, int> resolved = new Dictionary<Type, int>();
        readonly Dictionary<IntPtr, Type> tableTypes = new Dictionary<IntPtr, Type>();
        readonly Stack<int> marks = new Stack<int>();
        readonly int slot, newClassRef, uboxRef, tracebackRef;
        internal readonly int getFieldRef, setFieldRef; // t[k] and t[k] = v, metamethods honoured
        internal readonly int wrapRef;
        internal static readonly IntPtr ErrorMark = (IntPtr)0x746F6C75;

        const string Wrapper = @"
local mark, rawequal, error, select = ...
local function check(...)
  if rawequal((...), mark) then error((select(2, ...)), 2) end
  return ...
end
return function(f) return function(...) return check(f(...)) end end";

        const string Prelude = @"
local gc, load, log, typeof, tostr = ...
local rawget, rawset, type, error, tostring, select, setmetatable = rawget, rawset, type, error, tostring, select, setmetatable
local function missing(k) error('field or property ' .. tostring(k) .. ' does not exist', 3) end
local function lookup(c, self, k)
  repeat
    local v = rawget(c, k)
    if v ~= nil then return v end
    local g = rawget(c, '.get')
    g = g and g[k]
    if g then return g(self) end
    c = rawget(c, '.base')
  until not c
  missing(k)
end
local function assign(c, self, k, v)
  repeat
    local s = rawget(c, '.set')
    s = s and s[k]
    if s then return s(self, v) end
    c = rawget(c, '.base')
  until not c
  if type(self) == 'table' then rawset(self, k, v) else missing(k) end
end
local function newclass(c)
  local index = function(self, k) return lookup(c, self, k) end
  local newindex = function(self, k, v) return assign(c, self, k, v) end
  rawset(c, '__index', index)
  rawset(c, '__newindex', newindex)
  rawset(c, '__gc', gc)
  rawset(c, '__tostring', tostr)
  return setmetatable(c, { __index = index, __newindex = newindex })
end
print = function(...)
  local t = {}
  for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
  log(table.concat(t, '\t'))
end
table.insert(package.searchers, 2, function(name)
  local f, err = load((name:gsub('%.', '/')))
  if type(f) == 'function' then return f, name end
  if err then error(err, 0) end
  return f
end)
_G.typeof = typeof
return newclass, setmetatable({}, { __mode = 'v' }), debug.traceback,
  function(t, k) return t[k] end, function(t, k, v) t[k] = v end";

        public LuaState()
        {
            L = LuaDLL.luaL_newstate();
            LuaDLL.luaL_openlibs(L);
            slot = states.IndexOf(null);
            if (slot < 0) { slot = states.Count; states.Add(this); } else states[slot] = this;
            Marshal.WriteIntPtr(L - IntPtr.Size, (IntPtr)(slot + 1)); // LUA_EXTRASPACE, shared by its threads
            LuaDLL.luaL_loadbuffer(L, Encoding.UTF8.GetBytes(Wrapper), "=tolua");
            LuaDLL.lua_pushlightuserdata(L, ErrorMark);
            LuaDLL.lua_getglobal(L, "rawequal");
            LuaDLL.lua_getglobal(L, "error");
            LuaDLL.lua_getglobal(L, "select");
            LuaDLL.lua_call(L, 4, 1);
            wrapRef = LuaDLL.luaL_ref(L, REG);
            LuaDLL.luaL_loadbuffer(L, Encoding.UTF8.GetBytes(Prelude), "=tolua");
            LuaDLL.tolua_pushcfunction(L, Collect);
            LuaDLL.tolua_pushcfunction(L, Load);
            LuaDLL.tolua_pushcfunction(L, Log);
            LuaDLL.tolua_pushcfunction(L, TypeOf);
            LuaDLL.tolua_pushcfunction(L, ToLua.op_ToString);
            LuaDLL.lua_call(L, 5, 5);
            setFieldRef = LuaDLL.luaL_ref(L, REG);
            getFieldRef = LuaDLL.luaL_ref(L, REG);
            tracebackRef = LuaDLL.luaL_ref(L, REG);
            uboxRef = LuaDLL.luaL_ref(L, REG);
            newClassRef = LuaDLL.luaL_ref(L, REG);
        }

        internal static LuaState Get(IntPtr L)
        {
            int i = (int)Marshal.ReadIntPtr(L - IntPtr.Size) - 1;
            LuaState s = i >= 0 && i < states.Count ? states[i] : null;
            if (s == null) throw new LuaException("no LuaState for this lua_State");
            return s;
        }

        internal static IntPtr FunctionPointer(LuaCSFunction fn)
        {
            lock (pinned)
            {
                if (!pinned.TryGetValue(fn, out IntPtr p)) pinned[fn] = p = Marshal.GetFunctionPointerForDelegate(fn);
                return p;
            }
        }

        /// <summary>
        /// Start has an empty body in this stub, unlike tolua, whose Start opens tolua's base Lua
        /// libraries.
        /// </summary>
        public void Start() { }

        public void OpenLibs(LuaCSFunction open) { open(L); }
        public void LuaGetField(int index, string key) { LuaDLL.lua_getfield(L, index, key); }
        public void LuaSetField(int index, string key) { LuaDLL.lua_setfield(L, index, key); }
        public void LuaSetTop(int top) { LuaDLL.lua_settop(L, top); }
        public int LuaGC(LuaGCOptions what, int data = 0) { return LuaDLL.lua_gc(L, (int)what, data); }

        public void DoFile(string fileName)
        {
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_getref(L, tracebackRef);
            int status = LoadChunk(L, fileName);
            if (status < 0) { LuaDLL.lua_settop(L, top); throw new LuaException("cannot open " + fileName); }
            if (status == 0) status = LuaDLL.lua_pcall(L, 0, 0, top + 1);
            if (status != 0) ThrowError(top);
            LuaDLL.lua_settop(L, top);
        }

        // Pushes the chunk (0), an error message (syntax error, 1) or nothing (no such file, -1).
        static int LoadChunk(IntPtr L, string fileName)
        {
            byte[] buffer = LuaFileUtils.Instance.ReadFile(fileName);
            if (buffer == null) return -1;
            return LuaDLL.luaL_loadbuffer(L, buffer, "@" + fileName) == 0 ? 0 : 1;
        }

        /// <summary>
        /// Each call here makes a new reference, and a missing path gives null without logging
        /// anything; tolua's GetFunction caches functions by name and, by default, logs a missing
        /// one.
        /// </summary>
        public LuaFunction GetFunction(string name)
        {
            if (!PushPath(name) || LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TFUNCTION) { LuaDLL.lua_pop(L, 1); return null; }
            return new LuaFunction(LuaDLL.luaL_ref(L, REG), this);
        }

        public LuaTable GetTable(string name)
        {
            if (!PushPath(name) || LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TTABLE) { LuaDLL.lua_pop(L, 1); return null; }
            return new LuaTable(LuaDLL.luaL_ref(L, REG), this);
        }

        // Pushes the value at a dotted path from the globals (raw lookups); false if a step is no table.
        bool PushPath(string name)
        {
            LuaDLL.lua_rawgeti(L, REG, LuaDLL.LUA_RIDX_GLOBALS);
            foreach (string part in name.Split('.'))
            {
                if (LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TTABLE) return false;
                LuaDLL.lua_pushstring(L, part);
                LuaDLL.lua_rawget(L, -2);
                LuaDLL.lua_remove(L, -2);
            }
            return true;
        }

        // Calls a global function if it exists (LuaLooper's Update/LateUpdate/FixedUpdate).
        internal void CallGlobal(string name, params object[] args)
        {
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_getref(L, tracebackRef);
            if (!PushPath(name) || LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TFUNCTION) { LuaDLL.lua_settop(L, top); return; }
            Call(top, args, false);
        }

        // Stack: [top+1] traceback, [top+2] function; pushes args, calls, returns the results if asked.
        internal object[] Call(int top, object[] args, bool results)
        {
            args = args ?? new object[0];
            LuaDLL.lua_checkstack(L, args.Length + 2);
            foreach (object a in args) Push(L, a);
            if (LuaDLL.lua_pcall(L, args.Length, results ? LuaDLL.LUA_MULTRET : 0, top + 1) != 0) ThrowError(top);
            object[] r = null;
            if (results)
            {
                r = new object[LuaDLL.lua_gettop(L) - top - 1];
                for (int i = 0; i < r.Length; i++) r[i] = ToLua.ToVarObject(L, top + 2 + i);
            }
            LuaDLL.lua_settop(L, top);
            return r;
        }

        internal int BeginCall(int reference)
        {
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_getref(L, tracebackRef);
            LuaDLL.lua_getref(L, reference);
            return top;
        }

        void ThrowError(int top)
        {
            string msg = LuaDLL.luaL_tostring(L, -1);
            LuaDLL.lua_settop(L, top);
            throw new LuaException(msg);
        }

        public void Dispose()
        {
            if (L == IntPtr.Zero) return;
            LuaDLL.lua_close(L);
            L = IntPtr.Zero;
            states[slot] = null;
            objects.Clear();
            ids.Clear();
        }

        // ---- registration (tolua's LuaBinder / *Wrap.Register API) ----

        void BeginScope()
        {
            marks.Push(LuaDLL.lua_gettop(L));
            if (LuaDLL.lua_gettop(L) == 0) LuaDLL.lua_rawgeti(L, REG, LuaDLL.LUA_RIDX_GLOBALS);
        }

        public void BeginModule(string name)
        {
            if (name == null) { marks.Push(LuaDLL.lua_gettop(L)); LuaDLL.lua_rawgeti(L, REG, LuaDLL.LUA_RIDX_GLOBALS); return; }
            BeginScope();
            LuaDLL.lua_pushstring(L, name);
            if (LuaDLL.lua_rawget(L, -2) == LuaTypes.LUA_TTABLE) return;
            LuaDLL.lua_pop(L, 1);
            LuaDLL.lua_newtable(L);
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.lua_pushvalue(L, -2);
            LuaDLL.lua_rawset(L, -4);
        }

        public void EndModule() { LuaDLL.lua_settop(L, marks.Pop()); }

        public void BeginClass(Type t, Type baseType, string name = null)
        {
            BeginScope();
            LuaDLL.lua_pushstring(L, name ?? t.Name);
            LuaDLL.lua_getref(L, MetaRef(t));
            LuaDLL.lua_rawset(L, -3);
            LuaDLL.lua_getref(L, MetaRef(t));
            if (baseType != null)
            {
                LuaDLL.lua_pushstring(L, ".base");
                LuaDLL.lua_getref(L, MetaRef(baseType));
                LuaDLL.lua_rawset(L, -3);
            }
            resolved.Clear();
        }

        public void EndClass() { LuaDLL.lua_settop(L, marks.Pop()); }
        public void BeginEnum(Type t) { BeginClass(t, typeof(Enum)); }
        public void EndEnum() { EndClass(); }

        public void RegFunction(string name, LuaCSFunction func)
        {
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.tolua_pushcfunction(L, func);
            LuaDLL.lua_rawset(L, -3);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            if (get != null) SetAccessor(".get", name, get);
            if (set != null) SetAccessor(".set", name, set);
        }

        void SetAccessor(string kind, string name, LuaCSFunction fn)
        {
            LuaDLL.lua_pushstring(L, kind);
            if (LuaDLL.lua_rawget(L, -2) != LuaTypes.LUA_TTABLE)
            {
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_newtable(L);
                LuaDLL.lua_pushstring(L, kind);
                LuaDLL.lua_pushvalue(L, -2);
                LuaDLL.lua_rawset(L, -4);
            }
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.tolua_pushcfunction(L, fn);
            LuaDLL.lua_rawset(L, -3);
            LuaDLL.lua_pop(L, 1);
        }

        public void RegConstant(string name, double d)
        {
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.lua_pushnumber(L, d);
            LuaDLL.lua_rawset(L, -3);
        }

        // The class table of a type; a type never registered (e.g. a base) gets an empty one.
        int MetaRef(Type t)
        {
            if (metas.TryGetValue(t, out int r)) return r;
            LuaDLL.lua_newtable(L);
            return NewClass(t);
        }

        // Turns the table on top into the class table of t (pops it).
        int NewClass(Type t)
        {
            LuaDLL.lua_getref(L, newClassRef);
            LuaDLL.lua_insert(L, -2);
            LuaDLL.lua_call(L, 1, 1);
            tableTypes[LuaDLL.lua_topointer(L, -1)] = t;
            return metas[t] = LuaDLL.luaL_ref(L, REG);
        }

        // The class table for an object's type: the nearest registered type up its base chain.
        int MetaFor(Type t)
        {
            if (resolved.TryGetValue(t, out int r)) return r;
            for (Type x = t; x != null; x = x.BaseType)
                if (metas.TryGetValue(x, out r)) return resolved[t] = r;
            return resolved[t] = MetaRef(typeof(object));
        }

        // ---- values ----

        internal static void Push(IntPtr L, object o)
        {
            switch (o)
            {
                case null: LuaDLL.lua_pushnil(L); return;
                case string s: LuaDLL.lua_pushstring(L, s); return;
                case bool b: LuaDLL.lua_pushboolean(L, b); return;
                case double d: LuaDLL.lua_pushnumber(L, d); return;
                case float f: LuaDLL.lua_pushnumber(L, f); return;
                case byte[] bytes: LuaDLL.lua_pushbytes(L, bytes); return;
                case LuaBaseRef lr: LuaDLL.lua_getref(L, lr.GetReference()); return;
                case UnityEngine.Object uo when uo == null: LuaDLL.lua_pushnil(L); return;
            }
            // Here every primitive integer type, long and ulong included, becomes a Lua integer;
            // tolua pushes long and ulong as its own int64 and uint64 values.
            if (o is IConvertible && o.GetType().IsPrimitive) { LuaDLL.lua_pushinteger(L, Convert.ToInt64(o)); return; }
            Get(L).PushUserData(L, o);
        }

        void PushUserData(IntPtr L, object o)
        {
            LuaDLL.lua_getref(L, uboxRef);
            if (ids.TryGetValue(o, out int id))
            {
                if (LuaDLL.lua_rawgeti(L, -1, id) == LuaTypes.LUA_TUSERDATA) { LuaDLL.lua_remove(L, -2); return; }
                LuaDLL.lua_pop(L, 1); // its userdata was collected; the old id goes when its __gc runs
            }
            id = freeIds.Count > 0 ? freeIds.Pop() : objects.Count;
            if (id == objects.Count) objects.Add(o); else objects[id] = o;
            ids[o] = id;
            IntPtr p = LuaDLL.lua_newuserdatauv(L, (UIntPtr)8, 0);
            Marshal.WriteInt32(p, Magic);
            Marshal.WriteInt32(p + 4, id);
            LuaDLL.lua_getref(L, MetaFor(o.GetType()));
            LuaDLL.lua_setmetatable(L, -2);
            LuaDLL.lua_pushvalue(L, -1);
            LuaDLL.lua_rawseti(L, -3, id);
            LuaDLL.lua_remove(L, -2);
        }

        internal static object ToObject(IntPtr L, int idx)
        {
            if (LuaDLL.lua_type(L, idx) != LuaTypes.LUA_TUSERDATA) return null;
            IntPtr p = LuaDLL.lua_touserdata(L, idx);
            if (Marshal.ReadInt32(p) != Magic) return null;
            List<object> objs = Get(L).objects;
            int id = Marshal.ReadInt32(p + 4);
            return id < objs.Count ? objs[id] : null;
        }

        // ---- functions called from Lua ----

        static int Collect(IntPtr L)
        {
            try
            {
                IntPtr p = LuaDLL.lua_touserdata(L, 1);
                if (p == IntPtr.Zero || Marshal.ReadInt32(p) != Magic) return 0;
                Marshal.WriteInt32(p, 0);
                LuaState s = Get(L);
                int id = Marshal.ReadInt32(p + 4);
                object o = s.objects[id];
                if (o == null) return 0;
                s.objects[id] = null;
                if (s.ids.TryGetValue(o, out int cur) && cur == id) s.ids.Remove(o);
                s.freeIds.Push(id);
                return 0;
            }
            catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
        }

        static int Load(IntPtr L)
        {
            string name = LuaDLL.lua_tostring(L, 1);
            try
            {
                int status = LoadChunk(L, name);
                if (status == 0) return 1;
                if (status > 0) { LuaDLL.lua_pushnil(L); LuaDLL.lua_insert(L, -2); return 2; }
                LuaDLL.lua_pushstring(L, "no file '" + name + "' in LuaFileUtils");
                return 1;
            }
            catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
        }

        /// <summary>
        /// This stub logs only the joined arguments of print; in the editor, tolua's print also
        /// puts the caller's file and line in front of them.
        /// </summary>
        static int Log(IntPtr L)
        {
            try { UnityEngine.Debug.Log(LuaDLL.lua_tostring(L, 1)); return 0; }
            catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
        }

        // tolua's typeof: a class table or a type name to its System.Type.
        static int TypeOf(IntPtr L)
        {
            try
            {
                Type t = null;
                if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE) Get(L).tableTypes.TryGetValue(LuaDLL.lua_topointer(L, 1), out t);
                else if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TSTRING)
                {
                    string name = LuaDLL.lua_tostring(L, 1);
                    foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(name)) != null) break;
                }
                Push(L, t);
                return 1;
            }
            catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
        }

        sealed class Identity : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object a, object b) { return a is ValueType ? a.Equals(b) : ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return o is ValueType ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o); }
        }
    }
}
