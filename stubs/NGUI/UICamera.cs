// Stand-in for NGUI's UICamera (its settings, static event delegates and delegate types, and touch
// input: there are no colliders to hit, so its events name the camera's own object) and UIEventListener (per-object delegates run by the NGUI event
// messages, e.g. OnClick sent with SendMessage).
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

    public static VoidDelegate onClick;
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

    public object parameter;
    public VoidDelegate onClick, onDoubleClick, onDragStart, onDragEnd;
    public BoolDelegate onHover, onPress, onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
    void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        if (l == null) l = go.AddComponent<UIEventListener>();
        return l;
    }
}
