using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// Tweens the local position from from to to.
	/// </summary>
	public class NxTweenPosition : NxTweener
	{
		public Vector3 from;
		public Vector3 to;

		protected override void OnUpdate(float factor)
		{
			transform.localPosition = Vector3.Lerp(from, to, factor);
		}
	}

	/// <summary>
	/// Tweens the local scale from from to to.
	/// </summary>
	public class NxTweenScale : NxTweener
	{
		public Vector3 from = Vector3.one;
		public Vector3 to = Vector3.one;

		protected override void OnUpdate(float factor)
		{
			transform.localScale = Vector3.Lerp(from, to, factor);
		}
	}

	/// <summary>
	/// Tweens the alpha of the object's UIWidget from from to to.
	/// </summary>
	public class NxTweenApha : NxTweener
	{
		public float from = 1f;
		public float to = 1f;

		protected override void OnUpdate(float factor)
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (null != widget)
			{
				widget.alpha = Mathf.Lerp(from, to, factor);
			}
		}
	}

	/// <summary>
	/// Named in CSToLuaInterManager's component table; nothing in the code uses more of it.
	/// </summary>
	public class NxTweenPhysics : NxTweener
	{
	}

	/// <summary>
	/// Named in CSToLuaInterManager's component table; nothing in the code uses more of it.
	/// </summary>
	public class TweenBezier : MonoBehaviour
	{
	}

	/// <summary>
	/// Named in CSToLuaInterManager's component table; nothing in the code uses more of it.
	/// </summary>
	public class TweenLabelNum : MonoBehaviour
	{
	}
}
