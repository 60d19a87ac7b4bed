// The start: stands in for the Unity player. It sets the engine stand-in's settings, builds the
// scene that Unity would load, runs frames until Application.Quit or the end of standard input,
// and reads the device commands `key NAME`, `click PATH` and `quit`, one a line.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Player
{
	public static int Main(string[] args)
	{
		string data = null, persistent = null, prefs = null, platform = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--persistent": persistent = args[i + 1]; break;
				case "--prefs": prefs = args[i + 1]; break;
				case "--platform": platform = args[i + 1]; break;
				default: Console.Error.WriteLine("usage: Player.exe [--data DIR] [--persistent DIR] [--prefs FILE] [--platform NAME]"); return 2;
			}
		}
		Configure(data, persistent, prefs, platform);
		AppDomain.CurrentDomain.UnhandledException += (sender, e) => Console.Error.WriteLine("Exception: " + e.ExceptionObject);
		BuildScene();

		var commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				commands.Add(line);
			}
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		while (!Engine.QuitRequested && !commands.IsCompleted)
		{
			string command;
			while (commands.TryTake(out command))
			{
				Command(command);
			}
			Engine.RunFrame();
			Thread.Sleep(15);
		}
		Engine.Quit();
		Environment.Exit(0); // as the Unity player, whatever threads are left (HttpDownload's may be blocked in a request)
		return 0;
	}

	/// <summary>Engine settings; a null argument keeps the default.</summary>
	public static void Configure(string data, string persistent, string prefs, string platform)
	{
		string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-client");
		Engine.DataPath = data ?? FindAssets();
		Engine.PersistentDataPath = Path.GetFullPath(persistent ?? Path.Combine(home, "persistent"));
		Engine.PrefsFile = Path.GetFullPath(prefs ?? Path.Combine(home, "prefs.txt"));
		Engine.Platform = platform == null ? RuntimePlatform.LinuxPlayer : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform, true);
	}

	/// <summary>The scene Unity would load: the main camera, "LuaManager" and ApplicationStart.</summary>
	public static void BuildScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("LuaManager");
		new GameObject("ApplicationStart").AddComponent<ApplicationStart>();
	}

	/// <summary>One device command: a key press for one frame, an NGUI click, or quit.</summary>
	public static void Command(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "key":
				if (Enum.TryParse(arg, true, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key))
				{
					Engine.PressKey(key);
				}
				else
				{
					Debug.LogWarning("key: no key named " + arg);
				}
				break;
			case "click":
				GameObject target = arg.Length == 0 ? null : GameObject.Find(arg);
				if (target == null)
				{
					Debug.LogWarning("click: no active object at " + arg);
				}
				else
				{
					target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				}
				break;
			case "quit":
				Application.Quit();
				break;
			case "":
				break;
			default:
				Debug.LogWarning("unknown command: " + line);
				break;
		}
	}

	/// <summary>The repo's Assets/ folder, searched upwards from the program's folder.</summary>
	static string FindAssets()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string path = Path.Combine(dir.FullName, "Assets");
			if (Directory.Exists(path))
			{
				return path;
			}
		}
		return "Assets";
	}
}
