/*
 * One reported error: its message, stack trace and Unity log level, which ClientErrorManager uses
 * to skip repeated uploads.
 */
using UnityEngine;

namespace Dalmedex.NX
{
	public class ClientErrorData
	{
		public string strLog;
		public string strTrace;
		public LogType typeLog;

		public ClientErrorData(string _strLog, string _strTrace, LogType _typeLog)
		{
			strLog = _strLog;
			strTrace = _strTrace;
			typeLog = _typeLog;
		}
	}
}
