// Stand-in for NGUI: UICamera, the way input reaches UI objects. There is no raycasting: the start program and the tests
// send the events a player's mouse would cause with UICamera.Notify(go, "OnClick", null), Notify(go, "OnHover", true), ...
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    public class MouseOrTouch
    {
        public GameObject current;
        public GameObject last;
        public GameObject pressed;
    }

    public delegate void VoidDelegate(GameObject go);

    public static VoidDelegate onClick;
    public static ControlScheme currentScheme = ControlScheme.Mouse;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1; // -1 left button, -2 right button
    static readonly MouseOrTouch mMouse = new MouseOrTouch();

    public LayerMask eventReceiverMask = -1;

    public static bool IsHighlighted(GameObject go) => go != null && hoveredObject == go;

    // Sends funcName (with obj as its argument, or none when null) to the components of an active object, as NGUI does
    // when the mouse acts on it. OnClick, OnHover(true), OnPress(true) and OnDragOver also put the mouse over go
    // (hoveredObject, currentTouch.current/last) and OnClick first calls the global UICamera.onClick.
    // As NGUI's raycast gives the mouse's events to the topmost collider, a collider covering the whole screen above go
    // (an overlay) takes them instead.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go = Cover(go) ?? go;
        MouseOrTouch prevTouch = currentTouch;
        currentTouch ??= mMouse;
        bool on = obj is bool b && b;
        if (funcName == "OnClick" || funcName == "OnDragOver" || (on && (funcName == "OnHover" || funcName == "OnPress")))
        {
            hoveredObject = go;
            currentTouch.current = currentTouch.last = go;
        }
        if (funcName == "OnPress") currentTouch.pressed = on ? go : null;
        if (funcName == "OnHover" && !on && hoveredObject == go) hoveredObject = null;
        if (funcName == "OnClick") onClick?.Invoke(go);
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        currentTouch = prevTouch;
    }

    // The topmost enabled collider of a widget at least the screen's size above go, if any. The depth of a collider is its
    // panel's (times 1000) plus its widget's; an object outside every panel is in the world, under the whole interface.
    static GameObject Cover(GameObject go)
    {
        GameObject cover = null;
        int top = RaycastDepth(go);
        foreach (UIWidget w in FindObjectsOfType<UIWidget>())
        {
            Collider c = w.GetComponent<Collider>();
            if (c == null || !c.enabled || w.gameObject == go || w.width < Screen.width || w.height < Screen.height) continue;
            int depth = RaycastDepth(w.gameObject);
            if (depth > top) { top = depth; cover = w.gameObject; }
        }
        return cover;
    }

    static int RaycastDepth(GameObject go)
    {
        UIPanel panel = go.GetComponentInParent<UIPanel>();
        UIWidget widget = go.GetComponent<UIWidget>();
        return panel == null ? int.MinValue : panel.depth * 1000 + (widget != null ? widget.depth : 0);
    }
}
