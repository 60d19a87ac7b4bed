/// <summary>
/// Exposes the RecordManager component to Lua, with MonoBehaviour as its base. It binds three
/// instance methods, Unity-object equality and tostring, read-only path properties, and the static
/// Instance. Instance methods check their exact argument count and take the manager from slot 1.
/// ResIsExist returns a boolean, and the other two methods return nothing to Lua. Path getters read
/// the manager from slot 1 and push a string; Instance reads no receiver.
/// </summary>
public class Dalmedex_NX_RecordManagerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(Dalmedex.NX.RecordManager), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("ResIsExist", ResIsExist);
		L.RegFunction("StringToRecordFile", StringToRecordFile);
		L.RegFunction("MyRecordToString", MyRecordToString);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("RecordFilePath", get_RecordFilePath, null);
		L.RegVar("RecordWwwPath", get_RecordWwwPath, null);
		L.RegVar("Instance", get_Instance, null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ResIsExist(System.IntPtr L)
	{
		try
		{
			// The receiver plus one string makes two arguments; the method's boolean result is
			// pushed.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			Dalmedex.NX.RecordManager obj = (Dalmedex.NX.RecordManager)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordManager>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			bool o = obj.ResIsExist(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int StringToRecordFile(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			Dalmedex.NX.RecordManager obj = (Dalmedex.NX.RecordManager)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordManager>(L, 1);
			// Slot 2 is read as a byte array and slot 3 as a string, in the order the C# method
			// takes them.
			byte[] arg0 = LuaInterface.ToLua.CheckByteBuffer(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.StringToRecordFile(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int MyRecordToString(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			Dalmedex.NX.RecordManager obj = (Dalmedex.NX.RecordManager)LuaInterface.ToLua.CheckObject<Dalmedex.NX.RecordManager>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			// Nothing is pushed, so the call gives Lua no values.
			obj.MyRecordToString(arg0);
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
			UnityEngine.Object obj1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object obj2 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Equality follows UnityEngine.Object's overloaded ==, as in the tweener wrapper.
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
	static int get_RecordFilePath(System.IntPtr L)
	{
		object o = null;

		try
		{
			// These properties are read per instance, so Lua must index an actual manager; if slot
			// 1 is nil, the catch reports the attempt-to-index message.
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.RecordManager obj = (Dalmedex.NX.RecordManager)o;
			string ret = obj.RecordFilePath;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index RecordFilePath on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_RecordWwwPath(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Dalmedex.NX.RecordManager obj = (Dalmedex.NX.RecordManager)o;
			string ret = obj.RecordWwwPath;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index RecordWwwPath on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Instance(System.IntPtr L)
	{
		try
		{
			// Instance is static, so no receiver is read; the cast selects the Unity-object Push
			// overload.
			LuaInterface.ToLua.Push(L, (UnityEngine.Object)Dalmedex.NX.RecordManager.Instance);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
