/*
 * Slot that ignores every assignment; only the inherited getter remains, and it still reports a
 * dragged-over character.
 */
using UnityEngine;

public class ShelterSlot : CampEntitySlot
{
	public override CharacterEntity AssignedCharacter
	{
		set
		{
		}
	}

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class ShelterSlotDebug
	{
	}
	public ShelterSlotDebug CustomDebug2;
	#endregion
}
