// Stand-in for the Unity player's own controls, which are not Unity API (UnityEngine.Engine):
// settings (data/persistent folders, prefs file, platform, reachability), the frame loop
// (Start, fixed steps, Update, coroutines, LateUpdate, OnGUI, end of frame, destroy), quit,
// pause, input setters and Reset for tests. Also the lifecycle machinery behind GameObject,
// MonoBehaviour and Object.Destroy. Single-threaded: call it from one thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		// The folders and the prefs file have no defaults here: the start (Player.Configure) sets them.
		static string dataPath, prefsFile;
		public static string DataPath { get => dataPath; set => dataPath = Path.GetFullPath(value); }
		/// <summary>The persistent folder; created when the game asks for it, as the device has it.</summary>
		public static string PersistentDataPath { get; set; }
		/// <summary>The PlayerPrefs text file; kept outside the persistent folder.</summary>
		public static string PrefsFile { get => prefsFile; set { prefsFile = value; PlayerPrefs.Drop(); } }
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitRequested { get; internal set; }
		/// <summary>Calls made on AndroidJavaClass/AndroidJavaObject, as "Class.member".</summary>
		public static readonly List<string> AndroidCalls = new List<string>();
		/// <summary>What the device answers to typed Android calls, by member name.</summary>
		public static readonly Dictionary<string, object> AndroidAnswers = new Dictionary<string, object>();
		/// <summary>The texts of the GUI.Label calls of the last OnGUI pass.</summary>
		public static readonly List<string> GuiLabels = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int mainThread = Thread.CurrentThread.ManagedThreadId;
		internal static Stopwatch clock = Stopwatch.StartNew();
		static int stamp, phaseStart;

		/// <summary>One frame: pending Start, fixed steps up to Time.time, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys.</summary>
		public static void RunFrame()
		{
			mainThread = Thread.CurrentThread.ManagedThreadId;
			Time.BeginFrame();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Message(mb, "Start"); }
			while (Time.fixedTime0 + Time.fixedDeltaTime <= Time.time0)
			{
				Time.fixedTime0 += Time.fixedDeltaTime;
				Time.inFixed = true;
				Broadcast("FixedUpdate");
				Resume(c => c.wait is WaitForFixedUpdate);
				Time.inFixed = false;
			}
			Broadcast("Update");
			Resume(Ready);
			Broadcast("LateUpdate");
			GuiLabels.Clear();
			Broadcast("OnGUI");
			Resume(c => c.wait is WaitForEndOfFrame);
			ProcessDestroys();
		}

		/// <summary>Application quit: OnApplicationQuit to every active behaviour, then every object destroyed (OnDisable, OnDestroy), prefs saved.</summary>
		public static void Quit()
		{
			mainThread = Thread.CurrentThread.ManagedThreadId;
			QuitRequested = true;
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnApplicationQuit");
			DestroyAll();
			PlayerPrefs.Save();
		}

		/// <summary>OnApplicationPause(paused) to every active behaviour.</summary>
		public static void Pause(bool paused) { foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnApplicationPause", paused); }

		/// <summary>For tests: destroy everything, restart time, clear input, the prefs cache (unsaved prefs are lost) and registries.</summary>
		public static void Reset()
		{
			mainThread = Thread.CurrentThread.ManagedThreadId;
			DestroyAll();
			objects.Clear(); behaviours.Clear(); running.Clear(); doomed.Clear(); AndroidCalls.Clear(); AndroidAnswers.Clear(); GuiLabels.Clear();
			Shader.loaded.Clear(); Resources.loaded.Clear(); GUIUtility.systemCopyBuffer = "";
			QuitRequested = false;
			clock = Stopwatch.StartNew();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Drop();
			Screen.Reset();
		}

		/// <summary>The key counts as pressed (Input.GetKeyDown) during the next frame.</summary>
		public static void PressKey(KeyCode key) => Input.pending.Add(key);
		public static Vector3 MousePosition { get => Input.mouse; set => Input.mouse = value; }
		/// <summary>The touches Input.touches reports until changed.</summary>
		public static void SetTouches(params Touch[] touches) => Input.touchList = touches ?? new Touch[0];

		static void DestroyAll()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			ProcessDestroys();
		}

		// ---- lifecycle ----

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Awaken(c);
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
		}

		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				behaviours.Add(mb);
				Message(mb, "Awake");
			}
			if (mb.enabled0 && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb) { if (!mb.onEnabled) { mb.onEnabled = true; Message(mb, "OnEnable"); } }
		internal static void Disable(MonoBehaviour mb) { if (mb.onEnabled) { mb.onEnabled = false; Message(mb, "OnDisable"); } }

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
				else c.OnDeactivated();
			foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj) { if (!obj.destroyPending) doomed.Add(obj); obj.destroyPending = true; }

		/// <summary>Destroys everything scheduled, also what OnDestroy schedules meanwhile.</summary>
		static void ProcessDestroys()
		{
			for (int i = 0; i < doomed.Count; i++) DestroyNow(doomed[i]);
			doomed.Clear();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Subtree(go, all);
				var mbs = new List<MonoBehaviour>();
				foreach (GameObject g in all) foreach (Component c in g.components) if (c is MonoBehaviour mb) mbs.Add(mb);
				foreach (MonoBehaviour mb in mbs) Disable(mb);
				foreach (MonoBehaviour mb in mbs) { mb.StopAllCoroutines(); if (mb.awoken && !mb.destroyed) Message(mb, "OnDestroy"); }
				go.transform.parent0?.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components) { c.destroyed = true; c.OnDestroyed(); }
					g.destroyed = true;
					objects.Remove(g);
				}
				behaviours.RemoveAll(m => m.destroyed);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					Disable(mb);
					mb.StopAllCoroutines();
					if (mb.awoken) Message(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				comp.destroyed = true;
				comp.OnDestroyed();
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void Subtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.transform.children.ToArray()) Subtree(c.gameObject, all);
		}

		// ---- messages ----

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Message(mb, message);
		}

		static void Message(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
			if (m != null) Call(mb, m, arg);
		}

		/// <summary>A method of the type or its bases (private too) with at most maxArgs parameters.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
		{
			string key = type.FullName + ":" + name + ":" + maxArgs;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= maxArgs && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length > found.GetParameters().Length))
						found = m;
			return methods[key] = found;
		}

		internal static void Call(object target, MethodInfo m, object arg = null)
		{
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
		}

		/// <summary>SendMessage: the method on every behaviour of the object; false when none has it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), name, 1);
				if (m == null) continue;
				any = true;
				Call(c, m, value);
			}
			return any;
		}

		// ---- coroutines ----

		internal static void Step(Coroutine c)
		{
			if (!running.Contains(c)) running.Add(c);
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is System.Collections.IEnumerator inner) { c.stack.Push(inner); continue; }
				c.wait = y;
				c.waitFrame = Time.frameCount;
				c.stamp = ++stamp;
				if (y is WaitForSeconds w) c.waitUntil = Time.time0 + w.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.Stop();
			foreach (Coroutine w in running.ToArray()) if (w.wait == c && !w.done) { w.wait = null; Step(w); }
		}

		internal static void Forget(Coroutine c) => running.Remove(c);

		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is Coroutine co) return co.done;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (c.waitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time0 >= c.waitUntil;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void Resume(Predicate<Coroutine> ready)
		{
			phaseStart = stamp;
			foreach (Coroutine c in running.ToArray())
				if (!c.done && c.stamp <= phaseStart && ready(c)) Step(c);
		}
	}
}
