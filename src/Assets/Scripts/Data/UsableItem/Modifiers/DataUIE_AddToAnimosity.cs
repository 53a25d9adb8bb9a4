/*
 * Adds a value obtained through GetValue from the given range to animosity, with bonus type None,
 * and always reports success.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddToAnimosity : DataUsableItemEffect
{
    public DataUIE_AddToAnimosity(Vector2 valueRange) : base(valueRange)
    {
        _bonusType = E_BonusType.None;
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.AddToAnimosity(GetValue(targets));
        return(true);
    }
}
