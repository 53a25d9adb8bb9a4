/*
 * Shows the dehydration trait that matches a character's current thirst level, optionally with a
 * shrink-and-grow animation that hides the swap. Refresh compares the cached _thirst with the
 * character's value. It either updates at once through DoRefresh or builds a DOTween sequence that
 * calls DoRefresh at its midpoint, when the transform is at scale zero, and plays an increase or
 * decrease sound. _Tweening tells callers whether that sequence is still running.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ThirstDisplay : TPBehavior
{
        #region Inspector Data

        [SerializeField]
        protected TraitDisplay _traitDisplay;

        [SerializeField]
        protected Transform _tweenedTransform;

        [SerializeField]
        protected Ease _easing;

        [Header("Sound")]
        [SerializeField]
        protected AudioSource _dehydrationIncreaseSfx;

        [SerializeField]
        protected AudioSource _dehydrationDecreaseSfx;

        [SerializeField]
        protected DataAudioClipTable _dehydrationDecreaseFemaleClips;

        [SerializeField]
        protected DataAudioClipTable _dehydrationDecreaseMaleClips;

        #endregion

        /// <summary>
        /// Formatted with the thirst value to build the trait ID looked up on the character, e.g.
        /// thirst 2 gives Dehydration 2.
        /// </summary>
        protected const string DehydrationTraitIdGeneric = "Dehydration {0}";

        /// <summary>
        /// Starts at -1 so the first Refresh with a character whose thirst differs from -1 updates
        /// the display.
        /// </summary>
        protected int _thirst = -1;
        protected CharacterEntity _character;

        protected Sequence _tween;

        #region Debug Data

        [Serializable]
        public class ThirstDisplayDebug
        {
                
        }
        [Space(10f)]
        public ThirstDisplayDebug DbgDataThirstDisplay;

        #endregion

        #region Unity API

        protected override void Awake()
        {
                base.Awake();
        }

        #endregion

        #region Getters / Setters

        public CharacterEntity TargetCharacter
        {
                get { return _character; }
                // Setting a new character neither refreshes nor resets _thirst, so a new character
                // with the same thirst value as the old one isn't redrawn until the value changes.
                set { _character = value; }
        }

        #endregion

        #region Refresh

        public void Refresh(float duration = 0f, float postTweenWaitDuration = 0f)
        {
                // Refresh check
                if (_character != null && _thirst != _character._Thirst)
                {
                        // We animate the refresh
                        if (duration > 0 || postTweenWaitDuration > 0)
                        {
                                // If not tweening already, no not play it again
                                if (_tween == null || !_tween.IsPlaying())
                                {
                                        // The direction is read from the cached value before
                                        // DoRefresh overwrites it. On the first animated refresh
                                        // _thirst is -1, which counts as an increase for any
                                        // thirst of 0 or more.
                                        bool increase = _thirst < _character._Thirst;
                                        
                                        _tween = DOTween.Sequence();

                                        // NOTE : We want to scale on 0 at start and then come back to 1 at the end so that when 
                                        //  we get called back at half duration to refresh, we're at scale zero and no one can see
                                        //  the refreshment.
                                        _tween.Append(_tweenedTransform.DOScale(0f, duration / 2f).SetEase(_easing).SetLoops(2, LoopType.Yoyo));
                                        _tween.InsertCallback(duration / 2f, () => DoRefresh());
                                        // Keeps the sequence playing, and _Tweening true, for
                                        // postTweenWaitDuration more seconds after the scale
                                        // returns.
                                        _tween.AppendInterval(postTweenWaitDuration);

                                        _tween.Play();

                                        PlayTweenSound(increase);
                                }
                                else
                                {
                                        // If already tweening, jump to normal refresh
                                        DoRefresh();
                                }
                        }
                        // We simply refresh the display
                        else
                        {
                                DoRefresh();
                        }
                }
        }

        protected void DoRefresh()
        {
                // Needs a non-null _character. Refresh checks this, but the tween callback runs
                // later with whatever _character holds at that moment.
                _thirst = _character._Thirst;

                // Get target
                CharacterTrait trait = _character._TraitsManager.GetTrait(string.Format(DehydrationTraitIdGeneric, _character._Thirst));

                // Set trait presence
                _traitDisplay.gameObject.SetActive(trait != null);

                // Set trait if found
                if (trait != null)
                {
                        // When no trait matches, the display is hidden and keeps its previous
                        // Trait.
                        _traitDisplay.Trait = trait;
                }
        }

        protected void PlayTweenSound(bool increase)
        {
                // Play tween sounds
                if (increase)
                {
                        // An increase passes no clip table, while a decrease picks the clip table
                        // by the target's _IsMale flag.
                        if (_dehydrationIncreaseSfx != null)
                        {
                                VinlandHelpers.PlayRandomClipOneShot(_dehydrationIncreaseSfx, null);
                        }
                }
                else
                {
                        if (_dehydrationDecreaseSfx != null)
                        {
                                VinlandHelpers.PlayRandomClipOneShot(_dehydrationDecreaseSfx, TargetCharacter._IsMale ? _dehydrationDecreaseMaleClips : _dehydrationDecreaseFemaleClips);
                        }
                }
        }
        

        #endregion

        public bool _Tweening
        {
                // False before any animated refresh and once the sequence has stopped playing.
                get { return _tween != null && _tween.IsPlaying(); }
        }

        #region Debuging

        protected override void DebugInputs()
        {
                base.DebugInputs();
        }

        #endregion
}
