/*
 * Stores an attack's hit chance, damage range and crit chance as editable data, and formats them
 * for display against an unbuffed baseline. The + operator combines two attacks without bounding
 * the result, so Clamp is the step that brings Hit, Damage and Crit back within the limits set in
 * DataLookupBattle. The GetFormatted methods then colour each value that differs from its baseline
 * with the buff or debuff colour.
 */
using System;

using UnityEngine;
using Type = System.Type;



namespace ObdeVo.Battle
{
    [Serializable]
    public class DataBattleSkillAttack
    {
        /// <summary>
        /// This limits only the Inspector slider; values set from code are bounded by Clamp.
        /// </summary>
        [Range(0, DataLookupBattle.__BATTLESKILL_ATTACK_MAX_HIT)]
        public int Hit = 0;

        /// <summary>
        /// x is the minimum damage and y the maximum, which is how Clamp and
        /// GetFormattedBuffedDamage treat them.
        /// </summary>
        public Vector2 Damage = new Vector2(0, 0);

        [Range(0, DataLookupBattle.__BATTLESKILL_ATTACK_MAX_CRIT)]
        public int Crit = 0;

        [Obsolete("we will need to display directly the damage range")]
        public float GetAverageDamage()
        {
            return 666;
        }

        /// <summary>
        /// Vector2 is a struct, so Damage is copied by value, and later edits to either object do
        /// not affect the other.
        /// </summary>
        public void Copy(DataBattleSkillAttack original)
        {
            Hit = original.Hit;
            Damage = original.Damage;
            Crit = original.Crit;
        }

        /// <summary>
        /// Adds field by field without clamping; for example, Hit 90 plus Hit 20 gives 110 until
        /// Clamp is called.
        /// </summary>
        public static DataBattleSkillAttack operator +(DataBattleSkillAttack a, DataBattleSkillAttack b)
        {
            return new DataBattleSkillAttack()
            {
                Hit = a.Hit + b.Hit,
                Damage = a.Damage + b.Damage,
                Crit = a.Crit + b.Crit,
            };
        }

        /// <summary>
        /// Changes this object in place and returns it for chaining. y is clamped against the
        /// already clamped x, so Damage (120, 50) becomes (99, 99).
        /// </summary>
        public DataBattleSkillAttack Clamp()
        {
            Hit = Mathf.Clamp(Hit, 0, DataLookupBattle.__BATTLESKILL_ATTACK_MAX_HIT);
            Damage.x = Mathf.Clamp(Damage.x, 0, DataLookupBattle.__BATTLESKILL_ATTACK_MAX_DEG);
            Damage.y = Mathf.Clamp(Damage.y, Damage.x, DataLookupBattle.__BATTLESKILL_ATTACK_MAX_DEG);
            Crit = Mathf.Clamp(Crit, 0, DataLookupBattle.__BATTLESKILL_ATTACK_MAX_CRIT);

            return this;
        }

        public string GetFormattedBuffedHit(int unbuffedHit)
        {
            // Only the sign matters. Hit 70 against 60 gives 1 and the buff colour, Hit 50 against
            // 60 gives -1 and the debuff colour, and equal values stay uncoloured.
            int diff = Math.Sign(Hit - unbuffedHit);

            string buffedHit = Hit.ToString();

            if (diff != 0)
                buffedHit = TPHelpers.NguiFormattedColoredStringDisplay(buffedHit, DataLookupBattle.GetBuffColor(diff < 0));

            return buffedHit;
        }

        public string GetFormattedBuffedCrit(int unbuffedCrit)
        {
            int diff = Math.Sign(Crit - unbuffedCrit);

            string buffedCrit = Crit.ToString();

            if (diff != 0)
                buffedCrit = TPHelpers.NguiFormattedColoredStringDisplay(buffedCrit, DataLookupBattle.GetBuffColor(diff < 0));

            return buffedCrit;
        }

        public string GetFormattedBuffedDamage(Vector2 unbuffedDamage)
        {
            // Min and max are compared separately, so one end of the range can be coloured while
            // the other is not.
            float damageDiffMin = Math.Sign(Damage.x - unbuffedDamage.x);
            float damageDiffMax = Math.Sign(Damage.y - unbuffedDamage.y);

            string buffedMinDamage = Damage.x.ToString();
            string buffedMaxDamage = Damage.y.ToString();

            if (damageDiffMin != 0)
                buffedMinDamage = TPHelpers.NguiFormattedColoredStringDisplay(buffedMinDamage, DataLookupBattle.GetBuffColor(damageDiffMin < 0));

            if (damageDiffMax != 0)
                buffedMaxDamage = TPHelpers.NguiFormattedColoredStringDisplay(buffedMaxDamage, DataLookupBattle.GetBuffColor(damageDiffMax < 0));

            return string.Format("{0} - {1}", buffedMinDamage, buffedMaxDamage);
        }
    }
}
