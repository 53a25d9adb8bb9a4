/*
 * Adds to one named state on each target, computing a value per target as the skill effect does,
 * but with a TowardsNegative bonus type. The preview computes each bound separately, letting that
 * bound's sign choose the third GetTotalBonusMultiplier argument, then rounds both.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddToState : DataUsableItemEffect
{
    protected readonly string _stateId;
    public DataUIE_AddToState(string stateId, Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false, bool useCampEntityCondition = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, useCampEntityCondition)
    {
        _stateId = stateId;
        _bonusType = E_BonusType.TowardsNegative;
    }
    public DataUIE_AddToState(string stateId, Vector2 valueRange) : this(stateId, valueRange, null, null) { }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null)
            return false;
        for (int i = 0; i < targets.Count; i++)
        {
            // The final argument to AddToCharacterState is always false here.
            if (targets[i] != null)
				CActionEffect.AddToCharacterState(targets[i], _stateId, GetValue(new List<CharacterEntity>(){ targets[i] }), false);
        }
        return true;
    }
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        // Example: a range of (-5, 10) calls the multiplier with false for x and true for y, so a
        // negative bound and a positive bound can be scaled differently.
        Vector2 vector2 = new Vector2(_modifiedValueRange.x * GetTotalBonusMultiplier(targets, false, _modifiedValueRange.x > 0),
        _modifiedValueRange.y * GetTotalBonusMultiplier(targets, false, _modifiedValueRange.y > 0));
        vector2.x = Mathf.Round(vector2.x);
        vector2.y = Mathf.Round(vector2.y);
        return vector2;
    }
    public override string GetAssociatedModifiedStateId()
    {
        return _stateId;
    }
    public override string GetEffectContentId()
    {
        return _stateId;
    }
    public override string GetEffectContentName()
    {
        // The display name comes from DataLookup rather than being stored on the effect.
        return DataLookup.GetStateName(_stateId);
    }
}
