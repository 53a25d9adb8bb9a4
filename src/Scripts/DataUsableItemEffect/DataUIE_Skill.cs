/*
 * Adds to one skill on each target, with a TowardsPositive bonus type. A separate value is
 * computed for each target using only that target for bonuses. Null targets are skipped, and a
 * null list returns false.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddToSkill : DataUsableItemEffect
{
    private readonly string _skillId;
    public DataUIE_AddToSkill(string skillId, Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, false)
    {
        _skillId = skillId;
        _bonusType = E_BonusType.TowardsPositive;
    }
    public DataUIE_AddToSkill(string skillId, Vector2 valueRange) : this(skillId, valueRange, null, null) { }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null)
            return false;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i] != null)
                CActionEffect.AddToCharacterSkill(targets[i], _skillId, GetValue(new List<CharacterEntity>() { targets[i] }));
        }
        return true;
    }

    /// <summary>
    /// Exposes the skill this effect changes, so callers can tell which skill it affects.
    /// </summary>
    public override string GetAssociatedModifiedSkillId()
    {
        return _skillId;
    }
}
