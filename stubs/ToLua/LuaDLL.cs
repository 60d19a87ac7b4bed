// Stand-in for tolua's LuaInterface.LuaDLL: the Lua C API under tolua's names, here on the Lua 5.4
// library that the KeraLua package ships (liblua54.so), plus tolua's own helpers (toluaL_exception,
// luaL_throw, the int64 calls) and the bundled modules cjson (on LitJson), bit (on Lua 5.4's
// operators) and socket.core (an empty module).
using System;
using System.Runtime.InteropServices;
using System.Text;
using LitJson;

namespace LuaInterface
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int LuaCSFunction(IntPtr luaState);

    public enum LuaTypes { LUA_TNONE = -1, LUA_TNIL, LUA_TBOOLEAN, LUA_TLIGHTUSERDATA, LUA_TNUMBER, LUA_TSTRING, LUA_TTABLE, LUA_TFUNCTION, LUA_TUSERDATA, LUA_TTHREAD }

    public enum LuaGCOptions { LUA_GCCOLLECT = 2 }

    public static class LuaIndexes
    {
        public const int LUA_REGISTRYINDEX = -1001000; // Lua 5.4: -LUAI_MAXSTACK - 1000
    }

    public static class LuaDLL
    {
        const string LIB = "lua54";
        public const int LUA_MULTRET = -1;
        public const int LUA_RIDX_GLOBALS = 2;

        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr luaL_newstate();
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void luaL_openlibs(IntPtr L);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_close(IntPtr L);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_gettop(IntPtr L);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_settop(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_absindex(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_checkstack(IntPtr L, int n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushvalue(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_rotate(IntPtr L, int idx, int n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_copy(IntPtr L, int from, int to);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern LuaTypes lua_type(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_isinteger(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_isnumber(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern double lua_tonumberx(IntPtr L, int idx, IntPtr isnum);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern long lua_tointegerx(IntPtr L, int idx, IntPtr isnum);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_toboolean(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr lua_tolstring(IntPtr L, int idx, out UIntPtr len);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr lua_touserdata(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr lua_topointer(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushnil(IntPtr L);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushnumber")] static extern void pushnumber(IntPtr L, double n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushinteger(IntPtr L, long n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushboolean")] static extern void pushboolean(IntPtr L, int b);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern LuaTypes lua_getfield(IntPtr L, int idx, string k);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_setfield(IntPtr L, int idx, string k);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern LuaTypes lua_rawget(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_rawset(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern LuaTypes lua_rawgeti(IntPtr L, int idx, long n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_rawseti(IntPtr L, int idx, long n);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_createtable(IntPtr L, int narr, int nrec);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr lua_newuserdatauv(IntPtr L, UIntPtr size, int nuvalue);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_setmetatable(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_next(IntPtr L, int idx);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void lua_callk(IntPtr L, int nargs, int nresults, IntPtr ctx, IntPtr k);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_pcallk(IntPtr L, int nargs, int nresults, int errfunc, IntPtr ctx, IntPtr k);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int lua_gc(IntPtr L, int what, int data);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int luaL_loadbufferx(IntPtr L, byte[] buff, UIntPtr sz, string name, string mode);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern int luaL_ref(IntPtr L, int t);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern void luaL_unref(IntPtr L, int t, int r);
        [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)] public static extern IntPtr luaL_tolstring(IntPtr L, int idx, out UIntPtr len);

        public static void lua_pop(IntPtr L, int n) { lua_settop(L, -n - 1); }
        public static void lua_insert(IntPtr L, int idx) { lua_rotate(L, idx, 1); }
        public static void lua_remove(IntPtr L, int idx) { lua_rotate(L, idx, -1); lua_pop(L, 1); }
        public static void lua_replace(IntPtr L, int idx) { lua_copy(L, -1, idx); lua_pop(L, 1); }
        public static void lua_newtable(IntPtr L) { lua_createtable(L, 0, 0); }
        public static double lua_tonumber(IntPtr L, int idx) { return lua_tonumberx(L, idx, IntPtr.Zero); }
        public static long lua_tointeger(IntPtr L, int idx) { return lua_tointegerx(L, idx, IntPtr.Zero); }
        public static void lua_pushboolean(IntPtr L, bool b) { pushboolean(L, b ? 1 : 0); }
        public static void lua_getref(IntPtr L, int reference) { lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, reference); }
        public static void lua_call(IntPtr L, int nargs, int nresults) { lua_callk(L, nargs, nresults, IntPtr.Zero, IntPtr.Zero); }
        public static int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc) { return lua_pcallk(L, nargs, nresults, errfunc, IntPtr.Zero, IntPtr.Zero); }
        public static int luaL_loadbuffer(IntPtr L, byte[] buff, string name) { return luaL_loadbufferx(L, buff, (UIntPtr)buff.Length, name, null); }

        // Lua 5.1 (which tolua's scripts were written for) had only doubles, so 3 printed as "3".
        // A whole number within double's exact range goes in as a 5.4 integer to keep that.
        public static void lua_pushnumber(IntPtr L, double n)
        {
            if (n == Math.Floor(n) && Math.Abs(n) < 9007199254740992.0) lua_pushinteger(L, (long)n);
            else pushnumber(L, n);
        }

        public static void lua_pushstring(IntPtr L, string s)
        {
            if (s == null) { lua_pushnil(L); return; }
            byte[] b = Encoding.UTF8.GetBytes(s);
            lua_pushlstring(L, b, (UIntPtr)b.Length);
        }

        public static void lua_pushbytes(IntPtr L, byte[] b) { lua_pushlstring(L, b, (UIntPtr)b.Length); }

        public static byte[] lua_tobytes(IntPtr L, int idx)
        {
            IntPtr p = lua_tolstring(L, idx, out UIntPtr len);
            if (p == IntPtr.Zero) return null;
            byte[] b = new byte[(int)len];
            Marshal.Copy(p, b, 0, b.Length);
            return b;
        }

        public static string lua_tostring(IntPtr L, int idx)
        {
            byte[] b = lua_tobytes(L, idx);
            return b == null ? null : Encoding.UTF8.GetString(b);
        }

        // Any value as Lua's tostring() gives it (honours __tostring); leaves the stack as it was.
        public static string luaL_tostring(IntPtr L, int idx)
        {
            IntPtr p = luaL_tolstring(L, idx, out UIntPtr len);
            byte[] b = new byte[(int)len];
            Marshal.Copy(p, b, 0, b.Length);
            lua_pop(L, 1);
            return Encoding.UTF8.GetString(b);
        }

        public static string luaL_typename(IntPtr L, int idx)
        {
            LuaTypes t = lua_type(L, idx);
            // Light userdata is named "lightuserdata" here, while Lua's own luaL_typename gives
            // "userdata" for it.
            return t == LuaTypes.LUA_TNONE ? "no value" : t.ToString().Substring(5).ToLower();
        }

        public static double luaL_checknumber(IntPtr L, int idx)
        {
            // A failed check throws the C# exception from ToLua.ArgError, while Lua's
            // luaL_checknumber raises a Lua error itself.
            if (lua_isnumber(L, idx) == 0) throw ToLua.ArgError(L, idx, "number");
            return lua_tonumber(L, idx);
        }

        public static bool luaL_checkboolean(IntPtr L, int idx)
        {
            if (lua_type(L, idx) != LuaTypes.LUA_TBOOLEAN) throw ToLua.ArgError(L, idx, "boolean");
            return lua_toboolean(L, idx) != 0;
        }

        /// <summary>
        /// 64-bit values are plain Lua 5.4 integers here, while tolua on LuaJIT gives int64 a
        /// userdata type of its own.
        /// </summary>
        public static long tolua_checkint64(IntPtr L, int idx)
        {
            if (lua_isinteger(L, idx) != 0) return lua_tointeger(L, idx);
            if (lua_type(L, idx) == LuaTypes.LUA_TSTRING && long.TryParse(lua_tostring(L, idx), out long v)) return v;
            return (long)luaL_checknumber(L, idx);
        }

        public static void tolua_pushint64(IntPtr L, long n) { lua_pushinteger(L, n); }

        // Raises a Lua error (caught by pcall) with this message and the calling script's position.
        // Calling lua_error from C# would longjmp over managed frames, which Mono does not survive
        // for long, so the C# function returns a mark and the message instead, and the Lua closure
        // that every C# function is wrapped in (see LuaState) raises the error.
        public static int luaL_throw(IntPtr L, string message)
        {
            lua_pushlightuserdata(L, LuaState.ErrorMark);
            lua_pushstring(L, message);
            return 2;
        }

        // A C# exception from a wrap becomes a Lua error. With no object or a destroyed Unity object
        // and a message given (the wraps' "attempt to index X on a nil value"), that message is the error.
        public static int toluaL_exception(IntPtr L, Exception e, object o = null, string msg = null)
        {
            return luaL_throw(L, (o == null || o.Equals(null)) && msg != null ? msg : e.Message);
        }

        // Pushes a C# function (wrapped as described at luaL_throw); the delegate is kept alive.
        public static void tolua_pushcfunction(IntPtr L, LuaCSFunction fn)
        {
            lua_getref(L, LuaState.Get(L).wrapRef);
            lua_pushcclosure(L, LuaState.FunctionPointer(fn), 0);
            lua_call(L, 1, 1);
        }

        public static int luaopen_socket_core(IntPtr L)
        {
            lua_newtable(L);
            lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, "_LOADED");
            lua_pushvalue(L, -2);
            lua_setfield(L, -2, "socket.core");
            lua_pop(L, 1);
            return 1;
        }

        /// <summary>
        /// Only band, bor, bxor, bnot, lshift and rshift are defined. LuaBitOp also has tobit,
        /// tohex, arshift, rol, ror and bswap, which are nil here. Results are folded to signed
        /// 32-bit values as LuaBitOp's are.
        /// </summary>
        const string BitLua = @"
local tointeger, floor, select = math.tointeger, math.floor, select
local function n(x) x = (tointeger(x) or floor(x)) & 0xFFFFFFFF if x >= 0x80000000 then x = x - 0x100000000 end return x end
local function fold(op) return function(a, ...) a = n(a) for i = 1, select('#', ...) do a = op(a, n((select(i, ...)))) end return n(a) end end
return {
  band = fold(function(a, b) return a & b end), bor = fold(function(a, b) return a | b end),
  bxor = fold(function(a, b) return a ~ b end), bnot = function(a) return n(~n(a)) end,
  lshift = function(a, s) return n(n(a) << (n(s) & 31)) end,
  rshift = function(a, s) return n((n(a) & 0xFFFFFFFF) >> (n(s) & 31)) end,
}";

        // LuaBitOp's module: the global `bit` (also package.loaded.bit), left on the stack.
        public static int luaopen_bit(IntPtr L)
        {
            luaL_loadbuffer(L, Encoding.UTF8.GetBytes(BitLua), "=bit");
            lua_call(L, 0, 1);
            lua_pushvalue(L, -1);
            lua_setglobal(L, "bit");
            lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, "_LOADED");
            lua_pushvalue(L, -2);
            lua_setfield(L, -2, "bit");
            lua_pop(L, 1);
            return 1;
        }

        public static void lua_getglobal(IntPtr L, string name)
        {
            lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, LUA_RIDX_GLOBALS);
            lua_getfield(L, -1, name);
            lua_remove(L, -2);
        }

        public static void lua_setglobal(IntPtr L, string name)
        {
            lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, LUA_RIDX_GLOBALS);
            lua_insert(L, -2);
            lua_setfield(L, -2, name);
            lua_pop(L, 1);
        }

        public static int luaopen_cjson(IntPtr L) { return OpenCJson(L, false); }
        public static int luaopen_cjson_safe(IntPtr L) { return OpenCJson(L, true); }

        static int OpenCJson(IntPtr L, bool safe)
        {
            // Only encode, decode and null are set. lua-cjson's module also has new and
            // configuration functions such as encode_sparse_array and encode_number_precision,
            // which are nil here.
            lua_newtable(L);
            tolua_pushcfunction(L, safe ? (LuaCSFunction)SafeEncode : Encode);
            lua_setfield(L, -2, "encode");
            tolua_pushcfunction(L, safe ? (LuaCSFunction)SafeDecode : Decode);
            lua_setfield(L, -2, "decode");
            lua_pushlightuserdata(L, IntPtr.Zero);
            lua_setfield(L, -2, "null");
            return 1;
        }

        static int Encode(IntPtr L) { return Json(L, true, false); }
        static int Decode(IntPtr L) { return Json(L, false, false); }
        static int SafeEncode(IntPtr L) { return Json(L, true, true); }
        static int SafeDecode(IntPtr L) { return Json(L, false, true); }

        static int Json(IntPtr L, bool encode, bool safe)
        {
            string error;
            try
            {
                if (encode)
                {
                    JsonWriter w = new JsonWriter();
                    WriteJson(L, 1, w);
                    lua_pushstring(L, w.ToString());
                }
                else
                {
                    if (lua_type(L, 1) != LuaTypes.LUA_TSTRING) throw ToLua.ArgError(L, 1, "string");
                    JsonReader r = new JsonReader(lua_tostring(L, 1));
                    if (!r.Read()) throw new LuaException("Expected value but found T_END at character 1");
                    PushJson(L, r);
                }
                return 1;
            }
            catch (Exception e) { error = e.Message; }
            if (!safe) return luaL_throw(L, error);
            lua_pushnil(L);
            lua_pushstring(L, error);
            return 2;
        }

        static void WriteJson(IntPtr L, int idx, JsonWriter w)
        {
            idx = lua_absindex(L, idx);
            switch (lua_type(L, idx))
            {
                case LuaTypes.LUA_TNIL: w.Write((string)null); break;
                case LuaTypes.LUA_TBOOLEAN: w.Write(lua_toboolean(L, idx) != 0); break;
                case LuaTypes.LUA_TSTRING: w.Write(lua_tostring(L, idx)); break;
                case LuaTypes.LUA_TNUMBER:
                    double d = lua_tonumber(L, idx);
                    if (lua_isinteger(L, idx) != 0) w.Write(lua_tointeger(L, idx));
                    else if (d == Math.Floor(d) && Math.Abs(d) < 1e15) w.Write((long)d);
                    else w.Write(d);
                    break;
                case LuaTypes.LUA_TLIGHTUSERDATA:
                    if (lua_touserdata(L, idx) != IntPtr.Zero) goto default;
                    w.Write((string)null);
                    break;
                case LuaTypes.LUA_TTABLE:
                    lua_checkstack(L, 4);
                    long max = 0, count = 0;
                    bool array = true;
                    lua_pushnil(L);
                    while (lua_next(L, idx) != 0)
                    {
                        lua_pop(L, 1);
                        count++;
                        if (array && lua_isinteger(L, -1) != 0 && lua_tointeger(L, -1) > 0) max = Math.Max(max, lua_tointeger(L, -1));
                        else array = false;
                    }
                    // A sparse array is written in full, with its holes as null and no limit.
                    // lua-cjson by default rejects an excessively sparse array, one whose highest
                    // index is above 10 and more than twice its element count.
                    if (array && count > 0)
                    {
                        w.WriteArrayStart();
                        for (long i = 1; i <= max; i++)
                        {
                            lua_rawgeti(L, idx, i);
                            WriteJson(L, -1, w);
                            lua_pop(L, 1);
                        }
                        w.WriteArrayEnd();
                        break;
                    }
                    w.WriteObjectStart();
                    lua_pushnil(L);
                    while (lua_next(L, idx) != 0)
                    {
                        lua_pushvalue(L, -2);
                        w.WritePropertyName(lua_tostring(L, -1));
                        lua_pop(L, 1);
                        WriteJson(L, -1, w);
                        lua_pop(L, 1);
                    }
                    w.WriteObjectEnd();
                    break;
                default: throw new LuaException("Cannot serialise " + luaL_typename(L, idx) + ": type not supported");
            }
        }

        static void PushJson(IntPtr L, JsonReader r)
        {
            lua_checkstack(L, 4);
            switch (r.Token)
            {
                case JsonToken.ObjectStart:
                    lua_newtable(L);
                    while (r.Read() && r.Token != JsonToken.ObjectEnd)
                    {
                        string key = (string)r.Value;
                        r.Read();
                        PushJson(L, r);
                        lua_setfield(L, -2, key);
                    }
                    break;
                case JsonToken.ArrayStart:
                    lua_newtable(L);
                    long i = 1;
                    while (r.Read() && r.Token != JsonToken.ArrayEnd)
                    {
                        PushJson(L, r);
                        lua_rawseti(L, -2, i++);
                    }
                    break;
                case JsonToken.Int: case JsonToken.Long: lua_pushinteger(L, Convert.ToInt64(r.Value)); break;
                case JsonToken.Double: lua_pushnumber(L, Convert.ToDouble(r.Value)); break;
                case JsonToken.String: lua_pushstring(L, (string)r.Value); break;
                case JsonToken.Boolean: lua_pushboolean(L, (bool)r.Value); break;
                default: lua_pushlightuserdata(L, IntPtr.Zero); break;
            }
        }
    }
}
