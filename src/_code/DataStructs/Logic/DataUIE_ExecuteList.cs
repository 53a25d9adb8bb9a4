using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs another effect list. The list is either given directly or looked up by id the first time it
/// is needed and then kept.
/// </summary>
public class DataUIE_ExecuteList : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected DataUsableItemEffectList _list;
	protected readonly string _listId;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_ExecuteList(string listId) :
	base(Vector2.zero, null, null, false, true, null, false, false)
	{
		_listId = listId;
	}
	
	public DataUIE_ExecuteList(DataUsableItemEffectList list) :
	base(Vector2.zero, null, null, false, true, null, false, false)
	{
		_list = list;
	}
	
	
	//==================================================
	// FROM BASE
	//==================================================
	
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (_list == null)
		{
			// A successful lookup is cached in _list. A failed one stops the chain and is tried
			// again on the next call.
			_list = DataLookup.GetEffectsList(_listId);
			if (_list == null)
				return false;
		}
		_list.Execute(targets);
		return true;
	}
	
	
	//++++++++++++++++++++++++++++++++++++++++++++++++++
	// Camp Entities - no range modifications!
	//++++++++++++++++++++++++++++++++++++++++++++++++++
	
	// @param	condition	The new condition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityCondition(float condition)
	{
		// The base effect is updated first, then the nested list. A list that cannot be found is
		// skipped without error.
		base.UpdateCampEntityCondition(condition);
		if (_list == null)
			_list = DataLookup.GetEffectsList(_listId);
		if (_list != null)
			_list.UpdateEffectsCondition(condition);
	}
	
	// @param	attrition	The new attrition the camp entity has reached. Will update range visual depending on the prefix neeeded.
	public override void UpdateCampEntityAttrition(float attrition)
	{
		base.UpdateCampEntityAttrition(attrition);
		if (_list == null)
			_list = DataLookup.GetEffectsList(_listId);
		if (_list != null)
			_list.UpdateEffectsAttrition(attrition);
	}
	
	
	//==================================================
	// ASSOCIATED LOOKUP
	//==================================================
	
	// @return	MAY RETURN NULL! The complete comma separated list of KEYS of all the associated modified states. If any!
	public override string GetAssociatedModifiedStateId()
	{
		string returnValue = string.Empty;
		if (_list == null)
			_list = DataLookup.GetEffectsList(_listId);
		if (_list == null)
			return null;
		
		// Null or empty ids are skipped, and a non-empty result gets "@," in front, so
		// {"a","","b"} gives "@,a,b". The result is null only when the list cannot be found; with
		// no ids it is an empty string.
		List<string> stringList = _list.GetAssociatedModifiedStatesIds();
		foreach (string str in stringList)
		{
			if (string.IsNullOrEmpty(str)) continue;
			
			if (string.IsNullOrEmpty(returnValue))
				returnValue = str;
			else
				returnValue = returnValue + ',' + str;
		}
		
		if (!string.IsNullOrEmpty(returnValue))
			returnValue = "@" + ',' + returnValue;
		return returnValue;
	}
	// @return	MAY RETURN NULL! The complete comma separated list of KEYS of all the associated modified skills. If any!
	public override string GetAssociatedModifiedSkillId()
	{
		string returnValue = string.Empty;
		if (_list == null)
			_list = DataLookup.GetEffectsList(_listId);
		if (_list == null)
			return null;
		
		// Built the same way as the state ids, using the list's skill ids.
		List<string> stringList = _list.GetAssociatedModifiedSkillsIds();
		foreach (string str in stringList)
		{
			if (string.IsNullOrEmpty(str)) continue;
			
			if (string.IsNullOrEmpty(returnValue))
				returnValue = str;
			else
				returnValue = returnValue + ',' + str;
		}
		
		if (!string.IsNullOrEmpty(returnValue))
			returnValue = "@" + ',' + returnValue;
		return returnValue;
	}
}
