/// <summary>
/// Exposes the static methods of Dalmedex.NX.CSToLuaInterManager to Lua scripts through tolua.
/// Register opens a Lua class table for the type, binds each Lua name to one of the static
/// callbacks here, and then closes the table. It must run against a LuaState before Lua code can
/// call any of these names. Each callback reads its arguments from the Lua stack by position,
/// converts them to C# values, calls the matching static method, pushes any result and returns how
/// many values it pushed. Overloads are picked by argument count or by the runtime types at fixed
/// stack positions, and unmatched calls raise a Lua error that names the method. Any C# exception
/// is turned into a Lua error by toluaL_exception.
/// </summary>
public class Dalmedex_NX_CSToLuaInterManagerWrap 
{
	public static void Register(LuaInterface.LuaState L)
	{
		// The class table is keyed by the C# type, with System.Object as its base and null as the
		// third argument. The RegFunction calls below come between BeginClass and EndClass, so
		// they are added to this table.
		L.BeginClass(typeof(Dalmedex.NX.CSToLuaInterManager), typeof(System.Object), null);
		L.RegFunction("PrintType", PrintType);
		L.RegFunction("GetMD5", GetMD5);
		L.RegFunction("UpdatePingValue", UpdatePingValue);
		L.RegFunction("LongSub", LongSub);
		L.RegFunction("LongAdd", LongAdd);
		L.RegFunction("LongDiv", LongDiv);
		L.RegFunction("LongDivFloor", LongDivFloor);
		L.RegFunction("LongMax", LongMax);
		L.RegFunction("LongEquip", LongEquip);
		L.RegFunction("LongNoMax", LongNoMax);
		L.RegFunction("LongMul", LongMul);
		L.RegFunction("OnIntoGame", OnIntoGame);
		L.RegFunction("AddButtonClick", AddButtonClick);
		L.RegFunction("SetEventDelegate", SetEventDelegate);
		L.RegFunction("SetGameObjectParent", SetGameObjectParent);
		L.RegFunction("SetGameObjectLayer", SetGameObjectLayer);
		L.RegFunction("GetChild", GetChild);
		L.RegFunction("AddComponent", AddComponent);
		L.RegFunction("GetComponent", GetComponent);
		L.RegFunction("TryGetComponent", TryGetComponent);
		L.RegFunction("GetChildComponent", GetChildComponent);
		L.RegFunction("RevertPosition", RevertPosition);
		// The Lua name New maps to the constructor wrapper, so scripts create instances with
		// CSToLuaInterManager.New().
		L.RegFunction("New", _CreateDalmedex_NX_CSToLuaInterManager);
		// __tostring routes Lua's tostring on an instance through tolua's shared helper instead of
		// a wrapper in this class.
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		// EndClass closes the class table opened at the top of Register.
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks this static method as a native callback of the LuaCSFunction delegate
	/// type, so it can be handed to the native Lua runtime under ahead-of-time compilation. Every
	/// callback below carries the same attribute for the same reason.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateDalmedex_NX_CSToLuaInterManager(System.IntPtr L)
	{
		try
		{
			// lua_gettop returns the number of arguments Lua passed, because they are the only
			// values on this call's stack.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Only the argument-less form is accepted. New(x) with any argument goes to the error
			// branch.
			if (count == 0)
			{
				Dalmedex.NX.CSToLuaInterManager obj = new Dalmedex.NX.CSToLuaInterManager();
				LuaInterface.ToLua.PushObject(L, obj);
				// Returning 1 tells Lua that one value, the new instance, is on the stack as the
				// call's result.
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Dalmedex.NX.CSToLuaInterManager.New");
			}
		}
		catch (System.Exception e)
		{
			// toluaL_exception turns the C# exception into a Lua error, so it does not cross the
			// native boundary as a managed exception.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PrintType(System.IntPtr L)
	{
		try
		{
		    // No fixed count is checked. The first argument is taken by position, and every later
		    // one is gathered as params.
		    int count = LuaInterface.LuaDLL.lua_gettop(L);
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 1);
			// ToParamsObject collects count - 1 values starting at stack index 2. For example,
			// PrintType(a, b, c) gives count 3, so arg1 holds the two values b and c.
			System.Object[] arg1 = LuaInterface.ToLua.ToParamsObject(L, 2, count - 1);
			Dalmedex.NX.CSToLuaInterManager.PrintType(arg0, arg1);
			// Returning 0 means the call produces no results on the Lua side.
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetMD5(System.IntPtr L)
	{
		try
		{
			// Exactly one argument is allowed, and CheckString then requires that argument to be
			// read as a string.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
			System.String o = Dalmedex.NX.CSToLuaInterManager.GetMD5(arg0);
			// The string returned by the C# method is pushed as the single Lua return value.
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int UpdatePingValue(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// Lua numbers arrive as doubles, and the cast narrows them to float, so precision
			// beyond single precision is lost before the call.
			System.Single arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			Dalmedex.NX.CSToLuaInterManager.UpdatePingValue(arg0);
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongSub(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// tolua_checkint64 reads each operand as a 64-bit integer, so values above the exact
			// integer range of a double take part in the arithmetic without rounding.
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			System.Int64 o = Dalmedex.NX.CSToLuaInterManager.LongSub(arg0,arg1);
			// The result goes back as a tolua int64 value rather than a plain Lua number, so the
			// Lua side receives all 64 bits.
			LuaInterface.LuaDLL.tolua_pushint64(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongAdd(System.IntPtr L)
	{
		try
		{
			// This has the same two-int64-in, int64-out shape as LongSub; only the called method
			// differs.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			System.Int64 o = Dalmedex.NX.CSToLuaInterManager.LongAdd(arg0,arg1);
			LuaInterface.LuaDLL.tolua_pushint64(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongDiv(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			// The quotient comes back as a float and is pushed as an ordinary Lua number, not as
			// int64, so large quotients carry single-precision rounding.
			System.Single o = Dalmedex.NX.CSToLuaInterManager.LongDiv(arg0,arg1);
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongDivFloor(System.IntPtr L)
	{
		try
		{
			// This has the same shape as LongDiv, with two int64 operands and a float result
			// pushed through lua_pushnumber.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			System.Single o = Dalmedex.NX.CSToLuaInterManager.LongDivFloor(arg0,arg1);
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongMax(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			// The comparison result is pushed as a Lua boolean rather than a number.
			System.Boolean o = Dalmedex.NX.CSToLuaInterManager.LongMax(arg0,arg1);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongEquip(System.IntPtr L)
	{
		try
		{
			// This has the same argument and result shape as LongMax: two int64 values in and one
			// Lua boolean out.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			System.Boolean o = Dalmedex.NX.CSToLuaInterManager.LongEquip(arg0,arg1);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongNoMax(System.IntPtr L)
	{
		try
		{
			// This also takes two int64 values and pushes a Lua boolean, like LongMax and
			// LongEquip.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Int64 arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			System.Boolean o = Dalmedex.NX.CSToLuaInterManager.LongNoMax(arg0,arg1);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LongMul(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// Unlike the other Long callbacks, the first argument is read as a plain Lua number
			// (double), so a fractional factor such as 1.5 reaches the method. The second argument
			// stays int64, and the result is pushed back as int64.
			System.Double arg0 = (System.Double)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			System.Int64 arg1 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
			System.Int64 o = Dalmedex.NX.CSToLuaInterManager.LongMul(arg0,arg1);
			LuaInterface.LuaDLL.tolua_pushint64(L, o);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int OnIntoGame(System.IntPtr L)
	{
		try
		{
			// CheckArgsCount(L, 0) rejects a call from Lua that passes any argument.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Dalmedex.NX.CSToLuaInterManager.OnIntoGame();
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddButtonClick(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// CheckTypes starting at index 1 tests both stack slots against the two listed types.
			// UIButton is tried first, so an argument that matches it never reaches the GameObject
			// branch.
			if (count == 2 && LuaInterface.TypeChecker.CheckTypes<UIButton, EventDelegate.Callback>(L, 1))
			{
				// ToObject is used without a further type check because CheckTypes has already
				// matched both slots.
				UIButton arg0 = (UIButton)LuaInterface.ToLua.ToObject(L, 1);
				EventDelegate.Callback arg1 = (EventDelegate.Callback)LuaInterface.ToLua.ToObject(L, 2);
				Dalmedex.NX.CSToLuaInterManager.AddButtonClick(arg0,arg1);
				return 0;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes<UnityEngine.GameObject, EventDelegate.Callback>(L, 1))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.ToObject(L, 1);
				EventDelegate.Callback arg1 = (EventDelegate.Callback)LuaInterface.ToLua.ToObject(L, 2);
				Dalmedex.NX.CSToLuaInterManager.AddButtonClick(arg0,arg1);
				return 0;
			}
			else
			{
				// Any other count or type pair raises a Lua error with this message instead of
				// calling into C#.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.AddButtonClick");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetEventDelegate(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Here overloads are chosen by argument count alone. The Check calls then enforce the
			// types and raise a Lua error on a mismatch, instead of falling through to another
			// branch.
			if (count == 2)
			{
				System.Collections.Generic.List<EventDelegate> arg0 = (System.Collections.Generic.List<EventDelegate>)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Generic.List<EventDelegate>));
				EventDelegate.Callback arg1 = (EventDelegate.Callback)LuaInterface.ToLua.CheckDelegate<EventDelegate.Callback>(L, 2);
				Dalmedex.NX.CSToLuaInterManager.SetEventDelegate(arg0,arg1);
				return 0;
			}
			else if (count == 3)
			{
				System.Collections.Generic.List<EventDelegate> arg0 = (System.Collections.Generic.List<EventDelegate>)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Generic.List<EventDelegate>));
				EventDelegate.Callback arg1 = (EventDelegate.Callback)LuaInterface.ToLua.CheckDelegate<EventDelegate.Callback>(L, 2);
				// The three-argument form adds a boolean at index 3, which is passed on as the
				// third parameter of the C# overload.
				System.Boolean arg2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
				Dalmedex.NX.CSToLuaInterManager.SetEventDelegate(arg0,arg1,arg2);
				return 0;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.SetEventDelegate");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetGameObjectParent(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// As in SetEventDelegate, the two- and three-argument forms differ only by a trailing
			// boolean, and both objects must be GameObjects.
			if (count == 2)
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
				Dalmedex.NX.CSToLuaInterManager.SetGameObjectParent(arg0,arg1);
				return 0;
			}
			else if (count == 3)
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
				System.Boolean arg2 = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
				Dalmedex.NX.CSToLuaInterManager.SetGameObjectParent(arg0,arg1,arg2);
				return 0;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.SetGameObjectParent");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetGameObjectLayer(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
			// The cast from the Lua double truncates toward zero, so a Lua value of 5.9 becomes
			// layer 5.
			System.Int32 arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			Dalmedex.NX.CSToLuaInterManager.SetGameObjectLayer(arg0,arg1);
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetChild(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// The type of the first argument picks the overload, and a GameObject is tested before
			// a Transform. The name at index 2 must be a string in both branches.
			if (count == 2 && LuaInterface.TypeChecker.CheckTypes<UnityEngine.GameObject, string>(L, 1))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.ToObject(L, 1);
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				UnityEngine.GameObject o = Dalmedex.NX.CSToLuaInterManager.GetChild(arg0,arg1);
				// PushSealed is used because the result type, GameObject, is a sealed class, so no
				// subtype lookup is needed when wrapping it.
				LuaInterface.ToLua.PushSealed(L, o);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes<UnityEngine.Transform, string>(L, 1))
			{
				UnityEngine.Transform arg0 = (UnityEngine.Transform)LuaInterface.ToLua.ToObject(L, 1);
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				UnityEngine.GameObject o = Dalmedex.NX.CSToLuaInterManager.GetChild(arg0,arg1);
				LuaInterface.ToLua.PushSealed(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.GetChild");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddComponent(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Here the second argument decides the overload: either a System.Type object or a type
			// name string. The GameObject at index 1 is then checked separately with CheckObject
			// inside each branch.
			if (count == 2 && LuaInterface.TypeChecker.CheckTypes<System.Type>(L, 2))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.Type arg1 = (System.Type)LuaInterface.ToLua.ToObject(L, 2);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.AddComponent(arg0,arg1);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes<string>(L, 2))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.AddComponent(arg0,arg1);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else
			{
				// A count other than 2, or a second argument that is neither a Type nor a string,
				// ends in this Lua error.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.AddComponent");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetComponent(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// This uses the same dispatch as AddComponent, trying a System.Type at index 2 before
			// a string.
			if (count == 2 && LuaInterface.TypeChecker.CheckTypes<System.Type>(L, 2))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.Type arg1 = (System.Type)LuaInterface.ToLua.ToObject(L, 2);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.GetComponent(arg0,arg1);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes<string>(L, 2))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.GetComponent(arg0,arg1);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.GetComponent");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int TryGetComponent(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// This also uses the AddComponent dispatch: a Type at index 2 first, then a type name
			// string.
			if (count == 2 && LuaInterface.TypeChecker.CheckTypes<System.Type>(L, 2))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.Type arg1 = (System.Type)LuaInterface.ToLua.ToObject(L, 2);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.TryGetComponent(arg0,arg1);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes<string>(L, 2))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.String arg1 = LuaInterface.ToLua.ToString(L, 2);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.TryGetComponent(arg0,arg1);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.TryGetComponent");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildComponent(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Three arguments are required, and the type of the third one (System.Type or string)
			// picks the overload. The name at index 2 goes through CheckString in both branches.
			if (count == 3 && LuaInterface.TypeChecker.CheckTypes<System.Type>(L, 3))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.String arg1 = LuaInterface.ToLua.CheckString(L, 2);
				System.Type arg2 = (System.Type)LuaInterface.ToLua.ToObject(L, 3);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.GetChildComponent(arg0,arg1,arg2);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes<string>(L, 3))
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.GameObject));
				System.String arg1 = LuaInterface.ToLua.CheckString(L, 2);
				System.String arg2 = LuaInterface.ToLua.ToString(L, 3);
				UnityEngine.Component o = Dalmedex.NX.CSToLuaInterManager.GetChildComponent(arg0,arg1,arg2);
				LuaInterface.ToLua.Push(L, o);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.CSToLuaInterManager.GetChildComponent");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RevertPosition(System.IntPtr L)
	{
		try
		{
			// Exactly one argument is accepted, and CheckObject requires it to be a UIScrollView.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIScrollView arg0 = (UIScrollView)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIScrollView));
			Dalmedex.NX.CSToLuaInterManager.RevertPosition(arg0);
			// Nothing is pushed, so the Lua call returns no values.
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
