/*
 * Each DelegateTraits entry is a factory. It receives the Lua function f and an optional self, and
 * returns a C# delegate that forwards its arguments through f.Call, putting self first when there
 * is one. The flag argument is never used.
 */
using LuaInterface;

public partial class DelegateFactory {
	/// <summary>
	/// Teaches DelegateTraits how to turn a Lua function (and an optional self table, passed first)
	/// into each delegate type that the wraps check.
	/// </summary>
	static void Register() {
		// For example, a self table t and a socket message give f(t, cmd, buffer), which matches a
		// Lua function written as a colon method. Without self the call is f(cmd, buffer).
		DelegateTraits<Dalmedex.NX.OnLuaSocketMessage>.Init((f, self, flag) => (cmd, buffer) => { if (self == null) f.Call(cmd, buffer); else f.Call(self, cmd, buffer); });
		DelegateTraits<Dalmedex.NX.HttpCallback>.Init((f, self, flag) => (isSuccess, result) => { if (self == null) f.Call(isSuccess, result); else f.Call(self, isSuccess, result); });
		DelegateTraits<Dalmedex.NX.TextureLoadedCall>.Init((f, self, flag) => texture => { if (self == null) f.Call(texture); else f.Call(self, texture); });
		DelegateTraits<Resource.ResourceCallback>.Init((f, self, flag) => (obj, parms) => { if (self == null) f.Call(obj, parms); else f.Call(self, obj, parms); });
		DelegateTraits<Dalmedex.NX.UIModelManager.LoadUIFinish>.Init((f, self, flag) => (obj, parms) => { if (self == null) f.Call(obj, parms); else f.Call(self, obj, parms); });
		// Parameterless callbacks still pass self when there is one, so a colon method receives
		// its table.
		DelegateTraits<EventDelegate.Callback>.Init((f, self, flag) => () => { if (self == null) f.Call(); else f.Call(self); });
		DelegateTraits<Dalmedex.NX.NxActiveEventListener.VoidDelegate>.Init((f, self, flag) => () => { if (self == null) f.Call(); else f.Call(self); });
		DelegateTraits<Dalmedex.NX.NxActiveEventListener.BoolDelegate>.Init((f, self, flag) => state => { if (self == null) f.Call(state); else f.Call(self, state); });
	}
}
