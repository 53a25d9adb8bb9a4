/*
 * Adds water supplies of one type to the camp. GetValue is overridden to round the base amount to
 * a quarter, and the preview rounds each bound the same way, so execution and GetEstimatedResults
 * both work in quarter units. The ammo subclass mirrors the item ammo variant: it returns the
 * actor count as the actor bonus, makes the opinion and skill multipliers zero, and ignores
 * condition and attrition updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_GiveWater : DataUsableItemEffect
{
    private E_WaterType _waterType;
    /// <summary>
    /// Constructors without a water type leave _waterType at the enum's default value.
    /// </summary>
    public DataUIE_GiveWater(Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false,
    bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill,
    targetType, addlnjuryIfInjured, false)
    { }
    public DataUIE_GiveWater(Vector2 valueRange) : this(valueRange, null, null) { }

    public DataUIE_GiveWater(E_WaterType waterType, Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false,
    bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill,
    targetType, addlnjuryIfInjured, false)
    {
        _waterType = waterType;
    }
    public DataUIE_GiveWater(E_WaterType waterType, Vector2 valueRange) : this(waterType, valueRange, null, null) { }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.GiveWaterSupplies(_waterType, GetValue(targets));
        return true;
    }

    /// <summary>
    /// Because this is a virtual override, OnExecute and any base-class caller of GetValue get the
    /// rounded amount.
    /// </summary>
    protected override float GetValue(List<CharacterEntity> targets)
    {
        return TPHelpers.RoundToQuarter(base.GetValue(targets));
    }

    public override string GetEffectContentId()
    {
        // The enum member's name serves as the content ID.
        return _waterType.ToString();
    }

    public override string GetEffectContentName()
    {
        return WaterSupplies.GetWaterTypeName(_waterType);
    }
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        Vector2 vector2 = _modifiedValueRange * GetTotalBonusMultiplier(targets, false, false);
        vector2.x = TPHelpers.RoundToQuarter(vector2.x);
        vector2.y = TPHelpers.RoundToQuarter(vector2.y);
        return vector2;
    }
}

public class DataUIE_GiveWaterCampEntityActionAmmo : DataUIE_GiveWater
{
    public DataUIE_GiveWaterCampEntityActionAmmo(E_WaterType waterType, Vector2 valueRange) : base(waterType, valueRange, null, null, false, true, null, false) { }

    protected override float GetNbActorsBonusMultiplier(List<CharacterEntity> characters)
    {
        return characters.Count;
    }
    protected override float GetOpinionMultiplier(List<CharacterEntity> characters)
    {
        return 0f;
    }
    protected override float GetSkillMultiplier(List<CharacterEntity> characters, bool addXpToSkill = true)
    {
        return 0f;
    }
    public override void UpdateCampEntityCondition(float condition) { }
    public override void UpdateCampEntityAttrition(float attrition) { }
}
