/*
 * Exposes NxParticleClip to Lua by binding Set, an __eq metamethod and the UIPanelStatic boolean
 * property. Each binding is a callback that reads Lua stack slots, returns the number of results
 * pushed and turns exceptions into Lua errors. Set fills any missing trailing string arguments
 * with fixed defaults before calling the C# Set method, then pushes the clip it returns.
 */
using System;
using LuaInterface;
using UnityEngine;

public class Dalmedex_NX_NxParticleClipWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.NxParticleClip), typeof(MonoBehaviour), null);
		L.RegFunction("Set", Dalmedex_NX_NxParticleClipWrap.Set);
		L.RegFunction("__eq", Dalmedex_NX_NxParticleClipWrap.op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("UIPanelStatic", Dalmedex_NX_NxParticleClipWrap.get_UIPanelStatic, Dalmedex_NX_NxParticleClipWrap.set_UIPanelStatic);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Set(IntPtr L)
	{
		int result;
		try
		{
			// Dispatch depends only on the argument count. One to three arguments are accepted,
			// and any other count raises an error naming the method.
			int count = LuaDLL.lua_gettop(L);
			if (count == 1)
			{
				UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				// Set(go) is called as Set(go, "nx_clip", "Custom/UI/nx_clip").
				Dalmedex.NX.NxParticleClip o = Dalmedex.NX.NxParticleClip.Set(go, "nx_clip", "Custom/UI/nx_clip");
				ToLua.Push(L, o);
				result = 1;
			}
			else if (count == 2)
			{
				UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				string clipUniformShaderBoundingBoxName = ToLua.CheckString(L, 2);
				// For example, Set(go, "box") becomes Set(go, "box", "Custom/UI/nx_clip"), so only
				// the shader name keeps its default.
				Dalmedex.NX.NxParticleClip o = Dalmedex.NX.NxParticleClip.Set(go, clipUniformShaderBoundingBoxName, "Custom/UI/nx_clip");
				ToLua.Push(L, o);
				result = 1;
			}
			else if (count == 3)
			{
				UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				string clipUniformShaderBoundingBoxName = ToLua.CheckString(L, 2);
				string clipShaderName = ToLua.CheckString(L, 3);
				// With three arguments, both strings come from Lua and no default is used.
				Dalmedex.NX.NxParticleClip o = Dalmedex.NX.NxParticleClip.Set(go, clipUniformShaderBoundingBoxName, clipShaderName);
				ToLua.Push(L, o);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.NxParticleClip.Set");
			}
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
			// This is the same Unity-aware equality as in the listener wrapper, so a destroyed
			// clip compares equal to nil.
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
	private static int get_UIPanelStatic(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			// If slot 1 is nil, the property read throws, and the catch reports it with the
			// UIPanelStatic nil-index message.
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxParticleClip nxParticleClip = (Dalmedex.NX.NxParticleClip)obj;
			bool b = nxParticleClip.UIPanelStatic;
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index UIPanelStatic on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_UIPanelStatic(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.NxParticleClip nxParticleClip = (Dalmedex.NX.NxParticleClip)obj;
			// Slot 2 must be a boolean and is checked before the property is written, so a wrong
			// type leaves the clip unchanged.
			bool value = LuaDLL.luaL_checkboolean(L, 2);
			nxParticleClip.UIPanelStatic = value;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index UIPanelStatic on a nil value");
		}
		return result;
	}
}
