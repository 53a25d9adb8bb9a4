/*
 * Infirmary slot whose action is the owner's medic action rather than the default action.
 */
using UnityEngine;

public class MedicalTentSlot_Medic : CampEntitySlot
{
	InfirmaryCampEntity _ownerEntityAsInfirmary;

	public override void Init(CampEntity ownerEntity)
	{
		base.Init(ownerEntity);

		// The cast result backs _Action; an owner of another type only logs an error here.
		_ownerEntityAsInfirmary = _OwnerEntity as InfirmaryCampEntity;
		if (_ownerEntityAsInfirmary == null) TPDebug.LogError("OwnerEntity can't be cast to InfirmaryCampEntity type. This is gonna be a problem...", this);
	}

	public override CampEntityAction _Action { get { return _ownerEntityAsInfirmary._ActionOnMedic; } }

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class MedicalTentSlot_MedicDebug
	{
	}
	public MedicalTentSlot_MedicDebug DbgDataMedicalTentSlot_Medic;
	#endregion
}
