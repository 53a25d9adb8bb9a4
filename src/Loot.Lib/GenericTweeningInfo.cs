/*
 * Shows a name label with an optional icon sprite, and animates it by moving its container by a
 * relative offset. Init fills the label and icon. TweenTo builds a DOTween sequence that runs an
 * optional appear tween from EffectsLog, then the move, then a wait and an optional disappear
 * tween, and finally destroys the object if _tweenParams asks for it. FinishInstantly acts on the
 * sequence stored in _tween, so TweenTo must have started first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class GenericTweeningInfo : TPBehavior
{
    [SerializeField]
    protected TweenParams _tweenParams;

    [SerializeField]
    protected UILabel NameLbl;
    [SerializeField]
    protected UISprite IconSprt;
    /// <summary>
    /// Link to the container in charge of moving this tweening element (move it from one state to the next : appear and disappear in our case)
    /// </summary>
    [SerializeField]
    protected Transform _containerTr;
    ///  Link to the audio source that can be played during the tween
    [SerializeField]
    protected AudioSource _tweenSfx;

    [SerializeField]
    [Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [Header("Appear Anim")]
    protected TweenType _appearAnimType;

    [SerializeField]
    [Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    protected TweenType _disappearAnimType;

    protected Tween _tween;

    /// <summary>
    /// If NameLbl is unassigned, the method returns before touching the icon. A null or empty
    /// iconId hides the icon sprite instead of setting its name.
    /// </summary>
    public virtual void Init(string name, string iconId = null)
    {
        if (NameLbl == null)
            return;

        NameLbl.text = name;
        if (!string.IsNullOrEmpty(iconId))
        {
            IconSprt.spriteName = iconId;
        }
        else
        {
            IconSprt.enabled = false;
        }
    }

    /// <summary>
    /// A value of -1 for duration or waitDuration means the value comes from _tweenParams. For
    /// example, with Duration 0.5, TweenTo(new Vector2(0, 50)) moves the container up 50 local
    /// units over 0.5 seconds.
    /// </summary>
    public virtual IEnumerator TweenTo(Vector2 posOffset, float duration = -1f, float waitDuration = -1f)
    {
        Tween tweenToPrepend = null;
        //Get our Tween To Prepend
        if (_appearAnimType != TweenType.None)
        {
            // The appear tween is built here but only added to the sequence after the move, at the
            // Prepend call below.
            tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _appearAnimType, true, 0F, 1F, TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
        }

        if (duration == -1f)
            duration = _tweenParams.Duration;
        if (waitDuration == -1f)
            waitDuration = _tweenParams.PostTweenWaitDuration;

        PlayTweenSfx();

        Sequence seq = DOTween.Sequence();
        _tween = seq;

        // With no container assigned, the object's own transform moves instead. The fallback is
        // stored, so later calls reuse it.
        if (_containerTr == null)
            _containerTr = _transform;

        // SetRelative adds the offset to the current local position. OnTweenFinished fires when
        // this move ends, which is before the post-move wait and the disappear tween.
        seq.Insert(0f, _containerTr.DOLocalMove(new Vector3(posOffset.x, posOffset.y, 0f), duration).SetId(string.Format("{0} Info Tween", this.name)).SetEase(Ease.OutSine).SetRelative().OnComplete(OnTweenFinished));

        if (_appearAnimType != TweenType.None)
        {
            // Prepend puts the appear tween first and delays the move by that tween's length.
            seq.Prepend(tweenToPrepend);
        }

        yield return _tween.WaitForCompletion();

        yield return new WaitForSeconds(waitDuration);

        if (_disappearAnimType != TweenType.None)
        {
            Tween _disappearTween = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _disappearAnimType, false, 1F, 0F, TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);
            // When EffectsLog returns no disappear tween, the method skips the wait and goes
            // straight to cleanup.
            if (_disappearTween != null)
                yield return _disappearTween.WaitForCompletion();
        }

        yield return OnTweenIsCompletelyFinished();
        yield break;
    }

    protected virtual void PlayTweenSfx()
    {
        if (_tweenSfx != null)
        {
            _tweenSfx.Play();
        }
    }

    protected IEnumerator OnTweenIsCompletelyFinished()
    {
        if (_tweenParams.DestroyOnTweenEnd)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        yield break;
    }

    /// <summary>
    /// Override hook that runs when the move tween completes.
    /// </summary>
    virtual public void OnTweenFinished(){}

    public void FinishInstantly()
    {
        // Passing true also fires callbacks, so OnTweenFinished runs and the coroutine's wait
        // resumes at once.
        _tween.Complete(true);
    }
}
