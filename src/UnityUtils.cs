using UnityEngine;

/// <summary>
/// General helpers over the engine API.
/// </summary>
public class UnityUtils
{
	/// <summary>
	/// Whole seconds since 1970-01-01 UTC.
	/// </summary>
	public static long secondsOfUTCNow
	{
		get { return (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds; }
	}

	/// <summary>
	/// Returns the object's component of type T, adding one when it has none.
	/// </summary>
	public static T CheckComponent<T>(GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		if (null == component)
		{
			component = obj.AddComponent<T>();
		}
		return component;
	}
}
