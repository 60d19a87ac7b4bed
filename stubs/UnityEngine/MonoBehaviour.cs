// Stand-in for Unity's UnityEngine.Behaviour, MonoBehaviour (enabled state, coroutines)
// and the yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, AsyncOperation). The stepping itself is in Engine.
using System;
using System.Collections;
using System.Collections.Generic;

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
		internal bool isActiveAndEnabled => enabled0 && go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			Engine.Step(c);
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.root == routine) c.Stop(); }
		/// <summary>As Unity: stops only coroutines started by method name; coroutines here start from an
		/// IEnumerator (the only way the code starts them), so none is stopped.</summary>
		public void StopCoroutine(string methodName) { }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame, stamp;
		internal float waitUntil;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner; root = routine;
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
		/// <summary>
		/// isDone is always true in this stub, whereas in Unity it turns true only once the
		/// operation has actually finished.
		/// </summary>
		public bool isDone => true;
	}
}
