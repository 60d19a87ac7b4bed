/*
 * Register builds the Lua class for ByteReader, and every read function follows one pattern. Self
 * checks that Lua passed only the reader, the matching ByteReader method runs, its value is
 * pushed, and 1 is returned as the count of Lua results. Any exception is turned into a Lua error
 * by toluaL_exception. The intReadIndex and isReadEnd accessors work differently: they take the
 * object with ToObject without a type check. A nil or wrong value then fails in the cast or member
 * access and is reported with an "attempt to index" message.
 */
using LuaInterface;
using System;
/// <summary>
/// Exposes ByteReader to Lua, so the buffer handed to GameNetWork.onSocketMessage can be read with
/// colon syntax (buffer:ReadString()). Reads follow the ByteWriter formats, big-endian.
/// </summary>
public class Dalmedex_NX_ByteReaderWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.ByteReader), typeof(System.Object), null);
		L.RegFunction("ReadByteArr", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadByteArr));
		L.RegFunction("ReadBoolean", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadBoolean));
		L.RegFunction("ReadByte", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadByte));
		L.RegFunction("ReadSByte", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadSByte));
		L.RegFunction("ReadShort", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadShort));
		L.RegFunction("ReadUShort", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadUShort));
		L.RegFunction("ReadInt", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadInt));
		L.RegFunction("ReadUInt", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadUInt));
		L.RegFunction("ReadLong", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadLong));
		L.RegFunction("ReadString", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.ReadString));
		// tostring(buffer) in Lua goes through ToLua.op_ToString.
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Both a getter and a setter are registered, so Lua can read the read position and move
		// it; isReadEnd has no setter and stays read-only.
		L.RegVar("intReadIndex", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.get_intReadIndex), new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.set_intReadIndex));
		L.RegVar("isReadEnd", new LuaCSFunction(Dalmedex_NX_ByteReaderWrap.get_isReadEnd), null);
		L.EndClass();
	}

	static Dalmedex.NX.ByteReader Self(IntPtr L)
	{
		// With colon syntax the reader is the only argument. A dot call with no argument, or any
		// extra argument, fails this count check before anything is read.
		ToLua.CheckArgsCount(L, 1);
		return (Dalmedex.NX.ByteReader)ToLua.CheckObject<Dalmedex.NX.ByteReader>(L, 1);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadByteArr(IntPtr L)
	{
		// The byte array reaches Lua as a Lua string, since Lua strings hold arbitrary bytes.
		try { LuaDLL.lua_pushbytes(L, Self(L).ReadByteArr()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadBoolean(IntPtr L)
	{
		try { LuaDLL.lua_pushboolean(L, Self(L).ReadBoolean()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadByte(IntPtr L)
	{
		try { LuaDLL.lua_pushinteger(L, Self(L).ReadByte()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadSByte(IntPtr L)
	{
		try { LuaDLL.lua_pushinteger(L, Self(L).ReadSByte()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadShort(IntPtr L)
	{
		try { LuaDLL.lua_pushinteger(L, Self(L).ReadShort()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadUShort(IntPtr L)
	{
		try { LuaDLL.lua_pushinteger(L, Self(L).ReadUShort()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadInt(IntPtr L)
	{
		try { LuaDLL.lua_pushinteger(L, Self(L).ReadInt()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadUInt(IntPtr L)
	{
		try { LuaDLL.lua_pushinteger(L, Self(L).ReadUInt()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadLong(IntPtr L)
	{
		// tolua_pushint64 is used here instead of lua_pushinteger, so the long travels as tolua's
		// 64-bit value.
		try { LuaDLL.tolua_pushint64(L, Self(L).ReadLong()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReadString(IntPtr L)
	{
		try { LuaDLL.lua_pushstring(L, Self(L).ReadString()); return 1; }
		catch (Exception e) { return LuaDLL.toluaL_exception(L, e); }
	}

	/// <summary>
	/// A getter receives the object at stack index 1, as Lua passes it for buffer.intReadIndex.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_intReadIndex(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			LuaDLL.lua_pushinteger(L, ((Dalmedex.NX.ByteReader)o).intReadIndex);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index intReadIndex on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_intReadIndex(IntPtr L)
	{
		object o = null;

		try
		{
			// The new index comes from luaL_checknumber, which raises a Lua error for a
			// non-number. The double is then cast to uint, so 3.7 becomes 3.
			o = ToLua.ToObject(L, 1);
			((Dalmedex.NX.ByteReader)o).intReadIndex = (uint)LuaDLL.luaL_checknumber(L, 2);
			// A setter leaves nothing on the Lua stack, hence 0 results.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index intReadIndex on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isReadEnd(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			LuaDLL.lua_pushboolean(L, ((Dalmedex.NX.ByteReader)o).isReadEnd);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index isReadEnd on a nil value");
		}
	}
}
