/*
 * Maps strategy IDs to one Strategy object each, built once when the class is first used.
 * GetStrategy hands out that same object on every call with the same ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Type = System.Type;

namespace ObdeVo.Battle
{
    public static class DataStrategies
    {
        /// <summary>
        /// Keys use the default string comparer, so a lookup must match exactly, including case and
        /// spaces, as in "Archer Elite". Adding the same key twice makes Add throw while the class
        /// initializes.
        /// </summary>
        private static Dictionary<string, Strategy> _strategies = new Dictionary<string, Strategy> {
            {"Test", new DataStrategyTest()},

            {"KnivesGuy", new DataStrategyKnivesGuy()},
            {"KnivesGuy Elite", new DataStrategyKnivesGuyElite()},

            {"Plunderer", new DataStrategyPlunderer()},
            {"Plunderer Elite", new DataStrategyPlundererElite()},

            {"Archer", new DataStrategyArcher()},
            {"Archer Elite", new DataStrategyArcherElite()},

            {"Drunkard", new DataStrategyDrunkard()},
            {"Drunkard Elite", new DataStrategyDrunkardElite()},

            {"Slaver", new DataStrategySlaver()},
            {"Slaver Elite", new DataStrategySlaverElite()},

            {"Berserker", new DataStrategyBerserker()},
            {"Berserker Elite", new DataStrategyBerserkerElite()},

            {"ShieldMaiden", new DataStrategyShieldMaiden()},
            {"ShieldMaiden Elite", new DataStrategyShieldMaidenElite()},

            {"Egill", new DataStrategyEgill()},
            {"Njall", new DataStrategyNjall()},
            {"Gwendolen", new DataStrategyGwendolen()},


            {"Grim", new DataStrategyGrim()},
            {"Bjorn", new DataStrategyBjorn()},
            {"BjornImba", new DataStrategyBjornImba()},
        };

        /// <summary>
        /// Returns null for an unknown ID; a null ID makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static Strategy GetStrategy(string strategyID)
        {
            Strategy strategy;
            if (_strategies.TryGetValue(strategyID, out strategy))
                return strategy;
            else
                return null;
        }
    }
}
