// Stand-in for Unity's UnityEngine.Behaviour, MonoBehaviour (enabled state, coroutines)
// and the yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, AsyncOperation). The stepping itself is in Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabled0 = true;
		public bool enabled
		{
			get => enabled0;
			set
			{
				if (enabled0 == value) return;
				enabled0 = value;
				if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
				{
					if (value) Engine.Enable(mb); else Engine.Disable(mb);
				}
			}
		}
		public bool isActiveAndEnabled => enabled0 && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1)
				?? throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started!");
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			Engine.Step(c);
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.root == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		/// <summary>As Unity: stops only coroutines that were started by this method name.</summary>
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame, stamp;
		internal float waitUntil;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; root = routine; this.methodName = methodName;
			stack.Push(routine);
		}
		internal void Stop() { done = true; stack.Clear(); owner.coroutines.Remove(this); Engine.Forget(this); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
	}
}
