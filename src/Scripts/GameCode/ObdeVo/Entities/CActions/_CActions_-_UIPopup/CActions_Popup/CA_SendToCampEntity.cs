/*
 * Sends the owning character into a camp entity looked up by TargetEntityId. It is usable only
 * when the base conditions pass and that entity exists with at least one free slot. The action
 * skips the actor-choice popup, and the actual transfer is deferred by a coroutine until the
 * CActions popup has closed, the selection is cleared and the frame has ended.
 */
using System.Collections;
using UnityEngine;

public class CA_SendToCampEntity : CAction
{
	[Header("CA_SendToCampEntity specific options")]
	public string TargetEntityId = "Shelter"; //Can be changed to another camp room entity.
	public bool ComputeName;

	protected override void Awake()
	{
		base.Awake();
		_ShowActorChoicePopup = false;
	}

	public override void Execute(System.Collections.Generic.List<CharacterEntity> actors)
	{
		CharacterEntity ownerAsCharacter = _OwnerEntity as CharacterEntity;
		// A non-character owner logs an error and returns before base.Execute, so no use is
		// consumed.
		if (ownerAsCharacter == null)
		{
			TPDebug.LogError(string.Format("This action is supposed to be used on CharacterEntities only, but owner ({0}) isn't one! Aborting...", _OwnerEntity), this);
			return;
		}

		StartCoroutine(SendToCamp(ownerAsCharacter));
		// The use is counted here, before the coroutine has performed the transfer.
		base.Execute(actors);
	}

	public override bool AreConditionsMet()
	{
		CampEntity target = Logic.Get().GetCampEntity(TargetEntityId);
		return base.AreConditionsMet() && target != null && target._AvailableSlots.Count > 0;
	}

	private IEnumerator SendToCamp(CharacterEntity ownerAsCharacter)
	{
		yield return Logic.Get().PopupsRef.CActionsPopup.WaitForClosure();
		EntityHighligther.Get().Select(null);
		yield return new WaitForEndOfFrame();
		CActionEffect.SendCharacterToCampEntity(ownerAsCharacter, TargetEntityId);
	}

	public override string _Name
	{
		get
		{
			var target = ComputeName ? Logic.Get().CampRoom.GetCampEntity(TargetEntityId) : null;
			// With ComputeName set and the target found, the target's name is appended, giving
			// "<name> [<target name>]"; otherwise the plain base name is used.
			return target != null
				? string.Format("{0} [{1}]", base._Name, target._Name)
				: base._Name;
		}
	}

	public override string GetConditionTooltipText()
	{
		string text = base.GetConditionTooltipText();
		CampEntity target = Logic.Get().GetCampEntity(TargetEntityId);
		if (target == null || target._AvailableSlots.Count <= 0)
		{
			// A null or empty base text starts from an empty string, so the no-slot message comes
			// without a leading line break; otherwise it goes on a new line.
			if (string.IsNullOrEmpty(text))
				text = string.Empty;
			else
				text += "\n";

			text += Localization.Get("TOOLTIP_CAction_SendToCampEntity_NoSlotAvailable");
		}

		return text;
	}
}
