using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs, in array order, each nested effect list whose game flag currently holds the required
/// value.
/// </summary>
public class DataUIE_ExecuteListsOnFlagsValues : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected readonly FlaggedDataUIEList[] _flaggedLists;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_ExecuteListsOnFlagsValues(params FlaggedDataUIEList[] flaggedLists) :
	base(Vector2.zero, null, null, false, true, null, false, false)
	{
		_flaggedLists = flaggedLists;
	}
	
	
	//==================================================
	// OVERRIDDEN ON BASE
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (_flaggedLists == null)
			return false;
		
		// Null entries and entries whose flag does not match are skipped. The first list that
		// fails to apply returns false, so later lists never run, and nothing here undoes lists
		// already applied.
		for (int i = 0; i < _flaggedLists.Length; i++)
		{
			if (_flaggedLists[i] != null)
			{
				string dataUIEListId = _flaggedLists[i].GetDataUIEListId();
				if (!string.IsNullOrEmpty(dataUIEListId) && !CActionEffect.ApplyEffectsList(targets, dataUIEListId))
					return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the rounded power of the first list whose flag matches right now, not a sum. Returns
	/// -1 when no list qualifies.
	/// </summary>
	public override int GetActionPower(List<CharacterEntity> targets)
	{
		if (_flaggedLists == null)
			return -1;
		
		for (int i = 0; i < _flaggedLists.Length; i++)
		{
			if (_flaggedLists[i] != null)
			{
				DataUsableItemEffectList foundEffectsList = _flaggedLists[i].GetDataUIEList();
				if (foundEffectsList != null)
					return Mathf.RoundToInt(foundEffectsList.GetActionPower(targets, 0));
			}
		}
		return -1;
	}
	
	
	//++++++++++++++++++++++++++++++++++++++++++++++++++
	// Camp Entities - no range modifications!
	//++++++++++++++++++++++++++++++++++++++++++++++++++
	
	// @param	condition	The new condition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityCondition(float condition)
	{
		base.UpdateCampEntityCondition(condition);
		if (_flaggedLists == null)
			return;
		
		// The lookup is forced, so lists whose flag does not match now still get the new
		// condition.
		for (int i = 0; i < _flaggedLists.Length; i++)
		{
			if (_flaggedLists[i] != null)
			{
				DataUsableItemEffectList foundEffectsList = _flaggedLists[i].GetDataUIEList(true);
				if (foundEffectsList != null)
					foundEffectsList.UpdateEffectsCondition(condition);
			}
		}
	}
	
	// @param	attrition	The new attrition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityAttrition(float attrition)
	{
		base.UpdateCampEntityAttrition(attrition);
		if (_flaggedLists == null)
			return;
		
		// The lookup is forced here as well, so every list gets the new attrition.
		for (int i = 0; i < _flaggedLists.Length; i++)
		{
			if (_flaggedLists[i] != null)
			{
				DataUsableItemEffectList foundEffectsList = _flaggedLists[i].GetDataUIEList(true);
				if (foundEffectsList != null)
					foundEffectsList.UpdateEffectsAttrition(attrition);
			}
		}
	}
	
	
	//==================================================
	// ASSOCIATED LOOKUP
	//==================================================
	
	// @return	The complete comma separated list of KEYS of all the associated modified states. If any!
	public override string GetAssociatedModifiedStateId()
	{
		string returnValue = string.Empty;
		List<string> stringList = new List<string>(0);
		
		// Ids are gathered from every list whatever its flag value, in array order. They are
		// joined as "@,a,b", or an empty string when there are none.
		for (int i = 0; i < _flaggedLists.Length; i++)
		{
			DataUsableItemEffectList foundEffectsList = _flaggedLists[i].GetDataUIEList(true);
			if (foundEffectsList == null)
				continue;
			
			stringList = foundEffectsList.GetAssociatedModifiedStatesIds();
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
		string returnValue = string.Empty;
		List<string> stringList = new List<string>(0);
		
		// Same gathering as for states, using skill ids.
		for (int i = 0; i < _flaggedLists.Length; i++)
		{
			DataUsableItemEffectList foundEffectsList = _flaggedLists[i].GetDataUIEList(true);
			if (foundEffectsList == null)
				continue;
			
			stringList = foundEffectsList.GetAssociatedModifiedSkillsIds();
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
	
	
	//==================================================
	// SUBCLASSES
	//==================================================
	
	public class FlaggedDataUIEList
	{
		protected readonly bool _flagNeedsToBeTrue;
		protected readonly string _flagId, _effectsListId;
		
		
		// @param	flagId	The id of the game flag to check.
		// @param	flagNeedsToBeTrue	The value the game flag must have to return the data.
		// @param	effectsListId	The Effect List id to return if the conditions above are met.
		public FlaggedDataUIEList(string flagId, bool flagNeedsToBeTrue, string effectsListId)
		{
			_flagNeedsToBeTrue = flagNeedsToBeTrue;
			_flagId = flagId;
			_effectsListId = effectsListId;
		}
		
		
		// @return	The effects list if the flag conditions are met, null otherwise. However provide forceEvenIfConditionNotMet at TRUE to return it anyways.
		public DataUsableItemEffectList GetDataUIEList(bool forceEvenIfConditionNotMet = false)
		{
			// The flag is read on every call, never cached. A missing flag never matches, even
			// when false is required. Because && binds tighter than ||, forceEvenIfConditionNotMet
			// overrides both checks.
			GameFlag cond = TPSingleton<GameFlags>.Get(false).GetFlag(_flagId);
			if (cond != null && cond.value == _flagNeedsToBeTrue || forceEvenIfConditionNotMet)
				return DataLookup.GetEffectsList(_effectsListId);
			return null;
		}
		// @return	The effects list ID if the flag conditions are met, null otherwise. However provide forceEvenIfConditionNotMet at TRUE to return it anyways.
		public string GetDataUIEListId(bool forceEvenIfConditionNotMet = false)
		{
			// Same test as GetDataUIEList, so the id and the list are returned under the same
			// rule.
			GameFlag cond = TPSingleton<GameFlags>.Get(false).GetFlag(_flagId);
			if (cond != null && cond.value == _flagNeedsToBeTrue || forceEvenIfConditionNotMet)
				return _effectsListId;
			return null;
		}
	}
}
