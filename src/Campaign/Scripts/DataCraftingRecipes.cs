/*
 * Keeps a static table of crafting recipes keyed by recipe id, along with the helpers that read it
 * and write progress into it. Init loads saved progress into each recipe's CurrentCraftValue. The
 * lookups go from id to recipe or name, and back from a recipe object to its id.
 * GetCraftedRecipesCount reads the game flags named by each recipe's _OutputId. The recipe objects
 * are shared, mutable instances, so progress written by Init or DBG_CraftAllRecipes is seen by
 * every caller holding them.
 */
using System.Collections.Generic;

/// <summary>
/// The table is a static readonly field declared at the bottom, but C# runs static field
/// initializers before the class is first used, so every method here sees it filled. Each building
/// group has a base recipe with null prerequisites and difficulty 50. Numbered upgrades each
/// require the previous step's CAMP_ENTITY_ id, at 100, 150 and, for Pens_Pens4, 200. Side upgrades
/// require the base id at 60, or the previous side step at 120 or 180. Some entries pass an extra
/// DataWaterEntry array asking for 2 units of potable water.
/// </summary>
public static class DataCraftingRecipes
{
	/// <summary>
	/// Overwrites the progress of every recipe in the table from a map of recipe id to craft value.
	/// A recipe whose key is present takes that value, every other recipe is reset to 0, and keys
	/// naming no recipe are ignored. For example, a map holding only Recipe_Forge with 30 leaves
	/// Forge at 30 and every other recipe at 0, including recipes crafted before. The map must not
	/// be null, since ContainsKey is called on it; an empty map resets all progress.
	/// </summary>
	public static void Init(Dictionary<string, float> craftValues)
	{
		// Walking the table rather than craftValues is what lets missing keys reset to zero. The
		// loop only writes fields of the values and never changes the dictionary itself, so the
		// enumeration stays valid.
		foreach(KeyValuePair<string, DataCraftingRecipe> recipe in _craftingRecipes)
		{
			// Keys are compared as full table keys with the Recipe_ prefix, such as
			// Recipe_Forge_Forge2, so the caller's map must use that same form. A key present with
			// value 0 ends in the same state as a missing one.
			if(craftValues.ContainsKey(recipe.Key))
			{
				recipe.Value.CurrentCraftValue = craftValues[recipe.Key];
			}
			else
			{
				// This reset matters because the recipe objects are shared and static. Without it,
				// values left by an earlier Init or by DBG_CraftAllRecipes would survive into the
				// new state.
				recipe.Value.CurrentCraftValue = 0.0f;
			}
		}
	}

	/// <summary>
	/// Returns the table's own instance for the id, or null when the id is null or not a key.
	/// Changing a field of the returned recipe changes it for every other reader, since Init,
	/// FindCraftingRecipeID and the counters all work on these same objects.
	/// </summary>
	public static DataCraftingRecipe GetCraftingRecipe(string recipeId)
	{
		// Starting at null matters only on the null-id path; on a lookup miss, TryGetValue itself
		// writes the default null into recipe.
		DataCraftingRecipe recipe = null;
		// The null check comes first because Dictionary.TryGetValue throws ArgumentNullException
		// for a null key. The body is empty because the out parameter already carries the result.
		if(recipeId != null && _craftingRecipes.TryGetValue(recipeId, out recipe)){}

		// DataCraftingRecipe is a reference type, as the null initializer shows, so this is the
		// shared table entry itself.
		return recipe;
	}

	/// <summary>
	/// Reverse lookup: walks every pair and returns the key of the first value that compares equal
	/// to recipe, so each call costs time proportional to the table size. Every key holds its own
	/// new DataCraftingRecipe, so an instance obtained from GetCraftingRecipe maps back to the key
	/// it came from, for example Recipe_Forge for the Forge recipe.
	/// </summary>
	public static string FindCraftingRecipeID(DataCraftingRecipe recipe)
	{
		foreach(KeyValuePair<string, DataCraftingRecipe> pair in _craftingRecipes)
		{
			if(pair.Value == recipe)
			{
				// The first match wins. If two keys ever held the same instance, which key is
				// returned would depend on the dictionary's enumeration order.
				return pair.Key;
			}
		}

		// Reached when no value in the table compared equal to the argument.
		return null;
	}

	/// <summary>
	/// Returns the _Name of the recipe with this id, or null for a null or unknown id. A recipe
	/// whose _Name is itself null also gives null, so callers can't tell the two cases apart from
	/// the result.
	/// </summary>
	public static string GetRecipeName(string recipeId)
	{
		// Goes through GetCraftingRecipe, which already handles a null id without touching the
		// dictionary.
		DataCraftingRecipe recipe = GetCraftingRecipe(recipeId);
		if(recipe != null)
		{
			return recipe._Name;
		}

		return null;
	}

	/// <summary>
	/// Number of camp recipes whose camp-entity flag is set (built entities and crafted upgrades)
	/// </summary>
	public static int GetCraftedRecipesCount()
	{
		int count = 0;
		// Every table entry is visited, upgrades included, and each set flag counts once. For
		// example, if only the base Forge recipe and its Forge2 upgrade have their output flags
		// set, the result is 2: one per recipe, not one per camp building.
		foreach(DataCraftingRecipe recipe in _craftingRecipes.Values)
		{
			// The flag is looked up by the recipe's _OutputId in the GameFlags singleton on every
			// pass, so the count is rebuilt from the current flags at each call rather than
			// cached.
			GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(recipe._OutputId);
			// A flag that GameFlags doesn't return, that is null, is treated like a false one, and
			// the recipe is not counted.
			if(flag != null && flag.value)
			{
				count++;
			}
		}

		// The result ranges from 0 up to the number of entries in the table.
		return count;
	}

