/*
 * Moves a SceneScrollScript's position toward a target with NGUI's spring interpolation, then
 * snaps to the target, notifies listeners and disables itself. Begin reuses or adds the component,
 * sets the target, scroll view and strength, and clears onFinished, so callers must attach their
 * handler afterwards. The stop threshold is computed on the first Update after enabling from the
 * starting distance, so when it finishes depends on how far the move was.
 */
using UnityEngine;

public class NxSceneSpringPosition : MonoBehaviour
{
    static public NxSceneSpringPosition current;


    private float mThreshold;
    private SceneScrollScript mSv;
    /// <summary>
    /// Target position towards which the object will be pulled.
    /// </summary>

    public Vector3 target = Vector3.zero;

    /// <summary>
    /// Strength of the spring. The higher the value, the faster the movement.
    /// </summary>

    public float strength = 10f;

    public bool ignoreTimeScale;

    [SerializeField][HideInInspector]
    private GameObject eventReceiver;
    [SerializeField][HideInInspector]
    public string callWhenFinished;

    void Start()
    {

    }


    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;

        if (this.mThreshold == 0f)
        {
            // The threshold is 0.00001 of the squared starting distance: a 200 unit move gives
            // 40000*0.00001 = 0.4, so the spring stops within about 0.63 units. If the start
            // already equals the target the threshold stays zero, and the check below still
            // finishes because 0 >= 0.
            this.mThreshold = (this.target - this.mSv.position).sqrMagnitude * 0.00001f;
        }

        this.mSv.position = NGUIMath.SpringLerp(this.mSv.position, this.target, this.strength, delta);

        if (this.mThreshold >= (target - this.mSv.position).sqrMagnitude)
        {
            this.mSv.position = target;
            this.NotifyListeners();
            this.enabled = false;
        }
    }

    public delegate void OnFinished();

    public OnFinished onFinished;

    private void NotifyListeners()
    {
        // current is set only while the callbacks run, so a handler can see which spring finished.
        current = this;

        if (onFinished != null) 
            onFinished();

        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
        {
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }

        current = null;
    }


    static public NxSceneSpringPosition Begin(SceneScrollScript go, Vector3 pos, float strength)
    {
        NxSceneSpringPosition sp = go.GetComponent<NxSceneSpringPosition>();

        if (sp == null) sp = go.gameObject.AddComponent<NxSceneSpringPosition>();

        sp.target = pos;
        sp.mSv = go;
        sp.strength = strength;
        sp.onFinished = null;

        // Only a disabled spring gets a fresh threshold; retargeting a running spring keeps the
        // threshold from its first start.
        if (!sp.enabled)
        {
            sp.mThreshold = 0f;
            sp.enabled = true;
        }

        return sp;
    }

}
