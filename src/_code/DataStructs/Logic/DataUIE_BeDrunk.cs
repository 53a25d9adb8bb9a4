/*
 * Makes the character drunk with a strength rolled uniformly between the two ends of the modified
 * value range.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_BeDrunk : DataUsableItemEffect
{
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_BeDrunk(Vector2 valueRange) :
	base(valueRange, null, null, false, false, "CurrentActor", false, false)
	{
		// No variables to initiate.
	}
	
	
	//==================================================
	// OVERRIDDEN FROM DATA
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// The targets list is not read here, and the roll bypasses the base value calculation.
		CActionEffect.BeDrunk(Random.Range(_modifiedValueRange.x, _modifiedValueRange.y), false);
		return true;
	}
}
