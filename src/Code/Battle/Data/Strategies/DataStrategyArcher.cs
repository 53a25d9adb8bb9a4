/*
 * Defines the archer AI as an ordered list of StrategyAction entries. Each entry is made by
 * CreateAction from a skill name and narrowed with constraints on named values such as "ap",
 * "cornered" and "alliesCounts". __MOVE and __END_TURN come from the base class; the other names
 * are the skill and debuff IDs declared here.
 */
using System.Collections.Generic;



namespace ObdeVo.Battle
{
    public class DataStrategyArcher : Strategy
    {
        protected const string __ARROW_TO_THE_KNEE = "Arrow To The Knee";
        /// <summary>
        /// Arrow To The Knee is only considered for targets whose value for this debuff ID is 0.
        /// </summary>
        protected const string __ARROW_TO_THE_KNEE_DEBUFF = "ArrowToTheKnee_Debuff";
        protected const string __LETHAL_ARROW = "Lethal Arrow";
        protected const string __OPPORTUNISTIC = "Opportunistic";
        protected const string __STRAIGHT_SHOT = "Straight Shot";

        public DataStrategyArcher()
        {
            // The Front-row move needs the archer to be uncornered, to have allies, and to have ap
            // other than __BATTLESTAT_MIN_AP (3). The Back-row end turn weighs 0.5 and applies
            // only at ap 2 or less, and Opportunistic applies only at ap 4 or less.
            _actions = new List<StrategyAction>
            {
                CreateAction(__MOVE)
                    .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "cornered", TPHelpers.E_GenericComparison.Equal, 0)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.More, 0)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.NotEqual, DataLookupBattle.__BATTLESTAT_MIN_AP)
                    .SetWeight(100),

                CreateAction(__LETHAL_ARROW)
                    .SetWeight(100),

                CreateAction(__END_TURN)
                    .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.LessEqual, 2)
                    .SetWeight(0.5f),

                CreateAction(__ARROW_TO_THE_KNEE)
                    .AddConstraintForTargetSelection(__ARROW_TO_THE_KNEE_DEBUFF, TPHelpers.E_GenericComparison.Equal, 0),

                CreateAction(__STRAIGHT_SHOT),

				CreateAction(__OPPORTUNISTIC)
					.AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.LessEqual, 4)

			};
        }
    }
}
