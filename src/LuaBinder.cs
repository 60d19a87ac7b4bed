using LuaInterface;

/// <summary>
/// Registers the game's Lua bindings (the *Wrap classes), each under its namespace's module;
/// a nested type goes in a module named after its outer class.
/// </summary>
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		L.BeginModule(null);
		L.BeginModule("Dalmedex");
		L.BeginModule("NX");
		Dalmedex_NX_ByteReaderWrap.Register(L);
		Dalmedex_NX_CSToLuaInterManagerWrap.Register(L);
		Dalmedex_NX_Singleton_Dalmedex_NX_GameNetWorkWrap.Register(L);
		Dalmedex_NX_GameNetWorkWrap.Register(L);
		Dalmedex_NX_HttpMgrWrap.Register(L);
		Dalmedex_NX_IconModelPoolWrap.Register(L);
		Dalmedex_NX_KeyWordToolsWrap.Register(L);
		Dalmedex_NX_LuaToCsInterfaceWrap.Register(L);
		Dalmedex_NX_NxActiveEventListenerWrap.Register(L);
		Dalmedex_NX_NxParticleClipWrap.Register(L);
		Dalmedex_NX_NxTweenerWrap.Register(L);
		Dalmedex_NX_RecordInterfaceWrap.Register(L);
		Dalmedex_NX_RecordManagerWrap.Register(L);
		Dalmedex_NX_TweenLabelShowWrap.Register(L);
		Dalmedex_NX_UIModelManagerWrap.Register(L);
		L.BeginModule("NxTweener");
		Dalmedex_NX_NxTweener_StyleWrap.Register(L);
		L.EndModule();
		L.EndModule();
		L.EndModule();
		L.EndModule();
	}
}
