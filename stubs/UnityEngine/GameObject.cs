// Stand-in for Unity's UnityEngine.GameObject, Component and Transform: the hierarchy (parent,
// children, local/world pose), Find by name and by path, active state, tag and layer,
// components (Add/Get/GetComponents/InChildren/InParent) and SendMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf0 = true;
		Transform m_transform;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool activate, bool asset = false)
		{
			this.name = name;
			m_transform = (Transform)Attach(typeof(Transform));
			isAsset = asset;
			if (asset) return;
			Engine.objects.Add(this);
			if (activate) Engine.Activate(this);
		}
		/// <summary>A prefab: not in the scene, never awake, only a source for Instantiate.</summary>
		internal static GameObject Asset(string name) => new GameObject(name, false, true);
		internal readonly bool isAsset;

		public Transform transform => m_transform;
		public int layer { get; set; }
		/// <summary>
		/// This stub stores any string as the tag, while Unity throws a UnityException when the tag
		/// is not defined in the Tag Manager.
		/// </summary>
		public string tag { get => m_tag; set => m_tag = value; }
		public bool activeSelf => activeSelf0;
		public bool activeInHierarchy => !destroyed && !isAsset && activeSelf0 && (m_transform.parent0 == null || m_transform.parent0.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf0 == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelf0 = value;
			if (was && !value) Engine.Deactivate(this);
			else if (!was && activeInHierarchy) Engine.Activate(this);
		}

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			Component c = Attach(componentType);
			if (activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> list)
		{
			if (!inactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.m_transform.children.ToArray()) Collect(child.gameObject, inactive, list);
		}

		/// <summary>The first match on this object or its parents, active ones only.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent0)
				if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		/// <summary>Calls the method on every MonoBehaviour of the object; an error log when none has it unless DontRequireReceiver.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object with this name; a name with '/' is matched as a path ending at that object.</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			// A leading '/' leaves an empty first part that no name matches, so "/a" does not find
			// a root object named a here, while Unity reads a leading '/' as a path from a root
			// object.
			string[] parts = name.Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				Transform t = go.m_transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts[i]) { t = t.parent0; i--; }
				if (i < 0) return go;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;
		internal virtual void OnDestroyed() { }
		internal virtual void OnDeactivated() { }
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Transform : Component
	{
		internal Transform parent0;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_pos, m_scale = Vector3.one;
		Quaternion m_rot = Quaternion.identity;

		protected Transform() { }

		public Vector3 localPosition { get => m_pos; set => m_pos = value; }
		public Quaternion localRotation { get => m_rot; set => m_rot = value; }
		public Vector3 localScale { get => m_scale; set => m_scale = value; }

		public Vector3 position
		{
			get => parent0 == null ? m_pos : parent0.TransformPoint(m_pos);
			set => localPosition = parent0 == null ? value : parent0.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parent0 == null ? m_rot : parent0.rotation * m_rot;
			set => localRotation = parent0 == null ? value : Quaternion.Inverse(parent0.rotation) * value;
		}
		/// <summary>
		/// This is private in the stub; Unity's lossyScale is public.
		/// </summary>
		Vector3 lossyScale => parent0 == null ? m_scale : Vector3.Scale(parent0.lossyScale, m_scale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_pos + m_rot * Vector3.Scale(m_scale, p);
			return parent0 == null ? v : parent0.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parent0 != null) p = parent0.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_rot) * (p - m_pos);
			return new Vector3(m_scale.x != 0 ? v.x / m_scale.x : 0, m_scale.y != 0 ? v.y / m_scale.y : 0, m_scale.z != 0 ? v.z / m_scale.z : 0);
		}
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_rot * q; else rotation = q * rotation;
		}

		public Transform parent { get => parent0; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parent0) return;
			for (Transform t = p; t != null; t = t.parent0) if (t == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool was = gameObject.activeInHierarchy;
			parent0?.children.Remove(this);
			parent0 = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : 0, ps.y != 0 ? ws.y / ps.y : 0, ps.z != 0 ? ws.z / ps.z : 0);
			}
			bool now = gameObject.activeInHierarchy;
			if (was && !now) Engine.Deactivate(gameObject);
			else if (!was && now) Engine.Activate(gameObject);
		}
		public int childCount => children.Count;
		/// <summary>
		/// In this stub, an index out of range throws the List's ArgumentOutOfRangeException, while
		/// Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) => children[index];

		/// <summary>A direct child by name, or a descendant by a path "a/b/c"; inactive children included.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				if ((t = t.children.Find(c => c.name == part)) == null) return null;
			}
			return t;
		}
	}

	public enum Space { World = 0, Self = 1 }
}
