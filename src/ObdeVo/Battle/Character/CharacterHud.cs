/*
 * Runs the floating HUD for one battle character: it follows the character's transform, shows the
 * name and an HP gauge, previews attack figures when targeted, keeps persistent effect icons in a
 * grid, and plays short pop-up feedbacks. Awake hides the widget with alpha 0 and turns the
 * persistent icons off. Init then binds the character, and SetVisibleAfterBattleInit reveals the
 * HUD. Most display methods are coroutines that end only when their animation does, so callers can
 * sequence them. Pop-up speed follows the BattleManager speed multiplier, and the HUD destroys
 * itself when its character dies.
 */
using System.Collections;
using UnityEngine;

namespace ObdeVo.Battle
{
    public class CharacterHud : TPBehavior
    {
        [SerializeField]
        [Header("General")]
        protected UILabel _nameLbl;
        [SerializeField]
        protected CharacterHpMultiGauge _hpGauge;
        /// <summary>
        /// Panel showing hit, damage and crit figures for a pending attack on this character.
        /// </summary>
        [SerializeField]
        [Header("Targeting")]
        protected TPAnimatedDisplay _targetingUiDisplay;
        [SerializeField]
        protected UILabel _hitChanceLbl;
        [SerializeField]
        protected UILabel _dmgValLbl;
        [SerializeField]
        protected UILabel _critChanceLbl;
        [SerializeField]
        protected UILabel _critMultLbl;
        /// <summary>
        /// Persistent icons, turned on and off by Init and UpdateEffect. _effectsGrid lays out the
        /// ones that are active.
        /// </summary>
        [Header("Effects ('permanent display')")]
        [SerializeField]
        protected UIGrid _effectsGrid;
        [SerializeField]
        protected TPAnimatedDisplay _permanentBuffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _buffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _debuffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _guardDisplay;
        /// <summary>
        /// Pop-ups that are shown once and then hidden again. Their animation speed follows the
        /// battle speed multiplier.
        /// </summary>
        [Header("Effects ('tmp display')")]
        [SerializeField]
        protected TPAnimatedDisplay _resistedDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _newGuardDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _newBuffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _newDebuffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _newPermaBuffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _newPermaDebuffDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _purgeDisplay;
        [SerializeField]
        protected TPAnimatedDisplay _healthOffsetDisplay;

        /// <summary>
        /// Optional. When present, it keeps the HUD over the character with a vertical offset that
        /// depends on the lane.
        /// </summary>
        protected FollowElement _followElement;

        /// <summary>
        /// Set at the end of Init. Targeting and the tooltip handlers read it.
        /// </summary>
        protected BattleCharacter _character;
        protected UIWidget _widget;

        [Space(10f)]
        public CharacterHudDebug DbgDataCharacterHud;
        [System.Serializable]
        public class CharacterHudDebug
        {
        }

        protected override void Awake()
        {
            base.Awake();

            // Alpha 0 keeps the HUD invisible until SetVisibleAfterBattleInit.
            this._widget = this.GetComponent<UIWidget>();
            if (this._widget != null)
            {
                this._widget.alpha = 0f;
            }

            this._followElement = this.GetComponent<FollowElement>();

            // Persistent icons start off; Init may turn the permanent-effects icon back on.
            this.InitEffectsDisplays();

            TPSingleton<BattleManager>.Get(false)._OnOverallSpeedMultChanged.AddListener(this.InitBattleFeedbacksSpeedDependantStuff);
            this.InitBattleFeedbacksSpeedDependantStuff(TPSingleton<BattleManager>.Get(false)._OverallSpeedMult);
        }
        protected void OnDestroy()
        {
            if (TPSingleton<BattleManager>.Get(true) != null)
            {
                TPSingleton<BattleManager>.Get(false)._OnOverallSpeedMultChanged.RemoveListener(this.InitBattleFeedbacksSpeedDependantStuff);
            }
        }

        public void Init(BattleCharacter character)
        {
            if (this._followElement != null)
            {
                this._followElement.Target = character._transform;
                // The vertical offset comes from the character's lane, so HUDs on different lanes
                // can sit at different heights.
                this._followElement.AdditionalOffset.y = character._Lane._CharacterHudOffset;
            }

            if (this._nameLbl != null)
            {
                this._nameLbl.text = character._Name;
            }

            if (this._hpGauge != null)
            {
                this._hpGauge.Init(character);
            }

            if (this._permanentBuffDisplay != null)
            {
                // A single icon covers both permanent buffs and permanent debuffs.
                this.SetDisplayState(this._permanentBuffDisplay, character._HasPermanentBuffs || character._HasPermanentDebuffs);
            }

            // Ties the HUD's lifetime to the character: the death handler destroys this object.
            character._OnDeath.AddListener(this.OnCharacterDeath);

            this._character = character;
        }
        protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
        {
            // All eight pop-ups are used here without null checks, so each must be assigned even
            // though their display methods test for null.
            this._resistedDisplay.SetSpeed(feedbacksSpeedMult);
            this._newBuffDisplay.SetSpeed(feedbacksSpeedMult);
            this._newDebuffDisplay.SetSpeed(feedbacksSpeedMult);
            this._newGuardDisplay.SetSpeed(feedbacksSpeedMult);
            this._newPermaBuffDisplay.SetSpeed(feedbacksSpeedMult);
            this._newPermaDebuffDisplay.SetSpeed(feedbacksSpeedMult);
            this._healthOffsetDisplay.SetSpeed(feedbacksSpeedMult);
            this._purgeDisplay.SetSpeed(feedbacksSpeedMult);
        }
        public void SetVisibleAfterBattleInit()
        {
            if (this._widget != null)
            {
                this._widget.alpha = 1f;
            }
        }

