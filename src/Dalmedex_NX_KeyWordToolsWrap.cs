/*
 * Exposes Dalmedex.NX.KeyWordTools to Lua. Query, Replace and FilterEmoji each take one string,
 * GetKeyBoardHeight takes none, and keyTreeB is a read-write field. No New is registered, so Lua
 * cannot construct the type and reaches it through the read-only Instance property. Each method
 * callback checks its exact argument count, calls the member on the object in slot 1, pushes one
 * result and turns exceptions into Lua errors.
 */
using LuaInterface;
using UnityEngine;
using System;
public class Dalmedex_NX_KeyWordToolsWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.KeyWordTools), typeof(System.Object), null);
		L.RegFunction("Query", new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.Query));
		L.RegFunction("Replace", new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.Replace));
		L.RegFunction("FilterEmoji", new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.FilterEmoji));
		L.RegFunction("GetKeyBoardHeight", new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.GetKeyBoardHeight));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.RegVar("keyTreeB", new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.get_keyTreeB), new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.set_keyTreeB));
		L.RegVar("Instance", new LuaCSFunction(Dalmedex_NX_KeyWordToolsWrap.get_Instance), null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Query(IntPtr L)
	{
		try
		{
			// Query's bool result is pushed as a Lua boolean, so Lua sees true or false rather
			// than a number.
			ToLua.CheckArgsCount(L, 2);
			Dalmedex.NX.KeyWordTools obj = (Dalmedex.NX.KeyWordTools)ToLua.CheckObject<Dalmedex.NX.KeyWordTools>(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			bool o = obj.Query(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Replace(IntPtr L)
	{
		try
		{
			// Replace and FilterEmoji both take the instance plus one string and push the returned
			// string back to Lua.
			ToLua.CheckArgsCount(L, 2);
			Dalmedex.NX.KeyWordTools obj = (Dalmedex.NX.KeyWordTools)ToLua.CheckObject<Dalmedex.NX.KeyWordTools>(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			string o = obj.Replace(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int FilterEmoji(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			Dalmedex.NX.KeyWordTools obj = (Dalmedex.NX.KeyWordTools)ToLua.CheckObject<Dalmedex.NX.KeyWordTools>(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			string o = obj.FilterEmoji(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetKeyBoardHeight(IntPtr L)
	{
		try
		{
			// Only the instance is needed. The float result is pushed as a Lua number, so 312.5
			// arrives unchanged.
			ToLua.CheckArgsCount(L, 1);
			Dalmedex.NX.KeyWordTools obj = (Dalmedex.NX.KeyWordTools)ToLua.CheckObject<Dalmedex.NX.KeyWordTools>(L, 1);
			float o = obj.GetKeyBoardHeight();
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_keyTreeB(IntPtr L)
	{
		object o = null;

		try
		{
			// As in the other field getters, o sits outside the try so a nil receiver gets the
			// named error message.
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.KeyWordTools obj = (Dalmedex.NX.KeyWordTools)o;
			Dalmedex.NX.KeyWordTreeB ret = obj.keyTreeB;
			ToLua.PushObject(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index keyTreeB on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Instance(IntPtr L)
	{
		try
		{
			// Instance is static and has no setter, so this getter reads nothing from the stack.
			ToLua.PushObject(L, Dalmedex.NX.KeyWordTools.Instance);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_keyTreeB(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.KeyWordTools obj = (Dalmedex.NX.KeyWordTools)o;
			// The generic CheckObject requires slot 2 to hold a KeyWordTreeB object before the
			// field is replaced.
			Dalmedex.NX.KeyWordTreeB arg0 = (Dalmedex.NX.KeyWordTreeB)ToLua.CheckObject<Dalmedex.NX.KeyWordTreeB>(L, 2);
			obj.keyTreeB = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index keyTreeB on a nil value");
		}
	}
}
