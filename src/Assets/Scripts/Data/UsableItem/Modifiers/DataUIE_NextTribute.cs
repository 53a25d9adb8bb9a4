/*
 * Moves to the next tribute, ignoring the targets and any value range, and always reports success.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_NextTribute : DataUsableItemEffect
{
	public DataUIE_NextTribute() : base(Vector2.zero)
	{
        _bonusType = E_BonusType.None;
	}

	protected override bool OnExecute(List<CharacterEntity> targets)
	{
        CActionEffect.NextTribute();
		return(true);
	}
}
