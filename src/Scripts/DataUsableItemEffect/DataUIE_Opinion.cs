/*
 * Raises mutual opinion between every pair of living targets, in both directions at once. The
 * bonus type is set to TowardsPositive for the base multiplier logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddToOpinion : DataUsableItemEffect
{
    public DataUIE_AddToOpinion(Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false,
    bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill,
    targetType, addlnjuryIfInjured, false)
    {
        _bonusType = E_BonusType.TowardsPositive;
    }
    public DataUIE_AddToOpinion(Vector2 valueRange) : this(valueRange, null, null) { }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null)
            return false;
        // Using i<j visits each pair once: with targets A, B and C the pairs are AB, AC and BC,
        // giving six opinion changes. Fewer than two targets change nothing but still return true.
        for (int i = 0; i < targets.Count - 1; i++)
        {
            if (targets[i] == null || targets[i]._IsDead)
                continue;
            for (int j = i + 1; j < targets.Count; j++)
            {
                if (targets[j] == null || targets[j]._IsDead)
                    continue;
                // Each direction computes its own value with only the other character as the
                // GetValue target, so the two sides can differ.
                CActionEffect.AddToCharacterOpinion(targets[i], targets[j].name, GetValue(new List<CharacterEntity>(){ targets[j] }));
                CActionEffect.AddToCharacterOpinion(targets[j], targets[i].name, GetValue(new List<CharacterEntity>(){ targets[i] }));
            }
        }
        return true;
    }
}
