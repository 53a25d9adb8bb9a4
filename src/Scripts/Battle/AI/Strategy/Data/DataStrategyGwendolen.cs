/*
 * Lists the actions for a unit using Prayer To Thor, Cleansing, Thor Fury, Two Handed Slash and
 * Cautious Attack, plus End Turn. Each entry chains its own self or target checks and is added in
 * order. The constructor then assigns the list to _actions.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyGwendolen : Strategy
    {
        protected const string __PRAYER_TO_THOR   = "Prayer To Thor";
        protected const string __CLEANSING        = "Cleansing";
        protected const string __THOR_FURY        = "Thor Fury";
        protected const string __TWO_HANDED_SLASH = "Two Handed Slash";
        protected const string __CAUTIOUS_ATTACK  = "Cautious Attack";
        
        public DataStrategyGwendolen() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            // The constraint sets a floor of hp 8, and hp 13 or more adds a modifier of 2. For
            // example, hp 9 passes the constraint but gets no modifier.
            actions.Add(Strategy.CreateAction(__PRAYER_TO_THOR)
                .AddConstraint(E_WeightModifierType.Self, "hp", E_GenericComparison.MoreEqual, 8)
                .AddWeightModifier(E_WeightModifierType.Self, "hp", E_GenericComparison.MoreEqual, 13, 2));
            
            // Thor Fury has no constraint. An ap of 6 or more matches its 1000 modifier, while ap
            // 5 does not.
            actions.Add(Strategy.CreateAction(__THOR_FURY)
                .AddWeightModifier(E_WeightModifierType.Self, "ap", E_GenericComparison.MoreEqual, 6, 1000));
            
            // A charCounts of at least 2 is required per target selection. Exactly 3 targets add a
            // modifier of 100 on top of the base weight of 2.
            actions.Add(Strategy.CreateAction(__TWO_HANDED_SLASH)
                .AddConstraintForTargetSelection("charCounts", E_GenericComparison.MoreEqual, 2)
                .AddWeightModifier(E_WeightModifierType.Targets, "charCounts", E_GenericComparison.Equal, 3, 100)
                .SetWeight(2));
            
            // This is the only entry in this file with no checks and no weight call.
            actions.Add(Strategy.CreateAction(__CAUTIOUS_ATTACK));

            // The debuff count picks one of three modifiers: 1 gives 0.1, 2 gives 0.33, and 3 or
            // more gives 3. A count of 0 fails the constraint above these modifiers.
            actions.Add(Strategy.CreateAction(__CLEANSING)
                .AddConstraint(E_WeightModifierType.Self, "debuffsCount", E_GenericComparison.More, 0)
                .AddWeightModifier(E_WeightModifierType.Self, "debuffsCount", E_GenericComparison.Equal, 1, 0.1f)
                .AddWeightModifier(E_WeightModifierType.Self, "debuffsCount", E_GenericComparison.Equal, 2, 0.33f)
                .AddWeightModifier(E_WeightModifierType.Self, "debuffsCount", E_GenericComparison.MoreEqual, 3, 3));
            
            // End Turn requires ap exactly 1, the same test as the end-turn entries of the other
            // strategies.
            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1));

            _actions = actions;
        }
    }
}
