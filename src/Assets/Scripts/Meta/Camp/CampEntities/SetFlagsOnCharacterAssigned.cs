using UnityEngine;

using System.Collections.Generic;
using System;

/// <summary>
/// Will set specified flags when the specified character is currently assigned in this slot
/// </summary>
public class SetFlagsOnCharacterAssigned : TPBehavior
{
	#region Member Vars
	[SerializeField] protected string _characterToAssignID;

	[SerializeField] protected List<DataFlag> _flagsToSet = new List<DataFlag>();

	// Campentity slot that contains the campEntity where the character will have to be placed in
	protected CampEntitySlot _campEntitySlot;
	#endregion
	
	#region Custom Debug
	// Here you can specity anything you wish to manipulate via the custom Debug Inspector
	
	[Serializable]
	public class SetFlagsOnCharacterAssignedDebug
	{
	}
	[Space(10)]
	public SetFlagsOnCharacterAssignedDebug DbgDataSetFlagsOnCharacterAssigned;
	#endregion

	#region Main Loop
	protected override void Awake()
	{
		base.Awake();

		// The slot must be on this same GameObject. Without it the component disables itself, but
		// Refresh still needs the slot.
		_campEntitySlot = GetComponent<CampEntitySlot>();

		if(_campEntitySlot != null)
		{
			_campEntitySlot._OnCharacterIn.AddListener(CampEntitySlot_OnCharacterIn);
			_campEntitySlot._OnCharacterOut.AddListener(CampEntitySlot_OnCharacterOut);

			// Sets the flags for the slot's state at load time.
			Refresh();
		}
		else
		{
			enabled = false;
		}
	}
	#endregion
	
	#region Public API
	/// <summary>
	/// Refresh the flags
	/// </summary>
	public void Refresh()
	{
		// If no character or its not the one we're looking for, set the flags to the opposite of their required value
		if (_campEntitySlot._RealAssignedCharacter == null
			|| _campEntitySlot._RealAssignedCharacter.name != _characterToAssignID)
		{
			for (int i = 0; i < _flagsToSet.Count; i++)
			{
				GameFlag flag = GameFlags.Get().GetFlag(_flagsToSet[i]._FlagId);
				
				if (flag != null)
				{
					// Every listed flag is always written, here to the inverse, so the flags
					// follow both assignment and removal. Unknown flag ids are skipped.
					flag.value = !_flagsToSet[i]._NeedsToBeTrue;
				}
			}
		}
		else // Change flags : Character is assigned
		{
			for (int i = 0; i < _flagsToSet.Count; i++)
			{
				GameFlag flag = GameFlags.Get().GetFlag(_flagsToSet[i]._FlagId);
				
				if (flag != null)
				{
					flag.value = _flagsToSet[i]._NeedsToBeTrue;
				}
			}
		}
	}
	#endregion
	
	#region Events Management
	/// <summary>
	/// In and out both recompute from the slot's current character.
	/// </summary>
	protected void CampEntitySlot_OnCharacterIn(CampEntitySlot sender)
	{
		Refresh();
	}

	protected void CampEntitySlot_OnCharacterOut(CampEntitySlot sender)
	{
		Refresh();
	}
	#endregion
	
	#region Debug Menu
	/// <summary>
	/// Displays debug Inputs & Infos
	/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
