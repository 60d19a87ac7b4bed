/*
 * Exposes the TweenLabelShow component to Lua through the tolua binding layer. Register declares
 * the class, its three methods and its seven fields on a LuaState. Each callback reads its
 * arguments from the Lua stack, calls into the component, pushes any result and returns how many
 * values it pushed. Every method except Begin takes the component in the first stack slot as self,
 * while Begin is static and takes a label, a number and a string. Every callback turns a thrown
 * exception into a Lua error through toluaL_exception, so the exception does not cross into the
 * Lua runtime.
 */
using System;
using LuaInterface;

/// <summary>
/// Holds no state; the constructor does nothing and all work is done in static members.
/// </summary>
public class Dalmedex_NX_TweenLabelShowWrap
{
	public Dalmedex_NX_TweenLabelShowWrap()
	{
	}

	/// <summary>
	/// Registration runs between BeginClass and EndClass, and each RegFunction or RegVar in between
	/// attaches one name to the class, so a new member must be added inside that pair to be visible
	/// from Lua.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Naming MonoBehaviour as the base type links this class to the base class's own
		// registration, and the null third argument supplies no extra metatable.
		L.BeginClass(typeof(Dalmedex.NX.TweenLabelShow), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("Begin", Begin);
		L.RegFunction("Play", Play);
		L.RegFunction("Reset", Reset);
		// Routing __eq to op_Equality makes Lua's == on two wrapped components use Unity's object
		// equality rather than wrapper identity.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Each RegVar pairs a getter with a setter, so all seven fields are both readable and
		// writable from Lua under these exact names.
		L.RegVar("label", get_label, set_label);
		L.RegVar("delay", get_delay, set_delay);
		L.RegVar("fltGap", get_fltGap, set_fltGap);
		L.RegVar("strContent", get_strContent, set_strContent);
		L.RegVar("ignoreTimeScale", get_ignoreTimeScale, set_ignoreTimeScale);
		L.RegVar("onFinished", get_onFinished, set_onFinished);
		L.RegVar("value", get_value, set_value);
		L.EndClass();
	}

	/// <summary>
	/// Static factory that needs exactly three arguments (label, number, string), forwards them to
	/// TweenLabelShow.Begin and pushes the returned component as its one result; a wrong count or
	/// wrong type in any slot becomes a Lua error through the catch.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Begin(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			UILabel arg0 = (UILabel)ToLua.CheckObject(L, 1, typeof(UILabel));
			// Lua numbers arrive as double and the cast narrows them to float, so a value such as
			// 0.1 is stored as the nearest float.
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			string arg2 = ToLua.CheckString(L, 3);
			Dalmedex.NX.TweenLabelShow o = Dalmedex.NX.TweenLabelShow.Begin(arg0, arg1, arg2);
			ToLua.PushSealed(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			// toluaL_exception raises the exception as a Lua error, and its return value is handed
			// back as the callback's result count.
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Takes only the component at slot 1 and pushes nothing, hence a result of 0; a second
	/// argument makes CheckArgsCount fail.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Play(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)ToLua.CheckObject(L, 1, typeof(Dalmedex.NX.TweenLabelShow));
			tweenLabelShow.Play();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Same shape as Play: exactly one argument and no return values.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Reset(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)ToLua.CheckObject(L, 1, typeof(Dalmedex.NX.TweenLabelShow));
			tweenLabelShow.Reset();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Uses ToObject rather than CheckObject, so neither operand is checked against TweenLabelShow;
	/// the cast to UnityEngine.Object throws, and so reports an error, if an operand is some other
	/// kind of object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object x = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object y = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// This is UnityEngine.Object's overloaded ==, so a destroyed component compares equal
			// to null instead of being compared only by reference.
			bool b = x == y;
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	/// <summary>
	/// Getters read the target from slot 1 without a type check and push one value; obj is declared
	/// outside the try so that the catch can pass both the target and a message naming the field to
	/// toluaL_exception.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_label(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			UILabel o = tweenLabelShow.label;
			ToLua.PushSealed(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index label on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_delay(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			float d = tweenLabelShow.delay;
			// The float field is pushed as a Lua number; fltGap follows the same path.
			LuaDLL.lua_pushnumber(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index delay on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_fltGap(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			float d = tweenLabelShow.fltGap;
			LuaDLL.lua_pushnumber(L, d);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index fltGap on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_strContent(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			string s = tweenLabelShow.strContent;
			// strContent and value both travel to Lua as strings through lua_pushstring.
			LuaDLL.lua_pushstring(L, s);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index strContent on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_ignoreTimeScale(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			bool b = tweenLabelShow.ignoreTimeScale;
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index ignoreTimeScale on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_onFinished(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			// onFinished is pushed as a wrapped List object, not as a Lua table, so Lua works with
			// it through the list's bound members.
			global::System.Collections.Generic.List<EventDelegate> o = tweenLabelShow.onFinished;
			ToLua.PushSealed(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onFinished on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_value(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			string s = tweenLabelShow.value;
			LuaDLL.lua_pushstring(L, s);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index value on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Setters take the target at slot 1 and the new value at slot 2 and push nothing. Only the
	/// value is type-checked; the target is cast directly, so a wrong target fails at the cast. The
	/// catch reuses the getter's message.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_label(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			// CheckObject requires slot 2 to hold a UILabel before it is assigned.
			UILabel label = (UILabel)ToLua.CheckObject(L, 2, typeof(UILabel));
			tweenLabelShow.label = label;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index label on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_delay(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			// The same double-to-float narrowing as in Begin applies here and in set_fltGap.
			float delay = (float)LuaDLL.luaL_checknumber(L, 2);
			tweenLabelShow.delay = delay;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index delay on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_fltGap(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			float fltGap = (float)LuaDLL.luaL_checknumber(L, 2);
			tweenLabelShow.fltGap = fltGap;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index fltGap on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_strContent(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			string strContent = ToLua.CheckString(L, 2);
			tweenLabelShow.strContent = strContent;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index strContent on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_ignoreTimeScale(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			// luaL_checkboolean expects a Lua boolean at slot 2.
			bool ignoreTimeScale = LuaDLL.luaL_checkboolean(L, 2);
			tweenLabelShow.ignoreTimeScale = ignoreTimeScale;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index ignoreTimeScale on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_onFinished(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			// The assignment replaces the whole onFinished list reference with the list passed
			// from Lua, so handlers held only in the previous list are no longer reached through
			// this field.
			global::System.Collections.Generic.List<EventDelegate> onFinished = (global::System.Collections.Generic.List<EventDelegate>)ToLua.CheckObject(L, 2, typeof(global::System.Collections.Generic.List<EventDelegate>));
			tweenLabelShow.onFinished = onFinished;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index onFinished on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_value(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Dalmedex.NX.TweenLabelShow tweenLabelShow = (Dalmedex.NX.TweenLabelShow)obj;
			// value is set the same way as strContent, with the string checked at slot 2.
			string value = ToLua.CheckString(L, 2);
			tweenLabelShow.value = value;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index value on a nil value");
		}
		return result;
	}
}
