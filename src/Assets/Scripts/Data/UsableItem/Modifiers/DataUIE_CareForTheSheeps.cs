/*
 * Passes a value from GetValue, on a fixed range of one, to CareForTheSheeps with a
 * TowardsPositive bonus type, and always reports success.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_CareForTheSheeps : DataUsableItemEffect
{
	protected int _parcelNumber;

	public DataUIE_CareForTheSheeps() : base(Vector2.one)
	{
        _bonusType = E_BonusType.TowardsPositive;
	}

	protected override bool OnExecute(List<CharacterEntity> targets)
	{
        CActionEffect.CareForTheSheeps(GetValue(targets));
		return(true);
	}

    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        // Each bound is scaled by the total bonus multiplier without skill XP. Whether that bound
        // is negative is passed as the third argument.
        return(new Vector2(_modifiedValueRange.x * GetTotalBonusMultiplier(targets, false, (_modifiedValueRange.x < 0f)), 
                           _modifiedValueRange.y * GetTotalBonusMultiplier(targets, false, (_modifiedValueRange.y < 0f))));
    }
}
