/*
 * Kills the entity with the stored id in the current room when executed. The effect is configured
 * without skill XP and with the current actor as its target type.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_KillEntityInCurrentRoom : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected readonly string _entityId;
	

	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_KillEntityInCurrentRoom(string entityId) :
	base(Vector2.zero, null, null, false, false, "CurrentActor", false, false)
	{
		_entityId = entityId;
	}
	
	
	//==================================================
	// OVERRIDDEN FROM DATA
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// Only this null check uses the targets; the kill itself does not depend on them.
		if (targets == null)
			return false;
		CActionEffect.KillEntityInCurrentRoom(_entityId);
		return true;
	}
}
