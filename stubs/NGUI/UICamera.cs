// Stand-in for NGUI's UICamera (its settings, static event delegates and delegate types, and touch
// input: there are no colliders to hit, so its events name the camera's own object) and
// UIEventListener (only its delegate types are named).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum EventType { World_3D, UI_3D, World_2D, UI_2D }
    public class MouseOrTouch { }
    public class Touch { }

    public delegate bool GetKeyStateFunc(KeyCode key);
    public delegate float GetAxisFunc(string name);
    public delegate bool GetAnyKeyFunc();
    public delegate MouseOrTouch GetMouseDelegate(int button);
    public delegate MouseOrTouch GetTouchDelegate(int id, bool createIfMissing);
    public delegate void RemoveTouchDelegate(int id);
    public delegate void OnScreenResize();
    public delegate void OnCustomInput();
    public delegate void OnSchemeChange();
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);
    public delegate void MoveDelegate(Vector2 delta);
    public delegate int GetTouchCountCallback();
    public delegate Touch GetTouchCallback(int index);

    public static VoidDelegate onDragStart;
    public static VoidDelegate onDragEnd;
    public static BoolDelegate onPress;

    public EventType eventType = EventType.UI_3D;
    public LayerMask eventReceiverMask = -1;
    public bool debug;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;
    public bool autoHideCursor = true;
    const float touchDragThreshold = 40f; // pixels, NGUI's default for touches

    readonly Dictionary<int, Vector2> mPressed = new Dictionary<int, Vector2>();
    readonly HashSet<int> mDragging = new HashSet<int>();

    // A touch that begins is a press; moving more than touchDragThreshold pixels from where it
    // began starts a drag; its end ends the drag (when dragging) and the press.
    void Update()
    {
        if (!useTouch) return;
        foreach (UnityEngine.Touch t in Input.touches)
        {
            int id = t.fingerId;
            if (t.phase == TouchPhase.Began)
            {
                if (mPressed.ContainsKey(id)) continue;
                mPressed[id] = t.position;
                if (onPress != null) onPress(gameObject, true);
            }
            else if (!mPressed.ContainsKey(id)) continue;
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                mPressed.Remove(id);
                if (mDragging.Remove(id) && onDragEnd != null) onDragEnd(gameObject);
                if (onPress != null) onPress(gameObject, false);
            }
            else if (!mDragging.Contains(id) && (t.position - mPressed[id]).magnitude > touchDragThreshold)
            {
                mDragging.Add(id);
                if (onDragStart != null) onDragStart(gameObject);
            }
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);
}
