/*
 * Binds the static Get and Post of Dalmedex.NX.HttpMgr, plus a parameterless constructor, to Lua.
 * Each callback checks the exact argument count, converts the Lua values to strings and an
 * HttpCallback delegate, and forwards them without pushing a result. Exceptions become Lua errors
 * through toluaL_exception.
 */
using LuaInterface;
using UnityEngine;
using System;
public class Dalmedex_NX_HttpMgrWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.HttpMgr), typeof(System.Object), null);
		L.RegFunction("Get", new LuaCSFunction(Dalmedex_NX_HttpMgrWrap.Get));
		L.RegFunction("Post", new LuaCSFunction(Dalmedex_NX_HttpMgrWrap.Post));
		L.RegFunction("New", new LuaCSFunction(Dalmedex_NX_HttpMgrWrap._CreateDalmedex_NX_HttpMgr));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateDalmedex_NX_HttpMgr(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				Dalmedex.NX.HttpMgr obj = new Dalmedex.NX.HttpMgr();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Dalmedex.NX.HttpMgr.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Get(IntPtr L)
	{
		try
		{
			// Get is static, so its arguments start at slot 1 and Lua calls it with a dot rather
			// than a colon. It takes a string followed by a callback.
			ToLua.CheckArgsCount(L, 2);
			string arg0 = ToLua.CheckString(L, 1);
			Dalmedex.NX.HttpCallback arg1 = (Dalmedex.NX.HttpCallback)ToLua.CheckDelegate<Dalmedex.NX.HttpCallback>(L, 2);
			Dalmedex.NX.HttpMgr.Get(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Post(IntPtr L)
	{
		try
		{
			// Post takes two strings and then the callback in slot 3; CheckDelegate converts a Lua
			// function there into an HttpCallback.
			ToLua.CheckArgsCount(L, 3);
			string arg0 = ToLua.CheckString(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			Dalmedex.NX.HttpCallback arg2 = (Dalmedex.NX.HttpCallback)ToLua.CheckDelegate<Dalmedex.NX.HttpCallback>(L, 3);
			Dalmedex.NX.HttpMgr.Post(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
