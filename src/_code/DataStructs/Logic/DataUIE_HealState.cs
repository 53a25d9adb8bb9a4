using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Changes one named state on every target after the first. The value is always computed from the
/// first target alone.
/// </summary>
public class DataUIE_HealState : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected readonly string _stateToHealId;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_HealState(string stateToHealId, Vector2 valueRange, string skillMultiplierId, string skillCheckId,
	bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false, bool useCampEntityCondition = false) :
	base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, useCampEntityCondition)
	{
		_bonusType = E_BonusType.TowardsNegative;
		_stateToHealId = stateToHealId;
	}
	public DataUIE_HealState(string stateToHealId, Vector2 valueRange) :
	this(stateToHealId, valueRange, null, null, false, true, null, false, false)
	{
		// No variables to initiate.
	}
	
	
	//==================================================
	// OVERRIDDEN FROM BASE
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// targets[0] only feeds the value. With fewer than two entries there is no one to apply it
		// to, so the chain stops.
		if (targets == null || targets.Count < 2 || targets[0] == null)
			return false;
		
		for (int i = 1; i < targets.Count; i++)
		{
			if (targets[i] != null)
				CActionEffect.AddToCharacterState(targets[i], _stateToHealId, GetValue(new List<CharacterEntity>(){ targets[0] }), false);
		}
		return true;
	}
	
	// @param	targets	Only the first target is used to compute the Min/Max of the state.
	public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
	{
		if (targets == null || targets.Count < 1 || targets[0] == null)
			return TPHelpers.__VECTOR2_ERROR;
		
		// The list is narrowed so that only the first target's bonuses count.
		targets = new List<CharacterEntity>(1) { targets[0] };
		// Each bound is multiplied by the first target's bonus multiplier, which is told whether
		// that bound is positive, and then rounded. Example: range (-4,-2) with a multiplier of
		// 1.5 gives (-6,-3).
		Vector2 value = new Vector2(
			_modifiedValueRange.x * GetTotalBonusMultiplier(targets, false, _modifiedValueRange.x > 0f),
			_modifiedValueRange.y * GetTotalBonusMultiplier(targets, false, _modifiedValueRange.y > 0f));
		
		value.x = Mathf.Round(value.x);
		value.y = Mathf.Round(value.y);
		return value;
	}
	
	// @return	MAY RETURN NULL! The associated modified id, if one. Needed for tooltip values for example.
	public override string GetAssociatedModifiedStateId()
	{
		return _stateToHealId;
	}
	
	// @return	MAY RETURN NULL! Any string containing an id/lookup to the stored database of descriptions. Needed for additional tooltip values.
	public override string GetEffectContentId()
	{
		return _stateToHealId;
	}
	// @return	MAY RETURN NULL! Any string containing a raw value to show in the user interface.
	public override string GetEffectContentName()
	{
		return DataLookup.GetStateName(_stateToHealId);
	}
}
