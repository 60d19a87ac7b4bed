using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// Screen arguments of the UI root (750x1334, fitting width and height; see LayerManager).
	/// </summary>
	public class UIArgumentManager
	{
		/// <summary>
		/// How much taller the UI root's active height is than its manualHeight: 1 unless the
		/// screen is narrower than 750:1334, when the width decides. A 750x1500 screen gives 1.12.
		/// </summary>
		public static float fltScreenScale
		{
			get { return Mathf.Max(1f, 750f * Screen.height / (1334f * Screen.width)); }
		}
	}
}
