/*
 * Forwards the click, press and hover messages that NGUI sends to this object on to _targetGo,
 * keeping the press and hover flags. Forwarding happens only when a target is assigned and this
 * object's collider is enabled. DontRequireReceiver lets the target lack any of these handlers
 * without an error.
 */
using UnityEngine;

public class SliderThumbnailEventForwarder : TPBehavior
{
    #region Inspector data
    [Space(10)]
    public SliderThumbnailEventForwarderDebug DbgDataSliderThumbnailEventForwarder;
    [System.Serializable]
    public class SliderThumbnailEventForwarderDebug
    {
    }
    #endregion

    #region Serialized private data
    [SerializeField] protected GameObject _targetGo;
    #endregion

    #region Private/protected data
    /// <summary>
    /// A 3D Collider, when present, decides the result even if a Collider2D also exists. With no
    /// collider at all, the result is false and nothing is forwarded.
    /// </summary>
    bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
                return c.enabled;

            Collider2D c2d = GetComponent<Collider2D>();
            return (c2d != null) && c2d.enabled;
        }
    }
    #endregion

    #region Clicks
    void OnClick()
    {
        if ((_targetGo != null) && isColliderEnabled)
            _targetGo.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region Mouse
    void OnPress(bool isPressed)
    {
        if ((_targetGo != null) && isColliderEnabled)
            _targetGo.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
    }

    void OnHover(bool isOver)
    {
        if ((_targetGo != null) && isColliderEnabled)
            _targetGo.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region Others
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
