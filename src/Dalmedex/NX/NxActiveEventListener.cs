/*
 * Exposes a GameObject's Awake, enable, disable and destroy callbacks as assignable delegates, and
 * Get reuses the component or adds one. Around each delegate call the static current holds the
 * firing instance and is reset to null afterward, so handlers can tell which listener raised it.
 * Enable, disable and destroy handlers are skipped while ApplicationStart.bQuitApp is set.
 */
using UnityEngine;

namespace Dalmedex.NX
{
	public class NxActiveEventListener : MonoBehaviour
	{
		public delegate void BoolDelegate (bool state);
		public delegate void VoidDelegate ();
		
		static public NxActiveEventListener current;
		
		public VoidDelegate onAwake;
		public BoolDelegate onActiveSelf;
		public VoidDelegate onDestroy;
		
		static public NxActiveEventListener Get(GameObject go)
		{
			NxActiveEventListener listener = go.GetComponent<NxActiveEventListener>();
			if(listener == null){
				listener = go.AddComponent<NxActiveEventListener>();
			}
			
			return listener;
		}
		
		void Awake()
		{
			if(onAwake != null)
			{
				current = this;
				onAwake();
				current = null;
			}
		}
		
		void OnEnable()
		{
			if((onActiveSelf != null) && !ApplicationStart.bQuitApp)
			{
				current = this;
				current = this;
				onActiveSelf(true);
				current = null;
			}
		}
		
		void OnDisable()
		{
			if((onActiveSelf != null) && !ApplicationStart.bQuitApp)
			{
				current = this;
				onActiveSelf(false);
				current = null;
			}
		}
		
		void OnDestroy()
		{
			if((onDestroy != null) && !ApplicationStart.bQuitApp){
				current = this;
				onDestroy();
				current = null;
			}
		}
	}
}
