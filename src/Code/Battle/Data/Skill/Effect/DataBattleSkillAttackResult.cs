/*
 * Carries the outcome of one attack, including damage redirected onto a guarding character.
 */
using System;

namespace ObdeVo.Battle
{
    [Serializable]
    public class DataBattleSkillAttackResult
    {
        public E_AttackResultType ResultType;
        public int Damage;
        public BattleCharacter Guardian;
        public int DamageOnGuardian;
    }
}
