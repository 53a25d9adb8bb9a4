/*
 * Scriptable asset describing a passive as lists of numeric and string flags keyed by flag ID. The
 * static helper reads the low-health string flag as a resource path to a float-to-string table. It
 * finds which tier the health sat in before and after a change, then runs the skill effects named
 * by every tier crossed, on the character itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CydaRex;

using Object = UnityEngine.Object;

namespace ObdeVo.Battle
{
    [CreateAssetMenu(menuName = "ObdeVoGames/Battle Passive", order = 1020, fileName = "New Battle Passive")]
    public class DataBattlePassive : ScriptableObject
    {
        [SerializeField]
        List<NumericFlag> _numericFlags;
        [SerializeField]
        List<StringFlag> _stringFlags;

        #region sub-classes
        [Serializable]
        public class NumericFlag
        {
            [SerializeField]
            protected E_BattlePassiveFlagID _id;
            [SerializeField]
            protected float _value;

            public E_BattlePassiveFlagID _ID { get { return _id; } }
            public float _Value { get { return _value; } }
        }

        [Serializable]
        public class StringFlag
        {
            [SerializeField]
            protected E_BattlePassiveFlagID _id;
            [SerializeField]
            protected string _value;

            public E_BattlePassiveFlagID _ID { get { return _id; } }
            public string _Value { get { return _value; } }
        }
        #endregion

        #region Getters
        public string _IconSpritename
        {
            get { return "UI_Combat_PassiveSymbols_" + name; }
        }

        public string _Description
        {
            get { return Localization.Get("BattlePassive_Description_" + name); }
        }

        /// <summary>
        /// List.Find returns the first flag with the ID, or null when none matches; any later flag
        /// with the same ID is never seen.
        /// </summary>
        public NumericFlag GetNumericFlag(E_BattlePassiveFlagID id)
        {
            return _numericFlags.Find(f => f._ID == id);
        }

        public StringFlag GetStringFlag(E_BattlePassiveFlagID id)
        {
            return _stringFlags.Find(f => f._ID == id);
        }
        #endregion

        #region Trigger helpers
        public static void TryApplyLowHealthEffects(BattleCharacter target, int previousHp, int newHp)
        {
            if (target._Passive != null)
            {
                StringFlag tieredLowHealthFlag = target._Passive.GetStringFlag(E_BattlePassiveFlagID.LowHealth);
                if (tieredLowHealthFlag != null)
                {
                    // The flag's string value is used as a Resources path; if nothing loads there,
                    // no effect runs.
                    CydaRex.DataFloatToStringTable tieredLowHealthData = Resources.Load<CydaRex.DataFloatToStringTable>(tieredLowHealthFlag._Value);
                    if (tieredLowHealthData != null)
                    {
                        int startAngerIndex = tieredLowHealthData.FindIndex(previousHp, TPHelpers.E_GenericComparison.Error, E_Bounds.Error);
                        int finalAngerIndex = tieredLowHealthData.FindIndex(newHp, TPHelpers.E_GenericComparison.Error, E_Bounds.Error);
                        // Equal indices mean no tier boundary was crossed, so nothing fires.
                        if (finalAngerIndex != startAngerIndex)
                        {
                            // A negative index is replaced by the table Count. The loop runs from
                            // the start index minus one down to the final index inclusive: start 3
                            // and final 1 run tiers 2 then 1, while start -1 in a table of 4 with
                            // final 2 runs tiers 3 then 2. When the final index is not below the
                            // start index, as when health rises, the body never runs.
                            for (int i = (startAngerIndex < 0 ? tieredLowHealthData.Count : startAngerIndex) - 1; i >= (finalAngerIndex < 0 ? tieredLowHealthData.Count : finalAngerIndex); i--)
                            {
                                // Execute passive skill effect
                                List<DataBattleSkillEffect> skillEffects = DataBattleSkillEffects.GetEffects(tieredLowHealthData[i].Value);
                                if (skillEffects != null)
                                {
                                    foreach (DataBattleSkillEffect effect in skillEffects)
                                    {
                                        if (effect != null)
                                        {
                                            // The character is both actor and sole target, so
                                            // Self, SkillTargets and combined targeting all
                                            // resolve to it; combined targeting gives it twice.
                                            effect.Execute(target, new List<BattleCharacter>() { target });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
