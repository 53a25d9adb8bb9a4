/*
 * Builds the action list for a unit using Impaling Jump, Nonchalant Throw, Step Back and
 * Threatening Remark, plus End Turn. Each entry is a skill name with chained checks. Some checks
 * read the unit's own values and others read the selected targets. The constructor adds the
 * entries in order and stores the list in _actions.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyNjall : Strategy
    {
        protected const string __IMPALING_JUMP          = "Impaling Jump";
        protected const string __IMPALING_JUMP_DEBUFF   = "ImpalingJump_Debuff";
        protected const string __NONCHALANT_THROW       = "Nonchalant Throw";
        protected const string __STEP_BACK              = "Step Back";
        protected const string __STEP_BACK_DEBUFF       = "StepBack_Debuff";
        protected const string __THREATENING_REMARK     = "Threatening Remark";
        
        public DataStrategyNjall() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            // Nonchalant Throw needs at least one ally and carries weight 2.
            actions.Add(Strategy.CreateAction(__NONCHALANT_THROW)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .SetWeight(2));
            
            // Impaling Jump and Step Back mirror each other. Each gets 0.1 when a target already
            // has its own debuff above 0, and each gets 2 on a different self row: row 1 for the
            // jump and row 0 for the step.
            actions.Add(Strategy.CreateAction(__IMPALING_JUMP)
                .AddWeightModifierForTargetSelection(__IMPALING_JUMP_DEBUFF, E_GenericComparison.More, 0, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Self, "row", E_GenericComparison.Equal, 1, 2));
                
            actions.Add(Strategy.CreateAction(__STEP_BACK)
                .AddWeightModifierForTargetSelection(__STEP_BACK_DEBUFF, E_GenericComparison.More, 0, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Self, "row", E_GenericComparison.Equal, 0, 2));

            // buffsCount is checked both per target and over all targets. A count of 1 gives 0.1
            // in both, and 3 or more gives 10 per target and 3 overall. A count of 2 passes the
            // constraint but matches none of the four modifiers.
            actions.Add(Strategy.CreateAction(__THREATENING_REMARK)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraintForTargetSelection("buffsCount", E_GenericComparison.More, 0)
                .AddWeightModifierForTargetSelection("buffsCount", E_GenericComparison.Equal, 1, 0.1f)
                .AddWeightModifierForTargetSelection("buffsCount", E_GenericComparison.MoreEqual, 3, 10)
                .AddWeightModifier(E_WeightModifierType.Targets, "buffsCount", E_GenericComparison.Equal, 1, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Targets, "buffsCount", E_GenericComparison.MoreEqual, 3, 3));

            // End Turn requires ap exactly 1.
            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));
    
            _actions = actions;
        }
    }
}
