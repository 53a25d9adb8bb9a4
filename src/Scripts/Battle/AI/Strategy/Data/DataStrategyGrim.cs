/*
 * Builds the action list for a unit using Incapacitate, Raining Blood, Piercing Shot and Patient
 * Aim. Some entries pass two skill names to CreateAction, pairing Patient Aim with Piercing Shot
 * or Incapacitate. The constructor adds each entry in order and then assigns the list to _actions.
 * Piercing Shot and Incapacitate also appear alone later in the list. The solo Incapacitate entry
 * repeats the debuff checks of its paired version, while the solo Piercing Shot entry carries no
 * checks.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyGrim : Strategy
    {
        protected const string __INCAPACITATE       = "Incapacitate";
        protected const string __GRIM_SKILL_1_DEBUFF= "GrimSkill1_Debuff";
        protected const string __RAINING_BLOOD      = "Raining Blood";
        protected const string __PIERCING_SHOT      = "Piercing Shot";
        protected const string __PATIENT_AIM        = "Patient Aim";

        public DataStrategyGrim() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
    
            // This front-row move requires cornered 0, allies above 0 and ap exactly 1. It passes
            // a trailing false to OverrideSkillInfos, as the end-turn entry below also does.
            actions.Add(Strategy.CreateAction(__MOVE)
                .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current, false)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 0)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));

            // Raining Blood asks for a charCounts of at least 2 per target selection. Exactly 3
            // adds a Targets modifier of 2 on top of the base weight of 2.
            actions.Add(Strategy.CreateAction(__RAINING_BLOOD)
                .AddConstraintForTargetSelection("charCounts", E_GenericComparison.MoreEqual, 2)
                .AddWeightModifier(E_WeightModifierType.Targets, "charCounts", E_GenericComparison.Equal, 3, 2)
                .SetWeight(2));

            actions.Add(Strategy.CreateAction(__END_TURN)
                .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current, false)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));
    
            // This pairing overrides targeting to any enemy lane and row, and its weight of 6 is
            // the highest fixed weight in this file.
            actions.Add(Strategy.CreateAction(__PATIENT_AIM, __PIERCING_SHOT)
                .OverrideSkillInfos(E_BattleRow.All, E_BattleLaneTargeting.Any, E_BattleGroundTargeting.Enemy, E_BattleRowTargeting.Any)
                .SetWeight(6));
    
            // This pairing uses the same override as the one above but has no SetWeight call. Its
            // debuff checks pass 0.1 per target and 0.5 over all targets when the debuff value is
            // above 0.
            actions.Add(Strategy.CreateAction(__PATIENT_AIM, __INCAPACITATE)
                .OverrideSkillInfos(E_BattleRow.All, E_BattleLaneTargeting.Any, E_BattleGroundTargeting.Enemy, E_BattleRowTargeting.Any)
                .AddWeightModifierForTargetSelection(__GRIM_SKILL_1_DEBUFF, E_GenericComparison.More, 0, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Targets, __GRIM_SKILL_1_DEBUFF, E_GenericComparison.More, 0, 0.5f));
                
            // This entry has no checks or weight, unlike the paired Piercing Shot entry above.
            actions.Add(Strategy.CreateAction(__PIERCING_SHOT));
            
            // This entry has the same debuff checks as the Patient Aim pairing, but without the
            // targeting override.
            actions.Add(Strategy.CreateAction(__INCAPACITATE)
                .AddWeightModifierForTargetSelection(__GRIM_SKILL_1_DEBUFF, E_GenericComparison.More, 0, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Targets, __GRIM_SKILL_1_DEBUFF, E_GenericComparison.More, 0, 0.5f));

            _actions = actions;
        }
    }
}
