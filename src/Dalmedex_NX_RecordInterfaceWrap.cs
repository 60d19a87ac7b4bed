/// <summary>
/// Exposes the RecordInterface class to Lua, with plain System.Object as its base. It binds a
/// static Reset, read-only access to the static Instance, and two SDK call methods. Each SDK call
/// method chooses a C# overload by its stack count and accepts one or two string arguments after
/// the receiver. Errors are turned into Lua errors through toluaL_exception.
/// </summary>
public class Dalmedex_NX_RecordInterfaceWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.RecordInterface), typeof(System.Object));
		L.RegFunction("Reset", Reset);
		L.RegFunction("SDKCall", SDKCall);
		L.RegFunction("SDKCallWithReturn", SDKCallWithReturn);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("Instance", get_Instance, null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Reset(System.IntPtr L)
	{
		try
		{
			// Reset is static and takes no arguments, so it must be called with a dot, not a
			// colon; a colon call passes a receiver and fails this check.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Dalmedex.NX.RecordInterface.Reset();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SDKCall(System.IntPtr L)
	{
		try
		{
			// The overload is picked by argument count. Slot 1 is the receiver, so a count of 2
			// means one string and a count of 3 means two strings.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			if (count == 2)
			{
				Dalmedex.NX.RecordInterface obj = (Dalmedex.NX.RecordInterface)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordInterface>(L, 1);
				string arg0 = LuaInterface.ToLua.CheckString(L, 2);
				obj.SDKCall(arg0);
				return 0;
			}
			else if (count == 3)
			{
				Dalmedex.NX.RecordInterface obj = (Dalmedex.NX.RecordInterface)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordInterface>(L, 1);
				string arg0 = LuaInterface.ToLua.CheckString(L, 2);
				string arg1 = LuaInterface.ToLua.CheckString(L, 3);
				obj.SDKCall(arg0, arg1);
				return 0;
			}
			else
			{
				// Any other argument count raises a Lua error that names the method.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.RecordInterface.SDKCall");
			}
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SDKCallWithReturn(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			if (count == 2)
			{
				Dalmedex.NX.RecordInterface obj = (Dalmedex.NX.RecordInterface)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordInterface>(L, 1);
				string arg0 = LuaInterface.ToLua.CheckString(L, 2);
				string o = obj.SDKCallWithReturn(arg0);
				// The string returned by the C# method is pushed as the single Lua result.
				LuaInterface.LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			else if (count == 3)
			{
				Dalmedex.NX.RecordInterface obj = (Dalmedex.NX.RecordInterface)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordInterface>(L, 1);
				string arg0 = LuaInterface.ToLua.CheckString(L, 2);
				string arg1 = LuaInterface.ToLua.CheckString(L, 3);
				string o = obj.SDKCallWithReturn(arg0, arg1);
				LuaInterface.LuaDLL.lua_pushstring(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.RecordInterface.SDKCallWithReturn");
			}
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Instance(System.IntPtr L)
	{
		try
		{
			// PushObject is used because RecordInterface is not a Unity object.
			LuaInterface.ToLua.PushObject(L, Dalmedex.NX.RecordInterface.Instance);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
