using System;
using UnityEngine;

public class JungleCampEntity : CampEntity
{
    [Serializable]
	public class WorkshopCampEntityDebug
	{
	}

	public override void RefreshHudInfoOnDraggedChar(CampEntitySlot slot)
	{
		DisplayHudInfo(true);
		if(_hudInfo == null)
			return;

		// If the dragged character already fills one of these slots and is hovering over it, the
		// hud is left untouched.
		for(int i = 0; i < _Slots.Count; i++)
		{
			if(_Slots[i]._RealAssignedCharacter == slot.AssignedCharacter && slot._IsCharacterOver)
				return;
		}

		_hudInfo.RefreshHudInfoOnDraggedChar(slot);

		// This requires _Action to be a CampEntityChangingAction whose current action is an
		// ExplorationEntityAction. Any other setup fails here with a null reference.
		CampEntityChangingAction changingAction = _Action as CampEntityChangingAction;
		ExplorationEntityAction explorationAction = changingAction.CurrentAction as ExplorationEntityAction;
		explorationAction.UpdateSkillCheck();
	}

	public override void OnAssignedCharacterSkillChange(DataSkill skill)
	{
		// Stealth changes also raise the event, on top of the action's own skill.
		if(skill == _Action._AssociatedSkill || skill._Name == "Stealth")
		{
			_OnAssignedCharacterSkillChange.Invoke();
		}
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
