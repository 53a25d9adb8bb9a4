/*
 * Converts source items into one target item, with the quantity taken from the rolled value. It
 * also estimates a tooltip range capped by the current inventory stock of the source items.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_TransformItems : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected readonly List<string> _sourceItemIds;
	protected readonly string _targetItemId;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_TransformItems(List<string> sourceItemIds, string targetItemId, Vector2 valueRange, string skillMultiplierId, string skillCheckId,
	bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false, bool useCampEntityCondition = false) :
	base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, useCampEntityCondition)
	{
		_sourceItemIds = sourceItemIds;
		_targetItemId = targetItemId;
		_bonusType = E_BonusType.Standard;
	}
	public DataUIE_TransformItems(List<string> sourceItemIds, string targetItemId, Vector2 valueRange) :
	this(sourceItemIds, targetItemId, valueRange, null, null, false, true, null, false, false)
	{
		// No variables to initiate.
	}
	
	
	//==================================================
	// OVERRIDDEN FROM BASE
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// The rolled value is rounded to a whole item count, so 4.6 becomes 5.
		CActionEffect.TransformItems(_sourceItemIds, _targetItemId, Mathf.RoundToInt(GetValue(targets)));
		return true;
	}
	
	
	//==================================================
	// TOOLTIP DATA RETURNERS
	//==================================================
	
	// @return	The estimated Min/Max for the first target, clamped to the quantity of source items inside the inventory.
	public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
	{
		// Only the first target feeds the multiplier, and both ends of the range share one
		// multiplier call.
		Vector2 value = _modifiedValueRange * GetTotalBonusMultiplier(new List<CharacterEntity>(){ targets[0] }, false, false);
		
		int sourceTotalAmount = 0;
		// Quantities of every source id are summed, so the cap is the total stock across all of
		// them.
		for (int i = 0; i < _sourceItemIds.Count; i++)
		{
			sourceTotalAmount += TPSingleton<Inventory>.Get(false).GetItemQuantity(_sourceItemIds[i]);
		}
		
		// Both ends are clamped between zero and the combined stock. A range of 2 to 6 with a
		// multiplier of 1.5 gives 3 to 9, and with 4 source items held the result is 3 to 4.
		return new Vector2(Mathf.Clamp(value.x, 0f, sourceTotalAmount), Mathf.Clamp(value.y, 0f, sourceTotalAmount));
	}
}
