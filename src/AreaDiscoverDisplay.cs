/*
 * Flies a display object's container along a curved path to the map button on the UI while scaling
 * it to a set size, framed by optional appear and disappear animations. Init stores the map
 * button's world center as the destination. TweenTo builds a DOTween sequence from that
 * destination, with move and scale parts placed at fractions of the total duration. It then waits
 * for the sequence, holds for a post-wait, plays the disappear tween and calls the finish step.
 * Init must run before TweenTo, because the path is built from the stored destination.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

/// <summary>Use this type of object when you want to display simple tweens' objects</summary>
public class AreaDiscoverDisplay : GenericTweeningInfo
{
    [System.Serializable]
    public class AreaDiscoverDisplayDebug
    {

    }

    #region Inspector vars
    /// <summary>
    /// Each point is an offset from the destination, scaled per axis by the map button's lossyScale
    /// in TweenTo, so the curve keeps its shape relative to the button when the UI is scaled.
    /// </summary>
    [Tooltip("Path that will be followed by the DLE. \nRelative to target")]
    [SerializeField] protected Vector3[] _path;

    [Header("Display Anim"), SerializeField] protected GameObject _container;
    /// <summary>
    /// Uniform target scale, written to all three axes of the container's localScale.
    /// </summary>
    [SerializeField] protected float _scaleEndValue;
    /// <summary>
    /// Fraction of the duration; with duration 2 and the defaults 0.3 and 0.7, the scale tween
    /// starts at 0.6s and lasts 0.8s.
    /// </summary>
    [Tooltip("The moment when the DLE will start to scale [in % of the total duration]"), Range(0, 1), SerializeField]
    protected float _startScaleTime = 0.3f;

    /// <summary>
    /// The move starts at _startMoveTime*duration and lasts duration*(_endMoveTime-_startMoveTime),
    /// so the start must stay below the end or the move gets no length.
    /// </summary>
    [Tooltip("The moment when the DLE will start to move [in % of the total duration]")]
    [Range(0, 1), SerializeField] protected float _startMoveTime;

    [Tooltip("The moment when the DLE will end his scale anim [in % of the total duration]")]
    [Range(0, 1), SerializeField]
    protected float _endScaleTime = 0.7f;

    [SerializeField] protected Ease _easeScale = Ease.OutQuint;

    [Tooltip("The moment when the DLE will end his move anim [in % of the total duration]")]
    [Range(0, 1), SerializeField] protected float _endMoveTime = 1f;
    [SerializeField] protected Ease _easeMove = Ease.OutQuint;
    #endregion

    #region Private vars
    //Var by var
    protected Vector3 _destinationPos;
    #endregion

    #region Debug vars
    [Space(10)]
    //Objects debugs
    public AreaDiscoverDisplayDebug DbgDataAreaDiscoverDisplay;
    #endregion

    #region Methods
    /// <summary>
    /// The destination is captured once here; if the map button moves later, the tween still heads
    /// to this stored point.
    /// </summary>
    public override void Init(string name, string iconId = null)
    {
        base.Init(name, iconId);

        //Get destination = position of mapBtn on UI
        _destinationPos = TPSingleton<Logic>.Get().ButtonsRef.MapBtn.GetComponent<UISprite>().worldCenter;
    }

    /// <summary>Tween to a specific direction with a specific speed, or with a specific duration</summary>
    /// <param name="PosOffset">Dir to tween to and speed (magnitude)</param>
    /// <param name="duration">Duration of the tween. if <= 0, duration can be ignored.</param>
    public override IEnumerator TweenTo(Vector2 posOffset, float duration = -1, float waitDuration = -1)
    {
        //Creating appear anim
        Tween tweenToPrepend = null;
        // The appear tween is created now but only added in front of the sequence after the move
        // and scale parts are inserted.
        if(_appearAnimType != TweenType.None)
        {
            tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _appearAnimType, true, 0.0f, 1.0f, TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
        }

        // Only the exact value -1 is replaced by the configured duration; any other value, zero
        // included, is used as given.
        if (duration == -1)
        {
            duration = _tweenParams.Duration;
        }

        if (waitDuration == -1)
        {
            waitDuration = _tweenParams.PostTweenWaitDuration;
        }

        PlayTweenSfx();

        //Creating sequence
        Sequence tweenSeq = DG.Tweening.DOTween.Sequence();
        // _tween holds this sequence for the wait below. In skip mode or without a container, no
        // move or scale is added, so the sequence holds at most the appear tween.
        _tween = tweenSeq;

        //Creating tweens
        if (_container != null && TPSingleton<EffectsLog>.Get()._DynamicLogSkipMode == false)
        {
            //Create path for tween
            Vector3[] path = new Vector3[_path.Length + 1]; //Path + destination
            // i is declared outside the loop so that it equals _path.Length afterwards, the last
            // slot; with 3 offsets the array has 4 points and path[3] is the destination.
            int i = 0;
            for (i = 0; i < _path.Length; i++)
            {
                path[i] = _destinationPos + Vector3.Scale(_path[i], TPSingleton<Logic>.Get().ButtonsRef.MapBtn.transform.lossyScale);

            }

            path[i] = _destinationPos;

            //Setting pos
            tweenSeq.Insert(_startMoveTime * duration, _container.transform.DOPath(path, duration * (_endMoveTime - _startMoveTime), PathType.CatmullRom, PathMode.Ignore).SetEase(_easeMove));

            //Setting size
            tweenSeq.Insert(duration * _startScaleTime, DOTween.To(() => { return _container.transform.localScale; },
                (v) => { _container.transform.localScale = v; }, new Vector3(_scaleEndValue, _scaleEndValue, _scaleEndValue), duration * (_endScaleTime - _startScaleTime)).SetEase(_easeScale));
        }
        
        //Prepend appear anim
        if(_appearAnimType != TweenType.None)
        {
            // Prepend pushes every inserted tween later by the appear tween's length, so the
            // percentage timings count from the end of the appear animation.
            tweenSeq.Prepend(tweenToPrepend);
        }


        #region Waitings

        //Then, wait for the tween to be over
        yield return _tween.WaitForCompletion();

        // Extra hold after the sequence ends, before the disappear animation starts.
        yield return new WaitForSeconds(waitDuration);

        //Creating disappear anim
        if (_disappearAnimType != TweenType.None)
        {
            Tween tweenToFinish = TPSingleton<EffectsLog>.Get().TweenForType(this.gameObject, _disappearAnimType, false, 1.0f, 0.0f, TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);
            // When TweenForType returns no tween, there is nothing to wait on and the coroutine
            // goes straight to the finish step.
            if (tweenToFinish != null)
            {
                yield return tweenToFinish.WaitForCompletion();
            }
        }

        //Finish tween
        yield return OnTweenIsCompletelyFinished();
        #endregion
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
