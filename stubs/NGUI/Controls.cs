// Stand-in for NGUI: buttons, toggles, progress bars/sliders, inputs, popup lists, event listeners/triggers, sounds and tooltips.
// They react to the messages UICamera.Notify sends (OnClick, OnHover, OnPress, OnDrag...) and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = Color.white;
    public Color pressed = Color.grey;
    public Color disabledColor = Color.grey;
    /// <summary>
    /// The hover, pressed and disabled colours and duration are only stored: this stub has no
    /// OnHover or OnPress handlers, while NGUI's UIButtonColor tweens the target's colour to them.
    /// </summary>
    public float duration = 0.2f;
    Color mDefaultColor;
    bool mInitDone;
    bool mEnabled = true;

    protected GameObject target { get { if (tweenTarget == null) tweenTarget = gameObject; return tweenTarget; } }

    // The colour the target widget had when the button was first used.
    public Color defaultColor
    {
        get
        {
            if (!mInitDone) { mInitDone = true; UIWidget w = target.GetComponent<UIWidget>(); mDefaultColor = w != null ? w.color : Color.white; }
            return mDefaultColor;
        }
        set { mInitDone = true; mDefaultColor = value; }
    }

    // Enabled while the component is enabled and its collider (if any) is on; setting it switches the collider.
    public virtual bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            if (c != null) return c.enabled;
            Collider2D c2 = GetComponent<Collider2D>();
            if (c2 != null) return c2.enabled;
            return mEnabled;
        }
        set
        {
            mEnabled = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            Collider2D c2 = GetComponent<Collider2D>();
            if (c2 != null) c2.enabled = value;
        }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;

    public string normalSprite
    {
        get => mNormalSprite;
        set { mNormalSprite = value; UISprite s = target.GetComponent<UISprite>(); if (s != null) s.spriteName = value; }
    }

    void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = prev;
    }
}

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;
    public int group;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    // A grouped toggle can't be switched off through value unless optionCanBeNone (Set can).
    public bool value
    {
        get => mIsActive;
        set { if (value || group == 0 || optionCanBeNone) Set(value); }
    }

    public void Set(bool state, bool notify = true)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (UIToggle t in list.ToArray())
                if (t != null && t != this && t.group == group && t.mIsActive) t.Set(false, notify);
        mIsActive = state;
        if (!notify) return;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }

    void OnClick() { if (enabled) value = !value; }
}

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get => mValue;
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            // Only a sprite foreground is updated, through fillAmount, and fillDirection is
            // ignored; NGUI's progress bar also resizes or crops other foregrounds along
            // fillDirection.
            UIBasicSprite s = foregroundWidget as UIBasicSprite;
            if (s != null) s.fillAmount = v;
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    // Its onChange runs once when it starts (unless another bar's is running), so that what shows its value shows it at once.
    void Start()
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }
}

/// <summary>
/// UISlider adds nothing here, whereas NGUI's slider can be dragged to change its value.
/// </summary>
public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public UILabel label;
    public bool isSelected;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    /// <summary>
    /// Nothing here reads the keyboard, so value changes only through Set or this setter, whereas
    /// NGUI's UIInput takes typed text while selected.
    /// </summary>
    public string value { get => mValue; set => Set(value); }

    public void Set(string value, bool notify = true)
    {
        value ??= "";
        if (mValue == value) return;
        mValue = value;
        if (label != null) label.text = value;
        if (notify) Fire(onChange);
    }

    public void Submit() => Fire(onSubmit);

    void Fire(List<EventDelegate> list)
    {
        UIInput prev = current;
        current = this;
        EventDelegate.Execute(list);
        current = prev;
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public UIAtlas atlas;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue;

    public string value { get => mValue; set => Set(value); }

    /// <summary>
    /// No menu opens on click here; NGUI's popup list shows its items and sets value from the one
    /// chosen.
    /// </summary>
    public void Set(string value, bool notify = true)
    {
        if (mValue == value) return;
        mValue = value;
        if (!notify) return;
        UIPopupList prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}

// Stand-in for the NGUI add-on UIScrollablePopupList: a popup list with a scroll bar.
public class UIScrollablePopupList : UIPopupList
{
    public UIAtlas scrollbarAtlas;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }

    void OnClick() { onClick?.Invoke(gameObject); }
    void OnHover(bool isOver) { onHover?.Invoke(gameObject, isOver); }
    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;
    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDragStart = new List<EventDelegate>();
    public List<EventDelegate> onDrag = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();

    void Fire(List<EventDelegate> list)
    {
        UIEventTrigger prev = current;
        current = this;
        EventDelegate.Execute(list);
        current = prev;
    }

    void OnHover(bool isOver) { Fire(isOver ? onHoverOver : onHoverOut); }
    void OnClick() { Fire(onClick); }
    void OnDragStart() { Fire(onDragStart); }
    void OnDrag(Vector2 delta) { Fire(onDrag); }
    void OnDragEnd() { Fire(onDragEnd); }
    void OnDragOver(GameObject go) { Fire(onDragOver); }
    void OnDragOut(GameObject go) { Fire(onDragOut); }
}

// Sounds are not played: Play() is a no-op holder of the clip.
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public float pitch = 1f;
    public void Play() { }
}

public class UITooltip : MonoBehaviour
{
    public static string text;
    public static bool isVisible;
    /// <summary>
    /// Only text and isVisible are set and nothing is drawn, whereas NGUI's tooltip displays the
    /// text on screen.
    /// </summary>
    public static void Show(string tooltipText) { text = tooltipText; isVisible = !string.IsNullOrEmpty(tooltipText); }
    public static void Hide() { text = null; isVisible = false; }
}
