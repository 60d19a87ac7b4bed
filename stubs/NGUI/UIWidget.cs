// Stand-in for NGUI's widgets: UIRect (root lookup), UIWidget (depth, size, pivot, its
// panel and draw call), UIBasicSprite/UISprite (spriteName, fillAmount), UITexture (mainTexture,
// material, shader) and UILabel (text). No geometry is built; a panel groups its widgets into draw calls.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

    public virtual void ParentHasChanged() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public delegate void OnDimensionsChanged();
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);
    public delegate bool HitCheck(Vector3 worldPos);

    public int depth;
    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;
    // Set by the panel each frame: the draw call this widget is drawn in (null when it draws nothing).
    [System.NonSerialized] public UIDrawCall drawCall;
    internal UIPanel mPanel;

    public UIPanel panel { get { if (mPanel == null) mPanel = UIPanel.Find(transform); return mPanel; } }

    // A widget draws when it has a material or a texture; widgets sharing both share a draw call.
    public virtual Material material { get { return null; } set { } }
    public virtual Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }
    public virtual Shader shader { get { Material m = material; return m != null ? m.shader : null; } set { } }

    public override void ParentHasChanged() { mPanel = null; }

    // NGUI rebuilds the widget's geometry; the stand-in has none to rebuild.
    public virtual void MarkAsChanged() { }

    public virtual void MakePixelPerfect() { }

    protected virtual void OnDisable() { drawCall = null; mPanel = null; }
}

public class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    Material mMat;
    Shader mShader;

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; }
        set { mTexture = value; }
    }
    public override Material material { get { return mMat; } set { mMat = value; } }
    public override Shader shader { get { return mMat != null ? mMat.shader : mShader; } set { mShader = value; } }

    // Sizes the widget to its texture.
    public override void MakePixelPerfect()
    {
        Texture t = mainTexture;
        if (t == null) return;
        width = t.width;
        height = t.height;
    }
}

public class UILabel : UIWidget
{
    public delegate string ModifierFunc(string s);

    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}
