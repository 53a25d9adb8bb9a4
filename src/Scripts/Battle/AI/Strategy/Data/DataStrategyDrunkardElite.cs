/*
 * Builds the fixed list of candidate actions for one AI-controlled combatant. The constructor
 * starts each entry with Strategy.CreateAction on a skill name, chains checks on named values of
 * the unit itself or of its targets, and then stores the finished list in the inherited _actions
 * field. The list is built once per instance, in the order written. Two of its entries use __MOVE
 * and differ in their checks on "cornered".
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyDrunkardElite : Strategy
    {
        protected const string __DRINKS_ON_ME       = "Drinks On Me";
        /// <summary>
        /// The buff string is passed as the value name to the target-selection calls. It is
        /// separate from the skill name above it.
        /// </summary>
        protected const string __DRINKS_ON_ME_BUFF  = "DrinksOnMe_Buff";
        protected const string __GONE_CLUBBING      = "Gone Clubbing 1";
        protected const string __TRIPLE_FERMENTED_ALE       = "Triple Fermented Ale";
        protected const string __TRIPLE_FERMENTED_ALE_BUFF  = "TripleFermentedAle_Buff";

        public DataStrategyDrunkardElite() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            actions.Add(Strategy.CreateAction(__GONE_CLUBBING)
                .AddWeightModifier(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.Equal, 0, 2));
    
            // This is the first of two __MOVE entries. It overrides the skill infos toward the
            // front row and requires cornered 0, allies above 0 and hp at most 4. The later __MOVE
            // entry requires cornered 1 instead, so no unit can pass the cornered check of both
            // entries at once.
            actions.Add(Strategy.CreateAction(__MOVE)
                .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 0)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraint(E_WeightModifierType.Self, "hp", E_GenericComparison.LessEqual, 4)
                .SetWeight(2));
    
            actions.Add(Strategy.CreateAction(__TRIPLE_FERMENTED_ALE)
                .AddConstraintForTargetSelection(__TRIPLE_FERMENTED_ALE_BUFF, E_GenericComparison.Equal, 0));
    
            // The buff value is compared against fractional thresholds (below 1, at least 0.5, at
            // least 0.3). A value of 0.6 passes all three checks, and 0.4 fails the 0.5 modifier.
            actions.Add(Strategy.CreateAction(__DRINKS_ON_ME)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraintForTargetSelection(__DRINKS_ON_ME_BUFF, E_GenericComparison.Less, 1)
                .AddWeightModifierForTargetSelection(__DRINKS_ON_ME_BUFF, E_GenericComparison.MoreEqual, 0.5f, 0.5f)
                .AddWeightModifierForTargetSelection(__DRINKS_ON_ME_BUFF, E_GenericComparison.MoreEqual, 0.3f, 0.5f));
            
            // Weight 1000 is the highest fixed weight in this file. It applies to the cornered
            // case only.
            actions.Add(Strategy.CreateAction(__MOVE)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .SetWeight(1000));
    
            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));
            
            // The field is set after every entry is added, so _actions receives the whole list in
            // the order written.
            _actions = actions;
        }
    }
}
