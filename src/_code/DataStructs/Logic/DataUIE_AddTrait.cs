using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds every listed trait to every target, or removes them when _remove is set.
/// </summary>
public class DataUIE_AddTrait : DataUsableItemEffect
{
	//==================================================
	// VARIABLES
	//==================================================
	
	protected bool _remove;
	protected string[] _traitIDs;
	
	
	//==================================================
	// INIT
	//==================================================
	
	public DataUIE_AddTrait(bool toRemove, params string[] traitIDs) :
	base(Vector2.zero)
	{
		_traitIDs = traitIDs;
		_remove = toRemove;
	}
	
	
	//==================================================
	// OVERRIDE ON DATA
	//==================================================
	
	// @return	If false stops the chain event.
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// A null or empty target list stops the chain.
		if (targets == null || targets.Count == 0)
			return false;
		
		foreach (CharacterEntity cEntity in targets)
		{
			foreach (string id in _traitIDs)
				CActionEffect.AddTraitToCharacter(cEntity, id, _remove);
		}
		return true;
	}
	
	
	//==================================================
	// GETTERS
	//==================================================
	
	// @return	MAY RETURN NULL! Any string containing an id/lookup to the stored database of descriptions. Needed for additional tooltip values.
	public override string GetEffectContentId()
	{
		string returnValue = string.Empty;
		// Joins the ids with "|", so {"a","b"} gives "a|b". With no ids the result is null, not an
		// empty string.
		for (int i = 0; i < _traitIDs.Length; i++)
		{
			if (returnValue != string.Empty)
				returnValue = returnValue + "|" + _traitIDs[i];
			else
				returnValue = _traitIDs[i];
		}
		
		if (returnValue != string.Empty)
			return returnValue;
		return null;
	}
}
