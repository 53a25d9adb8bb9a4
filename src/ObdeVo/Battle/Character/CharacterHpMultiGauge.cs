/*
 * Draws a character's HP as two stacked bars of _nbSubdivisions points each: the bottom bar holds
 * the first _nbSubdivisions HP and the top bar holds the next _nbSubdivisions. With 10
 * subdivisions and 14 HP, the bottom bar is full and the top bar is at 0.4. SetupHp sizes the
 * background bars from max HP, decides whether the top bar is shown, then calls UpdateHp to snap
 * the fills. UpdateHpAnimated sets the main fills at once and then tweens the buffer bars behind
 * them, using _hpVal (the last committed HP) as the starting value. The animation delays are
 * rebuilt whenever the battle speed multiplier changes.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace ObdeVo.Battle
{
    public class CharacterHpMultiGauge : TPBehavior
    {
        /// <summary>
        /// Sprite name tables for the top bar. Entry 0 goes to the top background and entry 1 to
        /// the top fill, so each table needs at least two strings.
        /// </summary>
        [SerializeField]
        [Header("Styles")]
        protected DataStringTable _playableCharGaugeSprtnames;
        [SerializeField]
        protected DataStringTable _nonPlayableCharGaugeSprtnames;
        /// <summary>
        /// HP points per bar. It is also the divisor for every fill, so it must stay above zero.
        /// With 10 subdivisions, a max HP of 25 still shows two full backgrounds, because each
        /// background fill is capped at 1.
        /// </summary>
        [SerializeField]
        [Header("Params")]
        protected int _nbSubdivisions = 10;
        /// <summary>
        /// When true, the top bar is hidden while max HP fits in the bottom bar alone (max HP &lt;=
        /// _nbSubdivisions).
        /// </summary>
        [SerializeField]
        protected bool _hideTopGaugeWhenOnlyOneNeeded = true;
        [SerializeField]
        [Header("Anim")]
        protected TweenParams _tweenParams;
        [SerializeField]
        [Header("Refs")]
        protected UILabel _hpLbl;
        [SerializeField]
        protected UILabel _hpMaxLbl;
        [SerializeField]
        protected UILabel _hpSeparatorLbl;
        [SerializeField]
        protected UISprite _hpBottomGauge;
        [SerializeField]
        protected UISprite _hpBottomBufferGauge;
        [SerializeField]
        protected UISprite _hpBottomBgGauge;
        [SerializeField]
        protected UISprite _hpTopGauge;
        [SerializeField]
        protected UISprite _hpTopBufferGauge;
        [SerializeField]
        protected UISprite _hpTopBgGauge;
        [SerializeField]
        protected UIGrid _grid;
        /// <summary>
        /// Object that is switched on and off to show or hide the top bar. When it is left
        /// unassigned, Awake uses the top background gauge's own object.
        /// </summary>
        [SerializeField]
        protected GameObject _topGaugeContainerToDisable;
        /// <summary>
        /// Last HP value committed by UpdateHp or by a finished UpdateHpAnimated. UpdateHpAnimated
        /// reads it as the value before the change.
        /// </summary>
        private int _hpVal;
        /// <summary>
        /// Cached waits, rebuilt by InitBattleFeedbacksSpeedDependantStuff on each speed change so
        /// that the coroutines reuse them instead of allocating a new wait per call.
        /// </summary>
        protected WaitForSeconds _HpAnimDelayWait;
        protected WaitForSeconds _HpAnimPostTweenWait;

        [Space(10f)]
        public CharacterHpMultiGaugeDebug DbgDataCharacterHpMultiGauge;
        [System.Serializable]
        public class CharacterHpMultiGaugeDebug
        {
        }

        protected override void Awake()
        {
            base.Awake();

            if (this._topGaugeContainerToDisable == null)
            {
                this._topGaugeContainerToDisable = this._hpTopBgGauge.gameObject;
            }

            // When a BattleManager is present, the waits follow its speed multiplier and are
            // rebuilt on every change. Otherwise they are built once at speed 1.
            if (TPSingleton<BattleManager>.Get(true) != null)
            {
                TPSingleton<BattleManager>.Get(false)._OnOverallSpeedMultChanged.AddListener(this.InitBattleFeedbacksSpeedDependantStuff);
                this.InitBattleFeedbacksSpeedDependantStuff(TPSingleton<BattleManager>.Get(false)._OverallSpeedMult);
            }
            else
            {
                this.InitBattleFeedbacksSpeedDependantStuff(1f);
            }
        }
        protected void OnDestroy()
        {
            if (TPSingleton<BattleManager>.Get(true) != null)
            {
                // Unsubscribes so the manager's event stops calling into a destroyed gauge.
                TPSingleton<BattleManager>.Get(false)._OnOverallSpeedMultChanged.RemoveListener(this.InitBattleFeedbacksSpeedDependantStuff);
            }
        }
        public void Init(BattleCharacter character)
        {
            // HP is set up first so the bars are sized; the top-bar sprites then depend on whether
            // a human controls the character.
            this.SetupHp(character._HpMax, character._Hp);
            this.SetupTopGaugeAssets(character.IsHumanControlled);
        }

        public void SetupTopGaugeAssets(bool usePlayableCharacterAssets)
        {
            // Sprites are swapped only when the top background and both tables are assigned. The
            // tables are tested through Unity's object-to-bool conversion.
            if (
              this._hpTopBgGauge != null &&
              this._playableCharGaugeSprtnames &&
              this._nonPlayableCharGaugeSprtnames
              )
            {
                DataStringTable stringTable = usePlayableCharacterAssets
                  ? this._playableCharGaugeSprtnames
                  : this._nonPlayableCharGaugeSprtnames;
                this._hpTopBgGauge.spriteName = stringTable._Strings[0];
                this._hpTopGauge.spriteName = stringTable._Strings[1];
            }
        }

        public void SetupHp(int maxHp, int hp)
        {
            if (this._hpMaxLbl != null)
            {
                this._hpMaxLbl.text = maxHp.ToString();
            }
            if (this._hpBottomBgGauge != null)
            {
                // The background shows max HP capped at one bar: max HP 7 with 10 subdivisions
                // gives 0.7, and max HP 14 gives 1.
                this._hpBottomBgGauge.fillAmount = (float)Mathf.Clamp(maxHp, 0, this._nbSubdivisions) / this._nbSubdivisions;
            }
            // The top bar is needed when max HP overflows one bar, or in every case when hiding is
            // disabled.
            bool isTopGaugeActive = maxHp > this._nbSubdivisions || !this._hideTopGaugeWhenOnlyOneNeeded;
            if (isTopGaugeActive)
            {
                if (this._hpTopBgGauge != null)
                {
                    // The top background shows only the overflow: max HP 14 gives clamp(4, 0, 10)
                    // / 10 = 0.4.
                    this._hpTopBgGauge.fillAmount = (float)Mathf.Clamp(maxHp - this._nbSubdivisions, 0, this._nbSubdivisions) / this._nbSubdivisions;
                    // The container is toggled only on a real change of state. The grid and the
                    // separator label's anchors are refreshed because showing or hiding the top
                    // bar changes the layout.
                    if (this._topGaugeContainerToDisable != null && !this._topGaugeContainerToDisable.activeSelf)
                    {
                        this._topGaugeContainerToDisable.SetActive(true);
                        if (this._grid != null)
                        {
                            this._grid.Reposition();
                        }
                        if (this._hpSeparatorLbl != null)
                        {
                            this._hpSeparatorLbl.UpdateAnchors();
                        }
                    }
                }
            }
            else
            {
                if (this._topGaugeContainerToDisable != null && this._topGaugeContainerToDisable.activeSelf)
                {
                    this._topGaugeContainerToDisable.SetActive(false);
                    if (this._grid != null)
                    {
                        this._grid.Reposition();
                    }
                    if (this._hpSeparatorLbl != null)
                    {
                        this._hpSeparatorLbl.UpdateAnchors();
                    }
                }
            }
            // Sets the fills and _hpVal without animation, so the buffers start aligned with the
            // new maximum.
            this.UpdateHp(hp);
        }

        protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
        {
            // The delay shrinks as speed grows: 0.2 s at speed 1 and 0.1 s at speed 2.
            this._HpAnimDelayWait = new WaitForSeconds(.2f / feedbacksSpeedMult);
            this._HpAnimPostTweenWait = new WaitForSeconds(this._tweenParams.PostTweenWaitDuration / feedbacksSpeedMult);
        }

        public void UpdateHp(int hp)
        {
            if (this._hpLbl != null)
            {
                this._hpLbl.text = hp.ToString();
            }

            if (this._hpBottomGauge != null)
            {
                this._hpBottomGauge.fillAmount = (float)Mathf.Clamp(hp, 0, this._nbSubdivisions) / this._nbSubdivisions;
                if (this._hpBottomBufferGauge != null)
                {
                    // Each buffer is set equal to its main fill, so an immediate update leaves no
                    // trailing segment.
                    this._hpBottomBufferGauge.fillAmount = this._hpBottomGauge.fillAmount;
                }
            }

            // The top fill is written only while the top background's own object is active. For
            // example, hp 14 gives (14 - 10) / 10 = 0.4 on top.
            if (this._hpTopBgGauge.gameObject.activeSelf && this._hpTopGauge != null)
            {
                this._hpTopGauge.fillAmount = (float)Mathf.Clamp(hp - this._nbSubdivisions, 0, this._nbSubdivisions) / this._nbSubdivisions;
                if (this._hpTopBufferGauge != null)
                {
                    this._hpTopBufferGauge.fillAmount = this._hpTopGauge.fillAmount;
                }
            }
            this._hpVal = hp;
        }
        public IEnumerator UpdateHpAnimated(int hp)
        {
            // After a short delay the main fills jump to the new value while the buffer fills keep
            // the old one, so the lost or gained part stays visible. After a second delay the
            // buffers are tweened to catch up.
            yield return this._HpAnimDelayWait;

            if (this._hpLbl != null)
            {
                this._hpLbl.text = hp.ToString();
            }

            if (this._hpBottomGauge != null)
            {
                this._hpBottomGauge.fillAmount = (float)Mathf.Clamp(hp, 0, this._nbSubdivisions) / this._nbSubdivisions;
            }

            if (this._hpTopBgGauge.gameObject.activeSelf && this._hpTopGauge != null)
            {
                this._hpTopGauge.fillAmount = (float)Mathf.Clamp(hp - this._nbSubdivisions, 0, this._nbSubdivisions) / this._nbSubdivisions;
            }
            yield return this._HpAnimDelayWait;

            // The signs place the old and new HP relative to one bar's worth. Mathf.Sign returns 1
            // for zero, so HP equal to _nbSubdivisions counts as the top side. With 10
            // subdivisions, going from 15 to 12 stays on top and tweens only the top buffer, to
            // 0.2.
            float beforeSign = Mathf.Sign(this._hpVal - this._nbSubdivisions);
            float afterSign = Mathf.Sign(hp - this._nbSubdivisions);
            if (beforeSign == afterSign)
            {
                bool isTopGauge = beforeSign > 0;
                yield return this.TweenGauge(isTopGauge ? this._hpTopBufferGauge : this._hpBottomBufferGauge, (isTopGauge ? this._hpTopGauge : this._hpBottomGauge).fillAmount, this._tweenParams.Duration);
            }
            else
            {
                // Crossing the boundary, for example from 15 to 5, drains the top buffer to 0 and
                // then the bottom buffer to 0.5. Each tween runs over half the duration, so the
                // tween time matches the single-bar case, although each tween adds its own
                // post-tween wait.
                yield return this.TweenGauge(this._hpTopBufferGauge, this._hpTopGauge.fillAmount, this._tweenParams.Duration * .5f);
                yield return this.TweenGauge(this._hpBottomBufferGauge, this._hpBottomGauge.fillAmount, this._tweenParams.Duration * .5f);
            }
            // _hpVal is committed only after the tweens complete.
            this._hpVal = hp;
        }

        private IEnumerator TweenGauge(UISprite sprt, float targetFill, float duration)
        {
            // The duration is divided by the speed multiplier read at tween time: 0.5 s at speed 2
            // becomes 0.25 s.
            if (TPSingleton<BattleManager>.Get(true) != null)
            {
                duration /= TPSingleton<BattleManager>.Get(false)._OverallSpeedMult;
            }

            // Tweens the sprite's fillAmount through getter and setter closures, from its current
            // value to targetFill, with the configured easing.
            Tween tween = DOTween.To(() =>
            {
                return sprt.fillAmount;

            }, v =>
            {
                sprt.fillAmount = v;

            }, targetFill, duration)
              .SetEase(this._tweenParams.Easing);

            // Waits for the tween to finish so that callers chain tweens in order. The optional
            // pause uses the cached wait.
            yield return tween.WaitForCompletion();

            if (this._tweenParams.PostTweenWaitDuration > 0f)
            {
                yield return this._HpAnimPostTweenWait;
            }
        }
        #region Core Behaviour
        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
        #endregion
    }
}
