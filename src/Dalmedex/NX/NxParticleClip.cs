/*
 * Switches the materials of child renderers and particle systems to a clip shader and passes it
 * the enclosing UIPanel's clip rectangle as _Area. Start subscribes to the panel's clip movement.
 * A move clears UIPanelStatic, so the next Update recomputes the rectangle once and reapplies it.
 * Set stores the shader names in static fields shared by all instances before getting or adding
 * the component.
 */
using UnityEngine;

/// <summary>
/// 对粒子限制在panel区域内显示
/// </summary>
namespace Dalmedex.NX
{
	public class NxParticleClip : MonoBehaviour
	{
		private static string m_stTempShader = "nx_clip";
		private static string m_stTempShader2 = "Custom/UI/nx_clip";

		public bool UIPanelStatic = false;
		private UIPanel m_panel;
		private Material m_material;
		private Vector4 m_region;


		protected UIPanel panel
		{
			get {
				if (null == m_panel) {
					// Finds the nearest UIPanel on this object or above it and caches it after the
					// first lookup.
					m_panel = gameObject.GetComponentInParent<UIPanel> ();
				}
				return m_panel;
			}
		}

		// Use this for initialization
		void Start ()
		{		
			panel.onClipMove += OnPanelClipMove;
			Adjust ();
		}

		void Update ()
		{
			if (!UIPanelStatic) {
				UIPanelStatic = true;
				Adjust ();
			}

		}

		private Vector4 GetVert ()
		{
			Vector4 v4tTemp = panel.finalClipRegion;
			Vector4 v4tArea = new Vector4 ();
			// finalClipRegion holds a center plus a size; these lines turn it into min and max
			// corners, e.g. (0, 0, 200, 100) becomes (-100, -50, 100, 50).
			v4tArea.x = v4tTemp.x - v4tTemp.z / 2;
			v4tArea.y = v4tTemp.y - v4tTemp.w / 2;
			v4tArea.z = v4tTemp.x + v4tTemp.z / 2;
			v4tArea.w = v4tTemp.y + v4tTemp.w / 2;

			float widthScale = 1;
			if (panel.root.fitWidth) {
				widthScale = UIArgumentManager.fltScreenScale;
			}
			Vector3 partOri = panel.transform.position - panel.root.transform.position;
			// Converts pixels to world units: with manualHeight 720 and no width fit, worldScale
			// is 2/720, so -100 becomes about -0.28 before the panel's offset from the root is
			// added.
			float worldScale = 2 / (panel.root.manualHeight * widthScale);
			Vector4 v4tArea2 = new Vector4 ();
			v4tArea2.x = partOri.x + v4tArea.x * worldScale;
			v4tArea2.y = partOri.y + v4tArea.y * worldScale;
			v4tArea2.z = partOri.x + v4tArea.z * worldScale;
			v4tArea2.w = partOri.y + v4tArea.w * worldScale;

			return v4tArea2;
		}

		private void Adjust ()
		{
			if (null != panel) {
				// Falls back to Shader.Find with the full path when ShaderManager has nothing for
				// the short name.
				Shader shader = ShaderManager.Instance.GetShader (m_stTempShader);
				if (null == shader) {
					shader = Shader.Find (m_stTempShader2);
				}
				Vector4 v4tArea2 = GetVert ();
				SetRender (shader, v4tArea2);
				SetParticle (shader, v4tArea2);
			}
		}

		private void SetRender (Shader shader, Vector4 v4t)
		{
			Renderer[] rd = this.GetComponentsInChildren<Renderer> (true);
			Renderer render = null;
            Texture tex = null;
            Material mat = null;
            int rq = 0;
			for (int i = 0, max = rd.Length; i < max; i++) {
				render = rd [i];
                mat = render.sharedMaterial;
                // The queue and main texture are read before the shader swap and written back
                // after it, so both survive the change. The edit lands on the shared material, so
                // other renderers using that material see it too.
                rq = mat.renderQueue;
                tex = mat.GetTexture("_MainTex");
				mat.shader = shader;
                mat.SetTexture("_MainTex", tex);
                render.sharedMaterial = mat;
				mat.SetVector ("_Area", v4t);
                mat.renderQueue = rq;
			}
		}

		private void SetParticle (Shader shader, Vector4 v4t)
		{
			ParticleSystem[] pt = this.GetComponentsInChildren<ParticleSystem> (true);
			Renderer render = null;
            Texture tex = null;
            Material mat = null;
            int rq = 0;
			for (int i = 0, max = pt.Length; i < max; i++) {
				render = pt [i].GetComponent<Renderer> ();
				if (null != render) {
                    mat = render.sharedMaterial;
                    rq = mat.renderQueue;
                    tex = mat.GetTexture("_MainTex");
                    mat.shader = shader;
                    mat.SetTexture("_MainTex", tex);
                    render.sharedMaterial = mat;
                    mat.SetVector("_Area", v4t);
                    mat.renderQueue = rq;
				}
			}
		}

		private static void SetParticle ()
		{

		}

		void OnPanelClipMove (UIPanel panel)
		{
			UIPanelStatic = false;
		}

		void OnDestroy ()
		{
			if (null != m_panel) {
				m_panel.onClipMove -= OnPanelClipMove;
			}
		}

        public static NxParticleClip Set(GameObject gameObject, string strShader = "nx_clip", string strShader2 = "Custom/UI/nx_clip")
		{
			m_stTempShader = strShader;
			m_stTempShader2 = strShader2;
			return NxUICommonTools.TryGetComponent<NxParticleClip> (gameObject);
		}

	}
}
