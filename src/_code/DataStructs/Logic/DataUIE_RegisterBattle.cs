/*
 * Registers the stored battle id with the battle launcher for the given targets when executed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_RegisterBattle : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected string _battleID;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_RegisterBattle(string battleID) :
	base(Vector2.zero)
	{
		_battleID = battleID;
	}
	
	
	//==================================================
	// OVERRIDE ON DATA
	//==================================================
	
	// @return	If false stops the chain event.
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// The launcher's result is passed straight back, so a battle that cannot be set up returns
		// false and stops the chain.
		return TPSingleton<BattleLauncher>.Get(false).SetBattle(_battleID, targets, false);
	}
}
