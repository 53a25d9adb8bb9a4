using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs, in array order, each nested effect list whose condition list is met.
/// </summary>
public class DataUIE_ExecuteListsOnCondition : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected readonly ConditionalDataUIEList[] _conditionalLists;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_ExecuteListsOnCondition(params ConditionalDataUIEList[] conditionalLists) :
	base(Vector2.zero, null, null, false, true, null, false, false)
	{
		_conditionalLists = conditionalLists;
	}
	
	
	//==================================================
	// OVERRIDDEN ON BASE
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (_conditionalLists == null)
			return false;
		
		// Null entries and entries whose conditions are not met are skipped. The first list that
		// fails to apply returns false, so later lists never run, and nothing here undoes lists
		// already applied.
		for (int i = 0; i < _conditionalLists.Length; i++)
		{
			if (_conditionalLists[i] != null)
			{
				string dataUIEListId = _conditionalLists[i].GetDataUIEListId();
				if (!string.IsNullOrEmpty(dataUIEListId) && !CActionEffect.ApplyEffectsList(targets, dataUIEListId))
					return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the rounded power of the first list whose conditions are met right now, not a sum.
	/// Returns -1 when no list qualifies.
	/// </summary>
	public override int GetActionPower(List<CharacterEntity> targets)
	{
		if (_conditionalLists == null)
			return -1;
		
		for (int i = 0; i < _conditionalLists.Length; i++)
		{
			if (_conditionalLists[i] != null)
			{
				DataUsableItemEffectList foundEffectsList = _conditionalLists[i].GetDataUIEList();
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
		if (_conditionalLists == null)
			return;
		
		// The lookup is forced, so lists whose conditions are not met now still get the new
		// condition.
		for (int i = 0; i < _conditionalLists.Length; i++)
		{
			if (_conditionalLists[i] != null)
			{
				DataUsableItemEffectList foundEffectsList = _conditionalLists[i].GetDataUIEList(true);
				if (foundEffectsList != null)
					foundEffectsList.UpdateEffectsCondition(condition);
			}
		}
	}
	
	// @param	attrition	The new attrition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityAttrition(float attrition)
	{
		// The lookup is forced here as well, so every list gets the new attrition whether or not
		// its conditions hold.
		base.UpdateCampEntityAttrition(attrition);
		if (_conditionalLists == null)
			return;
		
		for (int i = 0; i < _conditionalLists.Length; i++)
		{
			if (_conditionalLists[i] != null)
			{
				DataUsableItemEffectList foundEffectsList = _conditionalLists[i].GetDataUIEList(true);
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
		
		// Ids are gathered from every list whether or not its conditions are met, in array order.
		// They are joined as "@,a,b", or an empty string when there are none.
		for (int i = 0; i < _conditionalLists.Length; i++)
		{
			DataUsableItemEffectList foundEffectsList = _conditionalLists[i].GetDataUIEList(true);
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
		for (int i = 0; i < _conditionalLists.Length; i++)
		{
			DataUsableItemEffectList foundEffectsList = _conditionalLists[i].GetDataUIEList(true);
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
	
	public class ConditionalDataUIEList
	{
		protected readonly DataConditionList _conditionList;
		protected readonly string _effectsListId;
		
		
		// @param	conditionListID	The data condition list id to check.
		// @param	effectsListId	The Effect List id to return if the conditions above are met.
		public ConditionalDataUIEList(string conditionListID, string effectsListId)
		{
			// The condition list is resolved once, here. If the lookup gives null, the entry
			// counts as always met.
			_conditionList = DataLookup.GetConditionList(conditionListID);
			_effectsListId = effectsListId;
		}
		
		// @param	conditionList	The data condition list to check.
		// @param	effectsListId	The Effect List id to return if the conditions above are met.
		public ConditionalDataUIEList(DataConditionList conditionList, string effectsListId)
		{
			_conditionList = conditionList;
			_effectsListId = effectsListId;
		}
		
		
		// @return	The effects list if the conditions are met, null otherwise. However provide forceEvenIfConditionNotMet at TRUE to return it anyways.
		public DataUsableItemEffectList GetDataUIEList(bool forceEvenIfConditionNotMet = false)
		{
			// A null condition list means there is no restriction.
			if (_conditionList == null || _conditionList.AreConditionsMet() || forceEvenIfConditionNotMet)
				return DataLookup.GetEffectsList(_effectsListId);
			return null;
		}
		// @return	The effects list ID if the conditions are met, null otherwise. However provide forceEvenIfConditionNotMet at TRUE to return it anyways.
		public string GetDataUIEListId(bool forceEvenIfConditionNotMet = false)
		{
			if (_conditionList == null || _conditionList.AreConditionsMet() || forceEvenIfConditionNotMet)
				return _effectsListId;
			return null;
		}
	}
}
