using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a special skill check, then the success or the fail effect list. Each list is either given
/// directly or looked up by id and cached on first use.
/// </summary>
public class DataUIE_SkillCheck : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	// The ID of the special skill check to initiate.
	protected readonly string _specialSkillCheckId;
	// The effect list to execute if the skill check succeeds.
	protected DataUsableItemEffectList _effectsOnSuccess;
	// The effect list to execute if the skill check fails.
	protected DataUsableItemEffectList _effectsOnFail;
	// The ID of the effect list to look up if the skill check succeeds.
	protected readonly string _effectsOnSuccessListId;
	// The ID of the effect list to look up if the skill check fails.
	protected readonly string _effectsOnFailListId;
	
	
	//==================================================
	// INIT
	//==================================================
	
	protected DataUIE_SkillCheck(string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool useCampEntityCondition = false) :
	base(Vector2.zero, skillMultiplierId, null, invertedSkillCheck, true, "CurrentActor", false, useCampEntityCondition)
	{
		// No variables to initiate.
	}
	/// <summary>
	/// Both public constructors pass null as the base multiplier and check. The check id is kept in
	/// _specialSkillCheckId and used by OnExecute instead.
	/// </summary>
	public DataUIE_SkillCheck(string skillCheckId, DataUsableItemEffectList effectsOnSuccess, DataUsableItemEffectList effectsOnFail) :
	this(null, null, false, false)
	{
		_specialSkillCheckId = skillCheckId;
		_effectsOnSuccess = effectsOnSuccess;
		_effectsOnFail = effectsOnFail;
	}
	/// <summary>
	/// Only this constructor lets the camp entity condition be used.
	/// </summary>
	public DataUIE_SkillCheck(string skillCheckId, string effectsOnSuccessListId, string effectsOnFailListId, bool useCampEntityCondition = false) :
	this(null, null, false, useCampEntityCondition)
	{
		_specialSkillCheckId = skillCheckId;
		_effectsOnSuccessListId = effectsOnSuccessListId;
		_effectsOnFailListId = effectsOnFailListId;
	}
	
	
	//==================================================
	// OVERRIDDEN ON BASE
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// Always returns true. The check's outcome only chooses which list runs; it never stops
		// the chain.
		CActionEffect.CommonSkillCheckWithEffects(targets, _specialSkillCheckId, OnSuccess, OnFail);
		return true;
	}
	
	
	//==================================================
	// FUNCTIONS
	//==================================================
	
	public void OnSuccess(List<CharacterEntity> targets)
	{
		if (_effectsOnSuccess == null)
		{
			// A failed lookup is tried again on the next call. Until a list is found, this outcome
			// does nothing.
			_effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
			if (_effectsOnSuccess == null)
				return;
		}
		_effectsOnSuccess.Execute(targets);
	}
	public void OnFail(List<CharacterEntity> targets)
	{
		if (_effectsOnFail == null)
		{
			// Same lazy lookup for the fail list. While it is missing, a failed check has no
			// effect.
			_effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
			if (_effectsOnFail == null)
				return;
		}
		_effectsOnFail.Execute(targets);
	}
	
	
	//++++++++++++++++++++++++++++++++++++++++++++++++++
	// Camp Entities - no range modifications!
	//++++++++++++++++++++++++++++++++++++++++++++++++++
	
	// @param	condition	The new condition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityCondition(float condition)
	{
		// Both lists get the new condition, whichever outcome comes later.
		base.UpdateCampEntityCondition(condition);
		
		if (_effectsOnSuccess == null)
			_effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
		if (_effectsOnSuccess != null)
			_effectsOnSuccess.UpdateEffectsCondition(condition);
		
		if (_effectsOnFail == null)
			_effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
		if (_effectsOnFail != null)
			_effectsOnFail.UpdateEffectsCondition(condition);
	}
	
	// @param	attrition	The new attrition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityAttrition(float attrition)
	{
		base.UpdateCampEntityAttrition(attrition);
		
		if (_effectsOnSuccess == null)
			_effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
		if (_effectsOnSuccess != null)
			_effectsOnSuccess.UpdateEffectsAttrition(attrition);
		
		if (_effectsOnFail == null)
			_effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
		if (_effectsOnFail != null)
			_effectsOnFail.UpdateEffectsAttrition(attrition);
	}
	
	
	//==================================================
	// ASSOCIATED LOOKUP
	//==================================================
	
	// @return	The complete comma separated list of KEYS of all the associated modified states. If any!
	public override string GetAssociatedModifiedStateId()
	{
		// Success ids come first, then fail ids, in one "@," string. An id found in both lists
		// appears twice, and the result is empty when there are none.
		string returnValue = string.Empty;
		List<string> stringList = new List<string>(0);
		
		if (_effectsOnSuccess == null)
			_effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
		if (_effectsOnSuccess != null)
		{
			stringList = _effectsOnSuccess.GetAssociatedModifiedStatesIds();
			foreach (string str in stringList)
			{
				if (string.IsNullOrEmpty(str)) continue;
				
				if (string.IsNullOrEmpty(returnValue))
					returnValue = str;
				else
					returnValue = returnValue + ',' + str;
			}
		}
		
		if (_effectsOnFail == null)
			_effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
		if (_effectsOnFail != null)
		{
			stringList = _effectsOnFail.GetAssociatedModifiedStatesIds();
			foreach (string str in stringList)
			{
				if (string.IsNullOrEmpty(str)) continue;
				
				if (string.IsNullOrEmpty(returnValue))
					returnValue = str;
				else
					returnValue = returnValue + ',' + str;
			}
		}
		
		if (!string.IsNullOrEmpty(returnValue))
			returnValue = "@" + ',' + returnValue;
		return returnValue;
	}
	// @return	The complete comma separated list of KEYS of all the associated modified skills. If any!
	public override string GetAssociatedModifiedSkillId()
	{
		// Same order and joining as for states, using skill ids.
		string returnValue = string.Empty;
		List<string> stringList = new List<string>(0);
		
		if (_effectsOnSuccess == null)
			_effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
		if (_effectsOnSuccess != null)
		{
			stringList = _effectsOnSuccess.GetAssociatedModifiedSkillsIds();
			foreach (string str in stringList)
			{
				if (string.IsNullOrEmpty(str)) continue;
				
				if (string.IsNullOrEmpty(returnValue))
					returnValue = str;
				else
					returnValue = returnValue + ',' + str;
			}
		}
		
		if (_effectsOnFail == null)
			_effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
		if (_effectsOnFail != null)
		{
			stringList = _effectsOnFail.GetAssociatedModifiedSkillsIds();
			foreach (string str in stringList)
			{
				if (string.IsNullOrEmpty(str)) continue;
				
				if (string.IsNullOrEmpty(returnValue))
					returnValue = str;
				else
					returnValue = returnValue + ',' + str;
			}
		}
		
		if (!string.IsNullOrEmpty(returnValue))
			returnValue = "@" + ',' + returnValue;
		return returnValue;
	}
}