        /// <summary>
        /// Waits for the gauge's full animated update, including its delays and buffer tweens.
        /// </summary>
        public IEnumerator UpdateHp(int newHp)
        {
            if (this._hpGauge != null)
            {
                yield return this._hpGauge.UpdateHpAnimated(newHp);
            }
        }

        public IEnumerator ShowTargeting(BattleCharacter sourceCharacter, DataBattleSkill skill)
        {
            if (this._targetingUiDisplay != null)
            {
                // Stays false when the source or skill is missing or the skill has no attack, and
                // in those cases the panel is hidden.
                bool display = false;
                if (sourceCharacter != null && skill != null)
                {
                    // Base attack from the skill and the source's gameplay data. Its unbuffed Hit,
                    // Damage and Crit are passed to the formatters alongside the buffed figures.
                    DataBattleSkillAttack skillAttack = skill.ComputeAttack(sourceCharacter._GameplayRow);
                    if (!skill._NoAttack)
                    {
                        // The final figures add the attacker's outgoing buff offsets and this
                        // character's incoming ones, then clamp the sum.
                        DataBattleSkillAttack finalAttack = (skillAttack + sourceCharacter.GetAttackBuffsOffset() + this._character.GetAttackOnMeBuffsOffset()).Clamp();
                        if (this._hitChanceLbl != null)
                        {
                            this._hitChanceLbl.text = finalAttack.GetFormattedBuffedHit(skillAttack.Hit);
                        }
                        if (this._dmgValLbl != null)
                        {
                            this._dmgValLbl.text = finalAttack.GetFormattedBuffedDamage(skillAttack.Damage);
                        }
                        if (this._critChanceLbl != null)
                        {
                            this._critChanceLbl.text = finalAttack.GetFormattedBuffedCrit(skillAttack.Crit);
                        }
                        if (this._critMultLbl != null)
                        {
                            // The "0.##" format drops trailing zeros: 1.5 shows as (x1.5), 2 as
                            // (x2) and 1.333 as (x1.33).
                            this._critMultLbl.text = string.Format("(x{0})", sourceCharacter.GetCritMultiplier().ToString("0.##"));
                        }

                        display = true;
                    }
                }
                // Shows or hides the panel and waits for its animation.
                yield return this._targetingUiDisplay.Display(display);
            }
        }
        private void InitEffectsDisplays()
        {
            if (this._permanentBuffDisplay != null)
            {
                this._permanentBuffDisplay.gameObject.SetActive(false);
            }
            if (this._buffDisplay != null)
            {
                this._buffDisplay.gameObject.SetActive(false);
            }
            if (this._debuffDisplay != null)
            {
                this._debuffDisplay.gameObject.SetActive(false);
            }
            if (this._guardDisplay != null)
            {
                this._guardDisplay.gameObject.SetActive(false);
            }
        }

        public IEnumerator UpdateEffect(E_HudEffectType effectType, bool doAdd)
        {
            TPAnimatedDisplay display = null;
            // Maps the effect type to its persistent icon. Types without a case leave display
            // null, and the coroutine ends without doing anything.
            switch (effectType)
            {
                case E_HudEffectType.Buff:
                    display = this._buffDisplay;
                    break;
                case E_HudEffectType.Debuff:
                    display = this._debuffDisplay;
                    break;
                case E_HudEffectType.Guard:
                    display = this._guardDisplay;
                    break;
                case E_HudEffectType.PermanentBuff:
                    display = this._permanentBuffDisplay;
                    break;
            }

            if (display == null)
            {
                yield break;
            }

            if (doAdd)
            {
                // When adding, the icon is activated and the grid repositioned first, so the icon
                // has a slot before it animates in.
                display.gameObject.SetActive(true);
                if (this._effectsGrid != null)
                {
                    this._effectsGrid.Reposition();
                }
                yield return display.Display(true);
            }
            else
            {
                // When removing, the icon animates out first; only then is it deactivated and the
                // grid repositioned to close the gap.
                yield return display.Display(false);
                display.gameObject.SetActive(false);
                if (this._effectsGrid != null)
                {
                    this._effectsGrid.Reposition();
                }
            }
        }
        /// <summary>
        /// Plays the pop-up in and back out; the coroutine ends once it is hidden again.
        /// </summary>
        public IEnumerator DisplayResisted()
        {
            if (this._resistedDisplay != null)
            {
                yield return this._resistedDisplay.Display(true);
                yield return this._resistedDisplay.Display(false);
            }
        }
        public IEnumerator DisplayNewBuff(DataBattleBuff buff)
        {
            if (buff == null)
            {
                yield break;
            }

            // Buffs and debuffs share this method but use different pop-ups, chosen by the buff's
            // own debuff flag.
            TPAnimatedDisplay display = buff._IsDebuff
              ? this._newDebuffDisplay
              : this._newBuffDisplay;

            if (display != null)
            {
                yield return display.Display(true);
                yield return display.Display(false);
            }
        }

