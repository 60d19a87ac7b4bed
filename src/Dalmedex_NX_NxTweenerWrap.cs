/// <summary>
/// Makes the NxTweener component usable from Lua. Register opens a class entry with MonoBehaviour
/// as its base and binds ReStart, the __eq and __tostring metamethods, and a getter/setter pair for
/// each field; amountPerDelta gets only a getter. Every callback receives the Lua state pointer,
/// reads its arguments from the stack, calls into the tweener, pushes any result and returns how
/// many values it pushed. Instance accessors take the tweener from slot 1 and a new value from slot
/// 2, while the static current reads no receiver. Exceptions are caught and passed to
/// toluaL_exception, which turns them into Lua errors.
/// </summary>
public class Dalmedex_NX_NxTweenerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// BeginClass and EndClass bracket the registrations, so every RegFunction and RegVar
		// between them attaches to NxTweener; a new member has to be registered before EndClass.
		L.BeginClass(typeof(Dalmedex.NX.NxTweener), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("ReStart", ReStart);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("current", get_current, set_current);
		L.RegVar("loop", get_loop, set_loop);
		L.RegVar("duration", get_duration, set_duration);
		L.RegVar("delay", get_delay, set_delay);
		L.RegVar("loopGap", get_loopGap, set_loopGap);
		L.RegVar("style", get_style, set_style);
		L.RegVar("ignoreTimeScale", get_ignoreTimeScale, set_ignoreTimeScale);
		L.RegVar("onFinished", get_onFinished, set_onFinished);
		// A null setter makes amountPerDelta read-only from Lua.
		L.RegVar("amountPerDelta", get_amountPerDelta, null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ReStart(System.IntPtr L)
	{
		try
		{
			// Exactly one argument, the receiver, is accepted, which fits a colon call such as
			// tween:ReStart(); nothing is pushed, so 0 is returned.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)LuaInterface.ToLua.CheckObject<Dalmedex.NX.NxTweener>(L, 1);
			obj.ReStart();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject is used instead of CheckObject, so either operand may be any Unity object;
			// a value that is not a UnityEngine.Object makes the cast throw, and the catch reports
			// it as a Lua error.
			UnityEngine.Object obj1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object obj2 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// This uses UnityEngine.Object's overloaded ==, so Lua's == follows Unity's rules for
			// comparing objects, including destroyed ones.
			bool o = obj1 == obj2;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_current(System.IntPtr L)
	{
		try
		{
			// current is static, so no stack slot is read; the cast selects the Push overload for
			// Unity objects.
			LuaInterface.ToLua.Push(L, (UnityEngine.Object)Dalmedex.NX.NxTweener.current);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_loop(System.IntPtr L)
	{
		// o is declared outside the try so the catch can hand toluaL_exception whatever was read
		// from slot 1, which lets a nil receiver be reported with the attempt-to-index message.
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			int ret = obj.loop;
			// loop is an int, so it is pushed as a Lua integer rather than a number.
			LuaInterface.LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index loop on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_duration(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			float ret = obj.duration;
			// The float is pushed as a Lua number.
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index duration on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_delay(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			float ret = obj.delay;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index delay on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_loopGap(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			float ret = obj.loopGap;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index loopGap on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_style(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			Dalmedex.NX.NxTweener.Style ret = obj.style;
			// The Style value goes through ToLua.Push, and Lua sees it as the Style enum that the
			// Style wrapper file registers.
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index style on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_ignoreTimeScale(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			bool ret = obj.ignoreTimeScale;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index ignoreTimeScale on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_onFinished(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			System.Collections.Generic.List<EventDelegate> ret = obj.onFinished;
			// The list is pushed with PushSealed, ToLua's push for sealed types.
			LuaInterface.ToLua.PushSealed(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index onFinished on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_amountPerDelta(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			float ret = obj.amountPerDelta;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index amountPerDelta on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_current(System.IntPtr L)
	{
		try
		{
			// Only slot 2 is read, because slot 1 holds the table being assigned into, not a
			// tweener. CheckObject raises an error if slot 2 does not hold an NxTweener.
			Dalmedex.NX.NxTweener arg0 = (Dalmedex.NX.NxTweener)LuaInterface.ToLua.CheckObject<Dalmedex.NX.NxTweener>(L, 2);
			Dalmedex.NX.NxTweener.current = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_loop(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			// luaL_checknumber returns a double, and the int cast truncates toward zero: 2.9
			// becomes 2 and -1.5 becomes -1.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.loop = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index loop on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_duration(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			// The double from Lua is narrowed to float, so a value such as 0.1 is stored as the
			// nearest float.
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.duration = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index duration on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_delay(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.delay = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index delay on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_loopGap(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.loopGap = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index loopGap on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_style(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			// The new value must check as the Style enum type, otherwise CheckObject raises an
			// error.
			Dalmedex.NX.NxTweener.Style arg0 = (Dalmedex.NX.NxTweener.Style)LuaInterface.ToLua.CheckObject(L, 2, typeof(Dalmedex.NX.NxTweener.Style));
			obj.style = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index style on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_ignoreTimeScale(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			// luaL_checkboolean requires a boolean in slot 2.
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.ignoreTimeScale = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index ignoreTimeScale on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_onFinished(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.NxTweener obj = (Dalmedex.NX.NxTweener)o;
			// The assignment replaces the whole listener list instead of adding to it.
			System.Collections.Generic.List<EventDelegate> arg0 = (System.Collections.Generic.List<EventDelegate>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<EventDelegate>));
			obj.onFinished = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index onFinished on a nil value");
		}
	}
}
