/*
 * Popup that grows and shrinks through a TweenScale. It counts as visible while the tween runs or
 * while all three local scale axes are positive, so a zero on any axis means hidden.
 */
using UnityEngine;

[RequireComponent(typeof(TweenScale))]
public abstract class ScalingPopup : TweeningPopup<TweenScale>
{
    #region TweeningPopup
    public override TweenScale Tweener
    {
        get
        {
            return _mainTweener as TweenScale;
        }
    }

    public override bool _Visible
    {
        get
        {
            return Tweener.enabled
                   || (Tweener.gameObject.transform.localScale.x > 0 && Tweener.gameObject.transform.localScale.y > 0 && Tweener.gameObject.transform.localScale.z > 0);
        }
    }
    #endregion
}