        /// <summary>
        /// Each variant checks that the trait carries the matching battle buff or debuff before
        /// running the shared routine with its own pop-up.
        /// </summary>
        public IEnumerator DisplayNewPermaBuff(DataTrait trait)
        {
            if (trait != null && trait._BattleBuff != null)
            {
                yield return DoDisplayNewPermaBuff(trait, this._newPermaBuffDisplay);
            }
        }
        public IEnumerator DisplayNewPermaDebuff(DataTrait trait)
        {
            if (trait != null && trait._BattleDebuff != null)
            {
                yield return DoDisplayNewPermaBuff(trait, this._newPermaDebuffDisplay);
            }
        }

        protected IEnumerator DoDisplayNewPermaBuff(DataTrait trait, TPAnimatedDisplay display)
        {
            if (display != null)
            {
                // The first active UILabel found under the pop-up receives the trait's name.
                UILabel label = display.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = trait._Name;
                }

                yield return display.Display(true);
                yield return display.Display(false);
            }
        }
        public IEnumerator DisplayGuarded()
        {
            if (this._newGuardDisplay != null)
            {
                yield return this._newGuardDisplay.Display(true);
                yield return this._newGuardDisplay.Display(false);
            }
        }
        public IEnumerator DisplayPurge()
        {
            if (this._purgeDisplay != null)
            {
                yield return this._purgeDisplay.Display(true);
                yield return this._purgeDisplay.Display(false);
            }
        }
        public IEnumerator DisplayHealthOffset(int offset)
        {
            if (this._healthOffsetDisplay != null)
            {
                UILabel label = this._healthOffsetDisplay.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    // The text is the HP stat name followed by the raw offset, so a loss prints
                    // with a minus sign (-3) and a gain prints without a plus (5).
                    label.text = string.Format("{0} {1}", DataLookupBattle.GetBuffEffectStatName(E_BuffEffectStat.Hp), offset);
                }

                yield return this._healthOffsetDisplay.Display(true);
                yield return this._healthOffsetDisplay.Display(false);
            }
        }

        /// <summary>
        /// Handler added to the character's death event in Init.
        /// </summary>
        private void OnCharacterDeath()
        {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Shows the permanent-effects tooltip while show is true and a character is bound; any
        /// other call hides the tooltip.
        /// </summary>
        public void OnPermanentBuffTooltip(bool show)
        {
            if (show && this._character != null)
            {
                UITooltip.Show(this._character.GetPermanentBuffTooltip());
            }
            else
            {
                UITooltip.Hide();
            }
        }
        public void OnDebuffTooltip(bool show)
        {
            // Passing true asks the character for its debuff tooltip, while OnBuffTooltip passes
            // false to get the buffs.
            if (show && this._character != null)
            {
                UITooltip.Show(this._character.GetTemporaryBuffTooltip(true));
            }
            else
            {
                UITooltip.Hide();
            }
        }
        public void OnBuffTooltip(bool show)
        {
            if (show && this._character != null)
            {
                UITooltip.Show(this._character.GetTemporaryBuffTooltip(false));
            }
            else
            {
                UITooltip.Hide();
            }
        }
        public void OnGuardTooltip(bool show)
        {
            if (show && this._character != null)
            {
                UITooltip.Show(this._character.GetGuardTooltip());
            }
            else
            {
                UITooltip.Hide();
            }
        }

        /// <summary>
        /// The object is activated before SetState so the state is applied to an active object, and
        /// it is deactivated only after SetState when hiding.
        /// </summary>
        protected void SetDisplayState(TPAnimatedDisplay animatedDisplay, bool display)
        {
            if (display)
            {
                animatedDisplay.gameObject.SetActive(true);
            }

            animatedDisplay.SetState(display);

            if (!display)
            {
                animatedDisplay.gameObject.SetActive(false);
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
