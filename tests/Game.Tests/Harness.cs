// Test helpers: the engine stand-in's settings in fresh folders, the scene of player/, frames run
// until a condition holds, and the player started as a process.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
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
			Engine.Reset();
			// A quit in an earlier test leaves the flag set that a new process starts without.
			ApplicationStart.bQuitApp = false;
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "persistent", "luabytes"));
			Player.Configure(data ?? Path.Combine(Repo, "Assets"), Path.Combine(dir, "persistent"), Path.Combine(dir, "prefs.txt"), platform.ToString());
			return dir;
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
				System.Threading.Thread.Sleep(5);
			}
			return true;
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Engine.RunFrame();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>Starts player/ as a process with the given arguments and standard input; returns what it printed.</summary>
		public static string RunPlayer(string args, string input, int timeoutSeconds = 60, string httpProxy = null)
		{
			var info = new ProcessStartInfo("mono", "\"" + typeof(Player).Assembly.Location + "\" " + args)
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			info.EnvironmentVariables["http_proxy"] = httpProxy ?? "";
			var output = new StringBuilder();
			using (Process p = Process.Start(info))
			{
				p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
				p.BeginOutputReadLine();
				p.BeginErrorReadLine();
				foreach (string line in input.Split('\n'))
				{
					if (line.StartsWith("sleep "))
					{
						System.Threading.Thread.Sleep((int)(double.Parse(line.Substring(6)) * 1000));
					}
					else if (line.Length > 0)
					{
						p.StandardInput.WriteLine(line);
					}
				}
				p.StandardInput.Close();
				if (!p.WaitForExit(timeoutSeconds * 1000))
				{
					p.Kill();
				}
				p.WaitForExit();
			}
			lock (output) return output.ToString();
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
