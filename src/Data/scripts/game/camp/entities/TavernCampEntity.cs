/*
 * Tavern entity that needs two or more assigned characters to act and that filters HUD refreshes
 * during drags.
 */
using UnityEngine;

public class TavernCampEntity : CampEntity
{
	public override bool _NeedsToExecuteAction
	{
		get
		{
			// One character is not enough: a count of 1 gives false even when the base allows the
			// action.
			return base._NeedsToExecuteAction && _NbAssignedCharacters > 1;
		}
	}

	public override void RefreshHudInfoOnDraggedChar(CampEntitySlot slot)
	{
		DisplayHudInfo(true);
		if (_hudInfo == null) return;

		// Skips the refresh when the character being dragged over already sits in one of this
		// entity's slots.
		for (int i = 0; i < _Slots.Count; ++i)
		{
			if (_Slots[i]._RealAssignedCharacter == slot.AssignedCharacter)
			{
				if (slot._IsCharacterOver)
					return;
			}
		}

		_hudInfo.RefreshHudInfoOnDraggedChar(slot);
	}

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class TavernCampEntityDebug
	{
	}
	public TavernCampEntityDebug DbgDataTavernCampEntity;
	#endregion
}
