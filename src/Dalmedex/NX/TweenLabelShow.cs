using System.Collections.Generic;
using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// Types strContent into the label: after delay one more character shows every fltGap
	/// seconds; when all of it shows the component disables itself and runs onFinished.
	/// </summary>
	public class TweenLabelShow : MonoBehaviour
	{
		public UILabel label;
		public float delay;
		public float fltGap = 0.05f;
		public string strContent = string.Empty;
		public bool ignoreTimeScale = true;
		public List<EventDelegate> onFinished = new List<EventDelegate>();

		float m_time;

		/// <summary>
		/// The text the label shows now.
		/// </summary>
		public string value
		{
			get { return label.text; }
			set { label.text = value; }
		}

		/// <summary>
		/// Starts typing text into the label (reusing the label's TweenLabelShow if it has one).
		/// </summary>
		public static TweenLabelShow Begin(UILabel label, float delay, string text)
		{
			TweenLabelShow tween = label.GetComponent<TweenLabelShow>();
			if (null == tween)
			{
				tween = label.gameObject.AddComponent<TweenLabelShow>();
			}
			tween.label = label;
			tween.delay = delay;
			tween.strContent = text;
			tween.Play();
			return tween;
		}

		/// <summary>
		/// Starts again from an empty label.
		/// </summary>
		public void Play()
		{
			Reset();
			enabled = true;
		}

		/// <summary>
		/// Back to the beginning: the label empty and the delay to run again.
		/// </summary>
		public void Reset()
		{
			m_time = 0f;
			value = string.Empty;
		}

		void Update()
		{
			m_time += ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
			if (m_time < delay)
			{
				return;
			}
			int count = fltGap > 0f ? (int)((m_time - delay) / fltGap) : strContent.Length;
			value = strContent.Substring(0, Mathf.Min(count, strContent.Length));
			if (count >= strContent.Length)
			{
				enabled = false;
				EventDelegate.Execute(onFinished);
			}
		}
	}
}
