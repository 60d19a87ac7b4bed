using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Dalmedex.NX;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

namespace Game.Tests
{
	/// <summary>HttpMgr from Lua and the client error reports, against stubs/UpdateServer on a free loopback port.</summary>
	public class HttpTests : IDisposable
	{
		readonly int port = Harness.FreePort();
		readonly string www = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + "-www");
		readonly Process server;
		readonly List<string> logs = new List<string>();

		public HttpTests()
		{
			Directory.CreateDirectory(www);
			File.WriteAllText(Path.Combine(www, "hello.txt"), "hello from the stand-in");
			server = Harness.StartServer("UpdateServer", port + " \"" + www + "\"");
			Application.logMessageReceived += Keep;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= Keep;
			Engine.Quit();
			server.Kill();
			server.WaitForExit();
			Directory.Delete(www, true);
		}

		void Keep(string text, string trace, LogType type) => logs.Add(text);

		/// <summary>The PC start with this Main.lua, error reports pointed at the stand-in server before the proxy registers.</summary>
		void Start(string mainStart)
		{
			Harness.NewRun();
			PlayerPrefs.SetString("strIp", "127.0.0.1");
			PlayerPrefs.SetInt("intPhpPort", port);
			Harness.Script("Main", "function MainStart()\n" + mainStart + "\nprint('main started')\nend\n");
			Player.BuildScene();
			Assert.True(Harness.RunUntil(() => logs.Contains("main started")));
		}

		/// <summary>The bodies posted to the server so far, each a line.</summary>
		List<string> Posted()
		{
			string file = Path.Combine(www, "posted.log");
			if (!File.Exists(file)) return new List<string>();
			using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				List<string> lines = reader.ReadToEnd().Split('\n').ToList();
				lines.RemoveAt(lines.Count - 1); // after the last newline: empty or still being written
				return lines;
			}
		}

		/// <summary>The client error reports posted so far, as their form fields.</summary>
		List<Dictionary<string, string>> Reports() => Posted().Where(l => l.Contains("error_content=")).Select(l =>
			l.Split('&').Where(p => p.Length > 0).Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))).ToList();

		int ReportsOf(string content) => Reports().Count(r => r["error_content"] == content);

		static List<LoginData> List(string key) =>
			((ClientErrorProxy)AppFacde.Instance.RetrieveProxy(AppFacde.ClientError)).data.TryGetValue(key, out List<LoginData> list) ? list : new List<LoginData>();

		/// <summary>HttpMgr.Get/Post from Lua call back (true, body), and (false, nil) on a 404 and on a refused port.</summary>
		[Fact]
		public void HttpMgrGetAndPostFromLuaCallBack()
		{
			string url = "http://127.0.0.1:" + port + "/";
			Start("faceRoledata = {}\nlocal H = Dalmedex.NX.HttpMgr\n" +
				"local function keep(name) return function(ok, body) print(name .. ':' .. tostring(ok) .. ':' .. tostring(body)) end end\n" +
				"H.Get('" + url + "hello.txt', keep('get'))\nH.Post('" + url + "echo.php', 'a=1&b=中文', keep('post'))\n" +
				"H.Get('" + url + "missing.txt', keep('404'))\nH.Get('http://127.0.0.1:" + Harness.FreePort() + "/x', keep('refused'))");
			string[] expected = { "get:true:hello from the stand-in", "post:true:a=1&b=中文", "404:false:nil", "refused:false:nil" };
			Assert.True(Harness.RunUntil(() => expected.All(logs.Contains)), string.Join("\n", logs));
			Assert.Contains("a=1&b=中文", Posted());
		}

		/// <summary>Errors logged from Lua are posted once each with faceRoledata's fields (defaults for the missing ones) and the sign; SendLogList posts them again.</summary>
		[Fact]
		public void ErrorsFromLuaArePostedOnceSignedAndResent()
		{
			Start("faceRoledata = { intServerId = 7, intRoleId = 1234, strAccId = 'acc-9' }\nlocal C = Dalmedex.NX.CSToLuaInterManager\n" +
				"for i = 1, 2 do C.PrintType('bag overflow') end\nC.PrintType('skill not found\\nin slot 3')");
			Assert.True(Harness.RunUntil(() => List("strTestError").Count == 2));
			Assert.Equal(new[] { "===bag overflow", "===skill not found\nin slot 3" }, List("strTestError").Select(d => d.strMessage).OrderBy(m => m));
			Assert.All(List("strTestError"), d => Assert.Equal("sus", d.result));
			List<Dictionary<string, string>> reports = Reports();
			Assert.Equal(2, reports.Count);
			foreach (Dictionary<string, string> r in reports)
			{
				Assert.Equal(new[] { "7", "1234", "unlogin", "", "7", "acc-9" }, new[] { r["server_id"], r["role_id"], r["role_name"], r["role_evn"], r["serverNum"], r["account_name"] });
				Assert.Equal(r["error_content"].Split('\n')[0], r["error_title"]);
				Assert.Contains("CSToLuaInterManager.PrintType", r["error_content_cs"]);
				Assert.Equal(CSToLuaInterManager.GetMD5("client_error" + r["error_content"] + r["time"] + "YOUR_SIGN_KEY"), r["sign"]);
			}

			ClientErrorManager.Instance.SendLogList();
			Assert.True(Harness.RunUntil(() => ReportsOf("===bag overflow") == 2 && ReportsOf("===skill not found\nin slot 3") == 2));
		}

		/// <summary>The proxy keeps the last 5 errors, 10 warnings and 40 logs, dropping the oldest.</summary>
		[Fact]
		public void RecentListsKeepTheirLimits()
		{
			Start("faceRoledata = {}");
			for (int i = 0; i < 6; i++) Debug.LogError("limit error " + i);
			for (int i = 0; i < 11; i++) Debug.LogWarning("limit warning " + i);
			for (int i = 0; i < 41; i++) Debug.Log("limit log " + i);
			Assert.Equal(Enumerable.Range(1, 5).Select(i => "limit error " + i), List(ClientErrorDef.listFaceError).Select(d => d.strMessage));
			Assert.Equal(Enumerable.Range(1, 10).Select(i => "limit warning " + i), List(ClientErrorDef.listFaceWarning).Select(d => d.strMessage));
			Assert.Equal(Enumerable.Range(1, 40).Select(i => "limit log " + i), List(ClientErrorDef.listFaceLog).Select(d => d.strMessage));
		}

		/// <summary>An exception logged twice is posted once; the same error message from another trace is new; warnings and logs are not posted.</summary>
		[Fact]
		public void EachNewErrorIsPostedOnce()
		{
			Start("faceRoledata = {}");
			Debug.LogError("once error");
			Action elsewhere = () => Debug.LogError("once error");
			elsewhere();
			var e = new InvalidOperationException("once exception");
			for (int i = 0; i < 2; i++) Debug.LogException(e);
			Debug.LogWarning("once warning");
			Debug.Log("once log");
			Assert.True(Harness.RunUntil(() => List("strTestError").Count == 3));
			Harness.Frames(10);
			Assert.Equal(2, ReportsOf("once error"));
			Assert.Equal(1, ReportsOf("InvalidOperationException: once exception"));
			Assert.Equal(3, Reports().Count);
			ClientErrorManager.Instance.SetUpload(false);
			Debug.LogError("off error");
			Assert.DoesNotContain("off error", List(ClientErrorDef.listFaceError).Select(d => d.strMessage));
		}
	}
}
