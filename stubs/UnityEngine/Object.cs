// Stand-in for Unity's UnityEngine.Object: name, Unity's fake-null (a destroyed object == null,
// bool conversion), Destroy at frame end, DontDestroyOnLoad and Instantiate (deep copy of a
// hierarchy with Unity's serialized-field rules and in-hierarchy reference remapping).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string m_name = "";
		internal bool destroyed, destroyPending;

		public virtual string name { get => m_name; set => m_name = value ?? ""; }
		public override int GetHashCode() => id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object x, Object y) { bool a = IsNull(x), b = IsNull(y); return a || b ? a && b : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj);
		}
		/// <summary>
		/// Does nothing in this stub, whereas Unity moves the target's root object out of the scene
		/// so that loading another scene does not destroy it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);

		static Object Clone(Object original, Transform parent, bool worldStays)
		{
			// Any Object other than a GameObject, a component included, fails the cast below with
			// InvalidCastException, whereas Unity also clones a component by copying its whole
			// GameObject and returning the copy's matching component.
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only prefabs (GameObjects) are instantiated here.
			var srcGo = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(srcGo, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			root.name = srcGo.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, worldStays);
			Engine.Activate(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.layer = src.layer; go.tag = src.tag; go.activeSelf0 = src.activeSelf;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			map[st] = dt;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = go.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabled0 = b.enabled;
				map[c] = n;
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, map).transform.SetParent(dt, false);
			return go;
		}

		// Unity copies serialized fields: public or [SerializeField], not static/readonly/[NonSerialized];
		// engine components keep all their state. References into the copied hierarchy are remapped.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool engine = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !Serialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) n.Add(CopyValue(e, map));
				return n;
			}
			if (v.GetType().IsClass && v.GetType().IsSerializable && v.GetType().Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(v.GetType(), true);
				for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
