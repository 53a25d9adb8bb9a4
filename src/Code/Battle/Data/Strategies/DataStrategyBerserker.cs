/*
 * Defines the berserker AI as an action list built in the constructor. Several entries chain two
 * skills into one action, and some skills appear twice with different row overrides and
 * constraints.
 */
using System.Collections.Generic;



namespace ObdeVo.Battle
{
    public class DataStrategyBerserker : Strategy
    {
        protected const string __AXE_HACKS = "Axe Hacks";
        /// <summary>
        /// Frenzy and the combined Rage plus Axe Hacks action both weigh 100.
        /// </summary>
        protected const string __FRENZY = "Frenzy";
        protected const string __LARGE_SWING = "Large Swing";
        protected const string __RAGE = "Rage";

        public DataStrategyBerserker()
        {
            // Large Swing needs a charCounts of at least __BATTLEGROUND_MAX_CHARACTER - 1 (2) when
            // picking targets, and it gets weight modifiers at exactly 3 targets and at 6 or more
            // ap. End turn appears twice, Front-row at ap 2 or less and plain at ap 1 or less, so
            // both match at ap 1. The cornered move with allies weighs 1000, the largest weight
            // here.
            _actions = new List<StrategyAction>
            {
                CreateAction(__FRENZY)
                    .SetWeight(100),

                CreateAction(__LARGE_SWING)
                    .AddConstraintForTargetSelection("charCounts", TPHelpers.E_GenericComparison.MoreEqual, DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER - 1)
                    .AddWeightModifier(E_WeightModifierType.Targets, "charCounts", TPHelpers.E_GenericComparison.Equal, DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER, 100, 1f)
                    .AddWeightModifier(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.MoreEqual, 6, 100, 1f),

                CreateAction(__END_TURN)
                    .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.LessEqual, 2),

                CreateAction(__MOVE)
                    .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current),

                CreateAction(__AXE_HACKS)
                    .AddWeightModifier(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.Equal, DataLookupBattle.__BATTLESTAT_MIN_AP, 100, 1f),

                CreateAction(__RAGE, __AXE_HACKS)
                    .SetWeight(100),

                CreateAction(__MOVE)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.More, 0)
                    .AddConstraint(E_WeightModifierType.Self, "cornered", TPHelpers.E_GenericComparison.Equal, 1)
                    .SetWeight(1000),

                CreateAction(__END_TURN)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.LessEqual, 1)
            };
        }
    }
}
