/*
 * Wraps another effect so that it runs only when a random roll passes a success chance. The chance
 * is stored as a range whose two bounds are equal, read through GetValue and scaled by a
 * difficulty setting chosen by a modifier id. The roll is made once for all targets, or, when
 * requested, separately for each non-null target on a one-element list. Condition and attrition
 * updates, and the state and skill id queries, are forwarded to the wrapped effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_ExecuteEffectWithChanceToFail : DataUsableItemEffect
{
    private DataUsableItemEffect _effect;
    private bool _independentlyForEachTarget;
    private E_DifficultyModifierID _successChanceDifficultyModifierID;

    public DataUIE_ExecuteEffectWithChanceToFail(float successChance, DataUsableItemEffect effect, bool independantForEachTarget = false) : base(new Vector2(successChance, successChance))
    {
        _effect = effect;
        _independentlyForEachTarget = independantForEachTarget;
    }

    /// <summary>
    /// Returns this so the call can be chained after the constructor.
    /// </summary>
    public DataUIE_ExecuteEffectWithChanceToFail SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID id)
    {
        _successChanceDifficultyModifierID = id;
        return (this);
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Stays 1, leaving the chance unscaled, if the setting lookup does not change the ref
        // value.
        float gameSettingModifier = 1f;
        TPSingleton<Logic>.Get()._DifficultySettings.GetSettingValue(_successChanceDifficultyModifierID, ref gameSettingModifier);

        // Example: a chance of 0.5 with a modifier of 1.2 gives 0.6.
        float successChance = GetValue(targets) * gameSettingModifier;

        if (!_independentlyForEachTarget)
            ExecuteIfRandomLessEqualThan(targets, successChance);
        else
        {
            if (TPSingleton<Logic>.Get()._extendedDebug.Logs)
                TPDebug.Log("DataUIE_ExecuteEffectWithChanceToFail: Execute independently for each target");

            // One list is reused for every target, cleared and refilled, so each roll sees exactly
            // one target.
            List<CharacterEntity> itemTargets = new List<CharacterEntity>(1);
            foreach (CharacterEntity target in targets)
            {
                if (target == null)
                    continue;

                itemTargets.Clear();
                itemTargets.Add(target);
                ExecuteIfRandomLessEqualThan(itemTargets, successChance);
            }
        }

        // The outcome of the rolls is not reported to the caller.
        return false;
    }

    private bool ExecuteIfRandomLessEqualThan(List<CharacterEntity> targets, float successChance)
    {
        // Random.Range on floats includes both ends, and the roll passes when it is at most the
        // chance, so a chance of 1 or more always passes.
        float randomVal = UnityEngine.Random.Range(0f, 1f);

        if (TPSingleton<Logic>.Get()._extendedDebug.Logs)
            TPDebug.Log("DataUIE_ExecuteEffectWithChanceToFail for effect '" + _effect.GetEffectContentId() + "' => chance to be applied = " + successChance + "; randomed val = " + randomVal, (targets.Count > 0) ? targets[0] : null);

        if (randomVal <= successChance)
        {
            if (TPSingleton<Logic>.Get()._extendedDebug.Logs)
                TPDebug.Log("==> Effect applied!");

            // A passing roll with no wrapped effect still returns false.
            if (_effect != null)
            {
                _effect.Execute(targets);
                return (true);
            }
        }
        return (false);
    }

    public override void UpdateCampEntityCondition(float condition)
    {
        // Both this effect and the wrapped one receive the same condition value.
        base.UpdateCampEntityCondition(condition);
        _effect.UpdateCampEntityCondition(condition);
    }

    public override void UpdateCampEntityAttrition(float attrition)
    {
        // Both this effect and the wrapped one receive the same attrition value.
        base.UpdateCampEntityAttrition(attrition);
        _effect.UpdateCampEntityAttrition(attrition);
    }

    public override string GetAssociatedModifiedStateId()
    {
        if (_effect == null)
            return (null);
        return (_effect.GetAssociatedModifiedStateId());
    }

    public override string GetAssociatedModifiedSkillId()
    {
        if (_effect == null)
            return (null);
        return (_effect.GetAssociatedModifiedSkillId());
    }
}
