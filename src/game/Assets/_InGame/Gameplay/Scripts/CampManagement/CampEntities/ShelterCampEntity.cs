/*
 * Camp entity for the shelter. Assignment comes from every character whose current slot belongs to
 * this entity, not from the slot list, and the count and has-assigned checks derive from that
 * list. It needs to act only when the base check passes and some assigned character has fatigue
 * above zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShelterCampEntity : CampEntity
{
    [Serializable]
	public class ShelterCampEntityDebug
	{
	}
    
	public override bool _NeedsToExecuteAction
	{
		get
		{   
            if(!base._NeedsToExecuteAction)
                return false;
           
            // The check returns as soon as it finds one fatigued character.
            List<CharacterEntity> chars = _AssignedCharacters;
            for(int i = 0; i < chars.Count; i++)
            {
                if(chars [i] != null && chars[i]._FatigueStateValue > 0)
                    return true; 
            }
            return false;
		}
	}

	public override List<CharacterEntity> _AssignedCharacters
	{ 
		get
		{
		    List<CharacterEntity> assignedCharacters = new List<CharacterEntity>();
            
            // Scans the whole character list on each read, so a new list is built every time.
            List<CharacterEntity> chars = TPSingleton<CharactersManager>.Get(false)._Characters;
            for(int i = 0; i < chars.Count; i++)
            {
                if(chars[i] != null && chars[i].CurrentSlot._OwnerEntity == this)
                    assignedCharacters.Add(chars[i]);
            }
            
            return assignedCharacters;
		}
	}
    
    public override int _NbAssignedCharacters
	{ 
		get
		{   
            return _AssignedCharacters.Count; 
		}
	} 
    
    public override bool _HasAssignedCharacters
	{ 
		get
		{   
            return _NbAssignedCharacters > 0; 
		}
	}
	
	[Space(10)]
	public ShelterCampEntityDebug DbgDataShelterCampEntity;

	#region Utility
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
