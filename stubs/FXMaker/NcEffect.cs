// Stand-in for FXMaker's effect scripts: NcEffectBehaviour and NcEffectAniBehaviour (an animation
// clock that ResetAnimation restarts), NcUvAnimation (scrolls the renderer's texture offset),
// NcCurveAnimation (moves the object from its start position over a duration) and NcRotation
// (spins the object; Reset puts back the starting rotation).
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour { }

public class NcEffectAniBehaviour : NcEffectBehaviour
{
    protected float m_fStartTime;

    protected float elapsedTime { get { return Time.time - m_fStartTime; } }

    public virtual void ResetAnimation()
    {
        m_fStartTime = Time.time;
        enabled = true;
    }
}

public class NcUvAnimation : NcEffectAniBehaviour
{
    public float m_fScrollSpeed = 5f;
    public float m_fOffsetX;
    public float m_fOffsetY;

    void Start() { ResetAnimation(); }

    void Update() { Apply(); }

    public override void ResetAnimation()
    {
        base.ResetAnimation();
        Apply();
    }

    void Apply()
    {
        Renderer r = GetComponent<Renderer>();
        Material m = r != null ? r.material : null;
        if (m != null) m.mainTextureOffset = new Vector2(Mathf.Repeat(m_fOffsetX + elapsedTime * m_fScrollSpeed, 1f), m_fOffsetY);
    }
}

public class NcCurveAnimation : NcEffectAniBehaviour
{
    public float m_fDelayTime;
    public float m_fDurationTime = 1f;
    public Vector3 m_vPositionValue;
    Vector3 m_vStartPosition;

    void Awake() { m_vStartPosition = transform.localPosition; }

    void Start() { ResetAnimation(); }

    void Update()
    {
        float t = m_fDurationTime > 0f ? Mathf.Clamp01((elapsedTime - m_fDelayTime) / m_fDurationTime) : 1f;
        transform.localPosition = m_vStartPosition + m_vPositionValue * t;
    }

    public override void ResetAnimation()
    {
        base.ResetAnimation();
        transform.localPosition = m_vStartPosition;
    }
}

public class NcRotation : NcEffectBehaviour
{
    // Degrees per second around each axis.
    public Vector3 m_vRotationValue = new Vector3(0f, 360f, 0f);
    public bool m_bWorldSpace;
    Quaternion m_qStartRotation;

    void Awake() { m_qStartRotation = transform.localRotation; }

    void Update() { transform.Rotate(m_vRotationValue * Time.deltaTime, m_bWorldSpace ? Space.World : Space.Self); }

    public void Reset() { transform.localRotation = m_qStartRotation; }
}
