// Stand-in for FXMaker's effect scripts: NcEffectBehaviour and NcEffectAniBehaviour (ResetAnimation
// enables it again), NcUvAnimation and NcCurveAnimation (restarted through
// ResetAnimation) and NcRotation (Reset puts back the starting rotation).
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour { }

public class NcEffectAniBehaviour : NcEffectBehaviour
{
    public void ResetAnimation()
    {
        enabled = true;
    }
}

public class NcUvAnimation : NcEffectAniBehaviour { }

public class NcCurveAnimation : NcEffectAniBehaviour { }

public class NcRotation : NcEffectBehaviour
{
    Quaternion m_qStartRotation;

    void Awake() { m_qStartRotation = transform.localRotation; }

    public void Reset() { transform.localRotation = m_qStartRotation; }
}
