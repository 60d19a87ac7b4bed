namespace Dalmedex.NX
{
	/// <summary>
	/// One kept log line in ClientErrorProxy.data; result is "sus" once the error was posted.
	/// </summary>
	public class LoginData
	{
		public float strTime;
		public string strMessage;
		public string strStack;
		public string result;
	}
}
