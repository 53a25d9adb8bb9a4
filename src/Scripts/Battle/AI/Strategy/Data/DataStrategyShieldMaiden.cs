/*
 * Builds the action list for a shield-bearing unit from I Protect You, Behind My Shield, Raise
 * Your Shields and Get Out Of The Way, plus Move and End Turn. Each entry chains self checks,
 * target-selection checks or both, and the constructor stores the finished list in _actions. Two
 * entries with weight 1000 share the cornered and ally checks and split on ap at 4. The ap below 4
 * case maps to a plain Move. The ap of 4 or more case maps to Raise Your Shields followed by Move.
 */
using System.Collections.Generic;
using static TPHelpers;

namespace ObdeVo.Battle
{
    public class DataStrategyShieldMaiden : Strategy
    {
        protected const string __I_PROTECT_YOU        = "I Protect You";
        protected const string __BEHIND_MY_SHIELD     = "Behind My Shield";
        protected const string __BEHIND_MY_SHIELD_BUFF= "BehindMyShield_Buff";
        protected const string __RAISE_YOUR_SHIELDS   = "Raise Your Shields";
        protected const string __RAISE_YOUR_SHIELDS_BUFF= "RaiseYourShields_Buff";
        protected const string __GET_OUT_OF_THE_WAY   = "Get Out Of The Way";
     
        public DataStrategyShieldMaiden() : base() { 
            List<StrategyAction> actions = new List<StrategyAction>();
            
            // The target must have guarded equal to 0. An hp of 6 or less adds a modifier of 2, so
            // hp 6 matches and hp 7 does not.
            actions.Add(Strategy.CreateAction(__I_PROTECT_YOU)
                .AddConstraintForTargetSelection("guarded", E_GenericComparison.Equal, 0)
                .AddWeightModifierForTargetSelection("hp", E_GenericComparison.LessEqual, 6, 2));
                
            // preferedRow is compared with -1 and with 1. A value of -1 gives 0.3 and 1 gives 10,
            // while any other value, such as 0, matches neither modifier.
            actions.Add(Strategy.CreateAction(__GET_OUT_OF_THE_WAY)
                .AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, -1, 0.3f)
                .AddWeightModifierForTargetSelection("preferedRow", E_GenericComparison.Equal, 1, 10));
                
            // This backward move has no checks and carries weight 10, the highest non-cornered
            // weight in this file.
            actions.Add(Strategy.CreateAction(__MOVE)
                .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current, false)
                .SetWeight(10));
                
            // Behind My Shield needs at least one ally and a target without its buff, and carries
            // weight 2.
            actions.Add(Strategy.CreateAction(__BEHIND_MY_SHIELD)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraintForTargetSelection(__BEHIND_MY_SHIELD_BUFF, E_GenericComparison.Equal, 0)
                .SetWeight(2));
                
            // The target buff value must be below 1. The two modifiers at 0.5 and 0.3 each pass
            // 0.5, so a value of 0.6 matches both and 0.4 matches only the second.
            actions.Add(Strategy.CreateAction(__RAISE_YOUR_SHIELDS)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraintForTargetSelection(__RAISE_YOUR_SHIELDS_BUFF, E_GenericComparison.Less, 1)
                .AddWeightModifierForTargetSelection(__RAISE_YOUR_SHIELDS_BUFF, E_GenericComparison.MoreEqual, 0.5f, 0.5f)
                .AddWeightModifierForTargetSelection(__RAISE_YOUR_SHIELDS_BUFF, E_GenericComparison.MoreEqual, 0.3f, 0.5f)
                .SetWeight(2));

             // This entry and the next both need cornered 1 and allies above 0. Their ap checks
             // (below 4 here, 4 or more next) split every ap value between them. For example, ap 3
             // reaches this entry and ap 4 reaches the next.
             actions.Add(Strategy.CreateAction(__MOVE)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Less, 4)
                .SetWeight(1000));

            // This is the only entry in these strategies that passes the Targets type to
            // AddConstraint, requiring the buff value over the targets to be below 0.5.
            actions.Add(Strategy.CreateAction(__RAISE_YOUR_SHIELDS, __MOVE)
                .AddConstraint(E_WeightModifierType.Self, "cornered", E_GenericComparison.Equal, 1)
                .AddConstraint(E_WeightModifierType.Self, "alliesCounts", E_GenericComparison.More, 0)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.MoreEqual, 4)
                .AddConstraint(E_WeightModifierType.Targets, __RAISE_YOUR_SHIELDS_BUFF, E_GenericComparison.Less, 0.5f)
                .SetWeight(1000));
                
            // End Turn needs ap exactly 1. Its weight of 0.5 is the lowest fixed weight in this
            // file.
            actions.Add(Strategy.CreateAction(__END_TURN)
                .AddConstraint(E_WeightModifierType.Self, "ap", E_GenericComparison.Equal, 1)
                .SetWeight(0.5f));

            _actions = actions;
        }
    }
}
