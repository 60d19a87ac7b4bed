namespace Dalmedex.NX
{
	/// <summary>
	/// Why a TcpSocketClient connection ended: 102 exception, 103 disconnect, 104 connect timeout.
	/// </summary>
	public enum DisType
	{
		Exception,
		Disconnect,
		ConnectTimeOut,
	}
}
