// Test helpers: the engine stand-in's settings in fresh folders, frames run until a condition
// holds, and the stand-in servers on free loopback ports.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class Harness
	{
		public static readonly string Repo = FindRepo();

		/// <summary>Fresh data (a copy of the repo's Assets unless given), persistent and prefs paths.</summary>
		public static string NewRun(string data = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
		{
			Restart();
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "persistent", "luabytes"));
			Player.Configure(data ?? Path.Combine(Repo, "Assets"), Path.Combine(dir, "persistent"), Path.Combine(dir, "prefs.txt"), platform.ToString());
			return dir;
		}

		/// <summary>The engine reset and the static state a new process starts without; the folders and
		/// the prefs file (Engine.PrefsFile, which Engine.Reset keeps) stay, as for a new start of the same install.</summary>
		public static void Restart()
		{
			Engine.Reset();
			// An earlier quit leaves the flag set that a new process starts without.
			ApplicationStart.bQuitApp = false;
			// The SDK and record bridges are chosen once by platform; a new process chooses them anew.
			Soldevio.SDK.JhSDKInterface.Reset();
			Dalmedex.NX.RecordInterface.Reset();
			// Each start subscribes the one error reporter to the log again (ClientErrorProxy); a new
			// process starts with no subscription.
			var handlers = (Delegate)typeof(Application).GetField("logMessageReceived", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			foreach (Delegate handler in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
			{
				if (handler.Target is Dalmedex.NX.ClientErrorManager) Application.logMessageReceived -= (Application.LogCallback)handler;
			}
		}

		/// <summary>Writes a Lua script where LuaLoader reads it on the PC start.</summary>
		public static void Script(string name, string text)
		{
			File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "luabytes", name), text);
		}

		/// <summary>Runs frames until the condition holds; false after the time limit.</summary>
		public static bool RunUntil(Func<bool> done, double seconds = 30)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > seconds)
				{
					return false;
				}
				Engine.RunFrame();
				Thread.Sleep(5);
			}
			return true;
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Engine.RunFrame();
				Thread.Sleep(5);
			}
		}

		public static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Starts the stand-in server stubs/NAME with its arguments and returns once it listens; what it prints next goes to onLine.</summary>
		public static Process StartServer(string name, string args, Action<string> onLine = null)
		{
			string exe = Path.Combine(Repo, "stubs", name, "bin", "Debug", "net48", name + ".exe");
			Process server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true });
			var listening = new ManualResetEventSlim(); // set by its first line, "NAME on 127.0.0.1:PORT ..."
			server.OutputDataReceived += (s, e) =>
			{
				if (e.Data != null && listening.IsSet && onLine != null) onLine(e.Data);
				listening.Set();
			};
			server.BeginOutputReadLine();
			if (!listening.Wait(20000))
			{
				server.Kill();
				throw new TimeoutException(name + " did not start");
			}
			return server;
		}

		/// <summary>zlib data (header, deflate, Adler-32) as the servers send it.</summary>
		public static byte[] Zlib(byte[] data)
		{
			var ms = new MemoryStream();
			ms.WriteByte(0x78);
			ms.WriteByte(0x9C);
			using (var deflate = new DeflateStream(ms, CompressionMode.Compress, true)) deflate.Write(data, 0, data.Length);
			uint a = 1, b = 0;
			foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
			ms.Write(new[] { (byte)(b >> 8), (byte)b, (byte)(a >> 8), (byte)a }, 0, 4);
			return ms.ToArray();
		}

		static string FindRepo()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (Directory.Exists(Path.Combine(dir.FullName, "src")) && Directory.Exists(Path.Combine(dir.FullName, "Assets")))
				{
					return dir.FullName;
				}
			}
			throw new DirectoryNotFoundException("repo root");
		}
	}
}
