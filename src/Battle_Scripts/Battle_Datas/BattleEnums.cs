/*
 * Declares enums in the ObdeVo.Battle namespace for rows, row and lane targeting, buff stats and
 * types, passive flags, attack results, moves and targeting displays. None of them gives explicit
 * values, so each numbers its members from 0 in declaration order. Any stored or serialized int
 * therefore shifts if a member is inserted or reordered.
 */
namespace ObdeVo.Battle
{
    /// <summary>
    /// None and All sit beside the two real rows: None is 0, Front 1, Back 2, All 3.
    /// </summary>
    public enum E_BattleRow
    {
        None,
        Front,
        Back,
        All
    }

    public enum E_BattleRowTargeting
    {
        Front,
        Back,
        Current,
        Any,
        All
    }

    public enum E_BattleLaneTargeting
    {
        Self,
        Current,
        Lane,
        Random,
        Any,
        All
    }

    public enum E_BattleGroundTargeting
    {
        Enemy,
        Ally
    }

    public enum E_BattleSkillEffectTargeting
    {
        Self,
        SkillTargets,
        Both
    }

    public enum E_WeightModifierType
    {
        Self,
        Targets
    }

    public enum E_BuffEffectStat
    {
        Hp,
        Ap,
        Init,
        Hit,
        DmgMin,
        DmgMax,
        Crit,
        HitResist,
        DmgResist,
        CritResist,
        EffectsResist
    }

    public enum E_BuffType
    {
        None,
        Buff,
        Debuff,
        Both
    }

    public enum E_BattlePassiveFlagID
    {
        AttackHit,
        BlockTraits_Type,
        CritMult,
        CritResistance,
        DamageMultiplier,
        EnemiesCount,
        Looter,
        LowHealth,
        Reinforcement_Delay,
        Reinforcement_InitialDelay,
        Reinforcement_Table
    }

    /// <summary>
    /// Null is 0 and comes first, so a default-initialized result reads as Null.
    /// </summary>
    public enum E_AttackResultType
    {
        Null,
        Missed,
        Damage,
        Crit
    }

    public enum E_MoveTarget
    {
        Front,
        Back,
        Swap
    }

    public enum E_HudEffectType
    {
        Buff,
        Debuff,
        Guard,
        PermanentBuff
    }

    public enum E_BattleSkillEffectType
    {
        Buff,
        Debuff,
        Guard,
        Move
    }

    public enum E_DisplayTargetingType
    {
        Target,
        Potential,
        Impossible,
        ToHealth,
        ToHealth_MinMax
    }
}
