/*
 * Reveals the name of each non-null target. A null target list reports failure; otherwise success
 * is returned. The zero range is never read here.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_DiscoverCharacterName : DataUsableItemEffect
{
    public DataUIE_DiscoverCharacterName() : base(Vector2.zero)
    {
        _bonusType = E_BonusType.None;
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null)
            return(false);

        for (int i=0 ; i<targets.Count ; ++i)
        {
            if (targets[i] != null)
                CActionEffect.DiscoverCharacterName(targets[i]);
        }

        return(true);
    }
}
