/*
 * Camp entity for the medical tent, with one medic slot and several patient slots. ExecuteAction
 * applies an opinion bonus from each patient toward the medic. It then runs the ammo action on the
 * patients, the main action on all assigned characters and the medic action on the medic, and
 * finally counts the medic's usage. _NeedsToExecuteAction requires a medic, at least one other
 * occupant and enough ammo. It then checks whether healing would still change any patient's trait
 * or positive state. The ammo need is estimated from the patients, with the medic removed.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Events;

public class InfirmaryCampEntity : CampEntity
{
	[SerializeField]
	[Space]
	protected Vector2 _opinionBonusTowardMedic;
	
	[SerializeField]
	[Header("Slots")]
	protected CampEntitySlot _medicSlot;

	[SerializeField]
	protected CampEntitySlot[] _patientsSlots;
	
	[SerializeField]
	[Header("Actions")]
	protected CampEntityAction _actionOnMedic;
	
	[SerializeField]
	protected CampEntityAction _actionAmmo;
	
	[Serializable]
	public class InfirmaryCampEntityDebug
	{
	}

	protected UnityEvent _onTraitsChange;

		
		public CampEntitySlot _MedicSlot
		{ 
			get	
			{ 
				return _medicSlot; 
			} 
		}
		
		public CampEntityAction _ActionAmmo
		{ 
			get	
			{ 
				return _actionAmmo; 
			} 
		}

		public CampEntityAction _ActionOnMedic
		{
			get
			{
				return _actionOnMedic;
			}
		}

		/// <summary>
		/// Collects the AssignedCharacter of every slot except the medic slot. A new list is built
		/// on each read, so callers can modify it freely.
		/// </summary>
		public List<CharacterEntity> _AssignedPatients
		{ 
			get	
			{
				if(_Slots == null)
					return null;
                
                List<CharacterEntity> assignedCharacters = new List<CharacterEntity>();
                
                for(int i = 0; i < _Slots.Count; i++)
                {
                    if(_Slots[i] != _MedicSlot && _Slots[i].AssignedCharacter != null)
                        assignedCharacters.Add(_Slots[i].AssignedCharacter);    
                }
                    
                return assignedCharacters;				
			} 
		}
		
		/// <summary>
		/// Same filter as _AssignedPatients, but it reads _RealAssignedCharacter instead of
		/// AssignedCharacter.
		/// </summary>
		public List<CharacterEntity> _RealAssignedPatients
		{ 
			get	
			{
				if(_Slots == null)
					return null;
                
                List<CharacterEntity> assignedCharacters = new List<CharacterEntity>();
                
                for(int i = 0; i < _Slots.Count; i++)
                {
                    if(_Slots[i] != _MedicSlot && _Slots[i]._RealAssignedCharacter != null)
                        assignedCharacters.Add(_Slots[i]._RealAssignedCharacter);    
                }
                    
                return assignedCharacters;				
			} 
		}

	[Space(10)]
	public InfirmaryCampEntityDebug DbgDataInfirmaryCampEntity;

	#region Logic
	public override IEnumerator ExecuteAction()
	{
		List<CharacterEntity> patients = _AssignedPatients;

		// One effect object is built and then executed once per patient, each time on the pair
		// (patient, medic).
		DataUsableItemEffect opinionEffect = DataUIE.AddToOpinionUnilateral(_opinionBonusTowardMedic).SetSkillMultiplier("Charisma");
		for(int i = 0; i < patients.Count; i++)
		{
			opinionEffect.Execute(new List<CharacterEntity>() { patients[i], _medicSlot.AssignedCharacter });
		}

        // Actions run in sequence: the ammo action on patients, the main action on everyone
        // assigned, then the medic action. Each one finishes before the next starts.
        if(_actionAmmo != null)
            yield return _actionAmmo.Execute(patients);
		if(_Action != null)
			yield return _Action.Execute(_AssignedCharacters);
		
		if(_actionOnMedic != null)
			yield return _actionOnMedic.Execute(new List<CharacterEntity>(){ _medicSlot.AssignedCharacter });
        
        AddToStatsUsages();

		yield break;
	}
	
	protected override void AddToStatsUsages()
	{
		if(_medicSlot.AssignedCharacter != null)
		{
			// The key is created at zero on first use, so the increment never hits a missing key.
			if(!_medicSlot.AssignedCharacter._SavedData.Statistics.ActivitiesCount.ContainsKey("MedicalTent_Medic"))
				_medicSlot.AssignedCharacter._SavedData.Statistics.ActivitiesCount["MedicalTent_Medic"] = 0;
			
			_medicSlot.AssignedCharacter._SavedData.Statistics.ActivitiesCount["MedicalTent_Medic"]++;
		}
    }
    #endregion
    

	#region Hud
	public override void RefreshHudInfoOnDraggedChar(CampEntitySlot slot)
	{
		DisplayHudInfo(true);
		if(_hudInfo == null)
            return;

		// If the dragged character is already a patient here and is still hovering, the HUD is
		// left unchanged.
		for(int i = 0; i < _AssignedPatients.Count; i++)
		{
			if(_AssignedPatients[i] == slot._RealAssignedCharacter && slot._IsCharacterOver)
				return;
		}

		_hudInfo.RefreshHudInfoOnDraggedChar(slot);
	}
	#endregion
	
	public override bool _NeedsToExecuteAction
	{
		get
		{
			if(!gameObject.activeSelf)
				return false;

			// More than one assigned character means the medic plus at least one other occupant.
			if(_medicSlot != null && _medicSlot.AssignedCharacter != null && _NbAssignedCharacters > 1 && _ActionHasEnoughAmmo)
			{
				E_TraitType healType = CurrentlyHealedTraitType();
				// With a trait-healing action, it runs if some patient has that trait or if some
				// positive state can still change. Without one, only the state check decides.
				if(healType != E_TraitType.None)
					return !ImpactOnTraitWontChange(healType) || !_ActionPositivelyImpactedStatesWontChange;
				return !_ActionPositivelyImpactedStatesWontChange;
			}
            return false;
		}
	}

	public override string _ActionAmmoId
	{
		get 
		{
			return _actionAmmo._AmmoId;
		}
	}
	
	public override string _ActionAmmoName
	{
		get 
		{
            return _actionAmmo._AmmoName;
		}
	}
	
	public override float _ActionAmmoNeededQuantity
	{
		get 
		{
            if(_actionAmmo._AmmoIndex < 0)
				return 0;

			List<CharacterEntity> overrideTargets = _AssignedPatients;
			// The medic is removed if they also sit in a patient slot. Entries equal to the one
			// before are then dropped. Example: [A, A, B] becomes [A, B]. At i=1, A equals the
			// target, so it is removed and i steps back.
			if(_RealAssignedPatients.Contains(_MedicSlot.AssignedCharacter))
				overrideTargets.Remove(_MedicSlot.AssignedCharacter);
			CharacterEntity target = null;
			for(int i = 0; i < overrideTargets.Count; i++)
			{
				if(target == overrideTargets[i])
				{
					overrideTargets.RemoveAt(i);
					i--;
				}
				else
				{
					target = overrideTargets[i];
				}
			}

			// The x component of the estimate is used as a magnitude, so an estimate of -3 gives a
			// needed quantity of 3.
			return Mathf.Abs(_actionAmmo.GetEstimatedResults(overrideTargets, _actionAmmo._AmmoIndex).x);
		}
	}
	
	public override bool _ActionHasEnoughAmmo
	{
		get 
		{
			float costQuantity = _ActionAmmoNeededQuantity;
			return _actionAmmo.HasEnoughAmmo(costQuantity);
		}
	}

	public override Vector2 GetActionEstimatedResults(int listElemIndex = 0, List<CharacterEntity> overrideTargets = null)
	{
		// listElemIndex and overrideTargets are not used; the estimate always targets the medic
		// alone.
		if(_Action == null)
			return TPHelpers.__VECTOR2_ERROR;
		return _Action.GetEstimatedResults(new List<CharacterEntity> { _MedicSlot.AssignedCharacter } );
	}

	public bool ImpactOnTraitWontChange(E_TraitType traitType)
	{
		// None counts as a change, so this returns false.
		if(traitType == E_TraitType.None)
			return false;

		// Returns true only when no patient carries the trait. One patient with it means healing
		// would still change something.
		foreach(CharacterEntity ch in _AssignedPatients)
		{
			if(ch.GetTraitsCountByType(traitType) > 0)
				return false;
		}
		return true;
	}

	public E_TraitType CurrentlyHealedTraitType()
	{
		int[] indices = _Action._ExpectedItemIndices;
		// The first matching index wins, and Diseases is checked before Wounds for each index.
		for(int i = 0; i < indices.Length; i++)
		{
			if(_Action.GetEffectContentId(indices[i]) == E_TraitType.Diseases.ToString())
				return E_TraitType.Diseases;
			if(_Action.GetEffectContentId(indices[i]) == E_TraitType.Wounds.ToString())
				return E_TraitType.Wounds;
		}
		return E_TraitType.None;
	}
	
	public override bool _ActionPositivelyImpactedStatesWontChange
	{
		get
		{
			// Returns false when a positive-impact state is above zero on any patient. It also
			// returns false when no impact is positive, including an empty list, where 0 == 0.
			// Otherwise it returns true.
			int nbNegative = 0;
			{
				StateImpact[] impacts = _Action._ImpactOnStates;
				for(int i = 0; i < _Action._ImpactOnStates.Length; i++)
				{
					if(impacts[i].Impact == E_StateImpact.Positive)
					{
						for(int j = 0; j < _AssignedPatients.Count; j++)
						{
							float target = _AssignedPatients[j].GetStateValueFromId(impacts[i].Name);
							if(target > 0) {
								return false;
							}
						}
					}
					else
					{
						nbNegative ++;
					}
				}
				if(nbNegative == _Action._ImpactOnStates.Length)
					return false;
			}
			return true;
		}
	}

	public UnityEvent _OnTraitsChange
	{ 
		get	
		{ 
			// The event is created lazily, so subscribers never get null.
			if(_onTraitsChange == null)
				_onTraitsChange = new UnityEvent();
			return _onTraitsChange; 
		} 
	}

	public void InvokeTraitsChangeEvents()
	{
		_OnTraitsChange.Invoke();
		_hudInfo.RefreshOnChange();
	}
	#region Utility
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
