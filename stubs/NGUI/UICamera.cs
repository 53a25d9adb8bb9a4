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
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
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
}
