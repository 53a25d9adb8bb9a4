/*
 * Popup that fades in and out through a TweenAlpha, and counts as visible while the fade runs or
 * while any alpha stays above zero.
 */
using UnityEngine;

[RequireComponent(typeof(TweenAlpha))]
public abstract class FadingPopup : TweeningPopup<TweenAlpha>
{
    #region TweeningPopup
    public override TweenAlpha Tweener
    {
        get
        {
            return _mainTweener as TweenAlpha;
        }
    }

    public override bool _Visible
    {
        get
        {
            return Tweener.enabled || Tweener.value > 0;
        }
    }
    #endregion
}
