/*
 * Marks UI objects as steps of a numbered tutorial sequence and fires callbacks for them. Two
 * static tables map key to step to listener: one holds every registered listener, the other those
 * currently enabled. A listener is live only when its key is non-zero and equals intCurrentNewbie,
 * which EnableNewBie sets. InitData then enables the listener and runs onEnable. OnClick fires
 * onClick after the configured number of clicks and moves the object back under its recorded
 * parent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Dalmedex.NX
{
	public class NxNewBieEventListener : MonoBehaviour
	{
		public delegate void OnParmsCall (object obj);

		/// <summary>
		/// Key of the running sequence; 0 means none, so listeners with key 0 never become live.
		/// </summary>
		public static int intCurrentNewbie = 0;
		
		static Dictionary<int, Dictionary<int, NxNewBieEventListener>> m_dic = new Dictionary<int, Dictionary<int, NxNewBieEventListener>> ();
		static Dictionary<int, Dictionary<int, NxNewBieEventListener>> m_activeDic = new Dictionary<int, Dictionary<int, NxNewBieEventListener>> ();
		
		/// <summary>
		/// Number of clicks needed before onClick fires; it is set from intCount.
		/// </summary>
		[HideInInspector]
		public int intLoop = 1;
		public int intStep;
		public int intKey;
		public OnParmsCall onClick;
		public OnParmsCall onEnable;
		
		
		bool m_bInitData = false;
		bool m_bAwake = false;
		bool m_bInPool = false;
		bool m_bInActivePool = false;
		/// <summary>
		/// Set once onEnable has run; OnDisable clears it so the next enable can run it again.
		/// </summary>
		bool m_bOnEanble = false;
		int m_intCurCount = 0;
		
		GameObject objLastParent = null;
		
		public static NxNewBieEventListener RegisterNewBie (GameObject go, int intKey, int intStep, int intCount, NxNewBieEventListener.OnParmsCall onClick, NxNewBieEventListener.OnParmsCall onEnable)
		{
			// AddComponent runs Awake at once on an active object. go must have a parent, or the
			// next line throws.
			NxNewBieEventListener c = go.AddComponent<NxNewBieEventListener> ();
			c.objLastParent = go.transform.parent.gameObject;
			c.SetNewBieData (intKey, intStep, intCount, onClick, onEnable);
			return c;
		}
		
		public static bool UnRegisterNewBie (GameObject go, int intKey, int intStep)
		{
			if (m_dic.ContainsKey (intKey)) {
				if (m_dic [intKey].ContainsKey (intStep)) {
					NxNewBieEventListener c = m_dic [intKey] [intStep];
					if (c.gameObject == go) {
						// OnDestroy is called directly so the listener leaves the table at once,
						// because Destroy only takes effect later in the frame. Unity's own
						// OnDestroy then finds m_bInPool false and does nothing.
						c.OnDestroy ();
						GameObject.Destroy (c);
					}
				}
			}
			return false;
		}
		
		public static bool UnRegisterNewBie (int intKey, int intStep)
		{
			if (m_dic.ContainsKey (intKey)) {
				if (m_dic [intKey].ContainsKey (intStep)) {
					NxNewBieEventListener c = m_dic [intKey] [intStep];
					c.OnDestroy ();
					GameObject.Destroy (c);
				}
			}
			
			return false;
		}
		
		public static NxNewBieEventListener GetActiveListener (int intKey, int intStep)
		{
			if (m_activeDic.ContainsKey (intKey)) {
				if (m_activeDic [intKey].ContainsKey (intStep)) {
					return m_activeDic [intKey] [intStep];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Enabling sets the running key and enables that key's listeners, whose OnEnable then
		/// registers them and fires onEnable. Disabling clears the key, disables the listeners and
		/// returns each to its recorded parent.
		/// </summary>
		public static void EnableNewBie (int intKey, bool value)
		{
			if (value) {
				intCurrentNewbie = intKey;
				if (m_dic.ContainsKey (intKey)) {
					foreach (KeyValuePair<int, NxNewBieEventListener> pair in m_dic[intKey]) {
						pair.Value.enabled = value;
					}
				}
			} else {
				intCurrentNewbie = 0;
				if (m_dic.ContainsKey (intKey)) {
					foreach (KeyValuePair<int, NxNewBieEventListener> pair in m_dic[intKey]) {
						pair.Value.enabled = value;
						pair.Value.ReleaseParent ();
					}
				}
			}
		}
		
		public void SetNewBieData (int intKey, int intStep, int intCount, NxNewBieEventListener.OnParmsCall onClick, NxNewBieEventListener.OnParmsCall onEnable)
		{
			this.intKey = intKey;
			this.intStep = intStep;
			this.intLoop = intCount;
			this.onClick = onClick;
			this.onEnable = onEnable;
			m_bInitData = true;
			// InitData needs both this call and Awake, and whichever comes last does the setup, so
			// an inactive object whose Awake is deferred still initialises.
			InitData ();
			
		}
		
		public void ReleaseParent ()
		{
			if (null != objLastParent) {
				NxUICommonTools.SetGameObjectParent (gameObject, objLastParent, true);
			}
		}
		
		void Awake ()
		{
			m_bAwake = true;
			InitData ();
		}
		
		void OnClick ()
		{
			if (this.enabled) {
				m_intCurCount++;
			
				// This is an exact match: with intLoop 3 the third click fires. onClick is cleared
				// after one call, so later clicks do nothing.
				if (m_intCurCount == intLoop) {
					if(null != onClick)
					{
						onClick (this);
						onClick = null;
						ReleaseParent ();
					}
				}
			}
		}
		
		void OnEnable ()
		{
			// The listener is registered as active on every enable, even when its key is not the
			// running one; key 0 is skipped inside.
			PushInActivePool();
			if (!m_bOnEanble && null != onEnable) {
				if (IsActiveNewBie ()) {
					m_bOnEanble = true;
					onEnable (this);
				}
			}
		}
		
		void OnDisable ()
		{
			if (!ApplicationStart.bQuitApp) {
				m_bOnEanble = false;
				PopOutActivePool();
			}
		}
		
		void OnDestroy ()
		{
			if (!ApplicationStart.bQuitApp) {
				onClick = null;
				onEnable = null;
				PopOutPool ();
			}
		}
		
		void InitData ()
		{
			if (m_bAwake && m_bInitData) {
				m_intCurCount = 0;
				if (IsActiveNewBie ()) {
					this.enabled = true;
					PushInActivePool();
				} else {
					this.enabled = false;
					PopOutActivePool();
				}
				
				PushInPool ();
				
				if (!m_bOnEanble && this.enabled && null != onEnable) {
					m_bOnEanble = true;
					onEnable (this);
				}
				
			}
		}
		
		void PushInPool ()
		{
			if (!m_bInPool) {
				m_bInPool = true;
				Dictionary<int, NxNewBieEventListener> dic = null;
				if (!m_dic.TryGetValue (intKey, out dic)) {
					dic = new Dictionary<int, NxNewBieEventListener> ();
					m_dic.Add (intKey, dic);
				}
				// A second listener with the same key and step is only logged and not marked as
				// pooled; the first stays registered.
				try {
					dic.Add (intStep, this);	
				} catch (Exception) {
					m_bInPool = false;
					Debug.Log ("same key==intKey==" + intKey + "==" + intStep);
				}
			}
		}
		
		void PopOutPool ()
		{
			if (m_bInPool) {
				m_bInPool = false;
				if (m_dic.ContainsKey (intKey)) {
					// The inner table is dropped when its last step leaves, so a key present in
					// m_dic always has at least one step.
					if (m_dic [intKey].Remove (intStep)) {
						if (m_dic [intKey].Count == 0) {
							m_dic.Remove (intKey);
						}
					}
				}
			}
		}
		
		void PushInActivePool ()
		{
			if (!m_bInActivePool && intKey != 0) {
                m_bInActivePool = true;
				if (!m_activeDic.ContainsKey (intKey)) {
					m_activeDic.Add (intKey, new Dictionary<int, NxNewBieEventListener> ());
				}
				try {
					m_activeDic [intKey].Add (intStep, this);	
				} catch (Exception) {
					m_bInActivePool = false;
					Debug.Log ("same key==intKey==" + intKey + "==" + intStep);
				}
			}
		}
		
		void PopOutActivePool ()
		{
			if (m_bInActivePool && intKey != 0) {
                m_bInActivePool = false;
				if (m_activeDic.ContainsKey (intKey)) {
					if (m_activeDic [intKey].Remove (intStep)) {
						if (m_activeDic [intKey].Count == 0) {
							m_activeDic.Remove (intKey);
						}
					}
				}
			}
		}
		
		bool IsActiveNewBie ()
		{
			return intKey != 0 && intCurrentNewbie == intKey;
		}
		
	}
}
