/*
 * Gives the camp a quantity of one item when the effect runs. The amount comes from the base
 * GetValue and is scaled by the difficulty's item-gain multiplier only when it is positive and a
 * skill multiplier is set, then rounded to an int. GetEstimatedResults applies the same scaling to
 * the preview range, so the shown and real amounts agree. The ammo subclass replaces the bonus
 * model with a plain count of actors.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_GiveItem : DataUsableItemEffect
{
    protected readonly string _itemId;
    public DataUIE_GiveItem(string itemId, Vector2 valueRange,
    string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false,
    bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false, bool useCampEntityCondition = false) : base(valueRange,
    skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill,
    targetType, addlnjuryIfInjured, useCampEntityCondition)
    {
        _itemId = itemId;
    }
    public DataUIE_GiveItem(string itemId, Vector2 valueRange) : this(itemId, valueRange, null, null) { }

    public override string GetAssociatedModifiedSkillId()
    {
        // Reports the skill-check ID, not the skill-multiplier ID, as the associated modified
        // skill.
        return _skillCheckId;
    }
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        float value = GetValue(targets);
        // Example: a value of 3.4 with a multiplier of 1.5 gives 5.1, which becomes 5 after
        // RoundToInt. Losses (value ≤ 0) and effects without a skill multiplier skip the
        // difficulty scaling.
        if (value > 0f && !string.IsNullOrEmpty(_skillMultiplierId))
        {
            float mult = 1f;
            // mult starts at 1, so it stays neutral if the settings call leaves it untouched.
            Logic.Get()._DifficultySettings.GetSettingValue(E_DifficultyModifierID.ItemGainMultiplier, ref mult, -1);
            value *= mult;
        }
        CActionEffect.GiveItem(_itemId, Mathf.RoundToInt(value), false);
        return true;
    }
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        Vector2 vector2 = _modifiedValueRange * GetTotalBonusMultiplier(targets, false, false);
        if (!string.IsNullOrEmpty(_skillMultiplierId))
        {
            float mult = 1f;
            Logic.Get()._DifficultySettings.GetSettingValue(E_DifficultyModifierID.ItemGainMultiplier, ref mult, -1);
            // Each bound is scaled only when it is positive, matching OnExecute, which scales
            // gains only.
            if (vector2.x > 0f)
                vector2.x *= mult;
            if (vector2.y > 0f)
                vector2.y *= mult;
        }
        vector2.x = Mathf.Round(vector2.x);
        vector2.y = Mathf.Round(vector2.y);
        return vector2;
    }
    public override string GetEffectContentId()
    {
        return _itemId;
    }
    public override string GetEffectContentName()
    {
        DataItem item = DataLookup.GetItem(_itemId);
        if (item == null)
            return "[FF00FF]ItemNotFound";
        return item._Name;
    }
}

public class DataUIE_GiveItemCampEntityActionAmmo : DataUIE_GiveItem
{
    public DataUIE_GiveItemCampEntityActionAmmo(string itemId, Vector2 valueRange) : base(itemId, valueRange, null, null, false, true, null, false, false) { }

    /// <summary>
    /// Returns the raw number of characters, so two actors give a factor of 2 instead of the base
    /// class's actor bonus.
    /// </summary>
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
    /// <summary>
    /// Condition and attrition updates are ignored for this ammo variant.
    /// </summary>
    public override void UpdateCampEntityCondition(float condition) { }
    public override void UpdateCampEntityAttrition(float attrition) { }
}
