using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

/// <summary>
/// Shows the result of a trait heal attempt as a success or failure check mark. On success it then
/// plays the given trait's display.
/// </summary>
public class HealTraitDisplay : TPBehavior
{
    [SerializeField]
    private TweenParams _tweenParams;

    [SerializeField]
    private TraitDisplay _traitDisplay;

    [SerializeField]
    protected UILabel _resultLbl;

    /// <summary>
    /// Link to the container in charge of moving this tweening element (move it from one state to the next : appear and disappear in our case)
    /// </summary>
    [SerializeField]
    protected GameObject _container;
    /// <summary>
    /// The amount we will add to the position in Y (with a tween) to the Container
    /// </summary>
    [SerializeField]
    [Tooltip("The amount we will add to the position in Y (with a tween) to the Container")]
    protected float _posYOffsetAnim;

    /// <summary>
    /// Link to a game object that is in fact another DLE : give trait. 
    /// Only displayed if the heal is successfull
    /// </summary>
    [SerializeField]
    [Tooltip("Link to a game object that is in fact another DLE : give trait. \nOnly displayed if the heal is successfull")]
    protected GameObject _traitDisplayContent;

    /// <summary>
    /// Tween move end time for the container. 
    /// Value is in percent of the total duration    
    /// </summary>    
    [SerializeField]
    [Tooltip("Tween move end time for the container. \nValue is in percent of the total duration")]
    protected float _moveDuration = .2f;
    /// <summary>
    /// Tween scale end time for the container. 
    /// Value is in percent of the total duration    
    /// </summary>
    [SerializeField]
    [Tooltip("Tween scale end time for the container. \nValue is in percent of the total duration")]
    protected float _scaleDuration = .2f;

    [SerializeField]
    protected Ease _easePos;
    [SerializeField]
    protected Ease _easeScale;

    /// <summary>
    /// Rotation value for the check animation
    /// </summary>
    [SerializeField]
    [Header("CheckAnimation")]
    protected float _rotationOffset = 120;

    /// <summary>
    /// Rotation tween end for the check gameObject. 
    /// Value is based on the <see cref="_scaleDuration"/> 
    /// </summary>
    [SerializeField]
    [Tooltip("Rotation tween end for the check gameObject. \nValue is based on the _scaleDuration")]
    protected float _rotationDuration = .7f;

    [SerializeField]
    protected GameObject _failedCheckGo;
    [SerializeField]
    protected GameObject _successCheckGo;
    
    [SerializeField]
    [Header("Sound")]
    protected AudioSource _successSfx;
    [SerializeField]
    protected AudioSource _failSfx;

    [SpaceAttribute(10)]
    public HealTraitDisplayDebug DbgDataHealTraitDisplay;

    protected Tween _tween;

