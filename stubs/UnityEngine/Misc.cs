// Stand-in for Unity's field attributes, immediate-mode GUI pieces (GUI.Label, GUIStyle,
// GUIUtility.systemCopyBuffer, TextEditor), UnityEngine.Events.UnityAction and the Android
// bridge (AndroidJavaClass/AndroidJavaObject: a plain device stand-in, calls do nothing and are
// recorded in Engine.AndroidCalls; typed calls return the answer set in Engine.AndroidAnswers, else
// the type's default, or a new object standing for a returned Java object).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
	}

	public static class GUI
	{
		/// <summary>Draws nothing; the label's text joins Engine.GuiLabels for the current frame.</summary>
		public static void Label(Rect position, string text, GUIStyle style) => Engine.GuiLabels.Add(text);
	}

	public static class GUIUtility
	{
		/// <summary>The system clipboard of this process.</summary>
		public static string systemCopyBuffer { get; set; } = "";
	}

	public class TextEditor
	{
		bool selected;
		public string text { get; set; } = "";
		public void OnFocus() => selected = true;
		public void Copy() { if (selected && text.Length > 0) GUIUtility.systemCopyBuffer = text; }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; Engine.AndroidCalls.Add("new " + className); }
		internal AndroidJavaObject(string className, bool quiet) { this.className = className; }

		internal T Result<T>(string member)
		{
			Engine.AndroidCalls.Add(className + "." + member);
			if (Engine.AndroidAnswers.TryGetValue(member, out object answer)) return (T)answer;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member, true);
			return default(T);
		}

		public void Call(string methodName, params object[] args) => Result<object>(methodName);
		public T Call<T>(string methodName, params object[] args) => Result<T>(methodName);
		public T CallStatic<T>(string methodName, params object[] args) => Result<T>(methodName);
		public T GetStatic<T>(string fieldName) => Result<T>(fieldName);
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
