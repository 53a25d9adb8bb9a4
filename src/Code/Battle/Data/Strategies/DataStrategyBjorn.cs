/*
 * Defines Bjorn's AI as an action list that mixes single skills with multi-skill actions such as
 * move-then-attack. The buff and debuff IDs declared next to each skill are used as constraint
 * keys, so a skill is limited to targets, or to the caster, whose value for that ID is 0. Which
 * entries apply depends largely on "alliesCounts": with no allies, Cant Touch This is offered only
 * paired with an attack.
 */
using System;
using System.Collections.Generic;



using Random = UnityEngine.Random;

namespace ObdeVo.Battle
{
    public class DataStrategyBjorn : Strategy
    {
        protected const string __STUN_AND_REPEL = "Stun And Repel";
        /// <summary>
        /// Stun And Repel, whether alone or after a Back-row move, skips any target whose value for
        /// this debuff is not 0.
        /// </summary>
        protected const string __STUN_AND_REPEL_DEBUFF = "StunAndRepel_Debuff";

        protected const string __CLEAVE = "Cleave";


        protected const string __REIGN_OF_TERROR = "Reign Of Terror";
        /// <summary>
        /// Reign Of Terror picks only targets whose value for this buff is 0, needs at least one
        /// ally, and weighs 0.5.
        /// </summary>
        protected const string __REIGN_OF_TERROR_BUFF = "ReignOfTerror_Buff";

        protected const string __FEAR_ME_PEASANTS = "Fear Me Peasants";
        /// <summary>
        /// On its own, Fear Me Peasants requires this self value at 0 and at least one ally. Cant
        /// Touch This on its own uses its own self-buff the same way.
        /// </summary>
        protected const string __FEAR_ME_PEASANTS_SELFBUFF = "FearMePeasants_SelfBuff";

        protected const string __CANT_TOUCH_THIS = "Cant Touch This";
        protected const string __CANT_TOUCH_THIS_SELFBUFF = "CantTouchThis_SelfBuff";

        public DataStrategyBjorn()
        {
            // With no allies, Cant Touch This is paired with Cleave or with Stun And Repel under a
            // Front-row override. The Front-row move needs ap exactly 1 and an ally, which is the
            // same ap at which the final end turn applies. Cleave gains a weight modifier at 5 or
            // more ap. The cornered move with allies weighs 1000, the largest in the list. The
            // Back-row combos have no constraints of their own except the Stun And Repel debuff
            // check.
            _actions = new List<StrategyAction>
            {
                CreateAction(__STUN_AND_REPEL)
                    .AddConstraintForTargetSelection(__STUN_AND_REPEL_DEBUFF, TPHelpers.E_GenericComparison.Equal, 0),


                CreateAction(__CLEAVE)
                    .AddWeightModifier(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.MoreEqual, 5, 0.3f, 1f),


                CreateAction(__MOVE)
                    .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.Equal, 1)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.MoreEqual, 1),

                CreateAction(__CANT_TOUCH_THIS, __CLEAVE)
                    .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.Equal, 0),

                CreateAction(__CANT_TOUCH_THIS, __STUN_AND_REPEL)
                    .OverrideSkillInfos(E_BattleRow.Front, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.Equal, 0),


                CreateAction(__MOVE, __STUN_AND_REPEL)
                    .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current)
                    .AddConstraintForTargetSelection(__STUN_AND_REPEL_DEBUFF, TPHelpers.E_GenericComparison.Equal, 0),

                CreateAction(__MOVE, __CLEAVE)
                    .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current),

                CreateAction(__CANT_TOUCH_THIS, __MOVE, __CLEAVE)
                    .OverrideSkillInfos(E_BattleRow.Back, E_BattleLaneTargeting.Self, E_BattleGroundTargeting.Ally, E_BattleRowTargeting.Current),


                CreateAction(__MOVE)
                    .AddConstraint(E_WeightModifierType.Self, "cornered", TPHelpers.E_GenericComparison.Equal, 1)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.More, 0)
                    .SetWeight(1000),



                CreateAction(__FEAR_ME_PEASANTS)
                    .AddConstraint(E_WeightModifierType.Self, __FEAR_ME_PEASANTS_SELFBUFF, TPHelpers.E_GenericComparison.Equal, 0)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.MoreEqual, 1),

                CreateAction(__CANT_TOUCH_THIS)
                    .AddConstraint(E_WeightModifierType.Self, __CANT_TOUCH_THIS_SELFBUFF, TPHelpers.E_GenericComparison.Equal, 0)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.MoreEqual, 1),


                CreateAction(__REIGN_OF_TERROR)
                    .AddConstraintForTargetSelection(__REIGN_OF_TERROR_BUFF, TPHelpers.E_GenericComparison.Equal, 0)
                    .AddConstraint(E_WeightModifierType.Self, "alliesCounts", TPHelpers.E_GenericComparison.MoreEqual, 1)
                    .SetWeight(0.5f),


                CreateAction(__END_TURN)
                    .AddConstraint(E_WeightModifierType.Self, "ap", TPHelpers.E_GenericComparison.Equal, 1),
            };
        }
    }

}
