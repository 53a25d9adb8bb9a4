/*
 * Shows a signed integer, colour-coded, with a name label and optional icon, and floats it by a
 * relative offset. Init stores _negativeIsBad before it assigns Value, because the Value setter
 * reads that flag to pick the colour. TweenTo first completes any running tweener, then moves,
 * waits, and optionally destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class GenericTweeningOffsetValue : TPBehavior
{
    [SerializeField]
    protected UILabel NameLbl;
    [SerializeField]
    protected UILabel ValueLbl;
    [SerializeField]
    protected UISprite IconSprt;

    protected int _value;
    protected bool _tweenFinished;

    protected Tweener _tweener;

    /// <summary>
    /// Chooses which sign shows red: negative values when true, positive values when false.
    /// </summary>
    protected bool _negativeIsBad;

    public bool DestroyOnTweenEnd = true;

    /// <summary>
    /// Check that the name is not too long if it's all uppercase
    /// </summary>
    public bool NameToUpperCase = true;

    public virtual void Init(string name, int value, string iconId, bool negativeIsBad = true)
    {
        if (NameLbl == null || ValueLbl == null)
            return;

        NameLbl.text = NameToUpperCase? name.ToUpper() : name;

        // This must be set before Value is assigned below, because the setter's colour choice
        // depends on it.
        _negativeIsBad = negativeIsBad;

        if (!string.IsNullOrEmpty(iconId))
        {
            IconSprt.spriteName = iconId;
        }
        else
        {
            IconSprt.enabled = false;
        }
        Value = value;
    }

    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            
            // With negativeIsBad true, -3 becomes "[FF0000]-3" and 5 becomes "[119000]+5". Zero is
            // always green and shows as "+0".
            ValueLbl.text = string.Format("{0}{1}{2}", (_value < 0 && _negativeIsBad || _value > 0 && !_negativeIsBad) ? "[FF0000]" : "[119000]", _value >= 0 ? "+" : string.Empty, _value);
        }
    }

    public IEnumerator TweenTo(Vector2 posOffset, float duration, float waitDuration = 0f)
    {
        //End last tween if they are still playing :
        if (_tweener != null)
            _tweener.Complete();

        // OnTweenFinished sets this back to true when the move ends.
        _tweenFinished = false;

        _tweener = _transform.DOLocalMove(new Vector3(posOffset.x, posOffset.y, 0f), duration).SetId(string.Format("{0} Offset Value Tween", this.name)).SetEase(Ease.OutQuint).SetRelative().OnComplete(OnTweenFinished);

        yield return _tweener.WaitForCompletion();

        yield return new WaitForSeconds(waitDuration);

        // The object is destroyed only after both the move and the extra wait are over.
        if (DestroyOnTweenEnd)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }

        yield break;
    }

    virtual public void OnTweenFinished()
    {
        _tweenFinished = true;
    }

    public void FinishInstantly()
    {
        // This only works after TweenTo has assigned _tweener.
        _tweener.Complete();
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [Serializable]
    public class GenericTweeningOffsetValueDebug
    {

    }

    public GenericTweeningOffsetValueDebug CustomDebug;
}
