/*
 * Heals a random trait of one type on each living target. Its strength is a random value from the
 * range plus a custom skill-based offset. When the medical tent's camp entity is the one currently
 * acting, the first target is treated as the medic: it is skipped, and its bonus is used for every
 * other target. Otherwise each target uses its own bonus. Skill multipliers always come from the
 * first character of the list passed in. The custom multiplier is clamped and then remapped onto
 * an offset range, and estimates add that offset to each bound and round the results.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_HealTrait : DataUsableItemEffect
{
	protected E_TraitType _traitType;

	public DataUIE_HealTrait(E_TraitType type) : base(Vector2.zero)
	{
		_traitType = type;
        _bonusType = E_BonusType.Custom;
	}

	/// <summary>
	/// Orders the offset as min then max and adds it to the base range. Returns this for chaining.
	/// </summary>
	public DataUIE_HealTrait SetDifficultyDecreaseOffset(Vector2 rangeOffset)
	{
        rangeOffset = TPHelpers.EnsureVectorIsMinMax(rangeOffset);
        _valueRange += rangeOffset;
		return(this);
	}

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CampEntity medicalTentEntity = TPSingleton<Logic>.Get().GetCampEntity("MedicalTent");
        bool medicIsInTheTent = medicalTentEntity != null ? TPSingleton<DayManager>.Get()._CurrentlyActingCampEntity == medicalTentEntity : false;
        float bonus = 0f;

		TPDebug.Log("------ Executing HealTrait DataUIE -----");
		foreach (CharacterEntity target in targets)
		{
            TPDebug.Log($"-- for {(target != null ? target._Name : null)}");
            if (target == null || target._IsDead)
                continue;
            
            if (medicIsInTheTent)
            {
                // A reference comparison with the first element picks out the medic.
                if (target == targets[0])
                {
                    TPDebug.Log("Don't heal the medic... Skipping!");
                    continue;
                }
                // A one-element list holding the medic is passed, so the bonus comes from the
                // medic's skills.
                bonus = GetValue(new List<CharacterEntity> { targets[0] });
                TPDebug.Log($"Using the medic's bonus ({bonus})");
            }
            else
            {
                bonus = GetValue(new List<CharacterEntity> { target });
                TPDebug.Log($"Using own bonus ({bonus})");
            }
            CActionEffect.HealRandomTrait(target, _traitType, bonus);
		}
		return (true);
    }

    protected override float GetValueWithBonusCustom(List<CharacterEntity> targets, bool addXpToSkill = true)
    {
        // The remapped custom bonus is added to the random roll, not multiplied with it.
        return (UnityEngine.Random.Range(_modifiedValueRange.x, _modifiedValueRange.y) + GetCustomBonusMultiplier(targets, addXpToSkill, false));
    }

    protected override float GetSkillMultiplier(List<CharacterEntity> characters, bool addXpToSkill = true)
    {
        // Only the first character counts, so the list must hold at least one entry.
        List<CharacterEntity> medicChars = new List<CharacterEntity>();
        medicChars.Add(characters[0]);
        return (base.GetSkillMultiplier(medicChars, addXpToSkill));
    }

    protected float GetCustomBonusMultiplier(List<CharacterEntity> targets, bool addXpToSkill, bool invertComputation)
    {
        float fullMult = 1f;

        // Null or empty targets skip the skill part and keep the base of 1.
        if (targets != null && targets.Count > 0)
        {

            float skillMult = GetSkillMultiplier(targets, addXpToSkill);
            if (invertComputation)
                fullMult -= skillMult;
            else
                fullMult += skillMult;
        }
        fullMult += GetFlaggedMultiplier();
        if (_useCampEntityCondition)
            fullMult *= TPSingleton<Logic>.Get()._DataCampEntityCondition.GetMultForConditionValue(_campEntityCondition);

        // The multiplier is first clamped to the action bonus limits. It is then remapped from the
        // span 0.33 to 1.66 onto the trait offset range, so 0.33 maps to the lower end and 1.66 to
        // the upper end.
        fullMult = Mathf.Clamp(fullMult, DataLookup.__ACTIONBONUS_CLAMP.x, DataLookup.__ACTIONBONUS_CLAMP.y);
        fullMult = TPHelpers.Remap(fullMult, 0.33f, 1.66f, DataLookup.__HEALTRAIT_SKILLBONUS_OFFSET_RANGE.x, DataLookup.__HEALTRAIT_SKILLBONUS_OFFSET_RANGE.y);

        return (fullMult);
    }

    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        float fullCustomBonusMult = GetCustomBonusMultiplier(targets, false, false);

        // Example: a range of 1 to 3 with an offset of 0.6 gives 1.6 and 3.6, which round to 2 and
        // 4.
        Vector2 estimatedBonus = new Vector2(_modifiedValueRange.x + fullCustomBonusMult, _modifiedValueRange.y + fullCustomBonusMult);
        estimatedBonus.x = Mathf.Round(estimatedBonus.x);
        estimatedBonus.y = Mathf.Round(estimatedBonus.y);

        return (estimatedBonus);
    }

    public override int GetActionPower(List<CharacterEntity> targets)
    {
        // Action power is the rounded offset alone, without the base range.
        return (Mathf.RoundToInt(GetCustomBonusMultiplier(targets, false, false)));
    }

    public override string GetAffectedTraitType()
    { 
        // Returned as the enum's integer text, which the effect list parses back with
        // int.TryParse.
        return (((int)_traitType).ToString()); 
    }

    public override string GetEffectContentId()
    { 
        // None yields null instead of a name.
        if (_traitType == E_TraitType.None)    
            return(null); 
        return(_traitType.ToString()); 
    }

    public override string GetEffectContentName()
    { 
        if (_traitType == E_TraitType.None)    
            return(null); 
        return(_traitType.ToString()); 
    }
}
