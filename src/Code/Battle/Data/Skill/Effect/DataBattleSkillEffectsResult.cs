/*
 * Collects the effects that one skill use produced, from moves and guarding to the health change,
 * buffs, purge and traits.
 */
using System;
using System.Collections.Generic;

namespace ObdeVo.Battle
{
    [Serializable]
    public class DataBattleSkillEffectsResult
    {
        public bool HasResistedEffects = false;
        public bool ContainedSomeNegativeEffectsThatHaveBeenResisted = false;
        public BattleCharacter Caster;
        public List<E_MoveTarget> Moves = new List<E_MoveTarget>();
        public bool Guard = false;
        public int HealthOffset = 0;
        public List<KeyValuePair<DataBattleBuff, int>> Buffs = new List<KeyValuePair<DataBattleBuff, int>>();
        public E_BuffType Purge = E_BuffType.None;
        public List<DataTrait> Traits = new List<DataTrait>();

        /// <summary>
        /// Only the caster and the resist flag are set here. The lists start empty and Purge starts
        /// at None, so callers can add to them without null checks.
        /// </summary>
        public DataBattleSkillEffectsResult(BattleCharacter caster, bool hasResistedEffects)
        {
            Caster = caster;
            HasResistedEffects = hasResistedEffects;
        }
    }
}
