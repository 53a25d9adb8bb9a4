/*
 * Changes the fire's intensity by a value from GetValue, optionally allowing ignition. The bonus
 * type is set to None.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddToFireIntensity : DataUsableItemEffect
{
    private bool _canIgniteFire;
    public DataUIE_AddToFireIntensity(Vector2 valueRange,
    bool canIgniteFire) : base(valueRange,
    null, null, false, true,
    null, false, false)
    {
        _bonusType = E_BonusType.None;
        _canIgniteFire = canIgniteFire;
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.AddToFireIntensity(GetValue(targets), _canIgniteFire);
        return true;
    }
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        // The preview returns the raw modified range with no multiplier applied, even though
        // execution goes through GetValue.
        return _modifiedValueRange;
    }
    public override string GetEffectContentId()
    {
        return "FireIntensity";
    }
}
