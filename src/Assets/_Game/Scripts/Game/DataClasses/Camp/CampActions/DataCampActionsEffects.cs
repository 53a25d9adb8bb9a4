/*
 * Builds a fixed catalog of camp action effect lists, keyed by string id, and returns them by id.
 * The catalog is built once, by the static field initializer, from nested DataUIE factory calls
 * with chained setters. That happens when the type is first touched. GetEffectsList is the only
 * member that reads it: it looks up the id and returns the stored list, or null if the id is
 * absent. Some entries refer to other lists only by an id string, as the ship wreck dispatcher
 * does. Those strings must match keys in this catalog exactly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Being static, the class has no instance state and needs no setup before GetEffectsList is
/// called, because the type initializer fills the dictionary before the first call runs. That
/// initializer builds every list in one pass. Any exception thrown while building an entry,
/// including one from a repeated key, therefore surfaces as a TypeInitializationException on first
/// use. After that, every later access to the type throws the same way.
/// </summary>
public static class DataCampActionsEffects
{
    /// <summary>
    /// The lookup uses the dictionary's default string comparison, which is ordinal and
    /// case-sensitive, so "camp_sleep" would not find "CAMP_Sleep". The result is the object held
    /// in the catalog, not a new one, so every call with the same id returns the same instance. A
    /// change a caller made to it would be seen by all later callers. An unknown id yields null
    /// instead of throwing, so callers must check for null. A null listId makes TryGetValue throw
    /// ArgumentNullException.
    /// </summary>
    public static DataUsableItemEffectList GetEffectsList(string listId)
    {
        // Left unassigned here. TryGetValue sets it through the out parameter: to the stored list
        // on a hit, and to null on a miss.
        DataUsableItemEffectList effectsList;
        // Comparing the result to false is the same as negating it. On a miss TryGetValue has
        // already set effectsList to null, so returning it would give the same result. This line
        // only makes the miss case explicit.
        if (_effectsLists.TryGetValue(listId, out effectsList) == false) { return null; }
        // Every value in the initializer below is a new DataUIEList_And, so a non-null return here
        // always means the id exists in the catalog.
        return effectsList;
    }

    #region Lists
    /// <summary>
    /// Keys must be unique, because a repeated key makes the collection initializer's Add throw
    /// during type initialization. Some GiveItem and GiveWater entries pass negative Vector2 pairs.
    /// Each cook recipe has a _Reversed twin with the opposite sign: CookedMeal1 passes (-1,-1) for
    /// Raw Vegetables and Raw Meat, and its twin passes (1,1) for both. The ship wreck lists form a
    /// chain. For example, CAMP_ShipWreck3 sets ShipWreckScavenge3 to false and ShipWreckScavenge4
    /// to true, and the dispatcher pairs ShipWreckScavenge4 with CAMP_ShipWreck4. CAMP_ShipWreck10
    /// ends the chain by setting ShipWreckScavengeEmpty, which no dispatcher entry names.
    /// </summary>
    static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>()
    {
        #region General
        {
            "CAMP_ScavengeShipWreck",
            new DataUIEList_And
            (
                DataUIE.ExecuteListsOnFlagsValues
                (
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge10", true, "CAMP_ShipWreck10"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge9", true, "CAMP_ShipWreck9"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge8", true, "CAMP_ShipWreck8"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge7", true, "CAMP_ShipWreck7"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge6", true, "CAMP_ShipWreck6"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge5", true, "CAMP_ShipWreck5"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge4", true, "CAMP_ShipWreck4"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge3", true, "CAMP_ShipWreck3"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge2", true, "CAMP_ShipWreck2"),
                    new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList ("CAMP_ENTITY_ACTION_ShipWreckScavenge1", true, "CAMP_ShipWreck1")
                )
            )
        },
        {
            "CAMP_ShipWreck1",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(4, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(3, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fabric", new Vector2(2, 3)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Raw Fish", new Vector2(5, 7)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fish Bait", new Vector2(8, 12)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Angelica Ointment", new Vector2(1, 1)),
                DataUIE.GiveItem ("Celandine Ointment", new Vector2(2, 4)),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge1", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge2", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck2",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(4, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(3, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fabric", new Vector2(2, 3)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Raw Fish", new Vector2(4, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Arrows", new Vector2(8, 12)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge2", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge3", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck3",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(4, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(3, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fabric", new Vector2(2, 3)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Raw Meat", new Vector2(4, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Healing Plants", new Vector2(4, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge3", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge4", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck4",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(4, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(3, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fabric", new Vector2(2, 3)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Cheese", new Vector2(5, 7)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Bandage", new Vector2(2, 4)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge4", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge5", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck5",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(4, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(3, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fabric", new Vector2(2, 3)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Dried Meal", new Vector2(4, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Cure Potion", new Vector2(4, 4)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge5", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge6", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck6",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(3, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(2, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Fabric", new Vector2(1, 3)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(6, 8)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Leather Bottle", new Vector2(1, 3)),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge6", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge7", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck7",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(3, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(2, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Crap Meal", new Vector2(5, 10)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Kola Nuts", new Vector2(1, 3)),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge7", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge8", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck8",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(3, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(2, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Milk", new Vector2(4, 8)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge8", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge9", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck9",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(3, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(2, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Beer", new Vector2(3, 5)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge9", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge10", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        {
            "CAMP_ShipWreck10",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(3, 8)).SetSkillMultiplier("Scavenging"),
                DataUIE.GiveItem ("Rope", new Vector2(2, 6)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.GiveItem ("Stone", new Vector2(2, 2)),
                DataUIE.GiveItem ("Rotten Food", new Vector2(8, 12)).SetSkillMultiplier("Scavenging").SetDontAddXpToSkill(true),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavenge10", false),
                DataUIE.SetFlag ("CAMP_ENTITY_ACTION_ShipWreckScavengeEmpty", true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Constitution"),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage")
            )
        },
        #endregion

        #region Sleep
        {
            "CAMP_Sleep",
            new DataUIEList_And
            (
                DataUIE.AddToState ("Fatigue", new Vector2(-30, -20)).SetUseCampEntityCondition(true).AddFlaggedMultiplier("CAMP_ENTITY_RestArea_Comfort1", 0.25f, true).AddFlaggedMultiplier("CAMP_ENTITY_RestArea_Comfort2", 0.25f, true),
                DataUIE.ExecuteEffectWithSuccessChance (0.25f, DataUIE.AddTraits("Energized"))
            )
        },
        #endregion
        #region Heal

        {
            "CAMP_HealMedicPart",
            new DataUIEList_And
            (
                DataUIE.AddToState ("Fatigue", new Vector2(5, 10)).SetSkillMultiplier("Wisdom").SetUseCampEntityCondition(true),
                DataUIE.AddToState ("Depression", new Vector2(5, 11)).SetSkillMultiplier("Courage").SetUseCampEntityCondition(true)
            )
        },
        {
            "CAMP_HealAmmoPart",
            new DataUIEList_And
            (
                DataUIE.GiveAmmoItem ("Healing Plants", new Vector2(-1, -1))
            )
        },
        {
            "CAMP_HealDefaultPatientPart",
            new DataUIEList_And
            (
                DataUIE.HealState ("Injury", new Vector2(-8, -14)).SetSkillMultiplier("Medecine").AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_MedicalTent3", new Vector2(-5, -5), true).SetUseCampEntityCondition(true),
                DataUIE.HealState ("Sickness", new Vector2(-8, -14)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_MedicalTent3", new Vector2(-5, -5), true).SetDontAddXpToSkill(true).SetSkillMultiplier("Medecine").SetUseCampEntityCondition(true)
            )
        },
        {
            "CAMP_HealDiseasePatientPart",
            new DataUIEList_And
            (
                DataUIE.HealState ("Sickness", new Vector2(-16, -28)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_MedicalTent3", new Vector2(-5, -5), true).SetSkillMultiplier("Medecine").SetUseCampEntityCondition(true),
                DataUIE.HealRandomTrait(E_TraitType.Diseases).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_BeerPotions", new Vector2(15, 15), true).SetDontAddXpToSkill(true).SetSkillMultiplier("Medecine").SetUseCampEntityCondition(true)
            )
        },
        {
            "CAMP_HealInjuryPatientPart",
            new DataUIEList_And
            (
                DataUIE.HealState ("Injury", new Vector2(-16, -28)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_MedicalTent3", new Vector2(-5, -5), true).SetSkillMultiplier("Medecine").SetUseCampEntityCondition(true),
                DataUIE.HealRandomTrait(E_TraitType.Wounds).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_Poultices", new Vector2(15, 15), true).SetDontAddXpToSkill(true).SetSkillMultiplier("Medecine").SetUseCampEntityCondition(true)
            )
        },

        {
            "CAMP_CA_MakeBandage",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Healing Plants", new Vector2(-3, -3)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_BandagesWisdom", new Vector2(1, 1), true),
                DataUIE.GiveItem ("Fabric", new Vector2(-1, -1)),
                DataUIE.GiveItem ("Bandage", new Vector2(1, 1))
            )
        },
        {
            "CAMP_CA_MakeCurePotion",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Healing Plants", new Vector2(-3, -3)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MedicalTent_PotionsWisdom", new Vector2(1, 1), true),
                DataUIE.GiveWater (E_WaterType.PotableWater, new Vector2(-1 , -1)),
                DataUIE.GiveItem ("Cure Potion", new Vector2(1, 1))
            )
        },
        #endregion
        #region Craft
        {
            "CAMP_Craft",
            new DataUIEList_And
            (
                DataUIE.AddToCrafting (new Vector2(40, 60)).SetSkillMultiplier("Crafting").SetUseCampEntityCondition(true).AddFlaggedMultiplier("CAMP_ENTITY_Workshop_Workshop3", 0.25f, true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Strength").AddFlaggedMultiplier("CAMP_ENTITY_Workshop_BetterTools", -0.25f, true)
            )
        },
        {
            "CAMP_Forge",
            new DataUIEList_And
            (
                DataUIE.AddToForging (new Vector2(40, 60)).SetSkillMultiplier("Crafting").SetUseCampEntityCondition(true).AddFlaggedMultiplier("CAMP_ENTITY_Forge_Forge3", 0.25f, true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Strength").AddFlaggedMultiplier("CAMP_ENTITY_Forge_StoneForge", -0.25f, true)
            )
        },
        #endregion
        #region Party

        {
            "CAMP_DrinkParty",
            new DataUIEList_And
            (
                DataUIE.GiveAmmoItem ("Beer", new Vector2(-1, -1)),
                DataUIE.AddToState ("Depression", new Vector2(-60, -40)).SetSkillMultiplier("Charisma").SetUseCampEntityCondition(true).AddFlaggedValueRangeOffset("CAMP_ENTITY_Tavern_Music", new Vector2(-20, -20), true),
                DataUIE.ExecuteEffectWithSuccessChance (0.5f, DataUIE.AddTraits("Excited"), true),
                DataUIE.ExecuteEffectWithSuccessChance (0.5f, DataUIE.AddTraits("Drunk"), true).AddFlaggedValueRangeOffset("CAMP_ENTITY_Tavern_Fermentation", new Vector2(-0.15f, -0.15f), true).AddFlaggedValueRangeOffset("CAMP_ENTITY_Tavern_Filtering", new Vector2(-0.15f, -0.15f), true)
            )
        },
        {
            "CAMP_DrinkRelax",
            new DataUIEList_And
            (
                DataUIE.AddToState ("Depression", new Vector2(-40, -20)).SetSkillMultiplier("Charisma").SetUseCampEntityCondition(true).AddFlaggedValueRangeOffset("CAMP_ENTITY_Tavern_Seats", new Vector2(-10, -10), true)
            )
        },
        
        {
            "CAMP_CA_MakeBeer",
            new DataUIEList_And
            (
                DataUIE.GiveWater(E_WaterType.NonPotableWater, new Vector2(-1, -1)).AddFlaggedValueRangeOffset("CAMP_ENTITY_Tavern_Brewery2", new Vector2(0.5f, 0.5f), true),
                DataUIE.GiveItem("Wheat", new Vector2(-2, -2)).AddFlaggedValueRangeOffset("CAMP_ENTITY_Tavern_Brewery1", new Vector2(1, 1), true),
                DataUIE.GiveItem("Leather Bottle", new Vector2(-1, -1)),
                DataUIE.GiveItem("Beer", new Vector2(1, 1))
            )
        },
        #endregion
        #region Empty

        {
            "CAMP_StayInShelter",
            new DataUIEList_And
            (
                DataUIE.AddToState("Fatigue", new Vector2(-5, -5)).SetUseCampEntityCondition(true)
            )
        },
        #endregion
        #region Fetch

        {
            "CAMP_FetchWater",
            new DataUIEList_And
            (
                DataUIE.GiveWater(E_WaterType.NonPotableWater, new Vector2(4, 8)).SetUseCampEntityCondition(true).SetSkillMultiplier("Scavenging").AddFlaggedValueRangeOffset("CAMP_ENTITY_WaterSupplies_Buckets2", new Vector2(2, 3), true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Strength")
            )
        },

        {
            "CAMP_CA_PurifyWater",
            new DataUIEList_And
            (
                DataUIE.GiveWater(E_WaterType.NonPotableWater, new Vector2(-1, -1)),
                DataUIE.AddToFireIntensity (new Vector2(-10, -5)).AddFlaggedValueRangeOffset("CAMP_ENTITY_WaterSupplies_Boiling2", new Vector2(3, 3), true),
                DataUIE.GiveWater(E_WaterType.PotableWater, new Vector2(0.5f, 0.5f)).AddFlaggedValueRangeOffset("CAMP_ENTITY_WaterSupplies_Boiling1", new Vector2(0.25f, 0.25f), true)
            )
        },
        #endregion
        #region Cook

        {
            "CAMP_CookRecipe_RoastedMeat",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Meat", new Vector2(-1, -1))
            )
        },
        {
            "CAMP_CookRecipe_RoastedMeat_Reversed",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Meat", new Vector2(1, 1))
            )
        },

        {
            "CAMP_CookRecipe_FriedFish",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Fish", new Vector2(-1, -1))
            )
        },
        {
            "CAMP_CookRecipe_FriedFish_Reversed",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Fish", new Vector2(1, 1))
            )
        },

        {
            "CAMP_CookRecipe_CookedMeal1",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(-1, -1)),
                DataUIE.GiveItem ("Raw Meat", new Vector2(-1, -1))
            )
        },
        {
            "CAMP_CookRecipe_CookedMeal1_Reversed",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(1, 1)),
                DataUIE.GiveItem ("Raw Meat", new Vector2(1, 1))
            )
        },

        {
            "CAMP_CookRecipe_CookedMeal2",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(-1, -1)),
                DataUIE.GiveItem ("Raw Fish", new Vector2(-1, -1))
            )
        },
        {
            "CAMP_CookRecipe_CookedMeal2_Reversed",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(1, 1)),
                DataUIE.GiveItem ("Raw Fish", new Vector2(1, 1))
            )
        },

        {
            "CAMP_CookRecipe_VegetableSoup",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(-1, -1)),
                DataUIE.GiveWater (E_WaterType.NonPotableWater, new Vector2(-0.5f, -0.5f))
            )
        },
        {
            "CAMP_CookRecipe_VegetableSoup_Reversed",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Raw Vegetables", new Vector2(1, 1)),
                DataUIE.GiveWater (E_WaterType.NonPotableWater, new Vector2(0.5f, 0.5f))
            )
        },
        #endregion
        #region Care fire




        {
            "CAMP_CA_FeedFire",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(-1, -1)),
                DataUIE.AddToFireIntensity (new Vector2(15, 25)).AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_FireConservation1", new Vector2(5, 5), true).AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_FireConservation2", new Vector2(5, 5), true)
            )
        },
        {
            "CAMP_CA_LightFire",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(-5, -5)),
                DataUIE.GiveItem ("Tinder", new Vector2(-1, -1)),
                DataUIE.AddToFireIntensity (new Vector2(100, 100), true)
            )
        },

        {
            "CAMP_CA_MakeSalt",
            new DataUIEList_And
            (
                DataUIE.GiveWater (E_WaterType.NonPotableWater, new Vector2(-1 , -1)),
                DataUIE.AddToFireIntensity (new Vector2(-10, -5)),
                DataUIE.GiveItem ("Salt", new Vector2(2, 4)).AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_Filtering1", new Vector2(1, 2), true).AddFlaggedValueRangeOffset("CAMP_ENTITY_CookingPot_Filtering2", new Vector2(1, 2), true)
            )
        },


        {
            "CAMP_CA_DryMeat",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Raw Meat", new Vector2(-1, -1)),
                DataUIE.GiveItem("Salt", new Vector2(-3, -3)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MeatDryer_SaltWisdom", new Vector2(1, 1), true).AddFlaggedValueRangeOffset("CAMP_ENTITY_MeatDryer_DryingDevice", new Vector2(1, 1), true)
            )
        },
        {
            "CAMP_CA_DryFish",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Raw Fish", new Vector2(-1, -1)),
                DataUIE.GiveItem("Salt", new Vector2(-3, -3)).AddFlaggedValueRangeOffset("CAMP_ENTITY_MeatDryer_SaltWisdom", new Vector2(1, 1), true).AddFlaggedValueRangeOffset("CAMP_ENTITY_MeatDryer_DryingDevice", new Vector2(1, 1), true)
            )
        },
        {
            "CAMP_CA_DryFruit",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Fresh Fruits", new Vector2(-1, -1))
            )
        },

        {
            "CAMP_CA_CollectDriedMeal",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Dried Meal", new Vector2(1, 1))
            )
        },
        {
            "CAMP_CA_CollectDriedFruit",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Dry Fruits", new Vector2(1, 1))
            )
        },
        {
            "CAMP_CA_CollectRottenFood",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Rotten Food", new Vector2(1, 1))
            )
        },
        #endregion
        #region Harvest

        {
            "CAMP_Harvest",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Fresh Fruits", new Vector2(5, 10)).SetSkillMultiplier("Harvesting").AddFlaggedMultiplier("CAMP_ENTITY_FruitsHarvesting_FruitsHarvesting3", 0.25f, true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState("Fatigue", new Vector2(6, 12)).SetSkillMultiplier("Constitution").AddFlaggedMultiplier("CAMP_ENTITY_FruitsHarvesting_GoodShoes", -0.25f, true).SetUseCampEntityAttrition(true)
            )
        },

        {
            "CAMP_CA_ConvertFruitToWater",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Fresh Fruits", new Vector2(-1, -1)),
                DataUIE.GiveWater (E_WaterType.PotableWater, new Vector2(0.25f, 0.25f)).AddFlaggedValueRangeOffset("CAMP_ENTITY_FruitsHarvesting_JuiceFilter", new Vector2(0.25f, 0.25f), true)
            )
        },

        {
            "CAMP_FetchHerbsDefault",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Healing Plants", new Vector2(0, 2)).SetSkillMultiplier("Harvesting").AddFlaggedValueRangeOffset("CAMP_ENTITY_Herbalist_GeneralWisdom", new Vector2(1, 2), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.GiveItem("Hemp", new Vector2(2, 6)).SetSkillMultiplier("Harvesting").AddFlaggedValueRangeOffset("CAMP_ENTITY_Herbalist_GeneralWisdom", new Vector2(1, 2), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true).SetDontAddXpToSkill(true),
                DataUIE.GiveItem("Seeds", new Vector2(1, 4)).SetSkillMultiplier("Harvesting").AddFlaggedValueRangeOffset("CAMP_ENTITY_Herbalist_GeneralWisdom", new Vector2(1, 2), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true).SetDontAddXpToSkill(true),
                DataUIE.AddToState("Fatigue", new Vector2(6, 12)).SetSkillMultiplier("Agility").AddFlaggedMultiplier("CAMP_ENTITY_Herbalist_Herbalist3", -0.25f, true).SetUseCampEntityAttrition(true)
            )
        },

        {
            "CAMP_FetchHealingPlants",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Healing Plants", new Vector2(2, 6)).SetSkillMultiplier("Harvesting").AddFlaggedValueRangeOffset("CAMP_ENTITY_Herbalist_HealingWisdom", new Vector2(2, 6), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Fatigue", new Vector2(6, 12)).SetSkillMultiplier("Agility").AddFlaggedMultiplier("CAMP_ENTITY_Herbalist_Herbalist3", -0.25f, true).SetUseCampEntityAttrition(true)
            )
        },
        {
            "CAMP_FetchHemp",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Hemp", new Vector2(6, 10)).SetSkillMultiplier("Harvesting").AddFlaggedValueRangeOffset("CAMP_ENTITY_Herbalist_HempWisdom", new Vector2(6, 10), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Fatigue", new Vector2(6, 12)).SetSkillMultiplier("Agility").AddFlaggedMultiplier("CAMP_ENTITY_Herbalist_Herbalist3", -0.25f, true).SetUseCampEntityAttrition(true)
            )
        },
        {
            "CAMP_FetchSeeds",
            new DataUIEList_And
            (
                DataUIE.GiveItem("Seeds", new Vector2(5, 10)).SetSkillMultiplier("Harvesting").AddFlaggedValueRangeOffset("CAMP_ENTITY_Herbalist_SeedsWisdom", new Vector2(5, 10), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState("Fatigue", new Vector2(6, 12)).SetSkillMultiplier("Agility").AddFlaggedMultiplier("CAMP_ENTITY_Herbalist_Herbalist3", -0.25f, true).SetUseCampEntityAttrition(true)
            )
        },

        {
            "CAMP_TendToGarden",
            new DataUIEList_And
            (
                DataUIE.TendToGarden().SetSkillMultiplier("Gardening").SetUseCampEntityCondition(true).AddFlaggedMultiplier("CAMP_ENTITY_Crops_BetterTools2", 0.15f, true).AddFlaggedMultiplier("CAMP_ENTITY_Crops_Fertilizer2", 0.15f, true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 15)).SetSkillMultiplier("Constitution").AddFlaggedMultiplier("CAMP_ENTITY_Crops_BetterTools1", -0.25f, true)
            )
        },
            {
                "CAMP_CA_Garden_UseWater",
                new DataUIEList_And
                (
                    DataUIE.GiveWater (E_WaterType.NonPotableWater, -Vector2.one).AddFlaggedValueRangeOffset("CAMP_ENTITY_Crops_WateringCan1", 0.25f * Vector2.one, true).AddFlaggedValueRangeOffset("CAMP_ENTITY_Crops_WateringCan2", 0.25f * Vector2.one, true)
                )
            },
            {
                "CAMP_CA_Garden_UseSeeds",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Seeds", -10 * Vector2.one)
                )
            },

        {
            "CAMP_CareForTheSheeps",
            new DataUIEList_And
            (
                DataUIE.CareForTheSheeps().SetSkillMultiplier("Beast Handling").SetUseCampEntityCondition(true),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 15)).SetSkillMultiplier("Constitution").AddFlaggedMultiplier("CAMP_ENTITY_Pens_GoodTools", -0.25f, true)
            )
        },
            {
                "CAMP_CA_Pens_UseWildSheep",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Wild Sheep", -Vector2.one)
                )
            },
            {
                "CAMP_CA_Pens_UseIngredientsForSheepFood",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Wheat", -Vector2.one),
                    DataUIE.GiveWater (E_WaterType.NonPotableWater, -Vector2.one)
                )
            },
            {
                "CAMP_CA_Pens_MakeCheese",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Milk", -3 * Vector2.one).AddFlaggedValueRangeOffset("CAMP_ENTITY_Pens_CheeseWisdom", Vector2.one, true),
                    DataUIE.GiveItem ("Cheese", Vector2.one)
                )
            },
        #endregion
        #region Hunt

        {
            "CAMP_Hunt",
            new DataUIEList_And
            (
                DataUIE.GiveAmmoItem("Arrows", new Vector2(-3, -3)).AddFlaggedValueRangeOffset("CAMP_ENTITY_Hunting_ArrowHeads", new Vector2(1, 1), true),
                DataUIE.GiveItem ("Raw Meat", new Vector2(4, 8)).SetSkillMultiplier("Hunting").AddFlaggedMultiplier("CAMP_ENTITY_Hunting_Butchering", 0.25f, true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.ExecuteEffectWithSuccessChance (0.5f, DataUIE.GiveItem("Pelts", new Vector2(2, 4)).SetSkillMultiplier("Hunting").AddFlaggedMultiplier("CAMP_ENTITY_Hunting_Skinning", 0.25f, true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true).SetDontAddXpToSkill(true)),
                DataUIE.AddToState ("Fatigue", new Vector2(7, 13)).SetSkillMultiplier("Agility").SetUseCampEntityAttrition(true),
                DataUIE.ExecuteEffectWithSuccessChance (0.05f, DataUIE.AddTraits("Rash")),
                DataUIE.ExecuteEffectWithSuccessChance (0.5f, DataUIE.AddToState("Injury", new Vector2(6, 10)).AddFlaggedMultiplier("CAMP_ENTITY_Hunting_RunningBoots", -0.25f, true).AddFlaggedValueRangeOffset("CAMP_ENTITY_Hunting_CamoClothes", new Vector2(-0.25f, -0.25f), true).SetSkillMultiplier("Stealth"))            
            )
        },
            {
                "CAMP_CA_PlaceTrap",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Traps", new Vector2(-1, -1)),
                    DataUIE.GiveItem ("Raw Meat", new Vector2(-1, -1))
                )
            },
            {
                "CAMP_CA_TrapAnimalCaught",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Raw Meat", new Vector2(3, 6))
                )
            },
            {
                "CAMP_CA_TrapReusable",
                new DataUIEList_And
                (
                    DataUIE.GiveItem ("Traps", new Vector2(1, 1))
                )
            },
        #endregion
        #region Fish

        {
            "CAMP_Fishing",
            new DataUIEList_And
            (
                DataUIE.GiveAmmoItem("Fish Bait", new Vector2(-3, -3)).AddFlaggedValueRangeOffset("CAMP_ENTITY_Fishing_Lures", new Vector2(1, 1), true),
                DataUIE.GiveItem ("Raw Fish", new Vector2(2, 10)).SetSkillMultiplier("Fishing").AddFlaggedMultiplier("CAMP_ENTITY_Fishing_Fishing3", 0.25f, true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Depression", new Vector2(5, 10)).SetSkillMultiplier("Wisdom")
            )
        },
        {
            "CAMP_CA_MakeBait",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Rotten Food", new Vector2(-2, -2)),
                DataUIE.GiveItem ("Fish Bait", new Vector2(2, 2)).AddFlaggedValueRangeOffset("CAMP_ENTITY_Fishing_Baits", new Vector2(2, 2), true)
            )
        },



        #endregion
        #region Explore

        {
            "CAMP_Explore",
            new DataUIEList_And
            (
                DataUIE.GiveAmmoWater (E_WaterType.PotableWater, new Vector2(-0.5f, -0.5f)).AddFlaggedValueRangeOffset("CAMP_ENTITY_Exploration_WaterBottles", new Vector2(0.25f, 0.25f), true),
                DataUIE.AddToExploration (new Vector2(13, 17)).SetSkillMultiplier("Exploration").SetUseCampEntityCondition(true).AddFlaggedMultiplier("CAMP_ENTITY_Exploration_StealthMode", -0.33f, true).AddFlaggedMultiplier("CAMP_ENTITY_Exploration_Maps1", 0.25f, true).AddFlaggedMultiplier("CAMP_ENTITY_Exploration_Maps2", 0.25f, true),
                DataUIE.AddToState ("Fatigue", new Vector2(8, 16)).SetSkillMultiplier("Agility").AddFlaggedMultiplier("CAMP_ENTITY_Exploration_SturdyShoes", -0.25f, true).AddFlaggedMultiplier("CAMP_ENTITY_Exploration_WalkingStick", -0.25f, true)
            )
        },
        #endregion



        #region Sawmill
        {
            "CAMP_CutWood",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Wood", new Vector2(5, 9)).SetSkillMultiplier("Forestry").AddFlaggedMultiplier("CAMP_ENTITY_Sawmill_Axe1", 0.25f, true).AddFlaggedMultiplier("CAMP_ENTITY_Sawmill_Axe2", 0.25f, true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Fatigue", new Vector2(8, 16)).SetSkillMultiplier("Strength").AddFlaggedMultiplier("CAMP_ENTITY_Sawmill_Sawmill3", -0.25f, true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState("Depression", new Vector2(2, 5)).SetSkillMultiplier("Constitution")
            )
        },
        #endregion
        #region Mining

        {
            "CAMP_MineDefault",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Stone", new Vector2(1, 3)).SetSkillMultiplier("Mining").AddFlaggedValueRangeOffset("CAMP_ENTITY_Quarry_GeneralWisdom", new Vector2(0, 1), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.GiveItem ("Iron", new Vector2(0, 2)).SetSkillMultiplier("Mining").AddFlaggedValueRangeOffset("CAMP_ENTITY_Quarry_GeneralWisdom", new Vector2(0, 1), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true).SetDontAddXpToSkill(true),
                DataUIE.AddToState ("Fatigue", new Vector2(12, 16)).SetSkillMultiplier("Strength").AddFlaggedMultiplier("CAMP_ENTITY_Quarry_Quarry3", -0.25f, true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Depression", new Vector2(2, 5)).SetSkillMultiplier("Constitution")
            )
        },
        {
            "CAMP_MineStone",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Stone", new Vector2(2, 4)).SetSkillMultiplier("Mining").AddFlaggedValueRangeOffset("CAMP_ENTITY_Quarry_StoneWisdom", new Vector2(1, 1), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Fatigue", new Vector2(12, 16)).SetSkillMultiplier("Strength").AddFlaggedMultiplier("CAMP_ENTITY_Quarry_Quarry3", -0.25f, true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState("Depression", new Vector2(2, 5)).SetSkillMultiplier("Constitution")
            )
        },
        {
            "CAMP_MineIron",
            new DataUIEList_And
            (
                DataUIE.GiveItem ("Iron", new Vector2(1, 3)).SetSkillMultiplier("Mining").AddFlaggedValueRangeOffset("CAMP_ENTITY_Quarry_IronWisdom", new Vector2(1, 1), true).SetUseCampEntityCondition(true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState ("Fatigue", new Vector2(12, 16)).SetSkillMultiplier("Strength").AddFlaggedMultiplier("CAMP_ENTITY_Quarry_Quarry3", -0.25f, true).SetUseCampEntityAttrition(true),
                DataUIE.AddToState("Depression", new Vector2(2, 5)).SetSkillMultiplier("Constitution")
            )
        },
        #endregion
    };
    #endregion
}
