/*
 * Lets Lua create and call UIModelManager, whose methods take a path string with a callback, a
 * GameObject, or both. Most method callbacks read the stack size with lua_gettop and pick an
 * overload by argument count alone, with the manager itself at slot 1. When fewer arguments are
 * passed, the trailing parameters are filled with defaults: true for bCacheInDontDestroyRoot, and
 * null for the parent and extData. Results of GetUIGameObject come back through a LoadUIFinish
 * delegate, which Lua can build from a function with the registered LoadUIFinish factory. A count
 * that matches no overload raises a Lua error naming the method.
 */
using System;
using Resource;
using UnityEngine;
using LuaInterface;

public class Dalmedex_NX_UIModelManagerWrap
{
	public Dalmedex_NX_UIModelManagerWrap()
	{
	}

	/// <summary>
	/// The class is registered with typeof(object) as its base, so it has no engine base type. New,
	/// the five methods and the delegate factory are registered as functions. strPrefabPath and
	/// Instance get a null setter and are read-only from Lua.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.UIModelManager), typeof(object), null);
		L.RegFunction("UnLoad", UnLoad);
		L.RegFunction("GetAssetObject", GetAssetObject);
		L.RegFunction("GetUIGameObject", GetUIGameObject);
		L.RegFunction("DestroyUIGameObject", DestroyUIGameObject);
		L.RegFunction("AddChild", AddChild);
		L.RegFunction("New", _CreateDalmedex_NX_UIModelManager);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("strPrefabPath", get_strPrefabPath, null);
		L.RegVar("Instance", get_Instance, null);
		L.RegFunction("LoadUIFinish", Dalmedex_NX_UIModelManager_LoadUIFinish);
		L.EndClass();
	}

	/// <summary>
	/// Backs New. It accepts only zero arguments and pushes a fresh UIModelManager; any argument at
	/// all raises "invalid arguments to ctor method" instead of being ignored.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateDalmedex_NX_UIModelManager(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			if (count == 0)
			{
				Dalmedex.NX.UIModelManager o = new Dalmedex.NX.UIModelManager();
				ToLua.PushObject(L, o);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Dalmedex.NX.UIModelManager.New");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Has two forms. (manager, path) unloads with bCacheInDontDestroyRoot set to true, and
	/// (manager, path, flag) passes the flag through. For example, mgr:UnLoad("x") has a stack size
	/// of 2 because the colon call adds mgr.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UnLoad(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			if (count == 2)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				uIModelManager.UnLoad(strPath, true);
				result = 0;
				return result;
			}
			if (count == 3)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				bool bCacheInDontDestroyRoot = LuaDLL.luaL_checkboolean(L, 3);
				uIModelManager.UnLoad(strPath, bCacheInDontDestroyRoot);
				result = 0;
				return result;
			}
			// Reached only when neither branch returned; luaL_throw raises the Lua error and its
			// return value becomes the result.
			result = LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.UIModelManager.UnLoad");
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Has three forms, each adding one trailing argument. Three arguments give (path, callback)
	/// with caching true and no extData, four add the caching flag, and five add extData.
	/// CheckDelegate requires slot 3 to resolve to a ResourceCallback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetAssetObject(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			if (count == 3)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				ResourceCallback callback = (ResourceCallback)ToLua.CheckDelegate<ResourceCallback>(L, 3);
				uIModelManager.GetAssetObject(strPath, callback, true, null);
				result = 0;
				return result;
			}
			if (count == 4)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				ResourceCallback callback = (ResourceCallback)ToLua.CheckDelegate<ResourceCallback>(L, 3);
				bool bCacheInDontDestroyRoot = LuaDLL.luaL_checkboolean(L, 4);
				uIModelManager.GetAssetObject(strPath, callback, bCacheInDontDestroyRoot, null);
				result = 0;
				return result;
			}
			if (count == 5)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				ResourceCallback callback = (ResourceCallback)ToLua.CheckDelegate<ResourceCallback>(L, 3);
				bool bCacheInDontDestroyRoot = LuaDLL.luaL_checkboolean(L, 4);
				// ToVarObject reads slot 5 without checking its type before it is passed on as
				// extData.
				object extData = ToLua.ToVarObject(L, 5);
				uIModelManager.GetAssetObject(strPath, callback, bCacheInDontDestroyRoot, extData);
				result = 0;
				return result;
			}
			result = LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.UIModelManager.GetAssetObject");
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Has four forms, from 3 to 6 arguments. Missing trailing parameters default to a null parent,
	/// caching true and null extData. Because the form is picked by count, a caller who wants to
	/// pass extData must also pass uiParent and the flag explicitly.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetUIGameObject(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			if (count == 3)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				Dalmedex.NX.UIModelManager.LoadUIFinish onFinish = (Dalmedex.NX.UIModelManager.LoadUIFinish)ToLua.CheckDelegate<Dalmedex.NX.UIModelManager.LoadUIFinish>(L, 3);
				uIModelManager.GetUIGameObject(strPath, onFinish, null, true, null);
				result = 0;
				return result;
			}
			if (count == 4)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				Dalmedex.NX.UIModelManager.LoadUIFinish onFinish = (Dalmedex.NX.UIModelManager.LoadUIFinish)ToLua.CheckDelegate<Dalmedex.NX.UIModelManager.LoadUIFinish>(L, 3);
				// In this form uiParent must be a GameObject; the three-argument form is the one
				// that passes null.
				GameObject uiParent = (GameObject)ToLua.CheckObject(L, 4, typeof(GameObject));
				uIModelManager.GetUIGameObject(strPath, onFinish, uiParent, true, null);
				result = 0;
				return result;
			}
			if (count == 5)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				Dalmedex.NX.UIModelManager.LoadUIFinish onFinish = (Dalmedex.NX.UIModelManager.LoadUIFinish)ToLua.CheckDelegate<Dalmedex.NX.UIModelManager.LoadUIFinish>(L, 3);
				GameObject uiParent = (GameObject)ToLua.CheckObject(L, 4, typeof(GameObject));
				bool bCacheInDontDestroyRoot = LuaDLL.luaL_checkboolean(L, 5);
				uIModelManager.GetUIGameObject(strPath, onFinish, uiParent, bCacheInDontDestroyRoot, null);
				result = 0;
				return result;
			}
			if (count == 6)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				Dalmedex.NX.UIModelManager.LoadUIFinish onFinish = (Dalmedex.NX.UIModelManager.LoadUIFinish)ToLua.CheckDelegate<Dalmedex.NX.UIModelManager.LoadUIFinish>(L, 3);
				GameObject uiParent = (GameObject)ToLua.CheckObject(L, 4, typeof(GameObject));
				bool bCacheInDontDestroyRoot = LuaDLL.luaL_checkboolean(L, 5);
				object extData = ToLua.ToVarObject(L, 6);
				uIModelManager.GetUIGameObject(strPath, onFinish, uiParent, bCacheInDontDestroyRoot, extData);
				result = 0;
				return result;
			}
			result = LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.UIModelManager.GetUIGameObject");
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Both forms take the GameObject, and the three-argument form also passes its path first. The
	/// two are told apart by count alone: mgr:DestroyUIGameObject(go) versus
	/// mgr:DestroyUIGameObject(path, go).
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int DestroyUIGameObject(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			if (count == 2)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				GameObject uiGameObject = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
				uIModelManager.DestroyUIGameObject(uiGameObject);
				result = 0;
				return result;
			}
			if (count == 3)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				string strPath = ToLua.CheckString(L, 2);
				GameObject uiGameObject = (GameObject)ToLua.CheckObject(L, 3, typeof(GameObject));
				uIModelManager.DestroyUIGameObject(strPath, uiGameObject);
				result = 0;
				return result;
			}
			result = LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.UIModelManager.DestroyUIGameObject");
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// With two arguments, the single GameObject goes to AddChild(go). With three, the first
	/// GameObject is the parent and the second is the child. Both forms push the GameObject the
	/// manager returns as one result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AddChild(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			if (count == 2)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				GameObject go = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
				GameObject o = uIModelManager.AddChild(go);
				ToLua.PushSealed(L, o);
				result = 1;
				return result;
			}
			if (count == 3)
			{
				Dalmedex.NX.UIModelManager uIModelManager = (Dalmedex.NX.UIModelManager)ToLua.CheckObject<Dalmedex.NX.UIModelManager>(L, 1);
				GameObject parent = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
				GameObject go = (GameObject)ToLua.CheckObject(L, 3, typeof(GameObject));
				GameObject o = uIModelManager.AddChild(parent, go);
				ToLua.PushSealed(L, o);
				result = 1;
				return result;
			}
			result = LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.UIModelManager.AddChild");
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Reads no field; it pushes the literal "UIPb/{0}", a .NET format string whose {0}
	/// placeholder, filled by string.Format with "Bag", gives "UIPb/Bag".
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_strPrefabPath(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushstring(L, "UIPb/{0}");
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Pushes whatever the static Instance property returns, so Lua code reaches the object held by
	/// that property.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Instance(IntPtr L)
	{
		int result;
		try
		{
			ToLua.PushObject(L, Dalmedex.NX.UIModelManager.Instance);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Delegate factory for LoadUIFinish. Slot 1 must be a Lua function. With exactly one argument
	/// the delegate wraps only the function. With any other count, slot 2 must be a table, which is
	/// bound as self, and arguments past slot 2 are ignored. Both branches push one delegate.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Dalmedex_NX_UIModelManager_LoadUIFinish(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// The function is checked before the count branch, so a call with no arguments fails
			// here rather than reaching either branch.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (count == 1)
			{
				Delegate o = DelegateTraits<Dalmedex.NX.UIModelManager.LoadUIFinish>.Create(func);
				ToLua.Push(L, o);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate o = DelegateTraits<Dalmedex.NX.UIModelManager.LoadUIFinish>.Create(func, self);
				ToLua.Push(L, o);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
