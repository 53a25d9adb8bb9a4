/*
 * Makes one weighted roll and runs at most one effect of the list on the targets, returning that
 * effect's result.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIEList_Or : DataUsableItemEffectList
{
	public List<float> ChancesToOccur;

	public DataUIEList_Or(List<DataUsableItemEffect> effects, List<float> chancesToOccur) : base(effects)
	{
		ChancesToOccur = chancesToOccur;
	}

	public DataUIEList_Or(List<float> chancesToOccur, params DataUsableItemEffect[] effects) : this(new List<DataUsableItemEffect>(effects), chancesToOccur)
	{
		
	}

	public override bool Execute(List<CharacterEntity> targets)
	{
		// Chances pair with effects by index, so the two lists must have the same length.
		if (_effects == null || ChancesToOccur == null || ChancesToOccur.Count != _effects.Count)
		{
			TPDebug.LogError("DataUIEList_Or.Execute() => Problem in _effects/ChancesToOccur lists");
			return (false);
		}

		float random = Random.value;
		float accumulatedChances = 0f;
		// Example: with chances 0.2, 0.5 and 0.3 and a roll of 0.6, the running sums are 0.2 and
		// then 0.7, so the second effect runs. Null effects add no chance. If the roll is not
		// below the total of the chances, nothing runs and false is returned.
		for (int i=0 ; i<_effects.Count ; ++i)
		{
			if (_effects[i] != null)
			{
				accumulatedChances += ChancesToOccur[i];
				if (random < accumulatedChances)
				{
					return (_effects[i].Execute(targets));
				}
			}
		}
		return (false);
	}
}
