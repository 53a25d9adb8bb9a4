/*
 * Base for a list of usable-item effects that subclasses run through Execute. Queries by index
 * forward to one element and return an error vector, MaxValue or null when the index is out of
 * range. The id queries collect the distinct state, skill and trait ids of all non-null effects.
 * Assigning a camp entity subscribes to its condition and attrition events and pushes the current
 * values into every effect, so the effects keep following the entity as it changes.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DataUsableItemEffectList
{
    /// <summary>
    /// The list passed in is stored by reference and may be null. Most methods check for null; the
    /// three id collectors do not.
    /// </summary>
    protected readonly List<DataUsableItemEffect> _effects;

    protected CampEntity _associatedCampEntity;

    public abstract bool Execute(List<CharacterEntity> targets = null);

    public DataUsableItemEffectList(List<DataUsableItemEffect> effects)
    {
        _effects = effects;
    }

    public DataUsableItemEffectList(params DataUsableItemEffect[] effects) : this(new List<DataUsableItemEffect>(effects))
    {

    }

    public Vector2 GetEstimatedResults(List<CharacterEntity> targets, int listElemIndex = 0)
    {
        // A null list or an index out of range returns the error vector instead of throwing.
        if (_effects == null || listElemIndex < 0 || listElemIndex >= _effects.Count)
            return(TPHelpers.__VECTOR2_ERROR);
        return(_effects[listElemIndex].GetEstimatedResults(targets));
    }

    public Vector2 GetEstimatedResults(int listElemIndex = 0)
    {
        // Estimates without targets, passing null through.
        return(GetEstimatedResults(null, listElemIndex));
    }

    public static Vector2 GetEstimatedResults(string effectsListId, List<CharacterEntity> targets, int listElemIndex = 0)
    {
        // Resolves the list by id first; an unknown id gives the error vector.
        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(effectsListId);
        if (effectsList == null)
            return(TPHelpers.__VECTOR2_ERROR);
        return(effectsList.GetEstimatedResults(targets, listElemIndex));
    }

    public float GetActionPower(List<CharacterEntity> targets, int listElemIndex = 0)
    {
        // MaxValue marks a null or empty list or an index out of range.
        if (_effects == null || _effects.Count == 0 || listElemIndex < 0 || listElemIndex >= _effects.Count)
            return(float.MaxValue);        
        return(_effects[listElemIndex].GetActionPower(targets));
    }

    public List<string> GetAssociatedModifiedStatesIds()
    {
        List<string> ids             = new List<string>();
        string       associatedState = null;
        for (int i=0 ; i<_effects.Count ; ++i)
        {
            if (_effects[i] != null)
            {
                associatedState = _effects[i].GetAssociatedModifiedStateId();
                if (string.IsNullOrEmpty(associatedState))
                    continue;

                // An id starting with '@' is a comma list, and its bare '@' entries are dropped.
                // Example: "@,a,b" yields a and b, each added only once across all effects.
                if (!associatedState.StartsWith("@"))
                {
                    if (!ids.Contains(associatedState))
                        ids.Add(associatedState);
                }
                else
                {
                    string[] subIds = associatedState.Split(',');
                    for (int j=0 ; j<subIds.Length ; ++j)
                    {
                        if (subIds[j] == "@")
                            continue ;

                        if (!ids.Contains(subIds[j]))
                            ids.Add(subIds[j]);
                    }
                }
            }
        }
        return(ids);
    }

    public List<string> GetAssociatedModifiedSkillsIds()
    {
        List<string> ids             = new List<string>();
        string       associatedSkill = null;
        for (int i=0 ; i<_effects.Count ; ++i)
        {
            if (_effects[i] != null)
            {
                associatedSkill = _effects[i].GetAssociatedModifiedSkillId();
                if (string.IsNullOrEmpty(associatedSkill))
                    continue;

                // Skill ids are collected by the same rules as state ids.
                if (!associatedSkill.StartsWith("@"))
                {
                    if (!ids.Contains(associatedSkill))
                        ids.Add(associatedSkill);
                }
                else
                {
                    string[] subIds = associatedSkill.Split(',');
                    for (int j=0 ; j<subIds.Length ; ++j)
                    {
                        if (subIds[j] == "@")
                            continue ;

                        if (!ids.Contains(subIds[j]))
                            ids.Add(subIds[j]);
                    }
                }
            }
        }
        return(ids);
    }

    public List<E_TraitType> GetAffectedTraitsTypes()
    {
        List<E_TraitType> types = new List<E_TraitType>();
        string affectedTraitType = null;
        int    affectedTraitTypeInt = int.MinValue;
        E_TraitType affectedTraitTypeE = E_TraitType.None;
        for (int i=0 ; i<_effects.Count ; ++i)
        {
            if (_effects[i] != null)
            {
                affectedTraitType = _effects[i].GetAffectedTraitType();
                if (string.IsNullOrEmpty(affectedTraitType))
                    continue;

                // Unlike states and skills, '@'-prefixed trait values are skipped entirely. Only
                // values that parse as integers are cast to the enum.
                if (!affectedTraitType.StartsWith("@"))
                {
                    if (int.TryParse(affectedTraitType, out affectedTraitTypeInt))
                    {
                        affectedTraitTypeE = (E_TraitType)affectedTraitTypeInt;
                        if (!types.Contains(affectedTraitTypeE))
                            types.Add(affectedTraitTypeE);
                    }
                }
            }
        }
        return(types);
    }

    public CampEntity AssociatedCampEntity
    {
        get => _associatedCampEntity;
        set
        {
            // Assigning the same entity again does nothing, so the same listener is not subscribed
            // twice this way.
            if (_associatedCampEntity != value)
            {
                // The list unsubscribes from the old entity first, so that entity's later changes
                // no longer reach it.
                if (_associatedCampEntity != null)
                {
                    _associatedCampEntity._OnConditionChanged.RemoveListener(OnAssociatedCampEntityConditionChanged);
                    _associatedCampEntity._OnAttritionChanged.RemoveListener(OnAssociatedCampEntityAttritionChanged);
                }
                
                _associatedCampEntity = value;
                
                if (_associatedCampEntity != null)
                {
                    // The list listens only to the systems the entity uses.
                    if (_associatedCampEntity.UsesConditionSystem)
                        _associatedCampEntity._OnConditionChanged.AddListener(OnAssociatedCampEntityConditionChanged);
                    if (_associatedCampEntity.UsesAttritionSystem)
                        _associatedCampEntity._OnAttritionChanged.AddListener(OnAssociatedCampEntityAttritionChanged);
                }
                // Current values are pushed right away. A cleared entity pushes 100 for both.
                UpdateEffectsCondition();
                UpdateEffectsAttrition();
            }
        }
    }
    
    protected float _CampEntityCondition
    {
        get
        {
            // With no entity, or an entity without the condition system, the condition reads as
            // 100.
            return (AssociatedCampEntity == null || !AssociatedCampEntity.UsesConditionSystem) ? 100f : AssociatedCampEntity.Condition;
        }
    }

    public void UpdateEffectsCondition(float forcedValue = -1f)
    {
        if (_effects == null)
        {
            TPDebug.LogError("DataUIEList.UpdateEffectsConditionMult() => Problem in _effects list");
            return ;
        }

        for (int i=0 ; i<_effects.Count ; ++i)
        {
            if (_effects[i] != null)
            {
                // -1 means the entity's condition is read. Any other value, even 0, is forced onto
                // every non-null effect.
                _effects[i].UpdateCampEntityCondition((forcedValue == -1f) ? _CampEntityCondition : forcedValue);
            }
        }
    }

    protected float _CampEntityAttrition
    {
        get
        {
            // With no entity, or an entity without the attrition system, attrition reads as 100.
            return  (AssociatedCampEntity == null || !AssociatedCampEntity.UsesAttritionSystem) ? 100f : AssociatedCampEntity.Attrition;
        }
    }

    public void UpdateEffectsAttrition(float forcedValue = -1f)
    {
        if (_effects == null)
        {
            TPDebug.LogError("DataUIEList.UpdateEffectsAttritionMult() => Problem in _effects list");
            return ;
        }

        for (int i=0 ; i<_effects.Count ; ++i)
        {
            if (_effects[i] != null)
                _effects[i].UpdateCampEntityAttrition((forcedValue == -1f) ? _CampEntityAttrition : forcedValue);
        }
    }

    public string GetEffectContentId(int listElemIndex = 0)
    {
        // A null list or an index out of range returns null.
        if (_effects == null || listElemIndex < 0 || listElemIndex >= _effects.Count)
            return (null);
        return(_effects[listElemIndex].GetEffectContentId());
    }

    public string GetEffectContentName(int listElemIndex = 0)
    {
        if (_effects == null || listElemIndex < 0 || listElemIndex >= _effects.Count)
            return(null);
        return(_effects[listElemIndex].GetEffectContentName());
    }

    protected void OnAssociatedCampEntityConditionChanged(float condition)
    {
        // The passed value is ignored and read again from the entity through the property.
        UpdateEffectsCondition();
    }

    protected void OnAssociatedCampEntityAttritionChanged(float condition)
    {
        // The parameter named condition carries the attrition value, and it is ignored here as
        // well.
        UpdateEffectsAttrition();
    }
}
