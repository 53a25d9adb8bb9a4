/*
 * Builds the elite plunderer's action list. It has the same entries, order, checks and weights as
 * the base plunderer strategy, and only the Chop and Axe Throw skill names differ. The constructor
 * adds the entries and assigns the list to _actions. Insult is paired with Chop or Axe Throw, and
 * each pairing requires the Insult debuff at 0 on the target.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyPlundererElite : Strategy
    {
        /// <summary>
        /// Chop and Axe Throw use names with a " 1" suffix.
        /// </summary>
        protected const string __CHOP          = "Chop 1";
        protected const string __AXE_THROW     = "Axe Throw 1";
        /// <summary>
        /// Insult and its debuff keep the base plunderer strings, so the debuff checks here compare
        /// the same named value.
        /// </summary>
        protected const string __INSULT        = "Insult";
        protected const string __INSULT_DEBUFF = "Insult_Debuff";
        
        public DataStrategyPlundererElite() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            actions.Add(Strategy.CreateAction(__CHOP)
                .SetWeight(2));
                
            // This pairing targets the enemy front row and carries weight 2.5, above the 2 of
            // plain Chop.
            actions.Add(Strategy.CreateAction(__INSULT, __CHOP)
                .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Any, E_BattleGroundTargeting.Enemy, E_BattleRowTargeting.Front, false)
                .AddConstraintForTargetSelection(__INSULT_DEBUFF, E_GenericComparison.Equal, 0)
                .SetWeight(2.5f));
                
            // This backward move has no checks and a weight of 3.
            actions.Add(Strategy.CreateAction(__MOVE)
                .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current, false)
                .SetWeight(3));
                
            // The row check passes 0.66 and 0.33, and the Insult pairing below repeats it.
            actions.Add(Strategy.CreateAction(__AXE_THROW)
                .AddWeightModifierForTargetSelection("row", E_GenericComparison.Equal, 1, 0.66f, 0.33f)
                .SetWeight(1));

            actions.Add(Strategy.CreateAction(__INSULT, __AXE_THROW)
                .AddConstraintForTargetSelection(__INSULT_DEBUFF, E_GenericComparison.Equal, 0)
                .AddWeightModifierForTargetSelection("row", E_GenericComparison.Equal, 1, 0.66f, 0.33f)
                .SetWeight(2));

             // This cornered move needs allies above 0 and carries weight 1000, the highest in
             // this file.
             actions.Add(Strategy.CreateAction(__MOVE)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .SetWeight(1000));

            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));

            // Insult alone requires ap exactly 1 and no Insult debuff on the target.
            actions.Add(Strategy.CreateAction(__INSULT)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1)
                .AddConstraintForTargetSelection(__INSULT_DEBUFF, E_GenericComparison.Equal, 0));
    
            _actions = actions;
        }
    }
}
