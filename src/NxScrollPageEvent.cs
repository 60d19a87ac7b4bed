using UnityEngine;

/// <summary>
/// Named in CSToLuaInterManager's component table; DelegateFactory names its two delegate types.
/// </summary>
public class NxScrollPageEvent : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
}
