/*
 * Each LateUpdate sets the render queue of every renderer under this object to one above a chosen
 * NGUI draw call, so meshes or particles draw just after the UI they sit in. The draw call is the
 * widget's own or, failing that, the panel's last one. When no widget is set, it is found by
 * walking up the hierarchy.
 */
using UnityEngine;

//当ui模型和自身有粒子时需要特殊调整renderqueue
//只要挂这个就好
namespace Dalmedex.NX {
	public class NxSortBehavior : MonoBehaviour {
		public UIWidget widget;
		public bool isAlwayUpdate;//需手动设置true

		private UIPanel mPanel;
		private UIDrawCall m_drawCall;
		/// <summary>
		/// Last queue written; OnDisable resets it to 0 so re-enabling forces a rewrite.
		/// </summary>
		private int m_lastRq = 0;
		[System.NonSerialized]
		public int addNum = 1;

		[System.NonSerialized]
		Renderer[] m_renderer;

		public UIPanel panel{
			get {
				if(null==mPanel)
				{
					if(widget)
					{
						mPanel = widget.panel;
					}
					if(null == mPanel)
					{
						mPanel = GetParentCom<UIPanel>(this.transform);
					}
				}
				return mPanel;
			}
		}

		void Awake() {
			// Renderers are collected once, so renderers added later are not adjusted.
			m_renderer = GetComponentsInChildren<Renderer>(true);
		}

		void OnEnable () {
			Adjust();
		}

		void OnDisable() {
			m_lastRq = 0;
		}

		void LateUpdate () {
			Adjust();
		}

		public void Adjust() {
			if(null==m_renderer)
				return;
			
			m_drawCall=null;
			if(null==widget)
			{
				widget = GetParentCom<UIWidget>(this.transform);
			}
			if(null!=widget && null!=widget.drawCall)
			{
				m_drawCall = widget.drawCall;
			}
			else if(null!=panel && 0<panel.drawCalls.Count)
			{
				m_drawCall = panel.drawCalls[panel.drawCalls.Count-1];
			}
			
			if(null!=m_drawCall)
			{
				// With a draw call queue of 3000 and addNum 1 the target is 3001. Materials are
				// touched only when that target changes or isAlwayUpdate is set.
				if (isAlwayUpdate || m_lastRq != m_drawCall.renderQueue + addNum) {
					m_lastRq = m_drawCall.renderQueue + addNum;
					
					for(int i=0,max=m_renderer.Length;i<max;i++) 
					{
						Renderer render = m_renderer[i];
						if(null!=render.sharedMaterial && render.sharedMaterial.renderQueue != m_lastRq) {
							render.sharedMaterial.renderQueue = m_lastRq;
						}
					}
				}
			
			}
		}
		
		private T GetParentCom<T>(Transform obj)
		{
			if(null==obj)
				return default(T);
			if(null!=obj.GetComponent<T>())
				return obj.GetComponent<T>();
			return GetParentCom<T>(obj.parent);
		}
		
		public static NxSortBehavior Get(GameObject go, GameObject parentObj)
		{
			NxSortBehavior nSC = go.GetComponent<NxSortBehavior>();
			if (null == nSC)
				nSC = go.AddComponent<NxSortBehavior>();
			
			// The widget comes from parentObj's parent, not from go.
			if(null != parentObj.transform.parent)
				nSC.widget = parentObj.transform.parent.GetComponent<UIWidget>();
			return nSC;
		}
	}
}