	/// <summary>
	/// Debug helper that marks every recipe as crafted: it sets each recipe's progress to its
	/// _CraftDifficulty and sets its output flag to true through CActionEffect.SetFlag. The method
	/// checks no prerequisites and touches no ingredients. Every entry is handled, so the order of
	/// visits doesn't change the outcome. The progress it writes stays on the shared recipe objects
	/// until the next Init overwrites it.
	/// </summary>
	public static void DBG_CraftAllRecipes()
	{
		// Only fields of the values are written during the loop; the dictionary itself is left
		// unchanged, so the enumeration stays valid.
		foreach(DataCraftingRecipe recipe in _craftingRecipes.Values)
		{
			// Progress equal to the table's difficulty, for example 50 for a base building, 150
			// for a third-level upgrade and 200 for Pens_Pens4.
			recipe.CurrentCraftValue = recipe._CraftDifficulty;
			// The flag id is the same _OutputId that GetCraftedRecipesCount reads, so that count
			// afterwards reflects whatever SetFlag stored in GameFlags.
			CActionEffect.SetFlag(recipe._OutputId, true);
		}
	}

	// Can be accessed in arbitrary order
	// Camp recipes: one per camp-entity flag of DataCampEntitiesFlags ("Recipe_X" builds CAMP_ENTITY_X, "Recipe_X_Y" crafts the upgrade CAMP_ENTITY_X_Y)
	static readonly Dictionary<string, DataCraftingRecipe> _craftingRecipes = new Dictionary<string, DataCraftingRecipe>()
	{
		// MedicalTent
		{"Recipe_MedicalTent", new DataCraftingRecipe("MedicalTent", "CAMP_ENTITY_MedicalTent", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_MedicalTent", E_CraftTargetType.Camp)},
		{"Recipe_MedicalTent_MedicalTent2", new DataCraftingRecipe("MedicalTent_MedicalTent2", "CAMP_ENTITY_MedicalTent_MedicalTent2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_MedicalTent"}, 100, "UI_Icon_Craft_MedicalTent_MedicalTent2", E_CraftTargetType.Camp)},
		{"Recipe_MedicalTent_MedicalTent3", new DataCraftingRecipe("MedicalTent_MedicalTent3", "CAMP_ENTITY_MedicalTent_MedicalTent3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_MedicalTent_MedicalTent2"}, 150, "UI_Icon_Craft_MedicalTent_MedicalTent3", E_CraftTargetType.Camp)},
		{"Recipe_MedicalTent_Poultices", new DataCraftingRecipe("MedicalTent_Poultices", "CAMP_ENTITY_MedicalTent_Poultices", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MedicalTent"}, 60, "UI_Icon_Craft_MedicalTent_Poultices", E_CraftTargetType.Camp)},
		{"Recipe_MedicalTent_BandagesWisdom", new DataCraftingRecipe("MedicalTent_BandagesWisdom", "CAMP_ENTITY_MedicalTent_BandagesWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MedicalTent"}, 60, "UI_Icon_Craft_MedicalTent_BandagesWisdom", E_CraftTargetType.Camp)},
		{"Recipe_MedicalTent_BeerPotions", new DataCraftingRecipe("MedicalTent_BeerPotions", "CAMP_ENTITY_MedicalTent_BeerPotions", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MedicalTent"}, 60, "UI_Icon_Craft_MedicalTent_BeerPotions", E_CraftTargetType.Camp)},
		{"Recipe_MedicalTent_PotionsWisdom", new DataCraftingRecipe("MedicalTent_PotionsWisdom", "CAMP_ENTITY_MedicalTent_PotionsWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MedicalTent"}, 60, "UI_Icon_Craft_MedicalTent_PotionsWisdom", E_CraftTargetType.Camp)},

		// RestArea
		{"Recipe_RestArea", new DataCraftingRecipe("RestArea", "CAMP_ENTITY_RestArea", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_RestArea", E_CraftTargetType.Camp)},
		{"Recipe_RestArea_RestArea2", new DataCraftingRecipe("RestArea_RestArea2", "CAMP_ENTITY_RestArea_RestArea2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_RestArea"}, 100, "UI_Icon_Craft_RestArea_RestArea2", E_CraftTargetType.Camp)},
		{"Recipe_RestArea_RestArea3", new DataCraftingRecipe("RestArea_RestArea3", "CAMP_ENTITY_RestArea_RestArea3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_RestArea_RestArea2"}, 150, "UI_Icon_Craft_RestArea_RestArea3", E_CraftTargetType.Camp)},
		{"Recipe_RestArea_Comfort1", new DataCraftingRecipe("RestArea_Comfort1", "CAMP_ENTITY_RestArea_Comfort1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_RestArea"}, 60, "UI_Icon_Craft_RestArea_Comfort1", E_CraftTargetType.Camp)},
		{"Recipe_RestArea_Comfort2", new DataCraftingRecipe("RestArea_Comfort2", "CAMP_ENTITY_RestArea_Comfort2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_RestArea_Comfort1"}, 120, "UI_Icon_Craft_RestArea_Comfort2", E_CraftTargetType.Camp)},

		// Workshop
		{"Recipe_Workshop", new DataCraftingRecipe("Workshop", "CAMP_ENTITY_Workshop", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Workshop", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_Workshop2", new DataCraftingRecipe("Workshop_Workshop2", "CAMP_ENTITY_Workshop_Workshop2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Workshop"}, 100, "UI_Icon_Craft_Workshop_Workshop2", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_Workshop3", new DataCraftingRecipe("Workshop_Workshop3", "CAMP_ENTITY_Workshop_Workshop3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Workshop_Workshop2"}, 150, "UI_Icon_Craft_Workshop_Workshop3", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_BetterTools", new DataCraftingRecipe("Workshop_BetterTools", "CAMP_ENTITY_Workshop_BetterTools", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Workshop"}, 60, "UI_Icon_Craft_Workshop_BetterTools", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_Materials1", new DataCraftingRecipe("Workshop_Materials1", "CAMP_ENTITY_Workshop_Materials1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Workshop"}, 60, "UI_Icon_Craft_Workshop_Materials1", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_Materials2", new DataCraftingRecipe("Workshop_Materials2", "CAMP_ENTITY_Workshop_Materials2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Workshop_Materials1"}, 120, "UI_Icon_Craft_Workshop_Materials2", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_Study1", new DataCraftingRecipe("Workshop_Study1", "CAMP_ENTITY_Workshop_Study1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Workshop"}, 60, "UI_Icon_Craft_Workshop_Study1", E_CraftTargetType.Camp)},
		{"Recipe_Workshop_Study2", new DataCraftingRecipe("Workshop_Study2", "CAMP_ENTITY_Workshop_Study2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Workshop_Study1"}, 120, "UI_Icon_Craft_Workshop_Study2", E_CraftTargetType.Camp)},

		// Forge
		{"Recipe_Forge", new DataCraftingRecipe("Forge", "CAMP_ENTITY_Forge", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Forge", E_CraftTargetType.Camp)},
		{"Recipe_Forge_Forge2", new DataCraftingRecipe("Forge_Forge2", "CAMP_ENTITY_Forge_Forge2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Forge"}, 100, "UI_Icon_Craft_Forge_Forge2", E_CraftTargetType.Camp)},
		{"Recipe_Forge_Forge3", new DataCraftingRecipe("Forge_Forge3", "CAMP_ENTITY_Forge_Forge3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Forge_Forge2"}, 150, "UI_Icon_Craft_Forge_Forge3", E_CraftTargetType.Camp)},
		{"Recipe_Forge_StoneForge", new DataCraftingRecipe("Forge_StoneForge", "CAMP_ENTITY_Forge_StoneForge", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Forge"}, 60, "UI_Icon_Craft_Forge_StoneForge", E_CraftTargetType.Camp)},

		// Tavern
		{"Recipe_Tavern", new DataCraftingRecipe("Tavern", "CAMP_ENTITY_Tavern", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Tavern", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Tavern2", new DataCraftingRecipe("Tavern_Tavern2", "CAMP_ENTITY_Tavern_Tavern2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Tavern"}, 100, "UI_Icon_Craft_Tavern_Tavern2", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Tavern3", new DataCraftingRecipe("Tavern_Tavern3", "CAMP_ENTITY_Tavern_Tavern3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Tavern_Tavern2"}, 150, "UI_Icon_Craft_Tavern_Tavern3", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Brewery1", new DataCraftingRecipe("Tavern_Brewery1", "CAMP_ENTITY_Tavern_Brewery1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Tavern"}, 60, "UI_Icon_Craft_Tavern_Brewery1", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Brewery2", new DataCraftingRecipe("Tavern_Brewery2", "CAMP_ENTITY_Tavern_Brewery2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Tavern_Brewery1"}, 120, "UI_Icon_Craft_Tavern_Brewery2", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Seats", new DataCraftingRecipe("Tavern_Seats", "CAMP_ENTITY_Tavern_Seats", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Tavern"}, 60, "UI_Icon_Craft_Tavern_Seats", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Music", new DataCraftingRecipe("Tavern_Music", "CAMP_ENTITY_Tavern_Music", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Tavern"}, 60, "UI_Icon_Craft_Tavern_Music", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Fermentation", new DataCraftingRecipe("Tavern_Fermentation", "CAMP_ENTITY_Tavern_Fermentation", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Tavern"}, 60, "UI_Icon_Craft_Tavern_Fermentation", E_CraftTargetType.Camp)},
		{"Recipe_Tavern_Filtering", new DataCraftingRecipe("Tavern_Filtering", "CAMP_ENTITY_Tavern_Filtering", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Tavern"}, 60, "UI_Icon_Craft_Tavern_Filtering", E_CraftTargetType.Camp)},

		// MeatDryer
		{"Recipe_MeatDryer", new DataCraftingRecipe("MeatDryer", "CAMP_ENTITY_MeatDryer", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_MeatDryer", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_MeatDryer2", new DataCraftingRecipe("MeatDryer_MeatDryer2", "CAMP_ENTITY_MeatDryer_MeatDryer2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_MeatDryer"}, 100, "UI_Icon_Craft_MeatDryer_MeatDryer2", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_MeatDryer3", new DataCraftingRecipe("MeatDryer_MeatDryer3", "CAMP_ENTITY_MeatDryer_MeatDryer3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_MeatDryer_MeatDryer2"}, 150, "UI_Icon_Craft_MeatDryer_MeatDryer3", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_FruitDryer1", new DataCraftingRecipe("MeatDryer_FruitDryer1", "CAMP_ENTITY_MeatDryer_FruitDryer1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MeatDryer"}, 60, "UI_Icon_Craft_MeatDryer_FruitDryer1", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_FruitDryer2", new DataCraftingRecipe("MeatDryer_FruitDryer2", "CAMP_ENTITY_MeatDryer_FruitDryer2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_MeatDryer_FruitDryer1"}, 120, "UI_Icon_Craft_MeatDryer_FruitDryer2", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_SaltWisdom", new DataCraftingRecipe("MeatDryer_SaltWisdom", "CAMP_ENTITY_MeatDryer_SaltWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MeatDryer"}, 60, "UI_Icon_Craft_MeatDryer_SaltWisdom", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_DryingDevice", new DataCraftingRecipe("MeatDryer_DryingDevice", "CAMP_ENTITY_MeatDryer_DryingDevice", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MeatDryer"}, 60, "UI_Icon_Craft_MeatDryer_DryingDevice", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_Shelter1", new DataCraftingRecipe("MeatDryer_Shelter1", "CAMP_ENTITY_MeatDryer_Shelter1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MeatDryer"}, 60, "UI_Icon_Craft_MeatDryer_Shelter1", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_Shelter2", new DataCraftingRecipe("MeatDryer_Shelter2", "CAMP_ENTITY_MeatDryer_Shelter2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_MeatDryer_Shelter1"}, 120, "UI_Icon_Craft_MeatDryer_Shelter2", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_Traps1", new DataCraftingRecipe("MeatDryer_Traps1", "CAMP_ENTITY_MeatDryer_Traps1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_MeatDryer"}, 60, "UI_Icon_Craft_MeatDryer_Traps1", E_CraftTargetType.Camp)},
		{"Recipe_MeatDryer_Traps2", new DataCraftingRecipe("MeatDryer_Traps2", "CAMP_ENTITY_MeatDryer_Traps2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_MeatDryer_Traps1"}, 120, "UI_Icon_Craft_MeatDryer_Traps2", E_CraftTargetType.Camp)},

		// WaterSupplies
		{"Recipe_WaterSupplies", new DataCraftingRecipe("WaterSupplies", "CAMP_ENTITY_WaterSupplies", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_WaterSupplies", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_Buckets1", new DataCraftingRecipe("WaterSupplies_Buckets1", "CAMP_ENTITY_WaterSupplies_Buckets1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_WaterSupplies"}, 60, "UI_Icon_Craft_WaterSupplies_Buckets1", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_Buckets2", new DataCraftingRecipe("WaterSupplies_Buckets2", "CAMP_ENTITY_WaterSupplies_Buckets2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_WaterSupplies_Buckets1"}, 120, "UI_Icon_Craft_WaterSupplies_Buckets2", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_Boiling1", new DataCraftingRecipe("WaterSupplies_Boiling1", "CAMP_ENTITY_WaterSupplies_Boiling1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_WaterSupplies"}, 60, "UI_Icon_Craft_WaterSupplies_Boiling1", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_Boiling2", new DataCraftingRecipe("WaterSupplies_Boiling2", "CAMP_ENTITY_WaterSupplies_Boiling2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_WaterSupplies_Boiling1"}, 120, "UI_Icon_Craft_WaterSupplies_Boiling2", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_MorePotable1", new DataCraftingRecipe("WaterSupplies_MorePotable1", "CAMP_ENTITY_WaterSupplies_MorePotable1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_WaterSupplies"}, 60, "UI_Icon_Craft_WaterSupplies_MorePotable1", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_MorePotable2", new DataCraftingRecipe("WaterSupplies_MorePotable2", "CAMP_ENTITY_WaterSupplies_MorePotable2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_WaterSupplies_MorePotable1"}, 120, "UI_Icon_Craft_WaterSupplies_MorePotable2", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_MorePotable3", new DataCraftingRecipe("WaterSupplies_MorePotable3", "CAMP_ENTITY_WaterSupplies_MorePotable3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 12), new DataInventoryEntry("Rope", 6), new DataInventoryEntry("Iron", 2)}, new string[]{"CAMP_ENTITY_WaterSupplies_MorePotable2"}, 180, "UI_Icon_Craft_WaterSupplies_MorePotable3", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_MoreNonPotable1", new DataCraftingRecipe("WaterSupplies_MoreNonPotable1", "CAMP_ENTITY_WaterSupplies_MoreNonPotable1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_WaterSupplies"}, 60, "UI_Icon_Craft_WaterSupplies_MoreNonPotable1", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_MoreNonPotable2", new DataCraftingRecipe("WaterSupplies_MoreNonPotable2", "CAMP_ENTITY_WaterSupplies_MoreNonPotable2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_WaterSupplies_MoreNonPotable1"}, 120, "UI_Icon_Craft_WaterSupplies_MoreNonPotable2", E_CraftTargetType.Camp)},
		{"Recipe_WaterSupplies_MoreNonPotable3", new DataCraftingRecipe("WaterSupplies_MoreNonPotable3", "CAMP_ENTITY_WaterSupplies_MoreNonPotable3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 12), new DataInventoryEntry("Rope", 6), new DataInventoryEntry("Iron", 2)}, new string[]{"CAMP_ENTITY_WaterSupplies_MoreNonPotable2"}, 180, "UI_Icon_Craft_WaterSupplies_MoreNonPotable3", E_CraftTargetType.Camp)},

		// Shelter
		{"Recipe_Shelter", new DataCraftingRecipe("Shelter", "CAMP_ENTITY_Shelter", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Shelter", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_Shelter2", new DataCraftingRecipe("Shelter_Shelter2", "CAMP_ENTITY_Shelter_Shelter2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Shelter"}, 100, "UI_Icon_Craft_Shelter_Shelter2", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_Shelter3", new DataCraftingRecipe("Shelter_Shelter3", "CAMP_ENTITY_Shelter_Shelter3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Shelter_Shelter2"}, 150, "UI_Icon_Craft_Shelter_Shelter3", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_MoreRoomSpace", new DataCraftingRecipe("Shelter_MoreRoomSpace", "CAMP_ENTITY_Shelter_MoreRoomSpace", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Shelter"}, 60, "UI_Icon_Craft_Shelter_MoreRoomSpace", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_ReligiousIdol1", new DataCraftingRecipe("Shelter_ReligiousIdol1", "CAMP_ENTITY_Shelter_ReligiousIdol1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Shelter"}, 60, "UI_Icon_Craft_Shelter_ReligiousIdol1", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_ReligiousIdol2", new DataCraftingRecipe("Shelter_ReligiousIdol2", "CAMP_ENTITY_Shelter_ReligiousIdol2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Shelter_ReligiousIdol1"}, 120, "UI_Icon_Craft_Shelter_ReligiousIdol2", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_Pillows1", new DataCraftingRecipe("Shelter_Pillows1", "CAMP_ENTITY_Shelter_Pillows1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Shelter"}, 60, "UI_Icon_Craft_Shelter_Pillows1", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_Pillows2", new DataCraftingRecipe("Shelter_Pillows2", "CAMP_ENTITY_Shelter_Pillows2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Shelter_Pillows1"}, 120, "UI_Icon_Craft_Shelter_Pillows2", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_ReinforcedShelter1", new DataCraftingRecipe("Shelter_ReinforcedShelter1", "CAMP_ENTITY_Shelter_ReinforcedShelter1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Shelter"}, 60, "UI_Icon_Craft_Shelter_ReinforcedShelter1", E_CraftTargetType.Camp)},
		{"Recipe_Shelter_ReinforcedShelter2", new DataCraftingRecipe("Shelter_ReinforcedShelter2", "CAMP_ENTITY_Shelter_ReinforcedShelter2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Shelter_ReinforcedShelter1"}, 120, "UI_Icon_Craft_Shelter_ReinforcedShelter2", E_CraftTargetType.Camp)},

		// CookingPot
		{"Recipe_CookingPot", new DataCraftingRecipe("CookingPot", "CAMP_ENTITY_CookingPot", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_CookingPot", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_CookingPot2", new DataCraftingRecipe("CookingPot_CookingPot2", "CAMP_ENTITY_CookingPot_CookingPot2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_CookingPot"}, 100, "UI_Icon_Craft_CookingPot_CookingPot2", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_CookingPot3", new DataCraftingRecipe("CookingPot_CookingPot3", "CAMP_ENTITY_CookingPot_CookingPot3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_CookingPot_CookingPot2"}, 150, "UI_Icon_Craft_CookingPot_CookingPot3", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_Shelter1", new DataCraftingRecipe("CookingPot_Shelter1", "CAMP_ENTITY_CookingPot_Shelter1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_CookingPot"}, 60, "UI_Icon_Craft_CookingPot_Shelter1", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_Shelter2", new DataCraftingRecipe("CookingPot_Shelter2", "CAMP_ENTITY_CookingPot_Shelter2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_CookingPot_Shelter1"}, 120, "UI_Icon_Craft_CookingPot_Shelter2", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_FireConservation1", new DataCraftingRecipe("CookingPot_FireConservation1", "CAMP_ENTITY_CookingPot_FireConservation1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_CookingPot"}, 60, "UI_Icon_Craft_CookingPot_FireConservation1", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_FireConservation2", new DataCraftingRecipe("CookingPot_FireConservation2", "CAMP_ENTITY_CookingPot_FireConservation2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_CookingPot_FireConservation1"}, 120, "UI_Icon_Craft_CookingPot_FireConservation2", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_CookingTools1", new DataCraftingRecipe("CookingPot_CookingTools1", "CAMP_ENTITY_CookingPot_CookingTools1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_CookingPot"}, 60, "UI_Icon_Craft_CookingPot_CookingTools1", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_CookingTools2", new DataCraftingRecipe("CookingPot_CookingTools2", "CAMP_ENTITY_CookingPot_CookingTools2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_CookingPot_CookingTools1"}, 120, "UI_Icon_Craft_CookingPot_CookingTools2", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_IronCookingPot1", new DataCraftingRecipe("CookingPot_IronCookingPot1", "CAMP_ENTITY_CookingPot_IronCookingPot1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_CookingPot"}, 60, "UI_Icon_Craft_CookingPot_IronCookingPot1", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_IronCookingPot2", new DataCraftingRecipe("CookingPot_IronCookingPot2", "CAMP_ENTITY_CookingPot_IronCookingPot2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_CookingPot_IronCookingPot1"}, 120, "UI_Icon_Craft_CookingPot_IronCookingPot2", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_Filtering1", new DataCraftingRecipe("CookingPot_Filtering1", "CAMP_ENTITY_CookingPot_Filtering1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_CookingPot"}, 60, "UI_Icon_Craft_CookingPot_Filtering1", E_CraftTargetType.Camp)},
		{"Recipe_CookingPot_Filtering2", new DataCraftingRecipe("CookingPot_Filtering2", "CAMP_ENTITY_CookingPot_Filtering2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_CookingPot_Filtering1"}, 120, "UI_Icon_Craft_CookingPot_Filtering2", E_CraftTargetType.Camp)},

		// FruitsHarvesting
		{"Recipe_FruitsHarvesting", new DataCraftingRecipe("FruitsHarvesting", "CAMP_ENTITY_FruitsHarvesting", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_FruitsHarvesting", E_CraftTargetType.Camp)},
		{"Recipe_FruitsHarvesting_FruitsHarvesting2", new DataCraftingRecipe("FruitsHarvesting_FruitsHarvesting2", "CAMP_ENTITY_FruitsHarvesting_FruitsHarvesting2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_FruitsHarvesting"}, 100, "UI_Icon_Craft_FruitsHarvesting_FruitsHarvesting2", E_CraftTargetType.Camp)},
		{"Recipe_FruitsHarvesting_FruitsHarvesting3", new DataCraftingRecipe("FruitsHarvesting_FruitsHarvesting3", "CAMP_ENTITY_FruitsHarvesting_FruitsHarvesting3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_FruitsHarvesting_FruitsHarvesting2"}, 150, "UI_Icon_Craft_FruitsHarvesting_FruitsHarvesting3", E_CraftTargetType.Camp)},
		{"Recipe_FruitsHarvesting_JuiceFilter", new DataCraftingRecipe("FruitsHarvesting_JuiceFilter", "CAMP_ENTITY_FruitsHarvesting_JuiceFilter", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_FruitsHarvesting"}, 60, "UI_Icon_Craft_FruitsHarvesting_JuiceFilter", E_CraftTargetType.Camp)},
		{"Recipe_FruitsHarvesting_GoodShoes", new DataCraftingRecipe("FruitsHarvesting_GoodShoes", "CAMP_ENTITY_FruitsHarvesting_GoodShoes", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_FruitsHarvesting"}, 60, "UI_Icon_Craft_FruitsHarvesting_GoodShoes", E_CraftTargetType.Camp)},

		// Herbalist
		{"Recipe_Herbalist", new DataCraftingRecipe("Herbalist", "CAMP_ENTITY_Herbalist", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Herbalist", E_CraftTargetType.Camp)},
		{"Recipe_Herbalist_Herbalist2", new DataCraftingRecipe("Herbalist_Herbalist2", "CAMP_ENTITY_Herbalist_Herbalist2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Herbalist"}, 100, "UI_Icon_Craft_Herbalist_Herbalist2", E_CraftTargetType.Camp)},
		{"Recipe_Herbalist_Herbalist3", new DataCraftingRecipe("Herbalist_Herbalist3", "CAMP_ENTITY_Herbalist_Herbalist3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Herbalist_Herbalist2"}, 150, "UI_Icon_Craft_Herbalist_Herbalist3", E_CraftTargetType.Camp)},
		{"Recipe_Herbalist_GeneralWisdom", new DataCraftingRecipe("Herbalist_GeneralWisdom", "CAMP_ENTITY_Herbalist_GeneralWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Herbalist"}, 60, "UI_Icon_Craft_Herbalist_GeneralWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Herbalist_HealingWisdom", new DataCraftingRecipe("Herbalist_HealingWisdom", "CAMP_ENTITY_Herbalist_HealingWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Herbalist"}, 60, "UI_Icon_Craft_Herbalist_HealingWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Herbalist_HempWisdom", new DataCraftingRecipe("Herbalist_HempWisdom", "CAMP_ENTITY_Herbalist_HempWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Herbalist"}, 60, "UI_Icon_Craft_Herbalist_HempWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Herbalist_SeedsWisdom", new DataCraftingRecipe("Herbalist_SeedsWisdom", "CAMP_ENTITY_Herbalist_SeedsWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Herbalist"}, 60, "UI_Icon_Craft_Herbalist_SeedsWisdom", E_CraftTargetType.Camp)},

		// Crops
		{"Recipe_Crops", new DataCraftingRecipe("Crops", "CAMP_ENTITY_Crops", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Crops", E_CraftTargetType.Camp)},
		{"Recipe_Crops_Crops2", new DataCraftingRecipe("Crops_Crops2", "CAMP_ENTITY_Crops_Crops2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Crops"}, 100, "UI_Icon_Craft_Crops_Crops2", E_CraftTargetType.Camp)},
		{"Recipe_Crops_Crops3", new DataCraftingRecipe("Crops_Crops3", "CAMP_ENTITY_Crops_Crops3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Crops_Crops2"}, 150, "UI_Icon_Craft_Crops_Crops3", E_CraftTargetType.Camp)},
		{"Recipe_Crops_BetterTools1", new DataCraftingRecipe("Crops_BetterTools1", "CAMP_ENTITY_Crops_BetterTools1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Crops"}, 60, "UI_Icon_Craft_Crops_BetterTools1", E_CraftTargetType.Camp)},
		{"Recipe_Crops_BetterTools2", new DataCraftingRecipe("Crops_BetterTools2", "CAMP_ENTITY_Crops_BetterTools2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Crops_BetterTools1"}, 120, "UI_Icon_Craft_Crops_BetterTools2", E_CraftTargetType.Camp)},
		{"Recipe_Crops_Fertilizer1", new DataCraftingRecipe("Crops_Fertilizer1", "CAMP_ENTITY_Crops_Fertilizer1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Crops"}, 60, "UI_Icon_Craft_Crops_Fertilizer1", E_CraftTargetType.Camp)},
		{"Recipe_Crops_Fertilizer2", new DataCraftingRecipe("Crops_Fertilizer2", "CAMP_ENTITY_Crops_Fertilizer2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Crops_Fertilizer1"}, 120, "UI_Icon_Craft_Crops_Fertilizer2", E_CraftTargetType.Camp)},
		{"Recipe_Crops_WateringCan1", new DataCraftingRecipe("Crops_WateringCan1", "CAMP_ENTITY_Crops_WateringCan1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Crops"}, 60, "UI_Icon_Craft_Crops_WateringCan1", E_CraftTargetType.Camp)},
		{"Recipe_Crops_WateringCan2", new DataCraftingRecipe("Crops_WateringCan2", "CAMP_ENTITY_Crops_WateringCan2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Crops_WateringCan1"}, 120, "UI_Icon_Craft_Crops_WateringCan2", E_CraftTargetType.Camp)},

		// Pens
		{"Recipe_Pens", new DataCraftingRecipe("Pens", "CAMP_ENTITY_Pens", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Pens", E_CraftTargetType.Camp)},
		{"Recipe_Pens_Pens2", new DataCraftingRecipe("Pens_Pens2", "CAMP_ENTITY_Pens_Pens2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Pens"}, 100, "UI_Icon_Craft_Pens_Pens2", E_CraftTargetType.Camp)},
		{"Recipe_Pens_Pens3", new DataCraftingRecipe("Pens_Pens3", "CAMP_ENTITY_Pens_Pens3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Pens_Pens2"}, 150, "UI_Icon_Craft_Pens_Pens3", E_CraftTargetType.Camp)},
		{"Recipe_Pens_Pens4", new DataCraftingRecipe("Pens_Pens4", "CAMP_ENTITY_Pens_Pens4", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 20), new DataInventoryEntry("Stone", 12), new DataInventoryEntry("Iron", 2)}, new string[]{"CAMP_ENTITY_Pens_Pens3"}, 200, "UI_Icon_Craft_Pens_Pens4", E_CraftTargetType.Camp)},
		{"Recipe_Pens_GoodTools", new DataCraftingRecipe("Pens_GoodTools", "CAMP_ENTITY_Pens_GoodTools", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_GoodTools", E_CraftTargetType.Camp)},
		{"Recipe_Pens_ShearingTools", new DataCraftingRecipe("Pens_ShearingTools", "CAMP_ENTITY_Pens_ShearingTools", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_ShearingTools", E_CraftTargetType.Camp)},
		{"Recipe_Pens_MilkingTools", new DataCraftingRecipe("Pens_MilkingTools", "CAMP_ENTITY_Pens_MilkingTools", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_MilkingTools", E_CraftTargetType.Camp)},
		{"Recipe_Pens_ButcheringTools", new DataCraftingRecipe("Pens_ButcheringTools", "CAMP_ENTITY_Pens_ButcheringTools", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_ButcheringTools", E_CraftTargetType.Camp)},
		{"Recipe_Pens_CheeseWisdom", new DataCraftingRecipe("Pens_CheeseWisdom", "CAMP_ENTITY_Pens_CheeseWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 2.0f)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_CheeseWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Pens_BreedingWisdom", new DataCraftingRecipe("Pens_BreedingWisdom", "CAMP_ENTITY_Pens_BreedingWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_BreedingWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Pens_Remedies1", new DataCraftingRecipe("Pens_Remedies1", "CAMP_ENTITY_Pens_Remedies1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Pens"}, 60, "UI_Icon_Craft_Pens_Remedies1", E_CraftTargetType.Camp)},
		{"Recipe_Pens_Remedies2", new DataCraftingRecipe("Pens_Remedies2", "CAMP_ENTITY_Pens_Remedies2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Pens_Remedies1"}, 120, "UI_Icon_Craft_Pens_Remedies2", E_CraftTargetType.Camp)},

		// Fishing
		{"Recipe_Fishing", new DataCraftingRecipe("Fishing", "CAMP_ENTITY_Fishing", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Fishing", E_CraftTargetType.Camp)},
		{"Recipe_Fishing_Fishing2", new DataCraftingRecipe("Fishing_Fishing2", "CAMP_ENTITY_Fishing_Fishing2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Fishing"}, 100, "UI_Icon_Craft_Fishing_Fishing2", E_CraftTargetType.Camp)},
		{"Recipe_Fishing_Fishing3", new DataCraftingRecipe("Fishing_Fishing3", "CAMP_ENTITY_Fishing_Fishing3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Fishing_Fishing2"}, 150, "UI_Icon_Craft_Fishing_Fishing3", E_CraftTargetType.Camp)},
		{"Recipe_Fishing_Baits", new DataCraftingRecipe("Fishing_Baits", "CAMP_ENTITY_Fishing_Baits", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Fishing"}, 60, "UI_Icon_Craft_Fishing_Baits", E_CraftTargetType.Camp)},
		{"Recipe_Fishing_Lures", new DataCraftingRecipe("Fishing_Lures", "CAMP_ENTITY_Fishing_Lures", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Fishing"}, 60, "UI_Icon_Craft_Fishing_Lures", E_CraftTargetType.Camp)},

		// Hunting
		{"Recipe_Hunting", new DataCraftingRecipe("Hunting", "CAMP_ENTITY_Hunting", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Hunting", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_Hunting2", new DataCraftingRecipe("Hunting_Hunting2", "CAMP_ENTITY_Hunting_Hunting2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Hunting"}, 100, "UI_Icon_Craft_Hunting_Hunting2", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_ArrowHeads", new DataCraftingRecipe("Hunting_ArrowHeads", "CAMP_ENTITY_Hunting_ArrowHeads", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_ArrowHeads", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_Butchering", new DataCraftingRecipe("Hunting_Butchering", "CAMP_ENTITY_Hunting_Butchering", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_Butchering", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_Skinning", new DataCraftingRecipe("Hunting_Skinning", "CAMP_ENTITY_Hunting_Skinning", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_Skinning", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_CamoClothes", new DataCraftingRecipe("Hunting_CamoClothes", "CAMP_ENTITY_Hunting_CamoClothes", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_CamoClothes", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_RunningBoots", new DataCraftingRecipe("Hunting_RunningBoots", "CAMP_ENTITY_Hunting_RunningBoots", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_RunningBoots", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_DeadlyTraps1", new DataCraftingRecipe("Hunting_DeadlyTraps1", "CAMP_ENTITY_Hunting_DeadlyTraps1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_DeadlyTraps1", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_DeadlyTraps2", new DataCraftingRecipe("Hunting_DeadlyTraps2", "CAMP_ENTITY_Hunting_DeadlyTraps2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Hunting_DeadlyTraps1"}, 120, "UI_Icon_Craft_Hunting_DeadlyTraps2", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_SturdyTraps1", new DataCraftingRecipe("Hunting_SturdyTraps1", "CAMP_ENTITY_Hunting_SturdyTraps1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Hunting"}, 60, "UI_Icon_Craft_Hunting_SturdyTraps1", E_CraftTargetType.Camp)},
		{"Recipe_Hunting_SturdyTraps2", new DataCraftingRecipe("Hunting_SturdyTraps2", "CAMP_ENTITY_Hunting_SturdyTraps2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Hunting_SturdyTraps1"}, 120, "UI_Icon_Craft_Hunting_SturdyTraps2", E_CraftTargetType.Camp)},

		// Sawmill
		{"Recipe_Sawmill", new DataCraftingRecipe("Sawmill", "CAMP_ENTITY_Sawmill", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Sawmill", E_CraftTargetType.Camp)},
		{"Recipe_Sawmill_Sawmill2", new DataCraftingRecipe("Sawmill_Sawmill2", "CAMP_ENTITY_Sawmill_Sawmill2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Sawmill"}, 100, "UI_Icon_Craft_Sawmill_Sawmill2", E_CraftTargetType.Camp)},
		{"Recipe_Sawmill_Sawmill3", new DataCraftingRecipe("Sawmill_Sawmill3", "CAMP_ENTITY_Sawmill_Sawmill3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Sawmill_Sawmill2"}, 150, "UI_Icon_Craft_Sawmill_Sawmill3", E_CraftTargetType.Camp)},
		{"Recipe_Sawmill_Axe1", new DataCraftingRecipe("Sawmill_Axe1", "CAMP_ENTITY_Sawmill_Axe1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Sawmill"}, 60, "UI_Icon_Craft_Sawmill_Axe1", E_CraftTargetType.Camp)},
		{"Recipe_Sawmill_Axe2", new DataCraftingRecipe("Sawmill_Axe2", "CAMP_ENTITY_Sawmill_Axe2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Sawmill_Axe1"}, 120, "UI_Icon_Craft_Sawmill_Axe2", E_CraftTargetType.Camp)},

		// Quarry
		{"Recipe_Quarry", new DataCraftingRecipe("Quarry", "CAMP_ENTITY_Quarry", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Quarry", E_CraftTargetType.Camp)},
		{"Recipe_Quarry_Quarry2", new DataCraftingRecipe("Quarry_Quarry2", "CAMP_ENTITY_Quarry_Quarry2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Quarry"}, 100, "UI_Icon_Craft_Quarry_Quarry2", E_CraftTargetType.Camp)},
		{"Recipe_Quarry_Quarry3", new DataCraftingRecipe("Quarry_Quarry3", "CAMP_ENTITY_Quarry_Quarry3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Quarry_Quarry2"}, 150, "UI_Icon_Craft_Quarry_Quarry3", E_CraftTargetType.Camp)},
		{"Recipe_Quarry_StoneWisdom", new DataCraftingRecipe("Quarry_StoneWisdom", "CAMP_ENTITY_Quarry_StoneWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Quarry"}, 60, "UI_Icon_Craft_Quarry_StoneWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Quarry_IronWisdom", new DataCraftingRecipe("Quarry_IronWisdom", "CAMP_ENTITY_Quarry_IronWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Quarry"}, 60, "UI_Icon_Craft_Quarry_IronWisdom", E_CraftTargetType.Camp)},
		{"Recipe_Quarry_GeneralWisdom", new DataCraftingRecipe("Quarry_GeneralWisdom", "CAMP_ENTITY_Quarry_GeneralWisdom", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Quarry"}, 60, "UI_Icon_Craft_Quarry_GeneralWisdom", E_CraftTargetType.Camp)},

		// Exploration
		{"Recipe_Exploration", new DataCraftingRecipe("Exploration", "CAMP_ENTITY_Exploration", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_Exploration", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_Exploration2", new DataCraftingRecipe("Exploration_Exploration2", "CAMP_ENTITY_Exploration_Exploration2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 10), new DataInventoryEntry("Stone", 6)}, new string[]{"CAMP_ENTITY_Exploration"}, 100, "UI_Icon_Craft_Exploration_Exploration2", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_Exploration3", new DataCraftingRecipe("Exploration_Exploration3", "CAMP_ENTITY_Exploration_Exploration3", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 15), new DataInventoryEntry("Stone", 9), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Exploration_Exploration2"}, 150, "UI_Icon_Craft_Exploration_Exploration3", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_SturdyShoes", new DataCraftingRecipe("Exploration_SturdyShoes", "CAMP_ENTITY_Exploration_SturdyShoes", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Exploration"}, 60, "UI_Icon_Craft_Exploration_SturdyShoes", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_WaterBottles", new DataCraftingRecipe("Exploration_WaterBottles", "CAMP_ENTITY_Exploration_WaterBottles", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Exploration"}, 60, "UI_Icon_Craft_Exploration_WaterBottles", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_CamoCapes", new DataCraftingRecipe("Exploration_CamoCapes", "CAMP_ENTITY_Exploration_CamoCapes", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Exploration"}, 60, "UI_Icon_Craft_Exploration_CamoCapes", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_Maps1", new DataCraftingRecipe("Exploration_Maps1", "CAMP_ENTITY_Exploration_Maps1", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Exploration"}, 60, "UI_Icon_Craft_Exploration_Maps1", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_Maps2", new DataCraftingRecipe("Exploration_Maps2", "CAMP_ENTITY_Exploration_Maps2", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 8), new DataInventoryEntry("Rope", 4), new DataInventoryEntry("Iron", 1)}, new string[]{"CAMP_ENTITY_Exploration_Maps1"}, 120, "UI_Icon_Craft_Exploration_Maps2", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_WalkingStick", new DataCraftingRecipe("Exploration_WalkingStick", "CAMP_ENTITY_Exploration_WalkingStick", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Exploration"}, 60, "UI_Icon_Craft_Exploration_WalkingStick", E_CraftTargetType.Camp)},
		{"Recipe_Exploration_StealthMode", new DataCraftingRecipe("Exploration_StealthMode", "CAMP_ENTITY_Exploration_StealthMode", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 4), new DataInventoryEntry("Rope", 2)}, new string[]{"CAMP_ENTITY_Exploration"}, 60, "UI_Icon_Craft_Exploration_StealthMode", E_CraftTargetType.Camp)},

		// FireCamp
		{"Recipe_FireCamp", new DataCraftingRecipe("FireCamp", "CAMP_ENTITY_FireCamp", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Stone", 2)}, null, 50, "UI_Icon_Craft_FireCamp", E_CraftTargetType.Camp)},
	};
}
