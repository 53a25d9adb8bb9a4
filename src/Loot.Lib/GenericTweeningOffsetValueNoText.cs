/*
 * Works like the offset value display but has no name label. TweenTo can also shift the start
 * position back by the offset, so the move ends where the object began. The Value setter colours
 * the number by sign, using the _negativeIsBad flag that Init sets first. TweenTo completes any
 * earlier tweener before it starts a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class GenericTweeningOffsetValueNoText : TPBehavior
{
    [SerializeField]
    protected UILabel ValueLbl;
    [SerializeField]
    protected UISprite IconSprt;
    
    protected int _value;
    protected bool _tweenFinished;

    protected Tweener _tweener;

    protected bool _negativeIsBad;

    public bool DestroyOnTweenEnd = true;

    public virtual void Init(int value, string iconId, bool negativeIsBad = true)
    {
        if (ValueLbl == null)
            return;
      
        // This must be set before Value is assigned below, because the setter reads it.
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

            // With negativeIsBad false, 4 shows red as "[FF0000]+4" and -2 shows green as
            // "[119000]-2".
            ValueLbl.text = string.Format("{0}{1}{2}", (_value < 0 && _negativeIsBad || _value > 0 && !_negativeIsBad) ? "[FF0000]" : "[119000]", _value >= 0 ? "+" : string.Empty, _value);
        }
    }

    public IEnumerator TweenTo(Vector2 posOffset, float duration, float waitDuration = 0f, bool alsoOffsetStartPos = false)
    {
        //End last tween if they are still playing :
        if (_tweener != null)
            _tweener.Complete();

        _tweenFinished = false;

        if (alsoOffsetStartPos)
        {
            // With offset (0, 40), the object first drops 40 units, then the relative move raises
            // it 40, so it ends at its original position.
            this.transform.localPosition -= new Vector3(posOffset.x, posOffset.y, 0f);
        }

        // The move is relative to the position after any start offset, and it uses OutQuint
        // easing.
        _tweener = _transform.DOLocalMove(new Vector3(posOffset.x, posOffset.y, 0f), duration).SetId(string.Format("{0} Offset Value Tween", this.name)).SetEase(Ease.OutQuint).SetRelative().OnComplete(OnTweenFinished);

        yield return _tweener.WaitForCompletion();

        yield return new WaitForSeconds(waitDuration);

        // Destruction waits for both the move and waitDuration.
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
}
