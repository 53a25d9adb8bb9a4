/*
 * Defines the drunkard AI as an action list built in the constructor. It mixes an attack, two
 * buffing skills whose buff IDs serve as constraint keys, and two moves.
 */
using System.Collections.Generic;




namespace ObdeVo.Battle
{
    public class DataStrategyDrunkard : Strategy
    {
        protected const string __DRINKS_ON_ME = "Drinks On Me";
        protected const string __DRINKS_ON_ME_BUFF = "DrinksOnMe_Buff";

        protected const string __GONE_CLUBBING = "Gone Clubbing";

        protected const string __TRIPLE_FERMENTED_ALE = "Triple Fermented Ale";
        protected const string __TRIPLE_FERMENTED_ALE_BUFF = "TripleFermentedAle_Buff";

        public DataStrategyDrunkard()
        {
            // The Front-row move fires only when the drunkard is not cornered, has allies and is
            // at 4 hp or less, with weight 2; the cornered move weighs 1000. Gone Clubbing gains a
            // modifier when no allies remain. Drinks On Me needs an ally and a target whose
            // DrinksOnMe_Buff value is below 1: a value of 0.6 matches both weight modifiers, 0.4
            // matches only the 0.3 one, and 1 excludes the target. Triple Fermented Ale only picks
            // targets whose buff value is 0.
            _actions = new List<StrategyAction>
            {
                CreateAction(__GONE_CLUBBING)
                    .AddWeightModifier(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.Equal, 0, 2, 1),

                CreateAction(__MOVE)
                    .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "cornered", TPHelpers.E_GenericComparison.Equal, 0) 
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.More, 0) 
                    .AddConstraint(E_WeightModifierType.Self, "hp", TPHelpers.E_GenericComparison.LessEqual, 4)
                    .SetWeight(2),

                CreateAction(__TRIPLE_FERMENTED_ALE)
                    .AddConstraintForTargetSelection(__TRIPLE_FERMENTED_ALE_BUFF, TPHelpers.E_GenericComparison.Equal, 0),

                CreateAction(__DRINKS_ON_ME)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.More, 0)
                    .AddConstraintForTargetSelection(__DRINKS_ON_ME_BUFF, TPHelpers.E_GenericComparison.Less, 1f)
                    .AddWeightModifierForTargetSelection(__DRINKS_ON_ME_BUFF, TPHelpers.E_GenericComparison.MoreEqual, 0.5f, 0.5f, 1)
                    .AddWeightModifierForTargetSelection(__DRINKS_ON_ME_BUFF, TPHelpers.E_GenericComparison.MoreEqual, 0.3f, 0.5f, 1),

                CreateAction(__MOVE)
                    .AddConstraint(E_WeightModifierType.Self, "cornered", TPHelpers.E_GenericComparison.Equal, 1) 
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.More, 0) 
                    .SetWeight(1000),

                CreateAction(__END_TURN)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.Equal, 1)
            };
        }
    }

}
