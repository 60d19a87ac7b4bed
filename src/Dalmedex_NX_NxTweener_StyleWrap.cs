/// <summary>
/// Exposes the NxTweener.Style enum to Lua as read-only Once, Loop and PingPong values plus an
/// IntToEnum converter. After EndEnum, Register installs this file's CheckType and Push as the
/// generic type-check and push hooks for Style.
/// </summary>
public class Dalmedex_NX_NxTweener_StyleWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginEnum(typeof(Dalmedex.NX.NxTweener.Style));
		L.RegVar("Once", get_Once, null);
		L.RegVar("Loop", get_Loop, null);
		L.RegVar("PingPong", get_PingPong, null);
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum();
		// These hooks are set after EndEnum, so they are in place only once Register has run.
		LuaInterface.TypeTraits<Dalmedex.NX.NxTweener.Style>.Check = CheckType;
		LuaInterface.StackTraits<Dalmedex.NX.NxTweener.Style>.Push = Push;
	}

	static void Push(System.IntPtr L, Dalmedex.NX.NxTweener.Style arg)
	{
		LuaInterface.ToLua.Push(L, arg);
	}

	static bool CheckType(System.IntPtr L, int pos)
	{
		return LuaInterface.TypeChecker.CheckEnumType(typeof(Dalmedex.NX.NxTweener.Style), L, pos);
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Once(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, Dalmedex.NX.NxTweener.Style.Once);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Loop(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, Dalmedex.NX.NxTweener.Style.Loop);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_PingPong(System.IntPtr L)
	{
		LuaInterface.ToLua.Push(L, Dalmedex.NX.NxTweener.Style.PingPong);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int IntToEnum(System.IntPtr L)
	{
		// The Lua number is truncated to int, so 2.7 gives 2. C# enum casts do not validate, so an
		// int that names no member still yields a Style value.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		Dalmedex.NX.NxTweener.Style o = (Dalmedex.NX.NxTweener.Style)arg0;
		LuaInterface.ToLua.Push(L, o);
		return 1;
	}
}
