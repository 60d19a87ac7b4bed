/*
 * Exposes Dalmedex.NX.IconModelPool to Lua, with the same callback pattern for every member: read
 * the arguments from the Lua stack, call the member, push any result and return the count pushed.
 * The bindings cover a static path lookup and instance methods to unload an asset and fill a
 * UITexture. They also cover two numeric constants, the dicIconLiveAcross dictionary as a
 * read-write field, and a read-only Instance property. Exceptions become Lua errors.
 * GetIconTexture is the only overloaded entry, and it picks its defaults by argument count.
 */
using LuaInterface;
using UnityEngine;
using System;
using System.Collections.Generic;
public class Dalmedex_NX_IconModelPoolWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.IconModelPool), typeof(System.Object), null);
		L.RegFunction("GetIconPath", new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap.GetIconPath));
		L.RegFunction("UnloadAsset", new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap.UnloadAsset));
		L.RegFunction("GetIconTexture", new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap.GetIconTexture));
		L.RegFunction("New", new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap._CreateDalmedex_NX_IconModelPool));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// CLOTH and MENKE are registered as numeric constants on the class table, stored as
		// doubles because that is Lua's number type.
		L.RegConstant("CLOTH", 4d);
		L.RegConstant("MENKE", 5d);
		L.RegVar("dicIconLiveAcross", new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap.get_dicIconLiveAcross), new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap.set_dicIconLiveAcross));
		// Instance has no setter, so Lua can only read it.
		L.RegVar("Instance", new LuaCSFunction(Dalmedex_NX_IconModelPoolWrap.get_Instance), null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateDalmedex_NX_IconModelPool(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				Dalmedex.NX.IconModelPool obj = new Dalmedex.NX.IconModelPool();
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Dalmedex.NX.IconModelPool.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetIconPath(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// GetIconPath is static: slot 1 is an int, truncated toward zero, and slot 2 is a
			// string. The returned string is pushed with lua_pushstring.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 1);
			string arg1 = ToLua.CheckString(L, 2);
			string o = Dalmedex.NX.IconModelPool.GetIconPath(arg0, arg1);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UnloadAsset(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// UnloadAsset needs exactly two stack values: the instance and one string.
			Dalmedex.NX.IconModelPool obj = (Dalmedex.NX.IconModelPool)ToLua.CheckObject<Dalmedex.NX.IconModelPool>(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			obj.UnloadAsset(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetIconTexture(IntPtr L)
	{
		try
		{
			// Three values call GetIconTexture with a null callback and false, and four add a
			// TextureLoadedCall from slot 4. Five values also read the boolean from slot 5. For
			// example, pool:GetIconTexture(s, tex) has a count of 3 and passes null and false.
			int count = LuaDLL.lua_gettop(L);

			if (count == 3)
			{
				Dalmedex.NX.IconModelPool obj = (Dalmedex.NX.IconModelPool)ToLua.CheckObject<Dalmedex.NX.IconModelPool>(L, 1);
				string arg0 = ToLua.CheckString(L, 2);
				// The non-generic CheckObject checks slot 3 against UITexture but returns object,
				// so the cast is needed.
				UITexture arg1 = (UITexture)ToLua.CheckObject(L, 3, typeof(UITexture));
				obj.GetIconTexture(arg0, arg1, null, false);
				return 0;
			}
			else if (count == 4)
			{
				Dalmedex.NX.IconModelPool obj = (Dalmedex.NX.IconModelPool)ToLua.CheckObject<Dalmedex.NX.IconModelPool>(L, 1);
				string arg0 = ToLua.CheckString(L, 2);
				UITexture arg1 = (UITexture)ToLua.CheckObject(L, 3, typeof(UITexture));
				Dalmedex.NX.TextureLoadedCall arg2 = (Dalmedex.NX.TextureLoadedCall)ToLua.CheckDelegate<Dalmedex.NX.TextureLoadedCall>(L, 4);
				obj.GetIconTexture(arg0, arg1, arg2, false);
				return 0;
			}
			else if (count == 5)
			{
				Dalmedex.NX.IconModelPool obj = (Dalmedex.NX.IconModelPool)ToLua.CheckObject<Dalmedex.NX.IconModelPool>(L, 1);
				string arg0 = ToLua.CheckString(L, 2);
				UITexture arg1 = (UITexture)ToLua.CheckObject(L, 3, typeof(UITexture));
				Dalmedex.NX.TextureLoadedCall arg2 = (Dalmedex.NX.TextureLoadedCall)ToLua.CheckDelegate<Dalmedex.NX.TextureLoadedCall>(L, 4);
				// luaL_checkboolean requires slot 5 to hold a Lua boolean.
				bool arg3 = LuaDLL.luaL_checkboolean(L, 5);
				obj.GetIconTexture(arg0, arg1, arg2, arg3);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.IconModelPool.GetIconTexture");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_dicIconLiveAcross(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.IconModelPool obj = (Dalmedex.NX.IconModelPool)o;
			Dictionary<int, List<string>> ret = obj.dicIconLiveAcross;
			ToLua.PushSealed(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index dicIconLiveAcross on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Instance(IntPtr L)
	{
		try
		{
			// Instance is static, so nothing is read from the stack before the object is pushed.
			ToLua.PushObject(L, Dalmedex.NX.IconModelPool.Instance);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_dicIconLiveAcross(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.IconModelPool obj = (Dalmedex.NX.IconModelPool)o;
			// The replacement in slot 2 is checked against Dictionary<int, List<string>> before it
			// is assigned.
			Dictionary<int, List<string>> arg0 = (Dictionary<int, List<string>>)ToLua.CheckObject(L, 2, typeof(Dictionary<int, List<string>>));
			obj.dicIconLiveAcross = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index dicIconLiveAcross on a nil value");
		}
	}
}
