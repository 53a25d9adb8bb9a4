/*
 * Shows a character's level rising from an old value to a new one. Init fills the portrait and the
 * label with the old level. TweenTo then runs a DOTween sequence that drains the level gauge,
 * pulses the label and swaps its text to the new level at the end of the pulse. The same sequence
 * pops the label container up from zero scale while moving it. An optional appear tween comes
 * first; a wait and an optional disappear tween follow, and the object may then destroy itself.
 * Timing fields are fractions multiplied by the total duration.
 */
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>Use this type of object when you want to display simple tweens' objects</summary>
public class CharacterLevelUpDisplay : TPBehavior
{
    [System.Serializable]
    public class CharacterLevelUpDisplayDebug
    {

    }

    #region Inspector vars
    #region Tweens
    /// <summary>
    /// Supplies the default duration and post-wait, the label easing, and the flag that decides
    /// destruction at the end.
    /// </summary>
    [SerializeField] private TweenParams _tweenParams;

    /// <summary>
    /// durationLblScale below is used as a length, not an end time: the pulse lasts
    /// durationLblScale*duration, half growing and half shrinking.
    /// </summary>
    [Tooltip("When tween scale for the valueLbl starts. In % of the total duration")]
    [SerializeField] protected float timeStartLblScale;

    [Tooltip("It's the end time of the tween scale. In % of the total duration")]
    [SerializeField] protected float durationLblScale;

    /// <summary>
    /// Start fraction shared by the container's move and its scale-up.
    /// </summary>
    [Tooltip("In % of the total duration. \nValue if for both lbl and container")]
    [SerializeField] protected float timeStartLblMove;

    [Tooltip("It's the end time of the tween move. In % of the total duration")]
    [SerializeField] protected float durationLblMove;

    [Tooltip("It's the end time of the tween move for the container. In % of the total duration")]
    [SerializeField] protected float durationMovingLblScale;

    [Tooltip("The end time of the lvlUp Gauge anim : in % of the total duration")]
    [SerializeField] protected float durationLblGauge;

    [SerializeField] protected UISprite _gaugeLvl;
    [SerializeField] protected UILabel _valueLbl;

    [Tooltip("GameObject that contains the 'sun' fx")]
    [SerializeField] protected UISprite _fxSprite;
    [SerializeField] protected CharacterPortrait _characterPortrait;

    [Tooltip("GameObject that contains the label displaying the offset. \nMostly used in order to create a tween of type move/scale")]
    [SerializeField] protected GameObject _lblsContainer;
    /// <summary>
    /// Added to the container's current local Y, because the move tween is relative.
    /// </summary>
    [SerializeField] protected float _posYOffsetAnim;

    [SerializeField] protected DataAnimationCurve _animationCurve;
    #endregion

    #region Sounds
    [SerializeField] protected AudioSource _tweenSfx;
    #endregion

