/*
 * Scriptable asset defining a battle skill: the rows it can be cast from, its lane, ground and row
 * targeting, an attack block with an optional back-row override, and the ID of its list of extra
 * effects. ComputeAttack picks the attack values for the caster's row, and ComputeAttackResult
 * rolls hit, damage and crit from them. ExecuteEffects is a coroutine that resets each involved
 * character's buffered effect result and applies hit-related passives. It then lets each effect
 * write into those buffers and plays the buffered results phase by phase before clearing them.
 * GetTooltipText assembles the localized description shown to the player.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;

namespace ObdeVo.Battle
{
    [CreateAssetMenu(menuName = "ObdeVoGames/Battle Skill", order = 1020, fileName = "New Battle Skill")]
    public class DataBattleSkill : ScriptableObject
    {
        [SerializeField]
        protected E_BattleRow _sourceRow;

        [SerializeField, Header("Targeting")]
        protected E_BattleLaneTargeting _targetLane;
        [SerializeField, Tooltip("if true, remove the caster from the possible targets")]
        protected bool _notTargetSelf;
        [SerializeField]
        protected E_BattleRowTargeting _targetRow;

        /// <summary>
        /// When set, ComputeAttackResult returns an untouched result and the tooltip omits the
        /// attack section.
        /// </summary>
        [SerializeField, Header("Effects")]
        protected bool _noAttack;
        [SerializeField, Tooltip("Defines the attack component of the skill.\nIf any of these values is set to '0', then this skill has NO ATTACK.")]
        protected DataBattleSkillAttack _attack;
        [SerializeField, Tooltip("Overrides the attack component of the skill when the character is in the [Back Row].\nOnly values not set to '0' will be used.\n\nNB: Only used if _sourceRow is 'All' (= skill can be used from both [Front Row] and [Back Row]).")]
        protected DataBattleSkillAttack _attackBackOverride;
        [SerializeField, Tooltip("Overrides the Id of the list of additional effects associated with this battle skill.\n NB: this is an override! If left empty, it will auto use the skill Id instead"), FormerlySerializedAs("_effectsId")]
        protected string _effectsIdOverride;
        [SerializeField, Tooltip("Override the sprite Id to be used as skill icon. If empty, will use the default behaviour (dynamic id using character name and anim index)"), Header("UI")]
        protected string _iconIdOverride;
        [SerializeField, Header("Sound")]
        protected AudioClip _sfxClip;

        [SerializeField, Header("Requirements")]
        protected int _apCost = 1;
        [SerializeField]
        protected E_BattleGroundTargeting _targetGround = E_BattleGroundTargeting.Enemy;

        [SerializeField, Header("Anim")]
        protected int _animIndex = -1;
        
        #region Getters
        public int _ApCost
        {
            get { return _apCost; }
        }

        public string _Name
        {
            get
            {
                // The localization key is derived from the asset name; without an entry, the raw
                // asset name is shown.
                string key = string.Format("BattleSkill_Name_{0}", this.name);
                return Localization.Exists(key) ? Localization.Get(key) : this.name;
            }
        }

        public int _AnimIndex { get { return _animIndex; } }

        /// <summary>
        /// The literal "{0}" is passed as a format argument so it survives as a placeholder for the
        /// character name; anim index 3 gives "UI_Combat_Icons_{0}_Skill_03".
        /// </summary>
        public string _IconIdToBeFormattedWithCharName
        {
            get { return string.IsNullOrEmpty(_iconIdOverride) ? string.Format("UI_Combat_Icons_{0}_Skill_{1}", "{0}", _AnimIndex.ToString("D2")) : _iconIdOverride; }
        }

        public bool _NoAttack
        {
            get { return _noAttack; }
        }

        /// <summary>
        /// Falls back to the asset name when no override is set.
        /// </summary>
        public string _EffectsId
        {
            get { return string.IsNullOrEmpty(_effectsIdOverride) ? this.name : _effectsIdOverride; }
        }

        public E_BattleRow _SourceRow
        {
            get { return _sourceRow; }
        }

        public E_BattleLaneTargeting _TargetLane
        {
            get { return _targetLane; }
        }

        public bool _NotTargetSelf { get { return _notTargetSelf; } }

        public E_BattleGroundTargeting _TargetGround
        {
            get { return _targetGround; }
        }

        public E_BattleRowTargeting _TargetRow
        {
            get { return _targetRow; }
        }

        public AudioClip _SfxClip
        {
            get { return _sfxClip; }
        }
        #endregion

        /// <summary>
        /// The row-dependent attack is computed before the no-attack check, and a no-attack skill
        /// returns the result exactly as constructed.
        /// </summary>
        public DataBattleSkillAttackResult ComputeAttackResult(E_BattleRow casterRow, DataBattleSkillAttack attackOffsets)
        {
            DataBattleSkillAttackResult result = new DataBattleSkillAttackResult();

            DataBattleSkillAttack finalAttack = ComputeAttack(casterRow);
            if (_NoAttack)
                return result;

            // Offsets are added and the sum is clamped again, so buffs cannot push values past
            // what Clamp allows.
            if (attackOffsets != null)
                finalAttack = (finalAttack + attackOffsets).Clamp();

            // Random.Range with integer bounds returns 0 to 99, and the attack lands when the roll
            // is below Hit. Hit 75 lands on 75 of the 100 values, Hit 0 always misses, and Hit 100
            // or more never misses.
            if (UnityEngine.Random.Range(0, 100) >= finalAttack.Hit)
            {
                result.ResultType = E_AttackResultType.Missed;
                return result;
            }
            else
            {
                // Damage and crit are only rolled once the hit lands. The crit roll uses the same
                // 0 to 99 range against Crit.
                result.Damage = TPHelpers.RandomIntInRange(finalAttack.Damage);
                if (UnityEngine.Random.Range(0, 100) < finalAttack.Crit)
                    result.ResultType = E_AttackResultType.Crit;
                else
                    result.ResultType = E_AttackResultType.Damage;

                return result;
            }
        }

        /// <summary>
        /// The buffered results stay set on the characters until the clean-up loop at the end, so
        /// the coroutine has to run to completion.
        /// </summary>
        public IEnumerator ExecuteEffects(BattleCharacter actorChar, List<BattleCharacter> targetChars)
        {
            // Handling of the effects of the skill...
            List<DataBattleSkillEffect> effects = DataBattleSkillEffects.GetEffects(_EffectsId);

            // Handling of the "hit" effects of certain passive skill(s)...
            int hitCount = 0;
            // 1. Store the effect results on the characters
            // NB: if (effects == null) this will also (but uselessly) store the character own effect result
            // NNB: Might return duplicates
            List<BattleCharacter> allInvolvedChars = new List<BattleCharacter>(targetChars);
            // The actor is added so that its own buffered result exists, which the attack-hit buff
            // below writes into.
            if (allInvolvedChars.Contains(actorChar) == false)
                allInvolvedChars.Add(actorChar);
            foreach (BattleCharacter character in allInvolvedChars)
            {
                // Each buffered result is replaced before any effect runs, because the effects add
                // into these results; running effects earlier would write into stale or missing
                // results.
                character.BufferedEffectsResultOnMe = new DataBattleSkillEffectsResult(actorChar, character.ExecuteDebuffResistCheck());

                if (character.BufferedAttackResultOnMe != null && (character.BufferedAttackResultOnMe.ResultType == E_AttackResultType.Damage || character.BufferedAttackResultOnMe.ResultType == E_AttackResultType.Crit))
                {
                    hitCount++;
                    // Damage has already been taken off _Hp here, so adding it back gives the
                    // health before the hit. For example, 30 damage leaving 50 HP checks the tiers
                    // between 80 and 50.
                    DataBattlePassive.TryApplyLowHealthEffects(character, character._Hp + character.BufferedAttackResultOnMe.Damage, character._Hp);
                }
            }
            // 2. If the actor of the skill has the passive effect : 'add an "attack hit" buff...'
            DataBattleBuff attackHitBuff = null;
            if (actorChar._Passive != null)
            {
                DataBattlePassive.StringFlag flag = actorChar._Passive.GetStringFlag(E_BattlePassiveFlagID.AttackHit);
                if (flag != null)
                    attackHitBuff = DataBattleBuffs.GetBuff(flag._Value);
            }
            // 3. ...And add the "attack hit" buff to the actor char if applicable
            if (attackHitBuff != null && hitCount > 0)
            {
                // The buff is paired with the number of characters hit, so hitting three targets
                // records it with a count of three.
                actorChar.BufferedEffectsResultOnMe.Buffs.Add(new KeyValuePair<DataBattleBuff, int>(attackHitBuff, hitCount));
            }

            // Handling of the effects of the skill...
            if (effects != null)
            {
                foreach (DataBattleSkillEffect effect in effects)
                {
                    if (effect != null)
                    {
                        // Effects receive the original targets, not allInvolvedChars. Each effect
                        // resolves its own targets and skips itself when the actor is in the wrong
                        // row.
                        effect.Execute(actorChar, targetChars);
                    }
                }
            }
            
            // The phases are yielded one after another in a fixed order: resisted display, health,
            // purge, moves, buffs, permanent buffs, then guard.
            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.DisplayResistedEffects(); // <=== Cannot be inside DoForEachTargetAndWaitForAll() because it needs [ExecuteDebuffResistCheck()] to have been called on ALL EFFECTS (hence why we had to use "allInvolvedChars")
            });

            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.ExecuteHealthOffsetEffect();
            });

            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.ExecutePurgeEffect();
            });

            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.ExecuteMovesEffects();
            });

            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.ExecuteBuffsEffects();
            });

            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.ExecutePermanentBuffEffects();
            });

            yield return BattleCharacter.DoForEachTargetAndWaitForAll(allInvolvedChars, (c) =>
            {
                return c.ExecuteGuardEffect();
            });

            // clean bufferedOnMe
            foreach (BattleCharacter character in allInvolvedChars)
                character.CleanBufferedSkillResultsOnMe();
            
            yield break;
        }

        /// <summary>
        /// Builds the tooltip as one string: bold name, an optional red row warning, the targeting
        /// text, then attack stats and effect bullets when present. A null character is allowed;
        /// its row becomes None and its attack offsets are zero.
        /// </summary>
        public string GetTooltipText(BattleCharacter character)
        {
            string tooltip = null;

            E_BattleRow characterRow = character != null ? character._GameplayRow : E_BattleRow.None;

            string title = string.Format("[b]{0}[/b]", _Name);

            // Add a warning if character is in the wrong row to use the skill...
            if (character != null && character.CanUseSkillFromCurrentRow(this) == false)
                title = string.Format("{0}\n{1}", title, TPHelpers.NguiFormattedColoredStringDisplay(Localization.Format("BattleSkillSourceRowCondition_CantBeUsed", Localization.Get("BattleSkillSourceRowCondition_"+_sourceRow)),
                    Color.red));
            
            // Enemy ground with the Self lane gets a dedicated text. Every other combination
            // builds a key from lane and ground, adds an optional except-self modifier, and
            // appends the row text.
            if (_targetGround == E_BattleGroundTargeting.Enemy && _targetLane == E_BattleLaneTargeting.Self)
                tooltip = Localization.Get("BattleSkillTargeting_Self");
            else
                tooltip = string.Format("{0}{1}{2}", Localization.Get(string.Format("BattleLaneTargeting_{0}_{1}", _targetLane, _targetGround)),
                    _notTargetSelf ? string.Format(" {0} ", Localization.Get("BattleSkillTargeting_ExceptSelf_Modifier")) : " ",
                    Localization.Get("BattleRowTargeting_" + _targetRow)
                );

            title = string.Format("{0}\n{1}\n{2}", title, Localization.Get("BattleSkillTargeting"), tooltip);

            if (_NoAttack == false)
            {
                title = string.Format("{0}\n\n{1}", title, Localization.Get("BattleSkillAttack_Title"));

                DataBattleSkillAttack attackBuffs = character != null ? character.GetAttackBuffsOffset() : new DataBattleSkillAttack();

                // Both variants get the same character offsets and are clamped. Each stat line is
                // then formatted from the buffed value together with the raw base value.
                DataBattleSkillAttack normalAttack = (this._attack + attackBuffs).Clamp();
                DataBattleSkillAttack backRowAttack = (this._attackBackOverride + attackBuffs).Clamp();

                bool backOverride = false;
                string backOverrideText = null;
                string text = null;
                
                // Hit...
                text = GetHitValueTooltipText(normalAttack, this._attack);
                // The back-row variant is shown only for stats whose override is non-zero,
                // matching the per-stat fallback in ComputeAttack.
                backOverride = (_attackBackOverride.Hit > 0);
                backOverrideText = GetHitValueTooltipText(backRowAttack, _attackBackOverride);
                title = string.Format("{0}\n{1}", title, GetAttackStatTooltipText(Localization.Get("BattleStat_Hit"), text, backOverride, backOverrideText, characterRow));

                // Damage...
                text = GetDamageValueTooltipText(normalAttack, this._attack);
                backOverride = (_attackBackOverride.Damage != Vector2.zero);
                backOverrideText = GetDamageValueTooltipText(backRowAttack, _attackBackOverride);
                title = string.Format("{0}\n{1}", title, GetAttackStatTooltipText(Localization.Get("BattleStat_Dmg"), text, backOverride, backOverrideText, characterRow));

                // Crit...
                text = GetCritValueTooltipText(normalAttack, this._attack);
                backOverride = (_attackBackOverride.Crit > 0);
                backOverrideText = GetCritValueTooltipText(backRowAttack, _attackBackOverride);
                title = string.Format("{0}\n{1}", title, GetAttackStatTooltipText(Localization.Get("BattleStat_Crit"), text, backOverride, backOverrideText, characterRow));
            }

            List<DataBattleSkillEffect> effects = DataBattleSkillEffects.GetEffects(_EffectsId);
            if (effects != null && effects.Count > 0)
            {
                title = string.Format("{0}\n\n{1}", title, Localization.Get("BattleSkillEffect_Title"));

                string effText = null;
                foreach (DataBattleSkillEffect eff in effects)
                {
                    effText = string.Format("• {1}", title, eff.GetTooltipText());
                    // An effect limited to the row the character is not in is shown attenuated.
                    // With a null character the row is None, so nothing is attenuated.
                    if (((eff._SourceRow == E_BattleRowTargeting.Front && characterRow == E_BattleRow.Back) ||
                        (eff._SourceRow == E_BattleRowTargeting.Back && characterRow == E_BattleRow.Front)))
                        title = string.Format("{0}\n{1}", title, DataLookupBattle.AttenuateString(effText));
                    else
                        title = string.Format("{0}\n{1}", title, effText);
                }
            }

            return title;
        }

        protected string GetHitValueTooltipText(DataBattleSkillAttack finalAttack, DataBattleSkillAttack attack)
        {
            return string.Format("{0}%", finalAttack.GetFormattedBuffedHit(attack.Hit));
        }
        protected string GetCritValueTooltipText(DataBattleSkillAttack finalAttack, DataBattleSkillAttack attack)
        {
            return string.Format("{0}%", finalAttack.GetFormattedBuffedCrit(attack.Crit));
        }
        protected string GetDamageValueTooltipText(DataBattleSkillAttack finalAttack, DataBattleSkillAttack attack)
        {
            return string.Format("{0}", finalAttack.GetFormattedBuffedDamage(attack.Damage));
        }
        /// <summary>
        /// With an override, shows "front / back" and attenuates the side that does not match the
        /// character's row; a back-row character sees the front value dimmed. Without one, it is
        /// just "name: value".
        /// </summary>
        protected string GetAttackStatTooltipText(string statName, string normalText, bool backOverride, string backOverrideText = null, E_BattleRow battleRow = E_BattleRow.None)
        {
            if (backOverride)
            {
                string firstText = DataLookupBattle.GetBattleSkillEffectSourceRowConditionDisplay(E_BattleRowTargeting.Front, normalText);
                string secondText = DataLookupBattle.GetBattleSkillEffectSourceRowConditionDisplay(E_BattleRowTargeting.Back, backOverrideText);
                normalText = string.Format("{0} / {1}", battleRow == E_BattleRow.Back ? DataLookupBattle.AttenuateString(firstText) : firstText,
                    battleRow == E_BattleRow.Front ? DataLookupBattle.AttenuateString(secondText) : secondText);
            }
            return string.Format("{0}: {1}", statName, normalText);
        }
        /// <summary>
        /// Starts from the base attack and swaps in each override field separately, only when the
        /// skill is usable from all rows and the caster is in the back row. For example, base Hit
        /// 80 and Crit 10 with override Hit 60 and Crit 0 give a back-row caster Hit 60 and Crit
        /// 10.
        /// </summary>
        public DataBattleSkillAttack ComputeAttack(E_BattleRow characterRow)
        {
            DataBattleSkillAttack attack = new DataBattleSkillAttack();

            bool backOverride = _SourceRow == E_BattleRow.All && characterRow == E_BattleRow.Back;
            attack.Hit = backOverride && _attackBackOverride.Hit > 0 ? _attackBackOverride.Hit : _attack.Hit;
            attack.Damage = backOverride && _attackBackOverride.Damage != Vector2.zero ? _attackBackOverride.Damage : _attack.Damage;
            attack.Crit = backOverride && _attackBackOverride.Crit > 0 ? _attackBackOverride.Crit : _attack.Crit;

            return attack.Clamp();
        }
    }
}
