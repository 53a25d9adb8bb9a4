/*
 * Adds a rolled exploration value to the room being explored, or to a random explorable room if
 * none is current. Any excess spills into further random explorable rooms until the value is used
 * up or no room remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_AddToExploration : DataUsableItemEffect
{
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_AddToExploration(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
	bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) :
	base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, false)
	{
		_bonusType = E_BonusType.TowardsPositive;
	}
	public DataUIE_AddToExploration(Vector2 valueRange) :
	this(valueRange, null, null, false, true, null, false)
	{
		// No variables to initiate.
	}
	
	
	//==================================================
	// OVERRIDDEN ON BASE
	//==================================================
	
	// @return	If false stops the chain event.
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (targets == null)
			return false;
		
		Room exploredRoom = TPSingleton<Logic>.Get(false).CurrentlyExploredRoom;
		// With no current room, a random explorable room is picked; if none exists the effect
		// fails.
		if (exploredRoom == null)
		{
			exploredRoom = TPSingleton<LevelData>.Get(false).GetRandomExplorableRoom(true);
			if (exploredRoom == null)
				return false;
		}
		
		float valueToAdd = GetValue(targets);
		
		GameFlag hackEnableOneRoundExplorationFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_EnableOneRoundExploration");
		if (hackEnableOneRoundExplorationFlag != null && hackEnableOneRoundExplorationFlag.value)
		{
			// When that flag is on, the value is raised to at least what this room still needs, so
			// the room completes in one go.
			valueToAdd = Mathf.Max(exploredRoom._ExplorationNeededValue - exploredRoom.ExploredValue, valueToAdd);
		}

		while (exploredRoom != null)
		{
			TPSingleton<Logic>.Get(false).CurrentlyExploredRoom = exploredRoom; // Needed in case multiple exploration value is given from a single die.
			
			// The amount is capped at the room's remaining need: a room needing 10 with 7 explored
			// and 5 to add takes 3, and 2 carry over to the next random room.
			float valueAdded = Mathf.Clamp(exploredRoom._ExplorationNeededValue - exploredRoom.ExploredValue, 0f, valueToAdd);
			CActionEffect.AddToRoomExploration(exploredRoom, valueAdded);
			valueToAdd -= valueAdded;
			
			if (valueToAdd <= 0f)
				break;
			exploredRoom = TPSingleton<LevelData>.Get(false).GetRandomExplorableRoom(true);
		}
		
		return true;
	}
}
