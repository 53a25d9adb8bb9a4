/*
 * Applies a rolled value from the inherited range to the recipe currently selected for one craft
 * target type. It uses the base effect's value calculation with a bias toward positive bonuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_AddToCrafting : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	// A predefined craft target type.
	private E_CraftTargetType _craftType;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_AddToCrafting(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
	bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false, bool useCampEntityCondition = false) :
	base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, useCampEntityCondition)
	{
		_bonusType = E_BonusType.TowardsPositive;
	}
	/// <summary>
	/// Chains to the full constructor so the positive bonus bias is set, then stores the craft
	/// type. The full constructor alone leaves the craft type at its default enum value.
	/// </summary>
	public DataUIE_AddToCrafting(Vector2 valueRange, E_CraftTargetType craftType) :
	this(valueRange, null, null, false, true, null, false, false)
	{
		_craftType = craftType;
	}
	
	
	//==================================================
	// OVERRIDDEN ON BASE
	//==================================================
	
	// @return	If false stops the chain event.
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (targets == null)
			return false;
		// With no recipe selected for this craft type there is nothing to add to, so execution
		// fails.
		if (TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType) == null)
			return false;
		
		CActionEffect.AddToCraft(TPSingleton<Crafting>.Get(false).GetCurrentSelectedRecipe(_craftType), GetValue(targets));
		return true;
	}
}
