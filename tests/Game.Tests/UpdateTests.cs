/*
 * Drives the game's Android start-up update flow end to end against a local update server process,
 * checking logs, update-view label texts, files under the persistent folder and the request lines
 * the server reports. The constructor copies the repo's Assets into a per-test temp data folder,
 * writes the server's whitelist, CDN, new resource and Lua files, starts the server on a free port
 * and makes it the default web proxy; Dispose undoes each of those steps. Each test calls Start to
 * rebuild the player scene as a fresh process would, then Run to pump frames until a condition
 * holds. The request list is shared with the server's output callback, so it is only read under a
 * lock. The static helpers build assetlists and zip bundles in the form the game reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Resource;
using Soldevio.SDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Android start with hot update, the new-app download and on-demand modules against stubs/UpdateServer.</summary>
	public class UpdateTests : IDisposable
	{
		/// <summary>
		/// Path of the update view; Run reads its Bar/Label, and the app-version test looks for
		/// alert buttons under it.
		/// </summary>
		const string View = "UI Root/UIUpdateView(Clone)";
		static readonly byte[] OldMain = Encoding.UTF8.GetBytes("function MainStart() print('old main started') end\n");
		/// <summary>
		/// NewMain requires Tip, so the log line "new main started: tip" proves that both
		/// downloaded Lua files loaded.
		/// </summary>
		static readonly byte[] NewMain = Encoding.UTF8.GetBytes("function MainStart() print('new main started: ' .. require('Tip').text) end\n");
		static readonly byte[] Tip = Encoding.UTF8.GetBytes("return { text = 'tip' }\n");
		static readonly Dictionary<string, byte[]> OldRes = Files("data/item", "item v1", "data/skill", "skill v1", "data/map", "map v1");
		/// <summary>
		/// Only item and skill change against OldRes while map stays "map v1", so an update from
		/// the old set should fetch two resources and leave map alone.
		/// </summary>
		static readonly Dictionary<string, byte[]> NewRes = Files("data/item", "item v2", "data/skill", "skill v2", "data/map", "map v1");

		/// <summary>
		/// xUnit creates a new instance for each test, and the GUID gives each instance its own
		/// root, so tests never see each other's files.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		readonly string data, served, persistent, prefs;
		readonly int port;
		readonly Process server;
		/// <summary>
		/// requests is filled from the server's output callback on another thread, hence the locks;
		/// logs and labels are filled while frames are pumped.
		/// </summary>
		readonly List<string> requests = new List<string>(), logs = new List<string>(), labels = new List<string>();
		/// <summary>
		/// Kept so Dispose can restore the process-wide proxy that the constructor replaces.
		/// </summary>
		readonly IWebProxy oldProxy = WebRequest.DefaultWebProxy;

		/// <summary>A copy of the repo's Assets and an update server folder holding the files of 1.0:101:101 (three
		/// resources, two Lua scripts; a test that reaches the CDN serves its own version), with the server started on a free loopback port.</summary>
		public UpdateTests()
		{
			data = Path.Combine(dir, "data");
			served = Path.Combine(dir, "served");
			persistent = Path.Combine(dir, "persistent");
			prefs = Path.Combine(dir, "prefs.txt");
			foreach (string file in Directory.GetFiles(Path.Combine(Harness.Repo, "Assets"), "*", SearchOption.AllDirectories))
			{
				// The offset skips the repo path plus the 8 characters of "/Assets/", so
				// ".../Assets/Resources/x" lands at data/Resources/x.
				Write(Path.Combine(data, file.Substring(Harness.Repo.Length + 8)), File.ReadAllBytes(file));
			}

			port = Harness.FreePort();
			// The whitelist lists this device's identifier, which is why the first test expects
			// isInWhiteList to be true.
			Write(Path.Combine(served, "white.php"), "[\"" + SystemInfo.deviceUniqueIdentifier + "\"]");
			string cdn = "127.0.0.1:" + port;
			// The CDN domain and both package URLs point back at the same local server.
			Write(Path.Combine(served, "cdn.php"), "{\"cdn_domain\":\"" + cdn + "\",\"pre_cdn_domain\":\"\",\"apk_url\":[\"http://" + cdn +
				"/apk/game.apk\"],\"pre_apk_url\":[\"http://" + cdn + "/apk/game.apk\"]}");
			foreach (var f in NewRes) Write(Path.Combine(served, "Android", f.Key), f.Value);
			// Lua scripts are served zlib-compressed; the first test adds one plain and one broken
			// file to reach the error path.
			Write(Path.Combine(served, "Android", "luabytes", "Main"), Harness.Zlib(NewMain));
			Write(Path.Combine(served, "Android", "luabytes", "Tip"), Harness.Zlib(Tip));

			// Every line the server prints is recorded as a request, which Requested later filters
			// by path.
			server = Harness.StartServer("UpdateServer", port + " \"" + served + "\"", line => { lock (requests) requests.Add(line); });
			// WebRequest traffic goes through the local server whatever host a URL names, so CDN
			// URLs and package URLs reach it too.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
			Application.logMessageReceived += Keep;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= Keep;
			// The engine quits before the SDK reset and before the server is killed; WaitForExit
			// lets the process finish before its folder is deleted.
			Engine.Quit();
			JhSDKInterface.Reset();
			WebRequest.DefaultWebProxy = oldProxy;
			server.Kill();
			server.WaitForExit();
			server.Dispose();
			// A delete that fails with IOException is ignored, so leftover files do not fail a
			// test that already passed.
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		/// <summary>Result 2, from the shipped files: whitelist and CDN requests, first-run unpack, the files that
		/// are new or changed against the shipped assetlist downloaded and saved (a missing resource and Lua files that
		/// are not zlib data logged, and the versions kept), the new Main.lua started; the next start fetches only the
		/// failed files, the one after it downloads nothing.</summary>
		[Fact]
		public void UpdateDownloadsChangedFilesAndStartsTheNewMain()
		{
			var list = new UpdateFileInfoDic();
			// The shipped assetlist is a zip whose first entry holds the serialized list; the
			// served list is that list plus three extra files.
			using (var zip = new ZipArchive(File.OpenRead(Path.Combine(data, "StreamingAssets", "Android", "assetlist"))))
			using (var m = new MemoryStream())
			{
				zip.Entries[0].Open().CopyTo(m);
				Assert.True(UpdateManager.UnSerialzeToT(m.ToArray(), ref list));
			}
			// Bad is plain text and Broken is a zlib header followed by invalid data, so both fail
			// to decompress. data/lost is listed at 3 << 20 = 3,145,728 bytes but never served,
			// which makes the progress label's total show 3.00M.
			list.dicLuaInfo["luabytes/Bad"] = new UpdateFileInfo("luabytes/Bad", "bad", 3);
			list.dicLuaInfo["luabytes/Broken"] = new UpdateFileInfo("luabytes/Broken", "broken", 4);
			list.dicResInfo["data/lost"] = new UpdateFileInfo("data/lost", "lost", 3 << 20);
			Write(Path.Combine(served, "Android", "luabytes", "Bad"), "bad");
			Write(Path.Combine(served, "Android", "luabytes", "Broken"), new byte[] { 0x78, 0x9C, 0xFF, 0xFF });
			Serve("1.0:101:101", AssetList("101", "101", NewRes, NewMain, list));
			Start();
			Assert.True(Run(() => logs.Contains("new main started: tip")));
			Assert.True(UpdateParmsData.isInWhiteList);
			Assert.Contains(logs, l => l.StartsWith("first load game!"));
			Assert.Contains(logs, l => l.StartsWith("update error4:::luabytes/Bad=decom=True"));
			Assert.Equal("item v2", File.ReadAllText(Path.Combine(persistent, "data", "item")));
			Assert.Equal("skill v2", File.ReadAllText(Path.Combine(persistent, "data", "skill")));
			Assert.Equal(NewMain, File.ReadAllBytes(Path.Combine(persistent, "luabytes", "Main")));
			Assert.False(File.Exists(Path.Combine(persistent, "data", "lost")) || File.Exists(Path.Combine(persistent, "luabytes", "Bad")));
			// Because some files failed, the saved version stays at the shipped 1:1 rather than
			// 101, so the next start compares as different and retries.
			Assert.Equal("1.0:1:1", File.ReadAllText(Path.Combine(persistent, "version.txt")));
			UpdateFileInfoDic saved = null;
			Assert.True(UpdateManager.UnSerialzeToT(File.ReadAllBytes(Path.Combine(persistent, "assetlist")), ref saved));
			Assert.Equal(new[] { "1", "1" }, new[] { saved.strResVersion, saved.strCodeVersion });
			Assert.False(saved.dicResInfo.ContainsKey("data/lost") || saved.dicLuaInfo.ContainsKey("luabytes/Bad"));
			Assert.Equal(UpdateManager.GetMD5(NewRes["data/item"]), saved.dicResInfo["data/item"].md5);
			// The downloaded file is reported at location 1, the same value a downloaded module
			// file gets in ModulesDownloadWhatIsMissing.
			Assert.Equal(1, UpdateManager.Instance.GetResLocation("data/item"));
			Assert.Contains("正在检查资源更新...", labels);
			Assert.Contains(labels, l => l.StartsWith("正在下载资源,共(") && l.Contains("/3.00M)"));
			Assert.True(Run(() => GameObject.Find(View) == null));
			Assert.Equal("资源加载完成", labels.Last());
			// Server lines arrive asynchronously, so the count is awaited through Run instead of
			// being read once.
			Assert.True(Run(() => Requested("/Android/data/", "/Android/luabytes/").Length == 8));
			Assert.Empty(Requested("/Android/shader/", "/Android/uipb/", "/Android/mergeconfig", "/Android/Android"));

			// The files that failed are now served in valid form so that the second start can
			// complete them.
			Write(Path.Combine(served, "Android", "data", "lost"), "lost");
			Write(Path.Combine(served, "Android", "luabytes", "Bad"), Harness.Zlib(Tip));
			Write(Path.Combine(served, "Android", "luabytes", "Broken"), Harness.Zlib(Tip));
			Start(again: true);
			Assert.True(Run(() => logs.Contains("new main started: tip")));
			// For a request line such as "GET /Android/data/lost?x", Split('/', '?') yields "GET
			// ", "Android", "data", "lost", so index 3 is the file name. Only the three failed
			// files are fetched again.
			Assert.Equal(new[] { "Bad", "Broken", "lost" }, Requested("/Android/data/", "/Android/luabytes/").Skip(8).Select(r => r.Split('/', '?')[3]).OrderBy(n => n));
			// With every file saved, the local version now takes the server's 1.0:101:101.
			Assert.Equal("1.0:101:101", File.ReadAllText(Path.Combine(persistent, "version.txt")));

			// On the third start the versions match, so each new /Android/ request must be for
			// version.txt.
			int before = Requested("/Android/").Length;
			Start(again: true);
			Assert.True(Run(() => logs.Contains("new main started: tip")));
			Assert.DoesNotContain(logs, l => l.StartsWith("first load game!"));
			Assert.All(Requested("/Android/").Skip(before), r => Assert.Contains("/Android/version.txt", r));
		}

		/// <summary>The version compare: 0 when app, resource and code versions match (the start then loads nothing),
		/// 1 for another app version, 2 for another resource or code version, -1 without a server version.txt.</summary>
		[Fact]
		public void CompareVersionAnswersByWhichPartDiffers()
		{
			// The shipped and served versions are both 1.0:100:100, so the compare answers 0 and
			// nothing is downloaded.
			ShipOld();
			Write(Path.Combine(served, "Android", "version.txt"), "1.0:100:100");
			Start();
			Assert.True(Run(() => logs.Contains("old main started")));
			Assert.Empty(Requested("/Android/data/", "/Android/luabytes/", "/Android/assetlist"));
			// A corrupt persistent assetlist of two 0xFF bytes must still let the game start
			// without a NullReferenceException.
			Write(Path.Combine(persistent, "assetlist"), new byte[] { 0xFF, 0xFF });
			Start(again: true);
			Assert.True(Run(() => logs.Contains("old main started")));
			Assert.DoesNotContain(logs, l => l.Contains("NullReferenceException"));
			var answers = new List<int>();
			// Each entry changes one version part against the local 1.0:100:100; null deletes the
			// server file, which gives -1.
			foreach (string version in new[] { "1.0:100:100", "1.1:100:100", "1.0:101:100", "1.0:100:101", null })
			{
				string file = Path.Combine(served, "Android", "version.txt");
				if (version == null) File.Delete(file); else Write(file, version);
				int count = answers.Count;
				// The answer comes through the callback, possibly on a later frame, so the loop
				// waits for the list to grow before changing the file.
				UpdateManager.Instance.CompareVersion(answers.Add);
				Assert.True(Run(() => answers.Count > count));
			}
			Assert.Equal(new[] { 0, 1, 2, 2, -1 }, answers);
		}

		/// <summary>Result 1: the alert; BtnRight quits, BtnLeft downloads the package (HEAD retried until the server
		/// has it, the ranged GET resumes the partial .temp) to PERSISTENT/DownCache and calls the installer.</summary>
		[Fact]
		public void NewAppVersionAlertDownloadsThePackageAndInstallsIt()
		{
			ShipOld();
			// Only the app part differs, which gives result 1 and shows the alert instead of
			// downloading.
			Write(Path.Combine(served, "Android", "version.txt"), "2.0:101:101");
			Start();
			Assert.True(Run(() => GameObject.Find(View + "/ObjAlert/BtnLeft") != null));
			Assert.Equal("准备下载新包...", labels.Last());
			Player.Command("click " + View + "/ObjAlert/BtnRight");
			Assert.True(Engine.QuitRequested);

			byte[] apk = new byte[300000];
			new System.Random(4).NextBytes(apk);
			// The saved package name embeds the app version that the start read.
			string saved = Path.Combine(persistent, "DownCache", "game" + UpdateParmsData.strAppVersion + ".apk");
			// A 100000-byte .temp holding the first part of the package makes the download resume
			// from that offset rather than start over.
			Write(saved + ".temp", apk.Take(100000).ToArray());
			Player.Command("click " + View + "/ObjAlert/BtnLeft");
			Assert.Null(GameObject.Find(View + "/ObjAlert"));
			Assert.True(Run(() => labels.Last().StartsWith("正在下载游戏包(")));
			// The server has no package yet, so HEAD is answered 404 and retried; writing the file
			// below lets a retry succeed.
			Assert.True(Run(() => Requested("/apk/game.apk 404").Any(r => r.StartsWith("HEAD "))));
			Write(Path.Combine(served, "apk", "game.apk"), apk);
			Assert.True(Run(() => labels.Last() == "下载完成，准备安装..."));
			Assert.Equal(apk, File.ReadAllBytes(saved));
			// After a complete download only the final file remains and the .temp is gone.
			Assert.False(File.Exists(saved + ".temp"));
			Assert.Contains("currentActivity.startActivity", Engine.AndroidCalls);
			Assert.DoesNotContain(logs, l => l.Contains("main started"));
		}

		/// <summary>The package download from a server that answers a GET with 503 or cuts a body short: the one retry
		/// resumes the .temp; when the retry fails too the thread ends quietly.</summary>
		[Fact]
		public void ApkDownloadRetriesAFailedOrShortGet()
		{
			byte[] apk = new byte[4000];
			new System.Random(5).NextBytes(apk);
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// Counts GET requests across all three rounds; a HEAD is not counted.
			int gets = 0;
			new Thread(() =>
			{
				try
				{
					for (;;)
						using (TcpClient client = listener.AcceptTcpClient())
						using (NetworkStream s = client.GetStream())
						{
							var reader = new StreamReader(s);
							string head = reader.ReadLine(), line;
							int from = 0;
							// Reads the headers up to the blank line; "Range: bytes=2000-" gives
							// Substring(13) = "2000-", trimmed to 2000.
							while (!string.IsNullOrEmpty(line = reader.ReadLine()))
								if (line.StartsWith("Range: bytes=")) from = int.Parse(line.Substring(13).TrimEnd('-'));
							// HEAD: the length; the 1st, 5th and 6th GET: 503; the 3rd: half of the announced body.
							int n = head.StartsWith("GET") ? ++gets : 0, length = n == 0 ? apk.Length : n == 1 || n > 4 ? 0 : apk.Length - from;
							byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + (length == 0 ? "503 Service Unavailable" : n == 0 ? "200 OK" : "206 Partial Content") +
								"\r\nContent-Length: " + length + "\r\nConnection: close\r\n\r\n");
							s.Write(header, 0, header.Length);
							// A HEAD gets headers only; the 3rd GET sends half of the length it
							// announced, so the client sees a short body.
							if (n > 0) s.Write(apk, from, n == 3 ? length / 2 : length);
						}
				}
				catch (SocketException) { }
			}) { IsBackground = true }.Start();
			Harness.Restart();
			Player.Configure(data, persistent, prefs, "Android");
			// DownApk is a singleton, so its private static instance is cleared to make Begin run
			// on a fresh object.
			typeof(DownApk).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/game.apk", saved = Path.Combine(persistent, "DownCache", "g.apk");
			bool escaped = false;
			// Set by any exception that escapes a thread, such as the download thread after its
			// last retry.
			UnhandledExceptionEventHandler note = (o, e) => escaped = true;
			AppDomain.CurrentDomain.UnhandledException += note;
			try
			{
				// Round 1: GET 1 gets 503, the retry GET 2 gets the whole body, so gets is 2.
				// Round 2: GET 3 is cut at 2000 bytes, GET 4 sends "Range: bytes=2000-" and
				// receives the rest, so gets is 4.
				foreach (int round in new[] { 2, 4 })
				{
					DownApk.Instance.Begin(url, "g.apk");
					Assert.True(Harness.RunUntil(() => DownApk.Instance.IsDone, 10));
					Assert.Equal(round, gets);
					Assert.Equal(apk, File.ReadAllBytes(saved));
					File.Delete(saved);
				}
				// Round 3: GETs 5 and 6 both get 503, so the single retry also fails.
				DownApk.Instance.Begin(url, "g.apk");
				Assert.True(Harness.RunUntil(() => gets == 6));
				// The one-second wait gives the download thread time to end or throw before the
				// check.
				Thread.Sleep(1000);
				Assert.False(escaped || DownApk.Instance.IsDone);
			}
			finally
			{
				AppDomain.CurrentDomain.UnhandledException -= note;
				DownApk.Instance.DestroyDown();
				// Stopping the listener makes AcceptTcpClient throw SocketException, which ends
				// the server thread.
				listener.Stop();
			}
		}

		/// <summary>Failed whitelist and CDN requests are only logged and the game starts on the unpacked files;
		/// with update false in apk_config the start unpacks only and asks no server.</summary>
		[Fact]
		public void WithoutServerAnswersTheGameStartsOnTheUnpackedFiles()
		{
			ShipOld();
			// Without these files the server answers 404, which the game only logs.
			File.Delete(Path.Combine(served, "white.php"));
			File.Delete(Path.Combine(served, "cdn.php"));
			Start();
			Assert.True(Run(() => logs.Contains("old main started")));
			Assert.Contains("request whitelist http fail:404 Not Found", logs);
			Assert.Contains(logs, l => l.EndsWith("request cnd http fail:404 Not Found"));
			// No version.txt is served either, so nothing under /Android/ is requested.
			Assert.Contains("no find the server version.txt", logs);
			Assert.False(UpdateParmsData.isInWhiteList);
			Assert.Empty(Requested("/Android/"));

			// Clearing the persistent folder forces the next start to unpack the shipped files
			// again.
			Directory.Delete(persistent, true);
			// This apk_config turns update off, so the start uses WithoutUpdateManager and the
			// request count must not grow.
			Write(Path.Combine(data, "Resources", "apk_config.txt"), "20261213;lan;debug;false;false");
			int before = Requested("").Length;
			Start(again: true);
			Assert.True(Run(() => logs.Contains("old main started")));
			Assert.IsType<WithoutUpdateManager>(UpdateManager.Instance);
			Assert.Equal(OldMain, File.ReadAllBytes(Path.Combine(persistent, "luabytes", "Main")));
			Assert.Equal(before, Requested("").Length);
		}

		/// <summary>DownModules fetches a module's missing files and answers 1 (0 for an unknown key or a failed
		/// download); CheckUpdate downloads a newer resource version and calls back.</summary>
		[Fact]
		public void ModulesDownloadWhatIsMissing()
		{
			ShipOld();
			Write(Path.Combine(served, "Android", "version.txt"), "1.0:100:100");
			Write(Path.Combine(served, "Android", "mod", "battle"), "battle module");
			Start();
			Assert.True(Run(() => logs.Contains("old main started")));
			var config = new DynLoadConfigData();
			// The size 13 is the length of "battle module"; mod/broken is never served, so its
			// download fails and answers 0.
			config.dicResModules["battle"] = new List<UpdateFileInfo> { new UpdateFileInfo("mod/battle", "m1", 13, UpdateFileTag.DynLoad) };
			config.dicResModules["broken"] = new List<UpdateFileInfo> { new UpdateFileInfo("mod/broken", "m2", 5, UpdateFileTag.DynLoad) };
			ResourceManager.Instance.SetLoadingConfig(config);
			var answers = new List<int>();
			// The second "battle" answers 1 from the saved file, as the single request below
			// shows; "unknown" has no module entry.
			foreach (string key in new[] { "battle", "battle", "unknown", "broken" })
			{
				int count = answers.Count;
				ResourceManager.Instance.DownModules(key, answers.Add);
				Assert.True(Run(() => answers.Count > count));
			}
			Assert.Equal(new[] { 1, 1, 0, 0 }, answers);
			Assert.Single(Requested("/Android/mod/battle"));
			Assert.Equal("battle module", File.ReadAllText(Path.Combine(persistent, "mod", "battle")));
			Assert.Equal(1, UpdateManager.Instance.GetResLocation("mod/battle"));

			var newer = new Dictionary<string, byte[]>(OldRes) { ["data/map"] = Encoding.UTF8.GetBytes("map v3") };
			// Only the resource version changes, to 102, with map now "map v3", so CheckUpdate
			// fetches map and saves the new version.
			Serve("1.0:102:100", AssetList("102", "100", newer, OldMain));
			Write(Path.Combine(served, "Android", "data", "map"), newer["data/map"]);
			bool called = false;
			UpdateManager.Instance.CheckUpdate(1, () => called = true);
			Assert.True(Run(() => called));
			Assert.Equal("map v3", File.ReadAllText(Path.Combine(persistent, "data", "map")));
			Assert.Equal("1.0:102:100", File.ReadAllText(Path.Combine(persistent, "version.txt")));
		}

		/// <summary>The data folder ships version 1.0:100:100 instead: three resources, Main and Tip.</summary>
		void ShipOld()
		{
			string stream = Path.Combine(data, "StreamingAssets", "Android");
			// Overwrites the copied StreamingAssets with an old Lua bundle, version, assetlist and
			// resources, so the local state is 1.0:100:100.
			Bundle(Path.Combine(stream, "lua", "lua"), "Main.bytes", OldMain, "Tip.bytes", Tip);
			Write(Path.Combine(stream, "version.txt"), "1.0:100:100");
			Bundle(Path.Combine(stream, "assetlist"), "assetlist.bytes", AssetList("100", "100", OldRes, OldMain));
			foreach (var f in OldRes) Write(Path.Combine(stream, f.Key), f.Value);
		}

		/// <summary>The player's scene with platform Android, as a fresh process would have it.</summary>
		void Start(bool again = false)
		{
			// A later start first quits the running engine. Static state survives between starts,
			// so whitelist flags, versions, private resource URLs and the DownApk instance are
			// reset here.
			if (again) Engine.Quit();
			Harness.Restart();
			logs.Clear();
			labels.Clear();
			Player.Configure(data, persistent, prefs, "Android");
			JhSDKInterface.Reset();
			UpdateParmsData.isInWhiteList = false;
			UpdateParmsData.strAppVersion = UpdateParmsData.strResVersion = UpdateParmsData.strCodeVersion = string.Empty;
			foreach (string name in new[] { "resUrlNormal", "resUrlPre" })
				typeof(ResourcePath).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
			typeof(DownApk).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Player.BuildScene();
		}

		/// <summary>Frames until done, keeping each new text of the update view's label.</summary>
		bool Run(Func<bool> done)
		{
			return Harness.RunUntil(() =>
			{
				GameObject label = GameObject.Find(View + "/Bar/Label");
				string text = label?.GetComponent<UILabel>().text;
				// A text is added only when it differs from the last one kept, so labels holds the
				// sequence of distinct texts and Last() is the current one.
				if (text != null && (labels.Count == 0 || labels.Last() != text)) labels.Add(text);
				return done();
			});
		}

		string[] Requested(params string[] parts)
		{
			// A line matches when it contains any of the parts; an empty part matches every line,
			// which is how Requested("") counts them all.
			lock (requests) return requests.Where(r => parts.Any(r.Contains)).ToArray();
		}

		/// <summary>
		/// Unity log callback; it keeps only the message text.
		/// </summary>
		void Keep(string text, string trace, LogType type) => logs.Add(text);

		void Serve(string version, byte[] assetList)
		{
			Write(Path.Combine(served, "Android", "version.txt"), version);
			// The served assetlist is wrapped in a zip bundle, the same form ShipOld uses for the
			// shipped one.
			Bundle(Path.Combine(served, "Android", "assetlist"), "assetlist.bytes", assetList);
		}

		static byte[] AssetList(string res, string code, Dictionary<string, byte[]> resources, byte[] main, UpdateFileInfoDic list = null)
		{
			// A passed list keeps its own entries and app version, and only its versions and the
			// named files are overwritten; otherwise a new list starts with app version 1.0. Tip
			// is always included with its MD5 and length.
			list = list ?? new UpdateFileInfoDic { strAppVersion = "1.0" };
			list.strResVersion = res;
			list.strCodeVersion = code;
			foreach (var f in resources) list.dicResInfo[f.Key] = new UpdateFileInfo(f.Key, UpdateManager.GetMD5(f.Value), f.Value.Length);
			list.dicLuaInfo["luabytes/Main"] = new UpdateFileInfo("luabytes/Main", UpdateManager.GetMD5(main), main.Length);
			list.dicLuaInfo["luabytes/Tip"] = new UpdateFileInfo("luabytes/Tip", UpdateManager.GetMD5(Tip), Tip.Length);
			return UpdateManager.SerializeToBytes(list);
		}

		static Dictionary<string, byte[]> Files(params string[] pairs)
		{
			var files = new Dictionary<string, byte[]>();
			// Arguments alternate key and text, so ("a", "x", "b", "y") maps a to "x" and b to
			// "y"; an odd count throws at pairs[i + 1].
			for (int i = 0; i < pairs.Length; i += 2) files[pairs[i]] = Encoding.UTF8.GetBytes(pairs[i + 1]);
			return files;
		}

		/// <summary>A stand-in bundle: a zip of (entry name, bytes) pairs.</summary>
		static void Bundle(string path, params object[] entries)
		{
			var m = new MemoryStream();
			// Entries alternate a string name and a byte array; the archive is disposed before
			// ToArray so its central directory is written, and leaveOpen keeps m readable.
			using (var zip = new ZipArchive(m, ZipArchiveMode.Create, true))
				for (int i = 0; i < entries.Length; i += 2)
					using (Stream s = zip.CreateEntry((string)entries[i]).Open()) s.Write((byte[])entries[i + 1], 0, ((byte[])entries[i + 1]).Length);
			Write(path, m.ToArray());
		}


		static void Write(string path, string text) => Write(path, Encoding.UTF8.GetBytes(text));

		static void Write(string path, byte[] bytes)
		{
			// Parent folders are created first, so any nested path can be written directly.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, bytes);
		}
	}
}
