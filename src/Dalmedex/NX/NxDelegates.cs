using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// A server message (or a 101-104 connection status) handed to Lua.
	/// </summary>
	public delegate void OnLuaSocketMessage(ushort cmd, ByteReader buffer);

	/// <summary>
	/// HttpMgr result: (false, null) on error, else (true, body).
	/// </summary>
	public delegate void HttpCallback(bool isSuccess, string result);

	/// <summary>
	/// IconModelPool.GetIconTexture: the texture now shown by the UITexture.
	/// </summary>
	public delegate void TextureLoadedCall(Texture texture);
}
