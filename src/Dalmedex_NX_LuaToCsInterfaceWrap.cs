/*
 * Exposes the C# LuaToCsInterface type to Lua scripts through ToLua. Register declares the class
 * and binds each Lua-visible name to one of the static callbacks below. Every callback reads its
 * arguments from the Lua stack and returns how many values it pushed back. Any exception is turned
 * into a Lua error rather than escaping into native code. Register has to run on a LuaState before
 * scripts use these names.
 */
using System;
using LuaInterface;

public class Dalmedex_NX_LuaToCsInterfaceWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.LuaToCsInterface), typeof(object), null);
		L.RegFunction("BackToLogin", Dalmedex_NX_LuaToCsInterfaceWrap.BackToLogin);
		// "New" maps to the constructor wrapper, so Lua creates instances with
		// LuaToCsInterface.New().
		L.RegFunction("New", Dalmedex_NX_LuaToCsInterfaceWrap._CreateDalmedex_NX_LuaToCsInterface);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("isBackToLogin", Dalmedex_NX_LuaToCsInterfaceWrap.get_isBackToLogin, Dalmedex_NX_LuaToCsInterfaceWrap.set_isBackToLogin);
		// Passing null as the setter makes Instance read-only from Lua.
		L.RegVar("Instance", Dalmedex_NX_LuaToCsInterfaceWrap.get_Instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateDalmedex_NX_LuaToCsInterface(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// Only the zero-argument constructor is bound, so New(x) with any argument raises a
			// Lua error.
			if (count == 0)
			{
				Dalmedex.NX.LuaToCsInterface instance = new Dalmedex.NX.LuaToCsInterface();
				ToLua.PushObject(L, instance);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Dalmedex.NX.LuaToCsInterface.New");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int BackToLogin(IntPtr L)
	{
		int result;
		try
		{
			// Slot 1 holds the instance, so Lua must call this as obj:BackToLogin(). A dot call
			// without the object fails the argument check.
			ToLua.CheckArgsCount(L, 1);
			Dalmedex.NX.LuaToCsInterface luaToCsInterface = (Dalmedex.NX.LuaToCsInterface)ToLua.CheckObject<Dalmedex.NX.LuaToCsInterface>(L, 1);
			luaToCsInterface.BackToLogin();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Instance(IntPtr L)
	{
		int result;
		try
		{
			ToLua.PushObject(L, Dalmedex.NX.LuaToCsInterface.Instance);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_isBackToLogin(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			// If slot 1 is nil, the cast yields null and the field read throws. The catch then
			// reports it with the nil-index message.
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.LuaToCsInterface luaToCsInterface = (Dalmedex.NX.LuaToCsInterface)obj;
			bool b = luaToCsInterface.isBackToLogin;
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index isBackToLogin on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_isBackToLogin(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.LuaToCsInterface luaToCsInterface = (Dalmedex.NX.LuaToCsInterface)obj;
			// Slot 2 must be a boolean, and a wrong type raises an error before the field is
			// changed.
			bool value = LuaDLL.luaL_checkboolean(L, 2);
			luaToCsInterface.isBackToLogin = value;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index isBackToLogin on a nil value");
		}
		return result;
	}
}
