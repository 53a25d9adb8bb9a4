/*
 * On click, sets each listed game flag to its configured value. Flags the game flags registry
 * can't find are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetFlagsOnClick : TPBehavior
{
	// debug data for the inspector
	[Space(10)]	public SetFlagOnClickDebug DbgDataSetFlagOnClick;
	[System.Serializable] public class SetFlagOnClickDebug
	{
	}
	// end of debug data for the inspector

	[SerializeField] protected List<DataFlag> _flagsToSetOnClick = new List<DataFlag>();

	public void OnClick()
	{
		for (int i = 0; i < _flagsToSetOnClick.Count; i++)
		{
			GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(_flagsToSetOnClick[i]._FlagId);
			if(flag != null)
			{
				// Copies the configured value, so a flag set to false is explicitly cleared.
				flag.value = _flagsToSetOnClick[i]._NeedsToBeTrue;
			}
		}	
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
