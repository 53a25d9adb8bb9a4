/*
 * Shows a counter badge. Setup clamps the value so it is never below zero, writes it to a label,
 * and activates the GameObject only when the value is positive, hiding it at zero. IsEnabled
 * switches the sprite between two colours and turns the tweener on or off, so a visible badge can
 * look inactive without being hidden. Awake calls Setup(0), so every instance starts hidden until
 * a positive value is set.
 */
using UnityEngine;

public class Notification : TPBehavior
{
    [SerializeField]
    protected UILabel _amountLbl;

    [SerializeField]
    protected UISprite _sprt;

    [SerializeField]
    protected UITweener _tweener;

    [SerializeField]
    protected Color _enabledColor = Color.white;
    [SerializeField]
    protected Color _disabledColor = Color.white;

    private bool _isEnabled;

    // get properties ------------------------
    public int _Value { get; protected set; }
    // ---------------------------------------

    protected override void Awake()
    {
        base.Awake();
        Setup(0);
    }

    public void Setup(int val, bool forceDontEnable = false)
    {
        // For example, Setup(-3) stores 0 and hides the object.
        if (val < 0)
        {
            val = 0;
        }
        _Value = val;
        if(_Value > 0)
        {
            if(_amountLbl != null)
            {
                _amountLbl.text = val.ToString();
            }
            gameObject.SetActive(true);
            // forceDontEnable keeps the badge visible but gives it the disabled colour and no
            // tween.
            IsEnabled = !forceDontEnable;
        }
        else
        {
            // At zero only visibility changes, and IsEnabled keeps whatever value it had before.
            gameObject.SetActive(false);
        }
    }

    public int Value
    {
        get
        {
            return _Value;
        }
        set
        {
            // The setter always passes forceDontEnable as false, so assigning a positive value
            // also re-enables the look.
            Setup(value);
        }
    }

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            _isEnabled = value;
            if (_isEnabled)
            {
                if(_sprt != null)
                {
                    _sprt.color = _enabledColor;
                }
                if(_tweener != null)
                {
                    _tweener.enabled = true;
                }
            }
            else
            {
                if (_sprt != null)
                {
                    _sprt.color = _disabledColor;
                }
                if (_tweener != null)
                {
                    _tweener.enabled = false;
                }
            }
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Custom Debug
    public NotificationDebug CustomDebug;
    [System.Serializable]
    public class NotificationDebug
    {

    }
}
