/*
 * Holds the battle constants used by the skill data and the AI strategies, and builds display text
 * and colours for the battle UI. Localized names are fetched by joining a fixed key prefix with an
 * enum member's name, so renaming an enum member changes the key that is looked up. The colour
 * getters each read a fixed slot of one private array.
 */
using UnityEngine;






namespace ObdeVo.Battle
{
    public static class DataLookupBattle
    {
        /// <summary>
        /// The key is the prefix plus the enum member's name, so a member named Foo looks up
        /// "BattleStat_Buff_Foo".
        /// </summary>
        public static string GetBuffEffectStatName(E_BuffEffectStat buffEffectStat)
        {
            return Localization.Get("BattleStat_Buff_" + buffEffectStat.ToString());
        }

        /// <summary>
        /// The Berserker strategies use this value: Large Swing needs at least this minus one (2)
        /// characters, and it gains weight at exactly this many (3).
        /// </summary>
        public const int __BATTLEGROUND_MAX_CHARACTER = 3;

        //battlestat

        public static readonly Vector2 __BATTLESTAT_PERMANENT_HP_RANGE = new Vector2(9, 20);
        public const int __BATTLESTAT_MAX_VITAL_HEALTH = 10;

        public static readonly Vector2 __BATTLESTAT_PERMANENT_AP_RANGE = new Vector2(0, 99);
        /// <summary>
        /// Strategies compare a character's "ap" against this value; for example, the Archer's
        /// Front-row move is skipped when ap equals 3.
        /// </summary>
        public const int __BATTLESTAT_MIN_AP = 3;

        public static readonly Vector2 __BATTLESTAT_PERMANENT_INIT_RANGE = new Vector2(0, 99);

        public static readonly Vector2 __BATTLESTAT_PERMANENT_EFFECTRES_RANGE = new Vector2(0, 100);
        public const float __BATTLESTAT_EFFECTRES_MULT = 1.5f;

        //battleskill

        //attack
        public const int __BATTLESKILL_ATTACK_MAX_HIT = 100;
        public const int __BATTLESKILL_ATTACK_MAX_DEG = 99;
        public const int __BATTLESKILL_ATTACK_MAX_CRIT = 100;
        public const float __BATTLESKILL_ATTACK_CRIT_DEFAULT_MULT = 1.5f;

        //effect
        public const float __BATTLESKILLEFFECT_GUARD_TRANSFERRED_DAMAGE = 0.66f;

        //text

        public const string __BBCODE_FULL_ALPHA = "[FF]";
        public const string __BBCODE_ATTENUATED = "[66]";

        /// <summary>
        /// Puts content between the attenuated code and the full-alpha code, so any text after the
        /// result shows at full alpha again.
        /// </summary>
        public static string AttenuateString(string content)
        {
            return string.Format("{0}{1}{2}", __BBCODE_ATTENUATED, content, __BBCODE_FULL_ALPHA);
        }

        /// <summary>
        /// Only Front and Back add a bracketed, localized condition in front of normalString. Every
        /// other value returns normalString unchanged, and that can be null.
        /// </summary>
        public static string GetBattleSkillEffectSourceRowConditionDisplay(E_BattleRowTargeting sourceRow, string normalString = null, bool attenuated = false)
        {
            switch (sourceRow)
            {
                default:
                    return normalString;

                case E_BattleRowTargeting.Front:
                case E_BattleRowTargeting.Back:
                    // For Front with normalString "Deal 3", the result is the localized text for
                    // BattleSkillSourceRowCondition_Front in brackets, followed by " Deal 3". With
                    // a null or empty normalString, only the bracketed part is returned.
                    string condition = string.Format("[{0}]", Localization.Get("BattleSkillSourceRowCondition_" + sourceRow));

                    if (string.IsNullOrEmpty(normalString))
                        return condition;
                    else
                        return string.Format("{0} {1}", condition, normalString);
            }
        }

        public static string GetSkillEffectTargetingName(E_BattleSkillEffectTargeting skillEffectTargeting)
        {
            return Localization.Get("BattleSkillEffectTargeting_" + skillEffectTargeting);
        }

        /// <summary>
        /// Slot order matters: 0 is buff, 1 is debuff, 2 is move effect and 3 is guard effect, as
        /// the getters below read them.
        /// </summary>
        private static Color[] _effectsColors = new Color[] {
            new Color(94/255f, 186/255f, 242/255f),
            new Color(234/255f, 116/255f, 255/255f),
            new Color(143/255f, 254/255f, 0/255f),
            new Color(255/255f, 254/255f, 167/255f),
        };

        /// <summary>
        /// Callers pass true when a value went down, so a lowered value gets slot 1.
        /// </summary>
        public static Color GetBuffColor(bool debuff)
        {
            return _effectsColors[debuff ? 1 : 0];
        }

        public static Color GetMoveEffectColor()
        {
            return _effectsColors[2];
        }

        public static Color GetGuardEffectColor()
        {
            return _effectsColors[3];
        }
    }
}
