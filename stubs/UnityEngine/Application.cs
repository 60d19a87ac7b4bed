// Stand-in for Unity's UnityEngine.Application, Debug, Time, Screen, SystemInfo, PlayerPrefs and
// LayerMask with their enums and delegates: settings come from Engine, Debug prints and raises
// Application.logMessageReceived, Time follows Engine's real-time frame loop, PlayerPrefs persist
// in a plain text file (Engine.PrefsFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public delegate void LowMemoryCallback();
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static event LogCallback logMessageReceived;

		public static RuntimePlatform platform => Engine.Platform;
		public static bool isMobilePlatform => Engine.Platform == RuntimePlatform.Android || Engine.Platform == RuntimePlatform.IPhonePlayer;
		public static string dataPath => Engine.DataPath.Replace('\\', '/');
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath.Replace('\\', '/'); } }
		public static NetworkReachability internetReachability => Engine.Reachability;
		public static void Quit() => Engine.QuitRequested = true;

		static bool raising;

		/// <summary>Main-thread logs go to the handlers (not again from inside a handler); a handler's exception is printed.</summary>
		internal static void Raise(string message, string trace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers == null || raising || Thread.CurrentThread.ManagedThreadId != Engine.mainThread) return;
			raising = true;
			try
			{
				foreach (LogCallback h in handlers.GetInvocationList())
				{
					try { h(message, trace, type); }
					catch (Exception e) { Console.WriteLine("Exception in logMessageReceived handler: " + e); }
				}
			}
			finally { raising = false; }
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception)
		{
			string msg = exception.GetType().Name + ": " + exception.Message;
			Console.WriteLine("Exception: " + exception);
			Application.Raise(msg, exception.StackTrace ?? "", LogType.Exception);
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Raise(text, new System.Diagnostics.StackTrace(2, true).ToString(), type);
		}
	}

	public static class Time
	{
		internal static float time0, fixedTime0, dt, smooth, unscaled, last;
		internal static bool inFixed;
		public static float time => inFixed ? fixedTime0 : time0;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt * timeScale;
		public static float unscaledTime => unscaled;
		public static float unscaledDeltaTime => dt;
		public static float smoothDeltaTime => smooth;
		public static float fixedTime => fixedTime0;
		/// <summary>
		/// Fixed at 0.02 and read-only in this stub. In Unity, fixedDeltaTime is settable, and 0.02
		/// is only its default.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		const float maximumDeltaTime = 1f / 3f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup => (float)Engine.clock.Elapsed.TotalSeconds;
		public static int frameCount { get; private set; }

		internal static void BeginFrame()
		{
			float now = realtimeSinceStartup;
			dt = Math.Min(Math.Max(now - last, 0), maximumDeltaTime);
			last = now;
			unscaled += dt;
			time0 += dt * timeScale;
			smooth = frameCount == 0 ? dt : smooth + (dt * timeScale - smooth) * 0.2f;
			frameCount++;
		}

		internal static void Reset() { time0 = fixedTime0 = dt = smooth = unscaled = last = 0; frameCount = 0; inFixed = false; timeScale = 1; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size starts at a fixed 1334x750 and changes only through SetResolution. Unity
		/// reports the real display or window size.
		/// </summary>
		static int w = 1334, h = 750;
		public static int width => w;
		public static int height => h;
		public static bool fullScreen { get; set; }
		/// <summary>Screen dimming: nothing to do on this machine, so the value is not kept.</summary>
		public static int sleepTimeout { set { } }
		public static Resolution currentResolution => new Resolution { width = w, height = h };
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
		internal static void Reset() { w = 1334; h = 750; fullScreen = false; }
	}

	public static class SystemInfo
	{
		static string uid;
		/// <summary>A stable id of this machine (from /etc/machine-id when it exists).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (uid != null) return uid;
				string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				using (var sha = System.Security.Cryptography.SHA1.Create())
					return uid = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(seed))).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	/// <summary>Key/value settings kept in memory and written to Engine.PrefsFile on Save and at quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				string file = Engine.PrefsFile;
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
					}
				return values;
			}
		}

		internal static void Drop() => values = null;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void SetString(string key, string value) => Values[key] = value ?? "";
		/// <summary>
		/// Ints are stored as their decimal text in the same table as strings. So GetString on a
		/// key set by SetInt returns its digits, and GetInt parses a numeric string set by
		/// SetString. Unity keeps each key's type apart and gives the default value when the types
		/// do not match.
		/// </summary>
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

		/// <summary>Writes the file: one `key=value` a line (\\, \n, \r and = escaped in keys and values).</summary>
		public static void Save()
		{
			if (values == null) return;
			var sb = new StringBuilder();
			foreach (var pair in values) sb.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value)).Append('\n');
			string file = Engine.PrefsFile;
			string dir = Path.GetDirectoryName(file);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
			}
			return sb.ToString();
		}
	}

	/// <summary>A mask is only assigned (nothing reads it back), so it keeps no value.</summary>
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "UI3D" };
		public static implicit operator LayerMask(int v) => new LayerMask();
		/// <summary>Unity's built-in layers plus the game's "UI3D" (layer 8); -1 for other names.</summary>
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
	}
}