    [SerializeField]
    [Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [Header("Appear Anim")]
    protected TweenType _appearAnimType;

    [SerializeField]
    [Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    protected TweenType _disappearAnimType;

    protected CharacterTrait _trait;
  
    public void Init(CharacterTrait trait)
    {
        _trait = trait;
    }

    /// <summary>
    /// A null trait counts as a failed heal and keeps any trait set by Init.
    /// </summary>
    public IEnumerator AnimateHealTraitDisplay(CharacterTrait trait)
    {
        //First override the trait :
        if (trait != null)
        {
            _trait = trait;
        }

        //reset the scale to 1 just in case : 
        this.transform.localScale = Vector3.one;

        yield return TweenTo(trait != null);

        yield break;
    }

    /// <summary>
    /// -1 is the only value that falls back to _tweenParams.
    /// </summary>
    public IEnumerator TweenTo(bool succeedToHeal, float duration = -1f, float waitDuration = -1f)
    {
        Tween tweenToPrepend = null;
        //Get our Tween To Prepend
        if (_appearAnimType != TweenType.None)
        {
            tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _appearAnimType, true, 0F, 1F, TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
        }

        if (duration == -1f)
            duration = _tweenParams.Duration;
        if (waitDuration == -1f)
            waitDuration = _tweenParams.PostTweenWaitDuration;

        PlayTweenSfx(succeedToHeal);

        Sequence seq = DOTween.Sequence();
        _tween = seq;

        // Starting at zero makes the relative DOScale below end at exactly one.
        _container.transform.localScale = Vector3.zero;

        //Move the container : 
        seq.Insert(0f, _container.transform.DOScale(Vector3.one, duration * _moveDuration).SetRelative().SetEase(_easePos));
        // Scale and move both use _moveDuration and _easePos.
        seq.Insert(0f, _container.transform.DOLocalMoveY(_posYOffsetAnim, duration * _moveDuration).SetRelative().SetEase(_easePos));

        _resultLbl.text = Localization.Get("TraitHealCheck");
        if (succeedToHeal)
        {
            _traitDisplay.Trait = _trait;

            _successCheckGo.transform.localEulerAngles = new Vector3(0f, 0f, _rotationOffset);

            // Timeline example with duration 2 and the default fractions: rotate from 0.2s for
            // 0.28s, scale to 1.2 from 0.2s to 0.4s, then back to 1 from 0.4s to 0.6s.
            seq.Insert(duration * _moveDuration * 0.5f, _successCheckGo.transform.DOLocalRotate(Vector3.zero, duration * _scaleDuration * _rotationDuration));
            seq.Insert(duration * _moveDuration * 0.5f, _successCheckGo.transform.DOScale(1.2f, duration * _scaleDuration * 0.5f).SetEase(_easeScale));
            seq.Insert(duration * _scaleDuration * 0.5f + duration * _moveDuration * 0.5f, _successCheckGo.transform.DOScale(1f, duration * _scaleDuration * 0.5f).SetEase(_easeScale));
            // Fires at duration * _scaleDuration * 0.75, with no move offset: 0.3s in that
            // example. The coroutine runs on this behaviour, so destroying this object stops it.
            seq.InsertCallback(duration * _scaleDuration * 0.75f, delegate
            {
                StartCoroutine(_traitDisplay.TweenTo(1f - duration * _moveDuration, waitDuration * 2f, false));
            });
            seq.InsertCallback(duration * _scaleDuration * 0.75f, delegate
            {
                _traitDisplayContent.SetActive(true);
            });

            //Add an interval at the end : 
            seq.AppendInterval(duration - (duration * _scaleDuration + duration * _moveDuration));
        }
        else
        {
            // Same timing as the success branch, without the trait display.
            _failedCheckGo.transform.localEulerAngles = new Vector3(0f, 0f, _rotationOffset);
            
            seq.Insert(duration * _moveDuration * 0.5f, _failedCheckGo.transform.DOLocalRotate(Vector3.zero, duration * _scaleDuration * _rotationDuration));
            seq.Insert(duration * _moveDuration * 0.5f, _failedCheckGo.transform.DOScale(1.2f, duration * _scaleDuration * 0.5f).SetEase(_easeScale));
            seq.Insert(duration * _scaleDuration * 0.5f + duration * _moveDuration * 0.5f, _failedCheckGo.transform.DOScale(1f, duration * _scaleDuration * 0.5f).SetEase(_easeScale));

            //Add an interval at the end : 
            seq.AppendInterval(duration - (duration * _scaleDuration + duration * _moveDuration));
        }

        if (_appearAnimType != TweenType.None)
        {
            // Prepended after every Insert, so all inserted tweens and callbacks shift by the
            // appear duration.
            seq.Prepend(tweenToPrepend);
        }

        yield return _tween.WaitForCompletion();

        yield return new WaitForSeconds(waitDuration);

        if (_disappearAnimType != TweenType.None)
        {
            // Reassigned so FinishInstantly completes the disappear tween during this phase.
            _tween = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _disappearAnimType, false, 1F, 0F, TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);
            if (_tween != null)
                yield return _tween.WaitForCompletion();
        }

        yield return OnTweenIsCompletelyFinished();
        yield break;
   }

    public void FinishInstantly()
    {
        _traitDisplay.FinishInstantly();
        // Passing true also fires the inserted callbacks that have not run yet.
        _tween.Complete(true);
    }

    protected void PlayTweenSfx(bool success)
    {
        // Nothing plays when the source for that outcome is unassigned.
        if (success && _successSfx != null)
        {
            _successSfx.Play();
        }
        else if(!success && _failSfx != null)
        {
            _failSfx.Play();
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

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [Serializable]
    public class HealTraitDisplayDebug
    {

    }
}
