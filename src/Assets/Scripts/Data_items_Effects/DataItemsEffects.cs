/*
 * Holds a fixed table that maps item ids to the effect lists applied when an item is used, and
 * hands those lists out by id. The table is a private static dictionary, filled by a collection
 * initializer the first time the class is touched, and GetEffectsList is the only way to read it;
 * an id with no entry yields null. Most entries are a DataUIEList_And of state, skill or trait
 * effects, grouped as beverages, potions, weapons, armors, skill items, food and snacks. The beer
 * and mead entries instead refer, by string id, to three other entries of this same table through
 * a weighted DataUIEList_Or. Those referenced ids must therefore stay present and be spelled
 * exactly like their keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nothing needs to be created or set up before calling GetEffectsList, because the class has no
/// instances and the table is its only state. Every caller shares the same effect list objects. The
/// food entries wrap trait effects in ExecuteEffectWithSuccessChance with chances from 0.02 to
/// 0.75, and every use shown passes false as the third argument.
/// </summary>
public static class DataItemsEffects
{
    #region Items lists
    /// <summary>
    /// Keys are compared with the default case-sensitive ordinal string comparer and may contain
    /// spaces, as in "ITEM_Ancient Knowledge". The initializer calls Add, so a repeated key throws
    /// while the class initializes, and every later use of the class then fails with
    /// TypeInitializationException. In the beer and mead entries, the weights list lines up with
    /// the effects list by position: 0.25, 0.5 and 0.25 add up to 1, so LOW carries twice the
    /// weight of BAD or HIGH. The Vector2 state and skill amounts have equal components in most
    /// entries, but the components differ in food, such as (-2, -5) for Crap Meal.
    /// </summary>
    private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>
    {
        // BEVERAGES
        #region BEVERAGES
        { "ITEM_Beer", new DataUIEList_And(
            DataUIE.ExecuteList(new DataUIEList_Or (new List<DataUsableItemEffect> { DataUIE.ExecuteList("ITEM_Beer_BAD"), DataUIE.ExecuteList("ITEM_Beer_LOW"), DataUIE.ExecuteList("ITEM_Beer_HIGH") }, new List<float> { 0.25f, 0.5f, 0.25f } ))
            )
        },
        { "ITEM_Beer_BAD", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(5, 5)), DataUIE.AddTraits("Vomiting 1"))},
        { "ITEM_Beer_LOW", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-10, -10)), DataUIE.AddTraits("Excited"))},
        { "ITEM_Beer_HIGH", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-20, -20)), DataUIE.AddTraits("Drunk"))},
        { "ITEM_Mead_BAD", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(10, 10)), DataUIE.AddTraits("Vomiting 1"))},
        { "ITEM_Mead_LOW", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-20, -20)), DataUIE.AddTraits("Excited"))},
        { "ITEM_Mead_HIGH", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-40, -40)), DataUIE.AddTraits("Drunk"))},
        { "ITEM_Mead", new DataUIEList_And(
            DataUIE.ExecuteList(new DataUIEList_Or (new List<DataUsableItemEffect> { DataUIE.ExecuteList("ITEM_Mead_BAD"), DataUIE.ExecuteList("ITEM_Mead_LOW"), DataUIE.ExecuteList("ITEM_Mead_HIGH") }, new List<float> { 0.25f, 0.5f, 0.25f } ))
            )
        },
        #endregion

        // OTHER
        { "ITEM_Ancient Knowledge", new DataUIEList_And(DataUIE.AddToSkill("Strength", new Vector2(1, 1)), DataUIE.AddToSkill("Agility", new Vector2(1, 1)), DataUIE.AddToSkill("Constitution", new Vector2(1, 1)), DataUIE.AddToSkill("Stealth", new Vector2(1, 1)), DataUIE.AddToSkill("Intelligence", new Vector2(1, 1)), DataUIE.AddToSkill("Courage", new Vector2(1, 1)), DataUIE.AddToSkill("Charisma", new Vector2(1, 1)), DataUIE.AddToSkill("Wisdom", new Vector2(1, 1)), DataUIE.AddToSkill("Medecine", new Vector2(1, 1)),
                                                                DataUIE.AddToSkill("Crafting", new Vector2(1, 1)), DataUIE.AddToSkill("Cooking", new Vector2(1, 1)), DataUIE.AddToSkill("Fishing", new Vector2(1, 1)), DataUIE.AddToSkill("Hunting", new Vector2(1, 1)), DataUIE.AddToSkill("Beast Handling", new Vector2(1, 1)), DataUIE.AddToSkill("Exploration", new Vector2(1, 1)), DataUIE.AddToSkill("Scavenging", new Vector2(1, 1)),
                                                                DataUIE.AddToSkill("Gardening", new Vector2(1, 1)), DataUIE.AddToSkill("Harvesting", new Vector2(1, 1)), DataUIE.AddToSkill("Forestry", new Vector2(1, 1)), DataUIE.AddToSkill("Mining", new Vector2(1, 1)))},

        // POTIONS
        #region POTIONS
        { "ITEM_Bandage", new DataUIEList_And(DataUIE.HealRandomTrait(E_TraitType.Wounds))},
        { "ITEM_Cure Potion", new DataUIEList_And(DataUIE.HealRandomTrait(E_TraitType.Diseases))},
        { "ITEM_Celandine Powder", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-5, -5)))},
        { "ITEM_Yarrow Powder", new DataUIEList_And(DataUIE.AddToState("Injury", new Vector2(-5, -5)))},
        { "ITEM_Angelica Powder", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-5, -5)))},
        { "ITEM_Wormwood Powder", new DataUIEList_And(DataUIE.AddToState("Fatigue", new Vector2(-5, -5)))},
        { "ITEM_Verbena Powder", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-5, -5)))},
        { "ITEM_Celandine Ointment", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-10, -10)))},
        { "ITEM_Yarrow Ointment", new DataUIEList_And(DataUIE.AddToState("Injury", new Vector2(-10, -10)))},
        { "ITEM_Angelica Ointment", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-10, -10)))},
        { "ITEM_Wormwood Ointment", new DataUIEList_And(DataUIE.AddToState("Fatigue", new Vector2(-10, -10)))},
        { "ITEM_Verbena Ointment", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-10, -10)))},
        { "ITEM_Celandine Potion", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-20, -20)))},
        { "ITEM_Yarrow Potion", new DataUIEList_And(DataUIE.AddToState("Injury", new Vector2(-20, -20)))},
        { "ITEM_Angelica Potion", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-20, -20)))},
        { "ITEM_Wormwood Potion", new DataUIEList_And(DataUIE.AddToState("Fatigue", new Vector2(-20, -20)))},
        { "ITEM_Verbena Potion", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-20, -20)))},
        { "ITEM_Kola Nuts", new DataUIEList_And(DataUIE.AddToState("Fatigue", new Vector2(-10, -10)), DataUIE.AddToState("Hunger", new Vector2(5, 5)))},
        { "ITEM_Kola Potion", new DataUIEList_And(DataUIE.AddToState("Fatigue", new Vector2(-10, -10)), DataUIE.AddToState("Depression", new Vector2(-10, -10)))},
        { "ITEM_Sage Powder", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-5, -5)), DataUIE.AddToState("Injury", new Vector2(-5, -5)), DataUIE.AddToState("Depression", new Vector2(-5, -5)), DataUIE.AddToState("Fatigue", new Vector2(-5, -5)), DataUIE.AddToState("Hunger", new Vector2(-5, -5)))},
        { "ITEM_Sage Ointment", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-10, -10)), DataUIE.AddToState("Injury", new Vector2(-10, -10)), DataUIE.AddToState("Depression", new Vector2(-10, -10)), DataUIE.AddToState("Fatigue", new Vector2(-10, -10)), DataUIE.AddToState("Hunger", new Vector2(-10, -10)))},
        { "ITEM_Sage Potion", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-20, -20)), DataUIE.AddToState("Injury", new Vector2(-20, -20)), DataUIE.AddToState("Depression", new Vector2(-20, -20)), DataUIE.AddToState("Fatigue", new Vector2(-20, -20)), DataUIE.AddToState("Hunger", new Vector2(-20, -20)))},
        { "ITEM_Strange Mushrooms", new DataUIEList_And(DataUIE.AddToState("Depression", new Vector2(-10, -10)), DataUIE.AddToState("Sickness", new Vector2(5, 5)))},
        { "ITEM_Sea Weeds", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-10, -10)), DataUIE.AddToState("Depression", new Vector2(5, 5)))},
        { "ITEM_Foul Smelling Potion", new DataUIEList_And(DataUIE.AddToState("Sickness", new Vector2(-10, -10)), DataUIE.AddToState("Hunger", new Vector2(5, 5)))},
        { "ITEM_Worms Poultice", new DataUIEList_And(DataUIE.AddToState("Injury", new Vector2(-10, -10)), DataUIE.AddToState("Fatigue", new Vector2(5, 5)))},
        #endregion

        // WEAPONS
        { "ITEM_Wooden Weapon", new DataUIEList_And(DataUIE.AddTraits("Sharp Weapon 1"))},
        { "ITEM_Stone Weapon", new DataUIEList_And(DataUIE.AddTraits("Sharp Weapon 2"))},
        { "ITEM_Iron Weapon", new DataUIEList_And(DataUIE.AddTraits("Sharp Weapon 3"))},
        { "ITEM_Steel Weapon", new DataUIEList_And(DataUIE.AddTraits("Sharp Weapon 4"))},

        // ARMORS
        { "ITEM_Woolen Armor", new DataUIEList_And(DataUIE.AddTraits("Strong Armor 1"))},
        { "ITEM_Fur Armor", new DataUIEList_And(DataUIE.AddTraits("Strong Armor 2"))},
        { "ITEM_Iron Armor", new DataUIEList_And(DataUIE.AddTraits("Strong Armor 3"))},
        { "ITEM_Steel Armor", new DataUIEList_And(DataUIE.AddTraits("Strong Armor 4"))},

        { "ITEM_Tyr Gauntlets", new DataUIEList_And(DataUIE.AddToSkill("Strength", new Vector2(5, 5)))},
        { "ITEM_Vidar Shoes", new DataUIEList_And(DataUIE.AddToSkill("Agility", new Vector2(5, 5)))},
        { "ITEM_Hoder Armor", new DataUIEList_And(DataUIE.AddToSkill("Constitution", new Vector2(5, 5)))},
        { "ITEM_Loki Cape", new DataUIEList_And(DataUIE.AddToSkill("Stealth", new Vector2(5, 5)))},
        { "ITEM_Runic Tablets", new DataUIEList_And(DataUIE.AddToSkill("Intelligence", new Vector2(5, 5)))},
        { "ITEM_Heimdall Necklace", new DataUIEList_And(DataUIE.AddToSkill("Courage", new Vector2(5, 5)))},
        { "ITEM_Baldr Crown", new DataUIEList_And(DataUIE.AddToSkill("Charisma", new Vector2(5, 5)))},
        { "ITEM_Mimir Bracelet", new DataUIEList_And(DataUIE.AddToSkill("Wisdom", new Vector2(5, 5)))},

        { "ITEM_Sif Golden Arrow", new DataUIEList_And(DataUIE.AddToSkill("Hunting", new Vector2(5, 5)))},
        { "ITEM_Njord Nest", new DataUIEList_And(DataUIE.AddToSkill("Fishing", new Vector2(5, 5)))},
        { "ITEM_Aromatic Salts", new DataUIEList_And(DataUIE.AddToSkill("Cooking", new Vector2(5, 5)))},
        { "ITEM_Shepherd Crook", new DataUIEList_And(DataUIE.AddToSkill("Beast Handling", new Vector2(5, 5)))},
        { "ITEM_Smelly Fertilizer", new DataUIEList_And(DataUIE.AddToSkill("Gardening", new Vector2(5, 5)))},

        { "ITEM_Healing Dust", new DataUIEList_And(DataUIE.AddToSkill("Medecine", new Vector2(5, 5)))},
        { "ITEM_Weird Zooming Device", new DataUIEList_And(DataUIE.AddToSkill("Exploration", new Vector2(5, 5)))},
        { "ITEM_Saga Axe", new DataUIEList_And(DataUIE.AddToSkill("Forestry", new Vector2(5, 5)))},
        { "ITEM_Dwarven Pickaxe", new DataUIEList_And(DataUIE.AddToSkill("Mining", new Vector2(5, 5)))},
        { "ITEM_Luck Stone", new DataUIEList_And(DataUIE.AddToSkill("Scavenging", new Vector2(5, 5)))},
        { "ITEM_Magic Pouch", new DataUIEList_And(DataUIE.AddToSkill("Harvesting", new Vector2(5, 5)))},
        { "ITEM_Elven Hammer", new DataUIEList_And(DataUIE.AddToSkill("Crafting", new Vector2(5, 5)))},

        // FOOD
        #region FOOD
        { "ITEM_Crap Meal", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-2, -5)), DataUIE.AddToState("Sickness", new Vector2(0, 3)), DataUIE.ExecuteEffectWithSuccessChance(0.05f, DataUIE.AddTraits("Nausea"), false), DataUIE.ExecuteEffectWithSuccessChance(0.03f, DataUIE.AddTraits("Diarrhea"), false),  DataUIE.ExecuteEffectWithSuccessChance(0.05f, DataUIE.AddTraits("Depressed"), false))},
        { "ITEM_Fresh Fruits", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-4, -8)), DataUIE.ExecuteEffectWithSuccessChance(0.05f, DataUIE.AddTraits("Healthy Meal"), false), DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Diarrhea"), false))},
        { "ITEM_Milk", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-4, -8)), DataUIE.AddToState("Fatigue", new Vector2(0, 2)), DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Diarrhea"), false))},
        { "ITEM_Raw Vegetables", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-4, -8)), DataUIE.AddToState("Depression", new Vector2(0, 2)), DataUIE.ExecuteEffectWithSuccessChance(0.05f, DataUIE.AddTraits("Healthy Meal"), false))},
        { "ITEM_Raw Fish", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-8, -12)), DataUIE.AddToState("Sickness", new Vector2(0, 2)), DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Nausea"), false))},
        { "ITEM_Raw Meat", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-8, -18)), DataUIE.AddToState("Sickness", new Vector2(1, 4)), DataUIE.ExecuteEffectWithSuccessChance(0.02f, DataUIE.AddTraits("Nausea"), false), DataUIE.ExecuteEffectWithSuccessChance(0.05f, DataUIE.AddTraits("Glutton"), false))},
        { "ITEM_Vegetable Soup", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-10, -14)), DataUIE.ExecuteEffectWithSuccessChance(0.25f, DataUIE.AddTraits("Healthy Meal"), false))},
        { "ITEM_Fried Fish", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-12, -16)), DataUIE.ExecuteEffectWithSuccessChance(0.25f, DataUIE.AddTraits("Tasty Meal"), false))},
        { "ITEM_Roasted Meat", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-12, -22)), DataUIE.AddToState("Sickness", new Vector2(0, 2)), DataUIE.ExecuteEffectWithSuccessChance(0.1f, DataUIE.AddTraits("Glutton"), false), DataUIE.ExecuteEffectWithSuccessChance(0.25f, DataUIE.AddTraits("Tasty Meal"), false))},
        { "ITEM_Cooked Meal", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-15, -25)), DataUIE.ExecuteEffectWithSuccessChance(0.25f, DataUIE.AddTraits("Tasty Meal"), false))},
        { "ITEM_Tasty Vegetable Soup", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-14, -18)), DataUIE.AddToState("Depression", new Vector2(-1, -3)), DataUIE.ExecuteEffectWithSuccessChance(0.33f, DataUIE.AddTraits("Tasty Meal"), false), DataUIE.ExecuteEffectWithSuccessChance(0.33f, DataUIE.AddTraits("Healthy Meal"), false))},
        { "ITEM_Tasty Fried Fish", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-16, -20)), DataUIE.AddToState("Depression", new Vector2(-2, -4)), DataUIE.ExecuteEffectWithSuccessChance(0.75f, DataUIE.AddTraits("Tasty Meal"), false))},
        { "ITEM_Tasty Roasted Meat", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-16, -26)), DataUIE.AddToState("Depression", new Vector2(-3, -5)), DataUIE.ExecuteEffectWithSuccessChance(0.75f, DataUIE.AddTraits("Tasty Meal"), false))},
        { "ITEM_Tasty Cooked Meal", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-20, -30)), DataUIE.AddToState("Depression", new Vector2(-3, -5)), DataUIE.ExecuteEffectWithSuccessChance(0.75f, DataUIE.AddTraits("Tasty Meal"), false))},

        // SNACKS
        { "ITEM_Dry Fruits", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-4, -8)))},
        { "ITEM_Cheese", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-5, -15)), DataUIE.AddToState("Sickness", new Vector2(0, 2)), DataUIE.ExecuteEffectWithSuccessChance(0.03f, DataUIE.AddTraits("Diarrhea"), false))},
        { "ITEM_Dried Meal", new DataUIEList_And(DataUIE.AddToState("Hunger", new Vector2(-12, -18)))},
        #endregion
    };
    #endregion

    #region API
    /// <summary>
    /// Looks up the effect list registered under listId with a single dictionary lookup and no
    /// copying. The stored object itself is returned, so every call with the same id gives back the
    /// same instance, and any change a caller makes to it is seen by all later callers. A null
    /// listId makes the dictionary throw ArgumentNullException instead of returning null, so only a
    /// missing non-null key takes the null path below.
    /// </summary>
    public static DataUsableItemEffectList GetEffectsList(string listId)
    {
        // Only meaningful when TryGetValue reports success. On a miss it holds the type's default
        // value, which the early return keeps from being used as a found list.
        DataUsableItemEffectList result;
        // TryGetValue avoids the KeyNotFoundException that the indexer would raise for an unknown
        // id. The match must be exact: "ITEM_beer" or "ITEM_Beer " with a trailing space both
        // miss, even though "ITEM_Beer" is a key.
        if(!_effectsLists.TryGetValue(listId, out result))
        {
            // An unknown id gives null rather than an exception, so every caller must check the
            // result before using it. This includes ids built from item names that have no entry
            // in the table, since nothing here falls back to a default list.
            return null;
        }

        // Reached only when the id is a key. For example, "ITEM_Mead" returns an And list holding
        // one effect, which wraps the Or over the ITEM_Mead_BAD, ITEM_Mead_LOW and ITEM_Mead_HIGH
        // ids with weights 0.25, 0.5 and 0.25. "ITEM_Bandage" returns an And list holding only a
        // HealRandomTrait effect for E_TraitType.Wounds.
        return result;
    }
    #endregion
}
