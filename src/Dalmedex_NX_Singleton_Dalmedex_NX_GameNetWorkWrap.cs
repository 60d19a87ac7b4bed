using LuaInterface;
using System;
/// <summary>
/// Exposes Singleton&lt;GameNetWork&gt;, the base that GameNetWork's wrap names, so Lua reaches the
/// program's own GameNetWork (the one ApplicationStart pumps and clears) as GameNetWork.Instance.
/// </summary>
public class Dalmedex_NX_Singleton_Dalmedex_NX_GameNetWorkWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.Singleton<Dalmedex.NX.GameNetWork>), typeof(System.Object), "Singleton_Dalmedex_NX_GameNetWork");
		// No setters are registered, so both are read-only from Lua.
		L.RegVar("Instance", new LuaCSFunction(Dalmedex_NX_Singleton_Dalmedex_NX_GameNetWorkWrap.get_Instance), null);
		L.RegVar("Exists", new LuaCSFunction(Dalmedex_NX_Singleton_Dalmedex_NX_GameNetWorkWrap.get_Exists), null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Instance(IntPtr L)
	{
		try
		{
			ToLua.PushObject(L, Dalmedex.NX.Singleton<Dalmedex.NX.GameNetWork>.Instance);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Exists(IntPtr L)
	{
		try
		{
			LuaDLL.lua_pushboolean(L, Dalmedex.NX.Singleton<Dalmedex.NX.GameNetWork>.Exists);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
