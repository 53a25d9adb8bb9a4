using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds a rolled value to one camp entity's condition. The entity is looked up by id each time the
/// effect runs.
/// </summary>
public class DataUIE_AddToCondition : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	// The amount of condition to ADD or REMOVE to/from the entity.
	protected Vector2 _amount;
	// The entity's id to modify the condition of.
	protected string _campEntity;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_AddToCondition(Vector2 rangeAmount, string campEntityId) :
	base(rangeAmount)
	{
		_amount = rangeAmount;
		_campEntity = campEntityId;
		_bonusType = E_BonusType.Standard;
	}
	
	
	//==================================================
	// OVERRIDDEN FROM DATA
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// An unknown id returns false, which stops the chain, and nothing is applied.
		CampEntity campEntity = TPSingleton<Logic>.Get(false).GetCampEntity(_campEntity);
		if (campEntity == null)
			return false;
		CActionEffect.AddToEntityCondition(campEntity, GetValue(targets));
		return true;
	}
}
