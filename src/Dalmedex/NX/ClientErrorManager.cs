/*
 * Captures Unity log messages, keeps the recent ones per level in the ClientErrorProxy lists, and
 * posts each distinct error or exception to a logging server. SetUpload(true), which the
 * ClientErrorProxy constructor calls, hooks HandleLog to Application.logMessageReceived. HandleLog
 * trims and appends to the proxy's per-level lists, then for Error and Exception checks m_logCache
 * and calls SendLog only for a message and trace pair it has not seen. SendLog builds a
 * form-encoded body from the Lua role table and passes it to HttpMgr.Post, whose success callback
 * appends to the proxy's "strTestError" list. The proxy must be registered in AppFacde before any
 * log arrives, because HandleLog dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine;
using System.IO;
using System.Threading;

namespace Dalmedex.NX {
	public class ClientErrorManager {

		/// <summary>
		/// This is the epoch converted to local time, so subtracting it from the local DateTime.Now
		/// in ConvertDateTimeInt gives seconds since the Unix epoch.
		/// </summary>
		public static DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

		static ClientErrorManager manager;

		ClientErrorProxy m_proxy;
		CookieContainer m_cookie;
		/// <summary>
		/// Holds every distinct error or exception pair seen so far. HandleLog uploads only pairs
		/// that are not yet in it, and SendLogList resends the whole list.
		/// </summary>
		List<ClientErrorData> m_logCache;

		/// <summary>
		/// Managed thread id taken in Init on the thread that first reads Instance; LogCallback and
		/// LogMultiThreadCallback compare against it to choose one side.
		/// </summary>
		int mainThreadID = -1;

		/// <summary>
		/// Starts true, which lets OnDisable unsubscribe before SetUpload(false) clears the flag.
		/// </summary>
		bool m_upload = true;

		/// <summary>
		/// Real time of the latest HandleLog call. The upload callback in SendLog stamps its entry
		/// with this value as it stands when the response arrives.
		/// </summary>
		private float gameTime;

		/// <summary>
		/// Created and initialised on first access; Init must run before HandleLog because it
		/// allocates m_logCache.
		/// </summary>
		public static ClientErrorManager Instance
		{
			get
			{
				if (manager == null)
				{
					manager = new ClientErrorManager();
					
					manager.Init();
				}
				return manager;
			}
		}

		public void Update () {
		}

		void Init () {
			m_cookie = new CookieContainer();
			m_logCache = new List<ClientErrorData>();
			mainThreadID = Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// Subscribes only while uploading is on. Calling it twice keeps one subscription.
		/// </summary>
		public void OnEnable () {
			if (m_upload)
			{
				Application.logMessageReceived -= HandleLog;
				Application.logMessageReceived += HandleLog;
			}
		}

		public void OnDisable () {
			if (m_upload)
			{
				Application.logMessageReceived -= HandleLog;
			}
		}

		/// <summary>
		/// Turning upload on subscribes once. Turning it off unsubscribes before the flag is cleared.
		/// </summary>
		public void SetUpload(bool upload)
		{
			if (upload)
			{
				m_upload = upload;
				OnEnable();
			}
			else
			{
				OnDisable();
				m_upload = upload;
			}
		}

		void LogCallback (string log, string track, LogType type) {
			if (mainThreadID == Thread.CurrentThread.ManagedThreadId)
			{
				HandleLog(log, track, type);
			}
		}

		void LogMultiThreadCallback (string log, string track, LogType type) {
			if (mainThreadID != Thread.CurrentThread.ManagedThreadId)
			{
				HandleLog(log, track, type);
			}
		}

		/// <summary>
		/// Assert messages match none of the branches below, so they are neither buffered nor
		/// uploaded.
		/// </summary>
		void HandleLog (string strLog, string strTrace, LogType typeLog) {
			gameTime = Time.realtimeSinceStartup;
			ClientErrorProxy proxy = AppFacde.Instance.RetrieveProxy(AppFacde.ClientError) as ClientErrorProxy;
			if (typeLog == LogType.Error || typeLog == LogType.Exception)
			{
				if (!proxy.data.ContainsKey(ClientErrorDef.listFaceError))
				{
					proxy.data.Add(ClientErrorDef.listFaceError, new List<LoginData>());
				}
				// Each level keeps a bounded list: 5 errors, 10 warnings and 40 logs. At capacity
				// the oldest entry at index 0 is dropped before appending, so a sixth error
				// removes the first one and the count stays at 5.
				if (5 <= proxy.data[ClientErrorDef.listFaceError].Count)
				{
					proxy.data[ClientErrorDef.listFaceError].RemoveAt(0);
				}
				LoginData data = new LoginData();
				data.strTime = Time.realtimeSinceStartup;
				data.strMessage = strLog;
				data.strStack = strTrace;
				proxy.data[ClientErrorDef.listFaceError].Add(data);
			}
			else if (typeLog == LogType.Warning)
			{
				if (!proxy.data.ContainsKey(ClientErrorDef.listFaceWarning))
				{
					proxy.data.Add(ClientErrorDef.listFaceWarning, new List<LoginData>());
				}
				if (10 <= proxy.data[ClientErrorDef.listFaceWarning].Count)
				{
					proxy.data[ClientErrorDef.listFaceWarning].RemoveAt(0);
				}
				LoginData data = new LoginData();
				data.strTime = Time.realtimeSinceStartup;
				data.strMessage = strLog;
				data.strStack = strTrace;
				proxy.data[ClientErrorDef.listFaceWarning].Add(data);
			}
			else if (typeLog == LogType.Log)
			{
				if (!proxy.data.ContainsKey(ClientErrorDef.listFaceLog))
				{
					proxy.data.Add(ClientErrorDef.listFaceLog, new List<LoginData>());
				}
				if (40 <= proxy.data[ClientErrorDef.listFaceLog].Count)
				{
					proxy.data[ClientErrorDef.listFaceLog].RemoveAt(0);
				}
				LoginData data = new LoginData();
				data.strTime = Time.realtimeSinceStartup;
				data.strMessage = strLog;
				data.strStack = strTrace;
				proxy.data[ClientErrorDef.listFaceLog].Add(data);
			}

			if (typeLog == LogType.Error || typeLog == LogType.Exception)
			{
				// Duplicates are matched on exact message and trace text. The level is not
				// compared, so an Exception with the same text as an earlier Error is not sent
				// again.
				ClientErrorData log = m_logCache.Find((ClientErrorData d) => {
					return d.strLog == strLog && d.strTrace == strTrace;
				});

				if (log == null)
				{
					m_logCache.Add(new ClientErrorData(strLog, strTrace, typeLog));
					SendLog (strLog, strTrace, typeLog);
				}
			}
		}

		/// <summary>
		/// Sends every cached entry again, including entries HandleLog already sent; the count is
		/// read once, before the loop.
		/// </summary>
		public void SendLogList () {
			int nCount = m_logCache.Count;
			for (int i = 0; i < nCount; i++)
			{
				ClientErrorData data = m_logCache[i];
				SendLog (data.strLog, data.strTrace, data.typeLog);
			}
		}

		void SendLog (string strLog, string strTrace, LogType typeLog) {
			// Enum.GetName gives the platform's name as a string; in the Windows editor nothing is
			// sent.
			string platform = System.Enum.GetName (typeof(RuntimePlatform), Application.platform);
			if (platform == "WindowsEditor")
			{
				return;
			}

			// All role fields come from the Lua "faceRoledata" table, with the defaults given.
			// server_num is read from the same intServerId key as server_id.
			int server_id = LuaTableExpandTools.GetInt(LuaManager.Instance.GetTable("faceRoledata"), PlayerNxDataDef.intServerId, 0);
			int role_id = LuaTableExpandTools.GetInt(LuaManager.Instance.GetTable("faceRoledata"), PlayerNxDataDef.intRoleId, 0);
			int nOffice = LuaTableExpandTools.GetInt(LuaManager.Instance.GetTable("faceRoledata"), "intOffice", 0);
			// role_name defaults to "unlogin" when the key is missing; the null checks turn a null
			// result into an empty string before it is escaped.
			string role_name = LuaTableExpandTools.GetString(LuaManager.Instance.GetTable("faceRoledata"), PlayerNxDataDef.strRoleName, "unlogin");
			if (role_name == null) {
				role_name = string.Empty;
			}
			string account_name = LuaTableExpandTools.GetString(LuaManager.Instance.GetTable("faceRoledata"), "strAccId", string.Empty);
			if (account_name == null) {
				account_name = string.Empty;
			}
			string gameplat = LuaTableExpandTools.GetString(LuaManager.Instance.GetTable("faceRoledata"), PlayerNxDataDef.strPlatform, string.Empty);
			if (gameplat == null) {
				gameplat = string.Empty;
			}
			int server_num = LuaTableExpandTools.GetInt(LuaManager.Instance.GetTable("faceRoledata"), PlayerNxDataDef.intServerId, 0);

			string key = "client_error";
			int time = NowTime();
			// The sign hashes, in order, the key, the raw unescaped log text, the same time value
			// that is posted, and a constant suffix.
			string sign = CSToLuaInterManager.GetMD5(string.Format("{0}{1}{2}{3}", key, strLog, time, "YOUR_SIGN_KEY"));

			// URL order of precedence: the fixed outside URL by default, the stored strIp and
			// intPhpPort when both are set, and the internal URL on a Windows player, which
			// overrides both.
			string url = ClientErrorConfig.ClientErrorOutURL;
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("strIp")) && 0 != PlayerPrefs.GetInt("intPhpPort"))
			{
				url = string.Format(ClientErrorConfig.ClientErrorOutAutoURL, PlayerPrefs.GetString("strIp"), PlayerPrefs.GetInt("intPhpPort"));
			}
			if (platform == "WindowsPlayer" || platform == "WindowsEditor")
			{
				url = ClientErrorConfig.ClientErrorUploadURL;
			}
			// The title is the first line of the message. For example, "NullReferenceException:
			// x\n at Foo()" gives "NullReferenceException: x", and a message with no newline is
			// its own title.
			string[] strArrTitles = strLog.Split('\n');
			string strTitle = strArrTitles[0];
			String postDataStr = String.Empty;
			// Text fields are escaped with Uri.EscapeDataString, so an '&' or '=' inside them
			// cannot split the form; numeric fields go in as they are. Only the last pair has no
			// trailing '&'.
			postDataStr += string.Format("server_id={0}&", server_id);
			postDataStr += string.Format("role_id={0}&", role_id);
			postDataStr += string.Format("role_name={0}&", Uri.EscapeDataString(role_name));
			postDataStr += string.Format("role_evn={0}&", Uri.EscapeDataString(gameplat));
			postDataStr += string.Format("error_title={0}&", Uri.EscapeDataString(strTitle));
			postDataStr += string.Format("error_content={0}&", Uri.EscapeDataString(strLog));
			postDataStr += string.Format("error_content_cs={0}&", Uri.EscapeDataString(strTrace));
			postDataStr += string.Format("serverNum={0}&", server_num);
			postDataStr += string.Format("account_name={0}&", Uri.EscapeDataString(account_name));
			postDataStr += string.Format("time={0}&sign={1}", time, sign);

			// Only a successful post is recorded; a failed post is dropped and not retried here.
			HttpMgr.Post(url, postDataStr, (bool isSus, string str) => {
				if (isSus)
				{
					ClientErrorProxy proxy = AppFacde.Instance.RetrieveProxy(AppFacde.ClientError) as ClientErrorProxy;
					LoginData data = new LoginData();
					data.strTime = gameTime;
					data.strMessage = strLog;
					data.strStack = strTrace;
					data.result = "sus";
					if (!proxy.data.ContainsKey("strTestError")) {
						proxy.data.Add("strTestError", new List<LoginData>());
					}
					proxy.data["strTestError"].Add(data);
				}
			});
		}

		/// <summary>
		/// Blocking POST with a 3-second timeout. On any exception it logs the message and returns
		/// it in place of the response body, so the return value does not distinguish errors from
		/// replies.
		/// </summary>
		string HttpPost(string Url, string postDataStr) {
			Debug.Log ("HttpPost+++++++" + Url + "?" + postDataStr);
			
			byte[] data = Encoding.UTF8.GetBytes(postDataStr);
			HttpWebRequest req = WebRequest.Create(Url) as HttpWebRequest;
			req.UserAgent = @"Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/31.0.1650.63 Safari/537.36";
			req.Method = "POST";
			req.Timeout = 3000;
			req.ContentType = "application/x-www-form-urlencoded";
			req.ContentLength = data.Length;
			try {
				Stream stream = req.GetRequestStream();
				stream.Write(data,0,data.Length);
				stream.Close();
			} catch (Exception ex) {
				string error = ex.Message;
				Debug.Log("error+++++++"+error);
				return error;
			}

			string retString = String.Empty;
			try {
				using (HttpWebResponse res = req.GetResponse() as HttpWebResponse) {
					Stream ReceiveStream = res.GetResponseStream();
					StreamReader sr = new StreamReader(ReceiveStream, Encoding.UTF8);
					retString = sr.ReadToEnd();
					sr.Close();
					ReceiveStream.Close();
				}
			} catch (Exception ex) {
				string error = ex.Message;
				Debug.Log("Message+++++++"+error);
				return error;
			}
			
			Debug.Log("retString+++++++"+retString);
			return retString;
		}
		
		/// <summary>
		/// Synchronous GET with a 3-second timeout. The parameters are appended after "?" unless
		/// empty. Exceptions propagate to the caller, after the response is closed.
		/// </summary>
		public string HttpGet(string Url, string postDataStr) {
			HttpWebRequest req = WebRequest.Create(Url+(postDataStr==""?"":"?") + postDataStr) as HttpWebRequest;
			req.Method = "GET";
			req.Timeout = 3000;
			req.ContentType = "text/html;charset=UTF-8";
			using (HttpWebResponse res = req.GetResponse() as HttpWebResponse) {
				Stream ReceiveStream = res.GetResponseStream();
				StreamReader sr = new StreamReader(ReceiveStream, Encoding.GetEncoding("utf-8"));
				string retString = sr.ReadToEnd();
				sr.Close();
				ReceiveStream.Close();
				return retString;
			}
		}

		/// <summary>
		/// Seconds since the Unix epoch, truncated to int.
		/// </summary>
		public static int NowTime()
		{
			return (int) ConvertDateTimeInt(DateTime.Now);
		}
		
		//将DateTime时间格式转换为Unix时间戳格式
		public static double ConvertDateTimeInt(System.DateTime time)
		{
			double intResult = 0;
			intResult = (time - startTime).TotalSeconds;
			return intResult;
		}
	}
}
