using System.Collections.Generic;
using UnityEngine;

namespace Dalmedex.NX
{
	/// <summary>
	/// Tween timing: after delay, a pass runs the factor from 0 to 1 over duration. Once plays one
	/// pass; Loop and PingPong (which reverses every pass) play loop passes, or forever when loop is
	/// 0 or less, waiting loopGap between passes. When the last pass ends the component disables
	/// itself and runs onFinished with current set to it.
	/// </summary>
	public class NxTweener : MonoBehaviour
	{
		public enum Style
		{
			Once,
			Loop,
			PingPong,
		}

		static public NxTweener current;

		public Style style = Style.Once;
		public int loop;
		public float duration = 1f;
		public float delay;
		public float loopGap;
		public bool ignoreTimeScale = true;
		public List<EventDelegate> onFinished = new List<EventDelegate>();

		float m_wait = -1f;
		float m_factor;
		int m_passes;
		bool m_forward = true;

		/// <summary>
		/// Factor change per second: 1/duration (1000 for no duration), negative while a PingPong
		/// pass runs backwards.
		/// </summary>
		public float amountPerDelta
		{
			get { return (duration > 0f ? 1f / duration : 1000f) * (m_forward ? 1f : -1f); }
		}

		/// <summary>
		/// Starts again from the beginning, delay included, and enables the component.
		/// </summary>
		public void ReStart()
		{
			m_wait = delay;
			m_factor = 0f;
			m_passes = 0;
			m_forward = true;
			enabled = true;
		}

		void Start()
		{
			if (m_wait < 0f)
			{
				m_wait = delay;
			}
		}

		void Update()
		{
			float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
			if (m_wait > 0f)
			{
				m_wait -= delta;
				if (m_wait > 0f)
				{
					return;
				}
				delta = -m_wait;
			}
			m_factor = Mathf.Min(1f, m_factor + delta * Mathf.Abs(amountPerDelta));
			if (m_factor < 1f)
			{
				return;
			}
			m_passes++;
			if (style == Style.Once || (0 < loop && loop <= m_passes))
			{
				enabled = false;
				NxTweener before = current;
				current = this;
				EventDelegate.Execute(onFinished);
				current = before;
				return;
			}
			m_factor = 0f;
			m_wait = loopGap;
			if (style == Style.PingPong)
			{
				m_forward = !m_forward;
			}
		}
	}
}
