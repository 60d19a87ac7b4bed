/*
 * Exposes Dalmedex.NX.GameNetWork to Lua through ToLua. Register builds the class table. Every
 * other static method is a LuaCSFunction callback: it reads its arguments off the Lua stack, calls
 * the matching member, pushes any result and returns how many values it pushed. Instance members
 * expect the GameNetWork object in stack slot 1, where Lua's colon call syntax puts it. Exceptions
 * inside any callback are caught and turned into Lua errors by toluaL_exception, so they do not
 * escape into native code.
 */
using LuaInterface;
using UnityEngine;
using System;
public class Dalmedex_NX_GameNetWorkWrap
{
	public static void Register(LuaState L)
	{
		// Registers the class with Singleton<GameNetWork> as its base type. Every name must be
		// registered between BeginClass and EndClass, which closes the class table.
		L.BeginClass(typeof(Dalmedex.NX.GameNetWork), typeof(Dalmedex.NX.Singleton<Dalmedex.NX.GameNetWork>), null);
		L.RegFunction("ConnectGame", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.ConnectGame));
		L.RegFunction("Disconnect", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.Disconnect));
		L.RegFunction("RemoveLuaProto", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.RemoveLuaProto));
		L.RegFunction("Update", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.Update));
		L.RegFunction("SendMessage", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.SendMessage));
		// New maps to the parameterless constructor wrapper, and __tostring reuses ToLua's generic
		// formatter.
		L.RegFunction("New", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap._CreateDalmedex_NX_GameNetWork));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter callback, so onSocketMessage and emptyBytes can
		// be both read and assigned from Lua.
		L.RegVar("onSocketMessage", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.get_onSocketMessage), new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.set_onSocketMessage));
		L.RegVar("emptyBytes", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.get_emptyBytes), new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.set_emptyBytes));
		// Passing null as the setter makes bConnected and gameSocket read-only from Lua.
		L.RegVar("bConnected", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.get_bConnected), null);
		L.RegVar("gameSocket", new LuaCSFunction(Dalmedex_NX_GameNetWorkWrap.get_gameSocket), null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateDalmedex_NX_GameNetWork(IntPtr L)
	{
		try
		{
			// Only a call with no arguments constructs an object; any other argument count raises
			// a Lua error.
			int count = LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				Dalmedex.NX.GameNetWork obj = new Dalmedex.NX.GameNetWork();
				ToLua.PushObject(L, obj);
				// Returning 1 tells Lua that one value, the new object, is on the stack as the
				// result.
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Dalmedex.NX.GameNetWork.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ConnectGame(IntPtr L)
	{
		try
		{
			// Exactly three stack values are required: the instance, a string and a number. The
			// number is cast to int, which truncates toward zero, so 8080.9 becomes 8080.
			ToLua.CheckArgsCount(L, 3);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)ToLua.CheckObject<Dalmedex.NX.GameNetWork>(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 3);
			obj.ConnectGame(arg0, arg1);
			// Nothing is pushed, so the Lua call yields no values.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Disconnect(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)ToLua.CheckObject<Dalmedex.NX.GameNetWork>(L, 1);
			obj.Disconnect();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveLuaProto(IntPtr L)
	{
		try
		{
			// Slot 2 is narrowed to ushort. Slot 3 must hold a Lua function or delegate that
			// CheckDelegate can turn into an OnLuaSocketMessage.
			ToLua.CheckArgsCount(L, 3);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)ToLua.CheckObject<Dalmedex.NX.GameNetWork>(L, 1);
			ushort arg0 = (ushort)LuaDLL.luaL_checknumber(L, 2);
			Dalmedex.NX.OnLuaSocketMessage arg1 = (Dalmedex.NX.OnLuaSocketMessage)ToLua.CheckDelegate<Dalmedex.NX.OnLuaSocketMessage>(L, 3);
			obj.RemoveLuaProto(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Update(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)ToLua.CheckObject<Dalmedex.NX.GameNetWork>(L, 1);
			// Both Lua numbers are doubles narrowed to float, so they lose precision: 0.1 arrives
			// as about 0.100000001.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 3);
			obj.Update(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendMessage(IntPtr L)
	{
		try
		{
			// SendMessage is overloaded by argument count. Two values call it with only the ushort
			// from slot 2, three also pass a byte buffer from slot 3, and any other count raises a
			// Lua error. For example, obj:SendMessage(5) has a count of 2 and takes the first
			// branch.
			int count = LuaDLL.lua_gettop(L);

			if (count == 2)
			{
				Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)ToLua.CheckObject<Dalmedex.NX.GameNetWork>(L, 1);
				ushort arg0 = (ushort)LuaDLL.luaL_checknumber(L, 2);
				obj.SendMessage(arg0);
				return 0;
			}
			else if (count == 3)
			{
				Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)ToLua.CheckObject<Dalmedex.NX.GameNetWork>(L, 1);
				ushort arg0 = (ushort)LuaDLL.luaL_checknumber(L, 2);
				byte[] arg1 = ToLua.CheckByteBuffer(L, 3);
				obj.SendMessage(arg0, arg1);
				return 0;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: Dalmedex.NX.GameNetWork.SendMessage");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_onSocketMessage(IntPtr L)
	{
		// o is declared outside the try so the catch can give toluaL_exception the receiver and
		// the field name for its nil-index message.
		object o = null;

		try
		{
			// ToObject does no type check here, so a wrong object type surfaces as an
			// InvalidCastException from the cast below and is reported through the catch.
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)o;
			Dalmedex.NX.OnLuaSocketMessage ret = obj.onSocketMessage;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index onSocketMessage on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_emptyBytes(IntPtr L)
	{
		try
		{
			// emptyBytes is static, so the getter reads no receiver from the stack.
			ToLua.Push(L, Dalmedex.NX.GameNetWork.emptyBytes);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bConnected(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)o;
			bool ret = obj.bConnected;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index bConnected on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_gameSocket(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)o;
			Dalmedex.NX.TcpSocketClient ret = obj.gameSocket;
			// PushObject hands the socket object to Lua as userdata.
			ToLua.PushObject(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index gameSocket on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_onSocketMessage(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Dalmedex.NX.GameNetWork obj = (Dalmedex.NX.GameNetWork)o;
			// Slot 1 holds the receiver and slot 2 the new handler, which must convert to
			// OnLuaSocketMessage.
			Dalmedex.NX.OnLuaSocketMessage arg0 = (Dalmedex.NX.OnLuaSocketMessage)ToLua.CheckDelegate<Dalmedex.NX.OnLuaSocketMessage>(L, 2);
			obj.onSocketMessage = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index onSocketMessage on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_emptyBytes(IntPtr L)
	{
		try
		{
			// This static setter reads its new value from slot 2 and does not use slot 1.
			byte[] arg0 = ToLua.CheckByteBuffer(L, 2);
			Dalmedex.NX.GameNetWork.emptyBytes = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
