// Stand-in for NGUI's UIPanel, UIDrawCall and UIRoot. Each frame the panels, in depth order, group
// their enabled widgets (by depth) into draw calls - consecutive widgets with the same material and
// texture share one - and number them with render queues from 3000 on, as NGUI does. UIRoot scales
// its transform to 2/activeHeight so that the UI spans an orthographic camera of size 1.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnGeometryUpdated();
    public delegate void OnClippingMoved(UIPanel panel);
    public delegate Material OnCreateMaterial(UIWidget widget, Material mat);

    public static List<UIPanel> list = new List<UIPanel>();
    static int mUpdateFrame = -1;

    public int depth;
    public bool widgetsAreStatic;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public OnClippingMoved onClipMove;
    [System.NonSerialized] public List<UIDrawCall> drawCalls = new List<UIDrawCall>();
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    Vector2 mClipOffset;

    // Centre and size of the clip area in panel space (without clipOffset).
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { if (mClipRange != value) { mClipRange = value; if (onClipMove != null) onClipMove(this); } }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { if (mClipOffset != value) { mClipOffset = value; if (onClipMove != null) onClipMove(this); } }
    }

    // The clip area actually used (centre x, y and size z, w); without clipping, the screen in UI pixels.
    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == UIDrawCall.Clipping.None)
            {
                UIRoot rt = root;
                float adj = rt != null ? rt.pixelSizeAdjustment : 1f;
                return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width * adj, Screen.height * adj);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public static UIPanel Find(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null) return p;
        }
        return null;
    }

    void OnEnable() { list.Add(this); }

    void OnDisable()
    {
        list.Remove(this);
        if (list.Count == 0) mUpdateFrame = -1;
        foreach (UIDrawCall dc in drawCalls) if (dc != null) Destroy(dc.gameObject);
        drawCalls.Clear();
    }

    // The first panel to update in a frame updates all of them.
    void LateUpdate()
    {
        if (mUpdateFrame == Time.frameCount) return;
        mUpdateFrame = Time.frameCount;
        int rq = 3000;
        foreach (UIPanel p in list.OrderBy(p => p.depth).ToList())
        {
            p.FillDrawCalls();
            foreach (UIDrawCall dc in p.drawCalls) dc.renderQueue = rq++;
        }
    }

    void FillDrawCalls()
    {
        List<UIWidget> widgets = new List<UIWidget>();
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            if (w.enabled && Find(w.transform) == this) { w.mPanel = this; widgets.Add(w); }
        int count = 0;
        UIDrawCall dc = null;
        foreach (UIWidget w in widgets.OrderBy(w => w.depth))
        {
            Material mat = w.material;
            Texture tex = w.mainTexture;
            if (mat == null && tex == null) { w.drawCall = null; continue; }
            if (dc == null || dc.baseMaterial != mat || dc.mainTexture != tex)
            {
                if (count == drawCalls.Count) drawCalls.Add(UIDrawCall.Create(this));
                dc = drawCalls[count++];
                dc.baseMaterial = mat;
                dc.mainTexture = tex;
            }
            w.drawCall = dc;
        }
        while (drawCalls.Count > count)
        {
            if (drawCalls[count] != null) Destroy(drawCalls[count].gameObject);
            drawCalls.RemoveAt(count);
        }
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
    public delegate void OnRenderCallback(Material mat);
    public delegate void OnCreateDrawCall(UIDrawCall dc, MeshFilter filter, MeshRenderer ren);

    public int renderQueue;
    public Material baseMaterial;
    public Texture mainTexture;

    internal static UIDrawCall Create(UIPanel p)
    {
        GameObject go = new GameObject("_UIDrawCall [" + p.name + "]");
        go.layer = p.gameObject.layer;
        return go.AddComponent<UIDrawCall>();
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public bool fitWidth;
    public bool fitHeight = true;

    // Height of the screen in UI pixels: the screen's own when flexible; when constrained, the
    // manual height, or the height that fits manualWidth when fitting width on a narrower screen.
    public int activeHeight
    {
        get
        {
            int h = Mathf.Max(2, Screen.height);
            if (scalingStyle == Scaling.Flexible) return h;
            float aspect = Mathf.Max(2, Screen.width) / (float)h;
            if (fitWidth && (!fitHeight || aspect < manualWidth / (float)manualHeight)) return Mathf.RoundToInt(manualWidth / aspect);
            return manualHeight;
        }
    }

    // UI pixels per screen pixel.
    public float pixelSizeAdjustment { get { return activeHeight / (float)Mathf.Max(2, Screen.height); } }

    void Update()
    {
        float s = 2f / activeHeight;
        if (transform.localScale.x != s) transform.localScale = new Vector3(s, s, s);
    }
}
