/*
 * Gathers one static factory per usable-item effect, so effect data can be declared as short calls
 * such as DataUIE.GiveItem(...). Each method forwards its arguments to the matching constructor
 * and returns the new instance, with no validation or caching, so every call yields a fresh
 * object. A few factories fix an argument themselves: crafting versus forging picks the target
 * type, adding versus removing traits picks a flag, and HumidifyParcel reorders its arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DataUIE
{
    public static DataUIE_AddCharacter AddCharacter(string characterID)
    {
        return new DataUIE_AddCharacter(characterID);
    }
    public static DataUIE_RemoveCharacter RemoveCharacter(string characterID, string cause)
    {
        return new DataUIE_RemoveCharacter(characterID, cause);
    }
    /// <summary>
    /// Protected IDs are compared with each character's name when a victim is picked; passing none
    /// leaves every living character eligible.
    /// </summary>
    public static DataUIE_RemoveRandomCharacter RemoveRandomCharacter(string cause, params string[] protectedCharactersIDs)
    {
        return new DataUIE_RemoveRandomCharacter(cause, protectedCharactersIDs);
    }
    /// <summary>
    /// valueRange is a two-component Vector2 passed through unchanged; how a value is drawn from it
    /// is decided by the effect's base class.
    /// </summary>
    public static DataUIE_AddToState AddToState(string stateId, Vector2 valueRange)
    {
        return new DataUIE_AddToState(stateId, valueRange);
    }
    public static DataUIE_AddToSkill AddToSkill(string skillId, Vector2 valueRange)
    {
        return new DataUIE_AddToSkill(skillId, valueRange);
    }
    public static DataUIE_AddToExploration AddToExploration(Vector2 valueRange)
    {
        return new DataUIE_AddToExploration(valueRange);
    }
    /// <summary>
    /// Crafting and forging both build DataUIE_AddToCrafting and differ only in the target type:
    /// Camp here, Item in AddToForging below.
    /// </summary>
    public static DataUIE_AddToCrafting AddToCrafting(Vector2 valueRange)
    {
        return new DataUIE_AddToCrafting(valueRange, E_CraftTargetType.Camp);
    }
    public static DataUIE_AddToCrafting AddToForging(Vector2 valueRange)
    {
        return new DataUIE_AddToCrafting(valueRange, E_CraftTargetType.Item);
    }
    public static DataUIE_GiveItem GiveItem(string itemId, Vector2 valueRange)
    {
        return new DataUIE_GiveItem(itemId, valueRange);
    }
    /// <summary>
    /// Returns the ammo variant, whose overrides make the opinion and skill multipliers zero and
    /// return the number of actors as the actor bonus instead.
    /// </summary>
    public static DataUIE_GiveItemCampEntityActionAmmo GiveAmmoItem(string itemId, Vector2 valueRange)
    {
        return new DataUIE_GiveItemCampEntityActionAmmo(itemId, valueRange);
    }

    //Water
    public static DataUIE_GiveWater GiveWater(E_WaterType waterType, Vector2 valueRange)
    {
        return new DataUIE_GiveWater(waterType, valueRange);
    }
    /// <summary>
    /// Water counterpart of GiveAmmoItem, with the same overrides on top of the quarter-rounded
    /// water amount.
    /// </summary>
    public static DataUIE_GiveWaterCampEntityActionAmmo GiveAmmoWater(E_WaterType waterType, Vector2 valueRange)
    {
        return new DataUIE_GiveWaterCampEntityActionAmmo(waterType, valueRange);
    }

    /// <summary>
    /// canIgniteFire defaults to false; it is stored and passed to CActionEffect.AddToFireIntensity
    /// on every execution.
    /// </summary>
    public static DataUIE_AddToFireIntensity AddToFireIntensity(Vector2 valueRange, bool canIgniteFire = false)
    {
        return new DataUIE_AddToFireIntensity(valueRange, canIgniteFire);
    }
    public static DataUIE_TransformItems TransformItems(List<string> sourceItemIds, string targetItemId, Vector2 valueRange)
    {
        return new DataUIE_TransformItems(sourceItemIds, targetItemId, valueRange);
    }
    public static DataUIE_HealState HealState(string stateToHealId, Vector2 valueRange)
    {
        return new DataUIE_HealState(stateToHealId, valueRange);
    }
    public static DataUIE_KillEntityInCurrentRoom KillEntityInCurrentRoom(string entityId)
    {
        return new DataUIE_KillEntityInCurrentRoom(entityId);
    }
    public static DataUIE_BeDrunk BeDrunk(Vector2 valueRange)
    {
        return new DataUIE_BeDrunk(valueRange);
    }
    /// <summary>
    /// Two overloads exist: this one names a list by ID, the one below passes the list object
    /// directly.
    /// </summary>
    public static DataUIE_ExecuteList ExecuteList(string listId)
    {
        return new DataUIE_ExecuteList(listId);
    }
    public static DataUIE_ExecuteList ExecuteList(DataUsableItemEffectList list)
    {
        return new DataUIE_ExecuteList(list);
    }
    public static DataUIE_SkillCheck ExecuteListOnSkillCheck(string skillToCheckId, DataUsableItemEffectList effectsOnSuccess, DataUsableItemEffectList effectsOnFail)
    {
        return new DataUIE_SkillCheck(skillToCheckId, effectsOnSuccess, effectsOnFail);
    }
    /// <summary>
    /// Unlike the overload above, this one passes an explicit false as the fourth constructor
    /// argument alongside the two list IDs.
    /// </summary>
    public static DataUIE_SkillCheck ExecuteListOnSkillCheck(string skillToCheckId, string effectsOnSuccessListId, string effectsOnFailListId)
    {
        return new DataUIE_SkillCheck(skillToCheckId, effectsOnSuccessListId, effectsOnFailListId, false);
    }
    /// <summary>
    /// Accepts any number of entries, including none, and hands the array over as it is.
    /// </summary>
    public static DataUIE_ExecuteListsOnFlagsValues ExecuteListsOnFlagsValues(params DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList[] flaggedLists)
    {
        return new DataUIE_ExecuteListsOnFlagsValues(flaggedLists);
    }
    /// <summary>
    /// Same shape as ExecuteListsOnFlagsValues: the params array goes to the constructor unchanged.
    /// </summary>
    public static DataUIE_ExecuteListsOnCondition ExecuteListsOnCondition(params DataUIE_ExecuteListsOnCondition.ConditionalDataUIEList[] conditionalLists)
    {
        return new DataUIE_ExecuteListsOnCondition(conditionalLists);
    }
    /// <summary>
    /// Uses the short DataUIE_SetFlag constructor, so the flag is set with no skill check.
    /// </summary>
    public static DataUIE_SetFlag SetFlag(string flagId, bool newVal)
    {
        return new DataUIE_SetFlag(flagId, newVal);
    }
    public static DataUIE_StartDialogue StartDialogue(string dialTitle)
    {
        return new DataUIE_StartDialogue(dialTitle);
    }
    public static DataUIE_AddToCondition AddToConditionCampEntity(Vector2 rangeAmount, string campEntityId)
    {
        return new DataUIE_AddToCondition(rangeAmount, campEntityId);
    }
    public static DataUIE_RegisterBattle RegisterBattle(string battleID)
    {
        return new DataUIE_RegisterBattle(battleID);
    }
    public static DataUIE_AddToOpinionUnilateral AddToOpinionUnilateral(Vector2 valueRange)
    {
        return new DataUIE_AddToOpinionUnilateral(valueRange);
    }
    public static DataUIE_AddToOpinion AddToOpinion(Vector2 valueRange)
    {
        return new DataUIE_AddToOpinion(valueRange);
    }
    /// <summary>
    /// Both trait factories build DataUIE_AddTrait; the leading bool is false here and true in
    /// RemoveTraits, so one class handles adding and removing.
    /// </summary>
    public static DataUIE_AddTrait AddTraits(params string[] traits)
    {
        return new DataUIE_AddTrait(false, traits);
    }
    public static DataUIE_AddTrait RemoveTraits(params string[] traits)
    {
        return new DataUIE_AddTrait(true, traits);
    }
    /// <summary>
    /// successChance is forwarded unchanged as the first argument, and independentlyForEachTarget
    /// defaults to false.
    /// </summary>
    public static DataUIE_ExecuteEffectWithChanceToFail ExecuteEffectWithSuccessChance(float successChance, DataUsableItemEffect effect, bool independentlyForEachTarget = false)
    {
        return new DataUIE_ExecuteEffectWithChanceToFail(successChance, effect, independentlyForEachTarget);
    }
    public static DataUIE_HealTrait HealRandomTrait(E_TraitType type)
    {
        return new DataUIE_HealTrait(type);
    }
    public static DataUIE_TendToGarden TendToGarden()
    {
        return new DataUIE_TendToGarden();
    }
    /// <summary>
    /// Argument order differs: the factory takes the parcel number first, but the constructor
    /// receives the humidity range first.
    /// </summary>
    public static DataUIE_HumidifyParcel HumidifyParcel(int parcelNumber, Vector2 humidityRange)
    {
        return new DataUIE_HumidifyParcel(humidityRange, parcelNumber);
    }
    public static DataUIE_CareForTheSheeps CareForTheSheeps()
    {
        return new DataUIE_CareForTheSheeps();
    }
    public static DataUIE_NextTribute NextTribute()
    {
        return new DataUIE_NextTribute();
    }
    public static DataUIE_DiscoverCharacterName DiscoverCharacterName()
    {
        return new DataUIE_DiscoverCharacterName();
    }
    public static DataUIE_AddToAnimosity AddToAnimosity(Vector2 valueRange)
    {
        return new DataUIE_AddToAnimosity(valueRange);
    }
}
