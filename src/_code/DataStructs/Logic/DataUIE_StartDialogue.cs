/*
 * Starts the dialogue named by the stored title when executed, passing the first target as the
 * participant if a target list exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataUIE_StartDialogue : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected string _dialogueTitle;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_StartDialogue(string dialogueTitle) :
	base(Vector2.zero)
	{
		_dialogueTitle = dialogueTitle;
	}
	
	
	//==================================================
	// OVERRIDE ON DATA
	//==================================================
	
	// @return	If false stops the chain event.
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// A null list still starts the dialogue, only with no character attached; execution always
		// reports success.
		if (targets != null)
			CActionEffect.StartDialogue(_dialogueTitle, targets[0]);
		else
			CActionEffect.StartDialogue(_dialogueTitle, null);
		return true;
	}
}
