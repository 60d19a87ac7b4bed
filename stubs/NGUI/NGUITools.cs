// Stand-in for NGUI's helpers: NGUITools (AddChild, Destroy, SetLayer, FindInParents, GetActive,
// MarkParentAsChanged), NGUIMath (pivot offsets, framerate-independent springs) and RealTime.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    // Instantiates the prefab (named "<prefab>(Clone)") under parent with a reset local transform and the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab);
        Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    // The object leaves its parent at once and is destroyed at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is Transform tr) obj = tr.gameObject;
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // Widgets and panels below go look up their panel and root again.
    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIRect r in go.GetComponentsInChildren<UIRect>(true)) r.ParentHasChanged();
    }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

public static class NGUIMath
{
    // x: 0 left, 0.5 centre, 1 right; y: 0 bottom, 0.5 centre, 1 top.
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        int i = (int)pv;
        return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
    }

    // Fraction of the way a spring of this strength covers in deltaTime: each millisecond closes
    // strength/1000 of the remaining distance (deltaTime capped at one second).
    public static float SpringLerp(float strength, float deltaTime)
    {
        int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
        return 1f - Mathf.Pow(Mathf.Clamp01(1f - strength * 0.001f), ms);
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    // velocity is movement per 1/60 s; it decays by strength/1000 each millisecond. Returns the
    // distance covered in deltaTime (capped at one second) and leaves the decayed velocity.
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
        float f = Mathf.Clamp01(1f - strength * 0.001f);
        Vector3 moved = Vector3.zero;
        for (int i = 0; i < ms; i++)
        {
            moved += velocity * 0.06f;
            velocity *= f;
        }
        return moved;
    }
}

// Real (unscaled) time, unaffected by Time.timeScale.
public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
