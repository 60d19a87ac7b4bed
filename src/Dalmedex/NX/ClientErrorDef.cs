/*
 * Keys into ClientErrorProxy.data for the error, warning and log lists, plus name strings for the
 * entry fields.
 */
namespace Dalmedex.NX
{
	public class ClientErrorDef
	{
		public const string listFaceError = "strFaceError";
		public const string listFaceWarning = "strFaceWarning";
		public const string listFaceLog = "strFaceLog";
		public const string strMessage = "strMessage";
		public const string strStack = "strStack";
		public const string strTime = "strTime";
	}
}
