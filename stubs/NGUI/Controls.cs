// Stand-in for NGUI's interaction components: UIButton (runs onClick when it gets OnClick),
// UIScrollView (content bounds, SetDragAmount), and the other controls the game names by type
// (declared with their delegate types only), plus Localization's delegate types.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer { }

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected virtual void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIButtonScale : MonoBehaviour { }

public class UIToggle : UIWidgetContainer
{
    public delegate bool Validate(bool choice);
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();
}

public class UISlider : UIProgressBar { }

public class UIPopupList : UIWidgetContainer
{
    public delegate void LegacyEvent(string val);
}

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);
}

public class UIGrid : UIWidgetContainer
{
    public delegate void OnReposition();
}

public class UITable : UIWidgetContainer
{
    public delegate void OnReposition();
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
}

public class UIViewport : MonoBehaviour { }

public static class Localization
{
    public delegate byte[] LoadFunction(string path);
    public delegate void OnLocalizeNotification();
}

// Scrolls the content of the panel on the same object: the panel's transform moves one way and its
// clip offset the other, so the view stays still on screen while the content moves.
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    bool mBoundsValid;
    Vector2 mMin, mMax;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public void InvalidateBounds() { mBoundsValid = false; }

    // Rectangle of all active widgets below, in this object's space.
    void CalculateBounds()
    {
        mMin = new Vector2(float.MaxValue, float.MaxValue);
        mMax = new Vector2(float.MinValue, float.MinValue);
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            Vector2 po = NGUIMath.GetPivotOffset(w.pivot);
            Vector3 a = new Vector3(-po.x * w.width, -po.y * w.height);
            Vector3 b = a + new Vector3(w.width, w.height);
            foreach (Vector3 c in new[] { a, b })
            {
                Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(c));
                mMin = Vector2.Min(mMin, p);
                mMax = Vector2.Max(mMax, p);
            }
        }
        if (mMin.x > mMax.x) mMin = mMax = Vector2.zero;
        mBoundsValid = true;
    }

    // x: 0 shows the left edge of the content, 1 the right; y: 0 the top, 1 the bottom. An axis on
    // which the content fits inside the view does not move.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        if (!mBoundsValid) CalculateBounds();
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float cx = mMax.x - mMin.x > clip.z ? Mathf.Lerp(mMin.x + hx, mMax.x - hx, x) : clip.x;
        float cy = mMax.y - mMin.y > clip.w ? Mathf.Lerp(mMax.y - hy, mMin.y + hy, y) : clip.y;
        Vector3 pos = transform.localPosition;
        pos.x += clip.x - cx;
        pos.y += clip.y - cy;
        transform.localPosition = pos;
        Vector4 b = p.baseClipRegion;
        p.clipOffset = new Vector2(cx - b.x, cy - b.y);
    }
}
