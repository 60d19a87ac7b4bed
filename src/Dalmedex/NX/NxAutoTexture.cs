/*
 * Binds a UITexture to the name of an IconModelPool asset, so the asset is unloaded when the
 * binding changes or the object is destroyed. Get reuses or adds the component and releases the
 * previous asset before storing the new texture and name.
 */
using UnityEngine;

namespace Dalmedex.NX
{
	public class NxAutoTexture : MonoBehaviour
	{
		string m_strName;
		UITexture m_tex;
		bool m_isReleaseRightNow = true;

		public static NxAutoTexture Get (UITexture texture, string strName, bool isReleaseRightNow = true)
		{
			NxAutoTexture nxAutoTex = texture.gameObject.GetComponent<NxAutoTexture> ();
			if (null == nxAutoTex) {
				nxAutoTex = texture.gameObject.AddComponent<NxAutoTexture> ();
			}
			nxAutoTex.ReleaseRes ();
			nxAutoTex.m_isReleaseRightNow = isReleaseRightNow;
			nxAutoTex.m_tex = texture;
			nxAutoTex.m_strName = strName;
			return nxAutoTex;
		}

		public string strName {
			get {
				return m_strName;
			}
		}

		void OnEnable ()
		{
		}

		void OnDisable ()
		{
		}

		void OnDestroy ()
		{
			if (!ApplicationStart.bQuitApp) {
				ReleaseRes ();
			}
			m_tex = null;
		}

		public void ReleaseRes ()
		{
			// If there is no recorded name or no shown texture, nothing is unloaded, but the name
			// is cleared either way.
			if (null != m_tex && null != m_tex.mainTexture && !string.IsNullOrEmpty (m_strName)) {
				m_tex.material = null;
				m_tex.shader = null;
				m_tex.mainTexture = null;
				IconModelPool.Instance.UnloadAsset (m_strName);
				m_tex.MarkAsChanged ();
			}
			m_strName = null;
		}
	}
}
