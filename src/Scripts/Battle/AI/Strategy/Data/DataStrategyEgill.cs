/*
 * Sets up the action list for a unit using Axe Swipe, Crippling Slash, Shield Smack and Violent
 * Outburst, plus the shared move and end-turn names. Each entry is a skill name from the constants
 * below with comparisons chained onto it, and the constructor ends by storing the list in
 * _actions. Shield Smack and __MOVE each appear twice. One entry of each pair is general, and the
 * other is tied to cornered equal to 1 with allies above 0.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyEgill : Strategy
    {
        protected const string __AXE_SWIPE = "Axe Swipe";
        protected const string __CRIPPLING_SLASH = "Crippling Slash";
        protected const string __CRIPPLING_SLASH_DEBUFF = "CripplingSlash_Debuff";
        protected const string __SHIELD_SMACK = "Shield Smack";
        protected const string __SHIELD_SMACK_DEBUFF = "ShieldSmack_Debuff";
        protected const string __VIOLENT_OUTBURST = "Violent Outburst";

        public DataStrategyEgill() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            // The constraint sets a floor of hp 8, and the modifier adds a second threshold of 13
            // with value 10. For example, hp 10 passes the first check but not the second, while
            // hp 13 passes both.
            actions.Add(Strategy.CreateAction(__VIOLENT_OUTBURST)
                .AddConstraint(E_WeightModifierType.Self, "hp", E_GenericComparison.MoreEqual, 8)
                .AddWeightModifier(E_WeightModifierType.Self, "hp", E_GenericComparison.MoreEqual, 13, 10));
            
            // The target-selection check asks for a charCounts of at least 2. The Targets modifier
            // singles out exactly 3 with value 100, so a count of 2 passes the check and receives
            // no modifier.
            actions.Add(Strategy.CreateAction(__AXE_SWIPE)
                .AddConstraintForTargetSelection("charCounts", E_GenericComparison.MoreEqual, 2)
                .AddWeightModifier(E_WeightModifierType.Targets, "charCounts", E_GenericComparison.Equal, 3, 100));
            
            // This backward move applies when ap is under 2 and at least one ally remains. With ap
            // 1 and one ally, both constraints hold.
            actions.Add(Strategy.CreateAction(__MOVE)
                .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Less, 2)
                .SetWeight(100));

            actions.Add(Strategy.CreateAction(__CRIPPLING_SLASH)
                .AddWeightModifierForTargetSelection(__CRIPPLING_SLASH_DEBUFF, E_GenericComparison.Equal, 0, 10));

            // The row modifier takes a third argument, 0.1, which the other modifiers in this file
            // omit. The cornered modifier carries 1000.
            actions.Add(Strategy.CreateAction(__SHIELD_SMACK)
                .AddConstraintForTargetSelection(__SHIELD_SMACK_DEBUFF, E_GenericComparison.Equal, 0)
                .AddWeightModifier(E_WeightModifierType.Self, "row", E_GenericComparison.Equal, 1, 100, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1, 1000));

            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));

            // This second Shield Smack entry repeats the debuff check of the first one and adds
            // self checks for cornered 1 and allies above 0, with a fixed weight of 1000.
            actions.Add(Strategy.CreateAction(__SHIELD_SMACK)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraintForTargetSelection(__SHIELD_SMACK_DEBUFF, E_GenericComparison.Equal, 0)
                .SetWeight(1000));
                
            // This second __MOVE entry has no skill-info override and a fixed weight of 100, the
            // same as the earlier back-row move.
            actions.Add(Strategy.CreateAction(__MOVE)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .SetWeight(100));
            
            _actions = actions;
        }
    }
}
