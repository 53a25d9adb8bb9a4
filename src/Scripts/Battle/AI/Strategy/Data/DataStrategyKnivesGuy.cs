/*
 * Builds the action list for a knife-wielding unit from Maim, Forward Lunge and Tactical Retreat,
 * plus Move and End Turn. Entries are single skills or two-name pairs passed to CreateAction, each
 * with checks and a fixed weight. The list is assigned to _actions at the end. Forward Lunge alone
 * and Retreat followed by Lunge both carry weight 1000, the highest weight here.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyKnivesGuy : Strategy
    {
        protected const string __MAIM          = "Maim";
        protected const string __MAIM_DEBUFF   = "Maim_Debuff";
        protected const string __FORWARD_LUNGE = "Forward Lunge";
        protected const string __TACTICAL_RETREAT = "Tactical Retreat";

        public DataStrategyKnivesGuy() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            actions.Add(Strategy.CreateAction(__TACTICAL_RETREAT)
                .SetWeight(1));

            actions.Add(Strategy.CreateAction(__FORWARD_LUNGE)
                .SetWeight(1000));

            // This entry pairs Move with End Turn. It requires cornered 1, allies above 0 and ap
            // exactly 2.
            actions.Add(Strategy.CreateAction(__MOVE, __END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 2)
                .SetWeight(5));
                
            // Maim is listed twice with opposite checks on its debuff. A value of 0 gets weight 1
            // and a value above 0 gets weight 0.1, so for a given target at most one of the two
            // entries passes its check.
            actions.Add(Strategy.CreateAction(__MAIM)
                .AddConstraintForTargetSelection(__MAIM_DEBUFF, E_GenericComparison.Equal, 0)
                .SetWeight(1));

            actions.Add(Strategy.CreateAction(__MAIM)
                .AddConstraintForTargetSelection(__MAIM_DEBUFF, E_GenericComparison.More, 0)
                .SetWeight(0.1f));

            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1)
                .SetWeight(1));

             // This front-row move needs ap exactly 1 and allies above 0. Unlike the paired Move
             // entry, it does not check cornered.
             actions.Add(Strategy.CreateAction(__MOVE)
                .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current, false)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .SetWeight(10));


            // The two-name entry lists Tactical Retreat before Forward Lunge.
            actions.Add(Strategy.CreateAction(__TACTICAL_RETREAT, __FORWARD_LUNGE)
                .SetWeight(1000));

            _actions = actions;
        }
    }
}
