/*
 * Runs every non-null effect of the list on the same targets, in list order, without looking at
 * each effect's own result.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIEList_And : DataUsableItemEffectList
{
	public DataUIEList_And(List<DataUsableItemEffect> effects) : base(effects)
	{
		
	}

	public DataUIEList_And(params DataUsableItemEffect[] effects) : this(new List<DataUsableItemEffect>(effects))
	{
		
	}

	public override bool Execute(List<CharacterEntity> targets)
	{
		// A null list logs an error and reports failure. Otherwise true is returned even if every
		// effect failed or was null.
		if (_effects == null)
		{
			TPDebug.LogError("DataUIEList_And.Execute() => Problem in _effects list");
			return (false);
		}

		for (int i=0 ; i<_effects.Count ; ++i)
		{
			if (_effects[i] != null)
				_effects[i].Execute(targets);
		}
		return (true);
	}
}
