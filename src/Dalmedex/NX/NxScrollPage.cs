using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// Named in CSToLuaInterManager's component table; nothing in the code uses more of it.
	/// </summary>
	public class NxScrollPage : MonoBehaviour
	{
	}
}
