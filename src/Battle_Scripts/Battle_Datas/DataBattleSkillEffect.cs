/*
 * Base class for one extra effect of a skill, carrying a target choice and an optional row
 * restriction on the caster. Execute skips the effect when the caster is in the wrong row,
 * resolves the targets, then hands them to the subclass's OnExecute. OnExecute records changes
 * into each target's BufferedEffectsResultOnMe rather than applying them directly. Two subclasses
 * queue a row move and a permanent trait.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObdeVo.Battle
{
    public abstract class DataBattleSkillEffect
    {
        /// <summary>
        /// Set to Any by the constructor; the Set methods narrow it and return the instance for
        /// chaining.
        /// </summary>
        public E_BattleRowTargeting _SourceRow { get; protected set; }
        protected readonly E_BattleSkillEffectTargeting _target;

        #region Constructs and Interfaces
        public DataBattleSkillEffect(E_BattleSkillEffectTargeting target)
        {
            this._target = target;
            _SourceRow = E_BattleRowTargeting.Any;
        }

        public DataBattleSkillEffect SetOnlyFromFront()
        {
            _SourceRow = E_BattleRowTargeting.Front;
            return this;
        }
        public DataBattleSkillEffect SetOnlyFromBack()
        {
            _SourceRow = E_BattleRowTargeting.Back;
            return this;
        }

        protected abstract string GetEffectSpecificInfos();
        #endregion

        #region Skill effect execution
        public string GetTooltipText()
        {
            // Combines the subclass details with the targeting name, then wraps the result with
            // the row condition.
            string text = string.Format("{0} ({1})", GetEffectSpecificInfos(), DataLookupBattle.GetSkillEffectTargetingName(_target));
            return DataLookupBattle.GetBattleSkillEffectSourceRowConditionDisplay(this._SourceRow, text);
        }
        
        abstract protected void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars);
        public void Execute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
        {
            if (!IsCharacterInCorrectRow(actorChar))
                return;
            
            // Subclasses always see the resolved list, never the raw skill targets.
            targetChars = GetTargets(actorChar, targetChars);

            OnExecute(actorChar, targetChars);
        }

        /// <summary>
        /// Self gives a new list holding only the actor, and SkillTargets returns the given list
        /// itself, not a copy. Any other value copies the targets and appends the actor, which then
        /// appears twice if it was already a target.
        /// </summary>
        protected List<BattleCharacter> GetTargets(BattleCharacter actorChar, List<BattleCharacter> targetChars)
        {
            if (this._target == E_BattleSkillEffectTargeting.Self)
            {
                List<BattleCharacter> selfTargets = new List<BattleCharacter>();
                selfTargets.Add(actorChar);
                return selfTargets;
            }
            else if (this._target == E_BattleSkillEffectTargeting.SkillTargets)
                return targetChars;
            else
            {
                List<BattleCharacter> selfTargetsAndTargets = new List<BattleCharacter>(targetChars);
                selfTargetsAndTargets.Add(actorChar);
                return selfTargetsAndTargets;
            }
        }

        /// <summary>
        /// Any always passes; Front and Back require the character's gameplay row to match exactly.
        /// </summary>
        protected bool IsCharacterInCorrectRow(BattleCharacter character)
        {
            return ((_SourceRow == E_BattleRowTargeting.Front && character._GameplayRow == E_BattleRow.Front) ||
                (_SourceRow == E_BattleRowTargeting.Back && character._GameplayRow == E_BattleRow.Back) ||
                _SourceRow == E_BattleRowTargeting.Any);
        }
        #endregion
    }

    #region Specific DataBattleSkillEffects...
    /// <summary>
    /// Move to front, move to back or swap.
    /// </summary>
    public class DataBattleSkillEffect_Move : DataBattleSkillEffect
    {
        protected readonly E_MoveTarget _targetSlot;

        #region Constructs and Interfaces
        public DataBattleSkillEffect_Move(E_MoveTarget targetSlot, E_BattleSkillEffectTargeting target)
            : base(target)
        {
            this._targetSlot = targetSlot;
        }
        #endregion

        protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
        {
            targetChars.ForEach(c =>
            {
                // Only characters on a different battle ground from the actor can resist, so
                // allies always receive the move. A resisted move is not queued, only flagged.
                if (c._BattleGround != actorChar._BattleGround && c.BufferedEffectsResultOnMe.HasResistedEffects)
                    c.BufferedEffectsResultOnMe.ContainedSomeNegativeEffectsThatHaveBeenResisted = true;
                else
                    c.BufferedEffectsResultOnMe.Moves.Add(_targetSlot);
            });
        }

        protected override string GetEffectSpecificInfos()
        {
            string text = null;

            if (_targetSlot == E_MoveTarget.Swap)
                text = Localization.Get("BattleSkillEffect_SwapRow");
            else
                text = Localization.Get("BattleSkillEffect_MoveToRow_" + _targetSlot);
            
            return TPHelpers.NguiFormattedColoredStringDisplay(text, DataLookupBattle.GetMoveEffectColor());
        }
    }

    #region Add permanent buff effect
    public class DataBattleSkillEffect_AddPermanentBuff : DataBattleSkillEffect
    {
        protected readonly DataTrait _trait;
        #region Constructs and Interfaces
        public DataBattleSkillEffect_AddPermanentBuff(string traitID, E_BattleSkillEffectTargeting target)
            : base(target)
        {
            // A trait with neither a buff nor a debuff is dropped here, and OnExecute then does
            // nothing.
            this._trait = DataLookup.GetTrait(traitID);
            if(_trait != null && this._trait._BattleBuff == null && this._trait._BattleDebuff == null)
            {
                _trait = null; // Empty trait is useless
            }
        }
        #endregion

        protected override void OnExecute(BattleCharacter actorChar, List<BattleCharacter> targetChars)
        {
            if (_trait == null)
                return;
            foreach (BattleCharacter c in targetChars)
            {
                // Only traits with a debuff can be resisted, and a resisting target gets none of
                // the trait, including any buff it carries. Traits with only a buff always apply.
                // Unlike the move effect, the target's ground is not checked.
                if (_trait._BattleDebuff != null &&  c.BufferedEffectsResultOnMe.HasResistedEffects)
                    c.BufferedEffectsResultOnMe.ContainedSomeNegativeEffectsThatHaveBeenResisted = true;
                else
                    c.BufferedEffectsResultOnMe.Traits.Add(this._trait);
            }
        }


        protected override string GetEffectSpecificInfos()
        {
            return "TODO";
        }
    }
    #endregion
    #endregion
}
