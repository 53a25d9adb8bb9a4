/*
 * Shows the constant game version in the sibling UILabel, set once at Start, and exposes that
 * label's color as a read/write property.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TPGameVersion : TPBehavior
{
    private UILabel _lbl;

    protected override void Awake() {
        TPFlagsHelper.SetToZero(ref _cacheMask);

        base.Awake();

        if(_lbl == null) {
            _lbl = GetComponent<UILabel>();
        }
    }

    protected void Start() {
        // Only need to assign once
        _lbl.text = Constants.__GAME_VERSION;
    }

    /// <summary>
    /// Needs Awake to have cached _lbl before it is read or written.
    /// </summary>
    public Color Color
    {
        get{
            return _lbl.color;
        }
        set{
            _lbl.color = value;
        }
    }
}
