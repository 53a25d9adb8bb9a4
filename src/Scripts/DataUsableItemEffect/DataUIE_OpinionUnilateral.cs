/*
 * Changes how the first target regards the second, in that direction only, with a TowardsPositive
 * bonus type.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddToOpinionUnilateral : DataUsableItemEffect
{
    public DataUIE_AddToOpinionUnilateral(Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false,
    bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill,
    targetType, addlnjuryIfInjured, false)
    {
        _bonusType = E_BonusType.TowardsPositive;
    }
    public DataUIE_AddToOpinionUnilateral(Vector2 valueRange) : this(valueRange, null, null) { }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Requires two distinct, non-null, living targets; any further targets are ignored, and a
        // failed check returns false.
        if (targets == null || targets.Count < 2 || 
            targets[0] == null || targets[0]._IsDead ||
            targets[1] == null || targets[1]._IsDead ||
            targets[0] == targets[1])
            return false;
        // The value is computed with only targets[1] as the bonus target, as in the mutual
        // version.
        CActionEffect.AddToCharacterOpinion(targets[0], targets[1].name, GetValue(new List<CharacterEntity>(){ targets[1] }));       
        return true;
    }
}
