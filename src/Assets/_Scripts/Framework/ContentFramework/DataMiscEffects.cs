/*
 * Holds a fixed table of named effect lists and hands them out by string id. The static
 * constructor builds every list once, before the first lookup. Each list is made from DataUIE
 * factory calls wrapped in DataUIEList_And, and chained setters add targets, flag-gated offsets
 * and multipliers, and chance modifiers. GetEffectsList is the only way to read the table: it
 * returns the stored list for a known id and null for any other id, so callers must check the
 * result. No code here adds or removes entries after construction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static, so the whole program shares one table and no instance is ever created. Ids are plain
/// strings that this table and its callers must agree on, and no enum or constant enforces them, so
/// a typo on either side gives a null lookup rather than a compile error. The weather entries
/// follow a pattern. In the fatigue, depression and fire families, the Rain and Storm entries carry
/// shelter-flag modifiers and the Drought entry has none. The Drought fire pair (5, 5) is positive,
/// while Rain (-15, -5) and Storm (-25, -15) are negative.
/// </summary>
public static class DataMiscEffects
{
	/// <summary>
	/// Uses the default string comparer, which is ordinal and case-sensitive, so "KICK" and "Kick"
	/// are different ids. The field is readonly and assigned only in the static constructor, so the
	/// reference never changes. No member of this class adds or removes entries after the
	/// initializer. Each value is the composed list built for its id.
	/// </summary>
	private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists;

    /// <summary>
    /// Looks an id up in the table. A known id returns the list built for it in the static
    /// constructor, and repeated calls with the same id return that same stored entry. An unknown
    /// id returns null instead of throwing. A null id is not guarded here, and
    /// Dictionary.TryGetValue throws ArgumentNullException for a null key. The first call runs the
    /// static constructor if it has not run yet.
    /// </summary>
    public static DataUsableItemEffectList GetEffectsList(string listId)
    {
       // TryGetValue does a single hash lookup and leaves l at its default, null, on a miss, and
       // the early return makes that miss path explicit. For example, GetEffectsList("DIE")
       // returns the entry built from AddToState on Sickness, while GetEffectsList("die") returns
       // null because matching is case-sensitive.
       if(!_effectsLists.TryGetValue(listId, out var l)) return null;
       return l;
    }
    /// <summary>
    /// The runtime runs this once, on first use of the class, and serializes that run across
    /// threads. Every factory call below is evaluated at that moment, not at lookup time. If any
    /// call throws, or two entries share a key, the constructor fails with
    /// TypeInitializationException. Every later use of DataMiscEffects in the same domain then
    /// rethrows it, so one bad entry disables all lookups. The night Depression entry has a base
    /// pair of (0, 0), so its only nonzero pairs are the (-5, 0) offsets tied to the two idol
    /// flags.
    /// </summary>
    static DataMiscEffects() 
    {
        // The collection initializer calls Add for each pair, so a duplicate id throws instead of
        // overwriting. The disease keys join a prefix with an E_Weather value, whose string form
        // is its member name. For example, "Weather_Night_Disease_" + E_Weather.Rain becomes
        // "Weather_Night_Disease_Rain", so renaming an enum member changes the key. Those four
        // lists wrap each trait in ExecuteEffectWithSuccessChance with its own chance and the same
        // DiseaseChanceMultiplier id. Sun has ten traits and the other three have eight. Coughing,
        // for instance, is 0.005 under Sun and 0.03 under Storm, six times higher.
        _effectsLists = new Dictionary<string, DataUsableItemEffectList>()
        {
            {"REGISTER_BATTLE", new DataUIEList_And(DataUIE.RegisterBattle("TEST"))},
            {"REGISTER_BATTLE_AND_DIE", new DataUIEList_And(DataUIE.RegisterBattle("TEST"),
                                                                   DataUIE.RemoveCharacter("Eirik", "Thirst"))},
            {"UNREGISTER_BATTLE", new DataUIEList_And(DataUIE.RegisterBattle(null))},
            {"KICK",new DataUIEList_And(DataUIE.RemoveCharacter("Moira", "Kicked")) },
            {"DIE", new DataUIEList_And(DataUIE.AddToState("Sickness", 100000 * Vector2.one).SetTargets("Eirik")) },
            {"DIE_KICK", new DataUIEList_And(DataUIE.RemoveCharacter("Eirik", "Kicked"),
                                                         DataUIE.AddToState("Sickness", 10000 * Vector2.one).SetTargets("Moira")) },
            {"DISCOVER_NAME", new DataUIEList_And(DataUIE.DiscoverCharacterName().SetTargets("Knut")) },
            

            // Special cases
            {"QuickstartEffects", new DataUIEList_And(
                    DataUIE.GiveItem("Bones", new Vector2(3f, 3f)),
                    DataUIE.GiveItem("Wood", new Vector2(15f, 15f)),
                    DataUIE.GiveItem("Rope", new Vector2(5f, 5f)),
                    DataUIE.GiveItem("Stone", new Vector2(2f, 2f)),
                    DataUIE.GiveItem("Tinder", new Vector2(1f, 1f)),
                    DataUIE.GiveWater(E_WaterType.NonPotableWater, new Vector2(2f, 2f)),
                    DataUIE.GiveWater(E_WaterType.PotableWater, new Vector2(2f, 2f))
                ) },
            {"NewGameEffects", new DataUIEList_And(
                    DataUIE.SetFlag("QUEST_GENERAL-STEP-1", true),
                    DataUIE.SetFlag("QUEST_GENERAL-CAMP-1", true),
                    DataUIE.AddToConditionCampEntity(new Vector2(-30f, -50f), "Shelter"),
                    DataUIE.AddToConditionCampEntity(new Vector2(-30f, -50f), "Workshop"),
                    DataUIE.AddToConditionCampEntity(new Vector2(-10f, -30f), "WaterSupplies"),
                    DataUIE.AddToState("Depression", new Vector2(0f, 20f)).SetTargets("All"),
                    DataUIE.AddToState("Fatigue", new Vector2(0f, 20f)).SetTargets("All"),
                    DataUIE.AddToState("Sickness", new Vector2(0f, 20f)).SetTargets("All")
                ) },
            
            // Lists of effects processed at night.
            {"Night_Hunger_Effects", new DataUIEList_And(
                    DataUIE.AddToState("Hunger", new Vector2(15f, 20f))) },
            {"Night_Fatigue_Effects", new DataUIEList_And(
                    DataUIE.AddToState("Fatigue", new Vector2(-10f, -20f)).SetUseCampEntityCondition(true)
                         .AddFlaggedValueRangeOffset("CAMP_ENTITY_Shelter_Pillows1", new Vector2(-2f, -5f), true)
                         .AddFlaggedValueRangeOffset("CAMP_ENTITY_Shelter_Pillows2", new Vector2(-2f, -5f), true)) },
            {"Night_Depression_Effects", new DataUIEList_And(
                    DataUIE.AddToState("Depression", Vector2.zero).SetUseCampEntityCondition(true)
                         .AddFlaggedValueRangeOffset("CAMP_ENTITY_Shelter_ReligiousIdol1", new Vector2(-5f, 0f), true)
                         .AddFlaggedValueRangeOffset("CAMP_ENTITY_Shelter_ReligiousIdol2", new Vector2(-5f, 0f), true)) },
            {"Night_DecreaseFire", new DataUIEList_And(
                    DataUIE.AddToFireIntensity(new Vector2(-30f, -20f), false)
                         .AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_CookingPot2", new Vector2(5f, 5f), true)
                         .AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_CookingPot3", new Vector2(5f, 5f), true)) },
            {"Weather_Night_Fatigue_Effects_Rain", new DataUIEList_And(
                    DataUIE.AddToState("Fatigue", new Vector2(0f, 10f))
                            .AddFlaggedMultiplier("CAMP_ENTITY_Shelter_ReinforcedShelter1", 0.5f, true)) },
            {"Weather_Night_Fatigue_Effects_Drought", new DataUIEList_And(
                    DataUIE.AddToState("Fatigue", new Vector2(5f, 5f))) },
            {"Weather_Night_Fatigue_Effects_Storm", new DataUIEList_And(
                    DataUIE.AddToState("Fatigue", new Vector2(7f, 15f))
                            .AddFlaggedMultiplier("CAMP_ENTITY_Shelter_ReinforcedShelter2", 0.5f, true)) },
            {"Weather_Night_Depression_Effects_Rain", new DataUIEList_And(
                    DataUIE.AddToState("Depression", new Vector2(2f, 12f))
                            .AddFlaggedMultiplier("CAMP_ENTITY_Shelter_ReinforcedShelter1", 0.5f, true)) },
            {"Weather_Night_Depression_Effects_Drought", new DataUIEList_And(
                    DataUIE.AddToState("Depression", new Vector2(7f, 9f))) },
            {"Weather_Night_Depression_Effects_Storm", new DataUIEList_And(
                    DataUIE.AddToState("Depression", new Vector2(7f, 15f))
                            .AddFlaggedMultiplier("CAMP_ENTITY_Shelter_ReinforcedShelter2", 0.5f, true)) },
            {"Weather_Night_DecreaseFire_Rain", new DataUIEList_And(
                    DataUIE.AddToFireIntensity(new Vector2(-15f, -5f), false)
                            .AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_Shelter1", new Vector2(0f, 5f), true)
                            .AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_Shelter2", new Vector2(0f, 5f), true)) },
            {"Weather_Night_DecreaseFire_Drought", new DataUIEList_And(
                    DataUIE.AddToFireIntensity(new Vector2(5f, 5f), false)) },
            {"Weather_Night_DecreaseFire_Storm", new DataUIEList_And(
                    DataUIE.AddToFireIntensity(new Vector2(-25f, -15f), false)
                            .AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_Shelter1", new Vector2(5f, 5f), true)
                            .AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_Shelter2", new Vector2(5f, 5f), true)) },

            {"Weather_Night_Disease_" + E_Weather.Sun, new DataUIEList_And(
                    DataUIE.ExecuteEffectWithSuccessChance(0.005f, DataUIE.AddTraits("Coughing"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.005f, DataUIE.AddTraits("Sore Throat"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Nausea"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Rash"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Vomiting"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Fever"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Diarrhea"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.005f, DataUIE.AddTraits("Headache"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Insanity"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Chronic Disease"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier)) },
            {"Weather_Night_Disease_" + E_Weather.Rain, new DataUIEList_And(
                    DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Coughing"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Sore Throat"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Sneezing"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Fever"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Depressed"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Headache"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Insanity"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Chronic Disease"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier)) },
            {"Weather_Night_Disease_" + E_Weather.Drought, new DataUIEList_And(
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Rash"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.03f, DataUIE.AddTraits("Sweating"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Fever"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Dysentery"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Insomnia"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Headache"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Insanity"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Chronic Disease"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier)) },
            {"Weather_Night_Disease_" + E_Weather.Storm, new DataUIEList_And(
                    DataUIE.ExecuteEffectWithSuccessChance(0.03f, DataUIE.AddTraits("Coughing"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Sore Throat"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.03f, DataUIE.AddTraits("Sneezing"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.01f, DataUIE.AddTraits("Fever"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.03f, DataUIE.AddTraits("Depressed"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Insanity"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Paranoia"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier),
                    DataUIE.ExecuteEffectWithSuccessChance(0.001f, DataUIE.AddTraits("Chronic Disease"), false)
                        .SetSuccessChanceDifficultyModifierID(E_DifficultyModifierID.DiseaseChanceMultiplier)) },
            {"Weather_RainGivesWater", new DataUIEList_And(
                    DataUIE.GiveWater(E_WaterType.NonPotableWater, new Vector2(3f, 6f)),
                    DataUIE.GiveWater(E_WaterType.PotableWater, new Vector2(3f, 6f))) },
            {"Weather_StormGivesWater", new DataUIEList_And(
                    DataUIE.GiveWater(E_WaterType.NonPotableWater, new Vector2(6f, 12f)),
                    DataUIE.GiveWater(E_WaterType.PotableWater, new Vector2(6f, 12f))) }
        };
    }
}
