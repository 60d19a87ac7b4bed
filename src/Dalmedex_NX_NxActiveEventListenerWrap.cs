/*
 * Makes the NxActiveEventListener MonoBehaviour usable from Lua. Register binds the static Get
 * factory, an equality metamethod, the static current field and the three handler fields onAwake,
 * onActiveSelf and onDestroy. It also binds two functions that turn a Lua function into the
 * VoidDelegate or BoolDelegate types those fields hold, so a delegate built in Lua can be passed
 * to the field setters. As in the other wrappers, each callback returns the count of values it
 * pushed and converts exceptions into Lua errors.
 */
using System;
using LuaInterface;
using UnityEngine;

public class Dalmedex_NX_NxActiveEventListenerWrap
{
	public static void Register(LuaState L)
	{
		// MonoBehaviour is named as the base type of this class in the Lua binding.
		L.BeginClass(typeof(Dalmedex.NX.NxActiveEventListener), typeof(MonoBehaviour), null);
		L.RegFunction("Get", Dalmedex_NX_NxActiveEventListenerWrap.Get);
		L.RegFunction("__eq", Dalmedex_NX_NxActiveEventListenerWrap.op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("current", Dalmedex_NX_NxActiveEventListenerWrap.get_current, Dalmedex_NX_NxActiveEventListenerWrap.set_current);
		L.RegVar("onAwake", Dalmedex_NX_NxActiveEventListenerWrap.get_onAwake, Dalmedex_NX_NxActiveEventListenerWrap.set_onAwake);
		L.RegVar("onActiveSelf", Dalmedex_NX_NxActiveEventListenerWrap.get_onActiveSelf, Dalmedex_NX_NxActiveEventListenerWrap.set_onActiveSelf);
		L.RegVar("onDestroy", Dalmedex_NX_NxActiveEventListenerWrap.get_onDestroy, Dalmedex_NX_NxActiveEventListenerWrap.set_onDestroy);
		// The delegate types are registered as callable functions, so Lua writes VoidDelegate(fn)
		// or VoidDelegate(fn, tbl) to build one.
		L.RegFunction("VoidDelegate", Dalmedex_NX_NxActiveEventListenerWrap.Dalmedex_NX_NxActiveEventListener_VoidDelegate);
		L.RegFunction("BoolDelegate", Dalmedex_NX_NxActiveEventListenerWrap.Dalmedex_NX_NxActiveEventListener_BoolDelegate);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Get(IntPtr L)
	{
		int result;
		try
		{
			// Exactly one argument is allowed, and slot 1 must be a GameObject. Whatever
			// NxActiveEventListener.Get returns for it is pushed back.
			ToLua.CheckArgsCount(L, 1);
			UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
			Dalmedex.NX.NxActiveEventListener o = Dalmedex.NX.NxActiveEventListener.Get(go);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object lhs = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// This uses UnityEngine.Object's overloaded == operator, so Unity's own comparison
			// rules apply, under which a destroyed object compares equal to null.
			bool o = lhs == rhs;
			LuaDLL.lua_pushboolean(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Dalmedex_NX_NxActiveEventListener_VoidDelegate(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// Slot 1 must be a Lua function, so a call with no arguments fails here before the
			// count is examined.
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			// With one argument, the delegate wraps only the function. With two or more, slot 2
			// must be a table that is bound as self, and any arguments after it are ignored.
			if (count == 1)
			{
				Delegate d = DelegateTraits<Dalmedex.NX.NxActiveEventListener.VoidDelegate>.Create(func);
				ToLua.Push(L, d);
			}
			else
			{
				// For example, VoidDelegate(handler, obj) yields a delegate bound to both handler
				// and obj as its self table.
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate d = DelegateTraits<Dalmedex.NX.NxActiveEventListener.VoidDelegate>.Create(func, self);
				ToLua.Push(L, d);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Dalmedex_NX_NxActiveEventListener_BoolDelegate(IntPtr L)
	{
		int result;
		try
		{
			int count = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (count == 1)
			{
				Delegate d = DelegateTraits<Dalmedex.NX.NxActiveEventListener.BoolDelegate>.Create(func);
				ToLua.Push(L, d);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				// This is the same two-argument path as VoidDelegate, but it produces a
				// BoolDelegate.
				Delegate d = DelegateTraits<Dalmedex.NX.NxActiveEventListener.BoolDelegate>.Create(func, self);
				ToLua.Push(L, d);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_current(IntPtr L)
	{
		int result;
		try
		{
			// current is static, so no instance is read from the stack and the stored value is
			// pushed directly.
			ToLua.Push(L, Dalmedex.NX.NxActiveEventListener.current);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_onAwake(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			// Slot 1 is the listener. A nil there makes the field access throw, and the catch
			// hands obj and a message naming onAwake to toluaL_exception.
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxActiveEventListener nxActiveEventListener = (Dalmedex.NX.NxActiveEventListener)obj;
			Dalmedex.NX.NxActiveEventListener.VoidDelegate value = nxActiveEventListener.onAwake;
			ToLua.Push(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onAwake on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_onActiveSelf(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxActiveEventListener nxActiveEventListener = (Dalmedex.NX.NxActiveEventListener)obj;
			Dalmedex.NX.NxActiveEventListener.BoolDelegate value = nxActiveEventListener.onActiveSelf;
			ToLua.Push(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onActiveSelf on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_onDestroy(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxActiveEventListener nxActiveEventListener = (Dalmedex.NX.NxActiveEventListener)obj;
			Dalmedex.NX.NxActiveEventListener.VoidDelegate value = nxActiveEventListener.onDestroy;
			ToLua.Push(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onDestroy on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_current(IntPtr L)
	{
		int result;
		try
		{
			// The new value comes from slot 2, the same slot the instance setters use. Slot 1 is
			// not read because current is static.
			Dalmedex.NX.NxActiveEventListener current = (Dalmedex.NX.NxActiveEventListener)ToLua.CheckObject<Dalmedex.NX.NxActiveEventListener>(L, 2);
			Dalmedex.NX.NxActiveEventListener.current = current;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_onAwake(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxActiveEventListener nxActiveEventListener = (Dalmedex.NX.NxActiveEventListener)obj;
			// Slot 2 is checked and converted to a VoidDelegate, for example a value made by the
			// VoidDelegate function above. Plain assignment replaces any earlier handler instead
			// of adding to it.
			Dalmedex.NX.NxActiveEventListener.VoidDelegate onAwake = (Dalmedex.NX.NxActiveEventListener.VoidDelegate)ToLua.CheckDelegate<Dalmedex.NX.NxActiveEventListener.VoidDelegate>(L, 2);
			nxActiveEventListener.onAwake = onAwake;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onAwake on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_onActiveSelf(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxActiveEventListener nxActiveEventListener = (Dalmedex.NX.NxActiveEventListener)obj;
			// onActiveSelf holds a BoolDelegate rather than a VoidDelegate, so slot 2 is checked
			// against that type.
			Dalmedex.NX.NxActiveEventListener.BoolDelegate onActiveSelf = (Dalmedex.NX.NxActiveEventListener.BoolDelegate)ToLua.CheckDelegate<Dalmedex.NX.NxActiveEventListener.BoolDelegate>(L, 2);
			nxActiveEventListener.onActiveSelf = onActiveSelf;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onActiveSelf on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_onDestroy(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxActiveEventListener nxActiveEventListener = (Dalmedex.NX.NxActiveEventListener)obj;
			// onDestroy, like onAwake, holds a VoidDelegate, and assigning it replaces the
			// previous handler.
			Dalmedex.NX.NxActiveEventListener.VoidDelegate onDestroy = (Dalmedex.NX.NxActiveEventListener.VoidDelegate)ToLua.CheckDelegate<Dalmedex.NX.NxActiveEventListener.VoidDelegate>(L, 2);
			nxActiveEventListener.onDestroy = onDestroy;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onDestroy on a nil value");
		}
		return result;
	}
}