    #region Anims
    [Header("Appear Anim")]
    [Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [SerializeField] protected TweenType _appearAnimType;

    [Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [SerializeField] protected TweenType _disappearAnimType;
    #endregion
    #endregion

    #region Private vars
    protected int _oldValue;
    /// <summary>
    /// The sequence currently running, completed before a new one is built and by FinishInstantly.
    /// </summary>
    protected Tween _tween;
    #endregion

    #region Debug vars
    //Display Debugs var for the inputs
    public CharacterLevelUpDisplayDebug CustomDebug;
    #endregion

    #region Methods
    /// <summary>
    /// Call before TweenTo so the label shows the old level until the swap callback fires.
    /// </summary>
    public void Init(int oldValue, CharacterEntity charac)
    {
        _oldValue = oldValue;

        //Update charac portrait
        if(_characterPortrait)
        {
            _characterPortrait.SetContent(charac);
        }

        //Values displayed
        if(_valueLbl)
        {
            
            _valueLbl.text = oldValue.ToString();
        }
    }

    /// <summary>Animate the level display from the old value to the new one</summary>
    /// <param name="newLvl">Level displayed once the label scale is done</param>
    /// <param name="duration">Duration of the tween. if <= 0, duration can be ignored.</param>
    public IEnumerator TweenTo(int newLvl, float duration = -1, float waitDuration = -1)
    {
        //Creating appear anim
        Tween tweenToPrepend = null;
        if (_appearAnimType != TweenType.None)
        {
            tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _appearAnimType, true, 0.0f, 1.0f, TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
        }

        // Kill(true) completes the running sequence before killing it, so its label swap still
        // happens before the new sequence replaces it.
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill(true);
        }

        if (duration == -1)
        {
            duration = _tweenParams.Duration;
        }

        if(waitDuration == -1)
        {
            waitDuration = _tweenParams.PostTweenWaitDuration;
        }

        PlayTweenSfx();

        //Creating sequence
        Sequence tweenSeq = DG.Tweening.DOTween.Sequence();
        _tween = tweenSeq;

        //Gauge bg reset
        if(_gaugeLvl)
        {
            // Drains the gauge from its current fill to 0 from the very start, over
            // durationLblGauge*duration.
            tweenSeq.Insert(0, DOTween.To(() => _gaugeLvl.fillAmount, (v) => _gaugeLvl.fillAmount = v, 0, durationLblGauge * duration).SetEase(Ease.InSine));
        }

        //Creating tweens
        if (_valueLbl)
        {
            // Example with duration 2, timeStartLblScale 0.2 and durationLblScale 0.3: the label
            // grows to 1.2 from 0.4s to 0.7s and shrinks back by 1.0s.
            tweenSeq.Insert(timeStartLblScale * duration, _valueLbl.transform.DOScale(1.2f, durationLblScale * duration * 0.5f).SetEase(_tweenParams.Easing).SetLoops(2, LoopType.Yoyo));
            // The callback time is the end of the yoyo pulse, 1.0s in the example above, so the
            // text changes once the label is back at its normal size.
            tweenSeq.InsertCallback(timeStartLblScale * duration + durationLblScale * duration, () => { _valueLbl.text = newLvl.ToString(); });
        }

        if(_lblsContainer)
        {
            tweenSeq.Insert(timeStartLblMove * duration, _lblsContainer.transform.DOLocalMoveY(_posYOffsetAnim, durationLblMove * duration).SetRelative().SetEase(_animationCurve.Curve));
            // Set at once, outside the sequence, so the container stays hidden, also during the
            // appear tween, until its scale-up starts.
            _lblsContainer.transform.localScale = Vector3.zero;
            tweenSeq.Insert(timeStartLblMove * duration, _lblsContainer.transform.DOScale(1, duration * durationMovingLblScale).SetEase(Ease.OutBack));
        }

        //Prepend appear anim
        tweenSeq.Prepend(tweenToPrepend);


        #region Waitings

        //Then, wait for the tween to be over
        yield return _tween.WaitForCompletion();

        // Hold after the sequence ends, before the disappear animation.
        yield return new WaitForSeconds(waitDuration);

        //Creating disappear anim
        if (_disappearAnimType != TweenType.None)
        {
            Tween tweenToFinish = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _disappearAnimType, false, 1.0f, 0.0f, TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);
            if (tweenToFinish != null)
            {
                yield return tweenToFinish.WaitForCompletion();
            }
        }
        
        //Finish tween
        yield return OnTweenIsCompletelyFinished();
        #endregion
    }

    /// <summary>Play the tween sound if one is set</summary>
    protected void PlayTweenSfx()
    {
        if(_tweenSfx != null)
        {
            _tweenSfx.Play();
        }
    }

    /// <summary>Do something when the tween is completely over</summary>
    protected IEnumerator OnTweenIsCompletelyFinished()
    {
        // When destruction is off, the object stays in the scene after the animation and may be
        // reused.
        if (_tweenParams.DestroyOnTweenEnd)
        {
            Destroy(this.gameObject);
        }

        yield break;
    }

    /// <summary>Logic to make when tween is finished</summary>
    public virtual void OnTweenFinished()
    {

    }

    /// <summary>
    /// Complete(true) jumps to the end and fires the sequence's callbacks, so the label still
    /// switches to the new level.
    /// </summary>
    public void FinishInstantly()
    {
        if(_tween != null)
        {
            _tween.Complete(true);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
