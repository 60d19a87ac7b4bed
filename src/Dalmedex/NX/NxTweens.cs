using UnityEngine;

namespace Dalmedex.NX
{
	// Named in CSToLuaInterManager's component table; nothing in the code uses more of them.
	public class NxTweenPosition : NxTweener
	{
	}

	public class NxTweenScale : NxTweener
	{
	}

	public class NxTweenApha : NxTweener
	{
	}

	public class NxTweenPhysics : NxTweener
	{
	}

	public class TweenBezier : MonoBehaviour
	{
	}

	public class TweenLabelNum : MonoBehaviour
	{
	}
}
