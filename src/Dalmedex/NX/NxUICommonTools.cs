using System.Collections.Generic;
using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// Small helpers for finding, parenting and wiring up UI objects.
	/// </summary>
	public class NxUICommonTools
	{
		/// <summary>
		/// The child at path (a Transform.Find path); a null or empty path gives obj itself. Null
		/// when there is no such child.
		/// </summary>
		public static GameObject GetChild(GameObject obj, string path)
		{
			Transform tr = string.IsNullOrEmpty(path) ? obj.transform : obj.transform.Find(path);
			return null != tr ? tr.gameObject : null;
		}

		public static T GetChild<T>(GameObject obj, string path) where T : Component
		{
			GameObject child = GetChild(obj, path);
			return null != child ? child.GetComponent<T>() : null;
		}

		/// <summary>
		/// Returns the existing component or adds one.
		/// </summary>
		public static T TryGetComponent<T>(GameObject obj) where T : Component
		{
			return UnityUtils.CheckComponent<T>(obj);
		}

		public static void SetGameObjectLayer(GameObject obj, int layer)
		{
			NGUITools.SetLayer(obj, layer);
		}

		/// <summary>
		/// Moves obj under parent and into its layer; bReset puts it at the parent's origin with
		/// scale one.
		/// </summary>
		public static void SetGameObjectParent(GameObject obj, GameObject parent, bool bReset)
		{
			obj.transform.parent = parent.transform;
			SetGameObjectLayer(obj, parent.layer);
			if (bReset)
			{
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
			}
			NGUITools.MarkParentAsChanged(obj);
		}

		/// <summary>
		/// Replaces whatever the list held by the one callback.
		/// </summary>
		public static void SetEventDel(List<EventDelegate> list, EventDelegate.Callback callback)
		{
			list.Clear();
			list.Add(new EventDelegate(callback));
		}
	}
}
