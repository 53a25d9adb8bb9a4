/*
 * Holds a fixed table of forging recipes, keyed by recipe ID, and offers lookups in both
 * directions. The table is a static readonly dictionary built when the class is first used. Its
 * recipe objects are shared by every caller, so Init changes state that all later lookups see.
 * Init is meant to run before the craft values are read. Lookups return null rather than throwing
 * when an ID or recipe is not found.
 */
using System.Collections.Generic;

/// <summary>
/// Static registry with no instance state. Every method reads the same _forgingRecipes dictionary,
/// and Init is the only one that changes the recipes it holds.
/// </summary>
public static class DataForgingRecipes
{
	/// <summary>
	/// Copies saved progress values onto the shared recipe objects. Readonly on the dictionary
	/// field only stops the field from being reassigned, so the recipes it holds can still be
	/// changed here. A null forgeValues throws a NullReferenceException at the first ContainsKey
	/// call.
	/// </summary>
	public static void Init(Dictionary<string, float> forgeValues)
	{
		// Walks the recipe table rather than forgeValues, so every recipe is visited once. A key
		// in forgeValues that names no recipe is ignored. For example, {"Recipe_Rope1": 12.5,
		// "Recipe_Unknown": 3} sets Rope1 to 12.5, sets every other recipe to 0, and drops the
		// unknown key.
		foreach(KeyValuePair<string, DataCraftingRecipe> recipe in _forgingRecipes)
		{
			// ContainsKey followed by the indexer looks the key up twice. The result is the same
			// as a single TryGetValue.
			if(forgeValues.ContainsKey(recipe.Key))
			{
				// The saved value is stored as given, with no clamping or range check.
				recipe.Value.CurrentCraftValue = forgeValues[recipe.Key];
			}
			else
			{
				// A recipe missing from forgeValues is reset to zero rather than left alone.
				// Without this, calling Init a second time with a different save would keep stale
				// values from the earlier call.
				recipe.Value.CurrentCraftValue = 0.0f;
			}
		}
	}

	/// <summary>
	/// Looks up a recipe by its dictionary key, such as "Recipe_Rope1", not by the shorter first
	/// constructor argument such as "Rope1". Returns the shared recipe object itself, so a caller
	/// that changes it changes the table.
	/// </summary>
	public static DataCraftingRecipe GetForgingRecipe(string recipeId)
	{
		// Starts as null, so a null recipeId returns null without touching the dictionary.
		DataCraftingRecipe recipe = null;
		// The null check must come first because Dictionary throws ArgumentNullException for a
		// null key. The body is empty because TryGetValue writes its result into recipe, setting
		// it to null when the key is missing.
		if(recipeId != null && _forgingRecipes.TryGetValue(recipeId, out recipe)){}

		// Null here means either a null ID or an unknown ID. Callers cannot tell these two cases
		// apart.
		return recipe;
	}

	/// <summary>
	/// Reverse lookup from a recipe object to its key. It is a linear scan over every entry, so its
	/// cost grows with the size of the table.
	/// </summary>
	public static string FindForgingRecipeID(DataCraftingRecipe recipe)
	{
		// The scan follows the dictionary's enumeration order. If two keys held the same object,
		// which key comes back would depend on that order.
		foreach(KeyValuePair<string, DataCraftingRecipe> pair in _forgingRecipes)
		{
			// Compares each stored value to the argument with ==, so this only works for recipes
			// passed in as they were obtained from this class. A copy built separately is not
			// guaranteed to match.
			if(pair.Value == recipe)
			{
				// Returns the first match found. A null argument matches no entry, because every
				// stored value is built with new, so the method falls through to null.
				return pair.Key;
			}
		}

		// Reached when the recipe is null or is not one of the stored objects.
		return null;
	}

	/// <summary>
	/// Maps a recipe key to the recipe's _Name field by going through GetForgingRecipe. It
	/// therefore inherits that method's handling of null and unknown IDs. For example,
	/// "Recipe_Arrow10" gives "Arrows", and "Recipe_None" gives null.
	/// </summary>
	public static string GetRecipeName(string recipeId)
	{
		// Reusing GetForgingRecipe keeps the null-key guard in one place.
		DataCraftingRecipe recipe = GetForgingRecipe(recipeId);
		// Without this check, an unknown ID would throw when _Name is read.
		if(recipe != null)
		{
			// _Name is the second constructor argument, a display-style name such as "Wooden
			// Weapon". Several keys share one name; for example, the Rope1, Rope2 and Rope5
			// recipes all give "Rope".
			return recipe._Name;
		}

		// Null is returned both for unknown IDs and for a null recipeId.
		return null;
	}

	// Can be accessed in arbitrary order
	static readonly Dictionary<string, DataCraftingRecipe> _forgingRecipes = new Dictionary<string, DataCraftingRecipe>()
	{
		// Resources
		{"Recipe_Rope1", new DataCraftingRecipe("Rope1", "Rope", new DataInventoryEntry[]{new DataInventoryEntry("Hemp", 15)}, null, 30, "UI_Icon_Forge_Rope_x1", E_CraftTargetType.Item, 5)},
		{"Recipe_Rope2", new DataCraftingRecipe("Rope2", "Rope", new DataInventoryEntry[]{new DataInventoryEntry("Hemp", 30)}, null, 60, "UI_Icon_Forge_Rope_x2", E_CraftTargetType.Item, 10)},
		{"Recipe_Rope5", new DataCraftingRecipe("Rope5", "Rope", new DataInventoryEntry[]{new DataInventoryEntry("Hemp", 45)}, null, 90, "UI_Icon_Forge_Rope_x5", E_CraftTargetType.Item, 15)},
		{"Recipe_Fabric1", new DataCraftingRecipe("Fabric1", "Fabric", new DataInventoryEntry[]{new DataInventoryEntry("Wool", 10)}, null, 30, "UI_Icon_Forge_Fabric_x1", E_CraftTargetType.Item, 5)},
		{"Recipe_Fabric2", new DataCraftingRecipe("Fabric2", "Fabric", new DataInventoryEntry[]{new DataInventoryEntry("Wool", 20)}, null, 60, "UI_Icon_Forge_Fabric_x2", E_CraftTargetType.Item, 10)},
		{"Recipe_Fabric5", new DataCraftingRecipe("Fabric5", "Fabric", new DataInventoryEntry[]{new DataInventoryEntry("Wool", 30)}, null, 90, "UI_Icon_Forge_Fabric_x5", E_CraftTargetType.Item, 15)},
		{"Recipe_Arrow5", new DataCraftingRecipe("Arrow5", "Arrows", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 3)}, null, 20, "UI_Icon_Forge_Arrow_x5", E_CraftTargetType.Item, 5)},
		{"Recipe_Arrow10", new DataCraftingRecipe("Arrow10", "Arrows", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 6)}, null, 40, "UI_Icon_Forge_Arrow_x10", E_CraftTargetType.Item, 10)},
		{"Recipe_Arrow15", new DataCraftingRecipe("Arrow15", "Arrows", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 9)}, null, 60, "UI_Icon_Forge_Arrow_x15", E_CraftTargetType.Item, 15)},
		{"Recipe_Traps1", new DataCraftingRecipe("Traps1", "Traps", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 1), new DataInventoryEntry("Rope", 1), new DataInventoryEntry("Iron", 1)}, null, 30, "UI_Icon_Forge_Traps_x1", E_CraftTargetType.Item, 1)},
		{"Recipe_Traps2", new DataCraftingRecipe("Traps2", "Traps", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 2), new DataInventoryEntry("Rope", 2), new DataInventoryEntry("Iron", 2)}, null, 60, "UI_Icon_Forge_Traps_x2", E_CraftTargetType.Item, 2)},
		{"Recipe_Traps5", new DataCraftingRecipe("Traps5", "Traps", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 5), new DataInventoryEntry("Rope", 5), new DataInventoryEntry("Iron", 5)}, null, 150, "UI_Icon_Forge_Traps_x5", E_CraftTargetType.Item, 5)},

		// Gear
		{"Recipe_WoodenWeapon", new DataCraftingRecipe("WoodenWeapon", "Wooden Weapon", new DataInventoryEntry[]{new DataInventoryEntry("Wood", 3), new DataInventoryEntry("Bones", 1)}, null, 50, "UI_Icon_Forge_Whetstone_Wood", E_CraftTargetType.Item, 1)},
		{"Recipe_StoneWeapon", new DataCraftingRecipe("StoneWeapon", "Stone Weapon", new DataInventoryEntry[]{new DataInventoryEntry("Stone", 1), new DataInventoryEntry("Bones", 1)}, null, 75, "UI_Icon_Forge_Whetstone_Stone", E_CraftTargetType.Item, 1)},
		{"Recipe_IronWeapon", new DataCraftingRecipe("IronWeapon", "Iron Weapon", new DataInventoryEntry[]{new DataInventoryEntry("Iron", 1), new DataInventoryEntry("Bones", 1)}, null, 100, "UI_Icon_Forge_Whetstone_Iron", E_CraftTargetType.Item, 1)},
		{"Recipe_SteelWeapon", new DataCraftingRecipe("SteelWeapon", "Steel Weapon", new DataInventoryEntry[]{new DataInventoryEntry("Iron", 1), new DataInventoryEntry("Stone", 1), new DataInventoryEntry("Bones", 1)}, null, 125, "UI_Icon_Forge_Whetstone_Steel", E_CraftTargetType.Item, 1)},
		{"Recipe_WoolenArmor", new DataCraftingRecipe("WoolenArmor", "Woolen Armor", new DataInventoryEntry[]{new DataInventoryEntry("Fabric", 3), new DataInventoryEntry("Bones", 1)}, null, 50, "UI_Icon_Forge_Armor_Woolen", E_CraftTargetType.Item, 1)},
		{"Recipe_FurArmor", new DataCraftingRecipe("FurArmor", "Fur Armor", new DataInventoryEntry[]{new DataInventoryEntry("Pelts", 3), new DataInventoryEntry("Bones", 1)}, null, 75, "UI_Icon_Forge_Armor_Fur", E_CraftTargetType.Item, 1)},
		{"Recipe_IronArmor", new DataCraftingRecipe("IronArmor", "Iron Armor", new DataInventoryEntry[]{new DataInventoryEntry("Iron", 1), new DataInventoryEntry("Bones", 1)}, null, 100, "UI_Icon_Forge_Armor_Iron", E_CraftTargetType.Item, 1)},
		{"Recipe_SteelArmor", new DataCraftingRecipe("SteelArmor", "Steel Armor", new DataInventoryEntry[]{new DataInventoryEntry("Iron", 2), new DataInventoryEntry("Bones", 1)}, null, 125, "UI_Icon_Forge_Armor_Steel", E_CraftTargetType.Item, 1)},

		// Leather Bottles
		{"Recipe_LeatherBottle1", new DataCraftingRecipe("LeatherBottle1", "Leather Bottle", new DataInventoryEntry[]{new DataInventoryEntry("Pelts", 1)}, null, 20, "UI_Icon_Forge_LeatherBottle_x1", E_CraftTargetType.Item, 1)},
		{"Recipe_LeatherBottle2", new DataCraftingRecipe("LeatherBottle2", "Leather Bottle", new DataInventoryEntry[]{new DataInventoryEntry("Pelts", 2)}, null, 40, "UI_Icon_Forge_LeatherBottle_x2", E_CraftTargetType.Item, 2)},
		{"Recipe_LeatherBottle5", new DataCraftingRecipe("LeatherBottle5", "Leather Bottle", new DataInventoryEntry[]{new DataInventoryEntry("Pelts", 5)}, null, 100, "UI_Icon_Forge_LeatherBottle_x5", E_CraftTargetType.Item, 5)},

		// Tinctures
		{"Recipe_CelandinePotion", new DataCraftingRecipe("CelandinePotion", "Celandine Potion", new DataInventoryEntry[]{new DataInventoryEntry("Celandine Powder", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 30, "UI_Icon_Forge_Potion_Celandine", E_CraftTargetType.Item, 1)},
		{"Recipe_YarrowPotion", new DataCraftingRecipe("YarrowPotion", "Yarrow Potion", new DataInventoryEntry[]{new DataInventoryEntry("Yarrow Powder", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 30, "UI_Icon_Forge_Potion_Yarrow", E_CraftTargetType.Item, 1)},
		{"Recipe_AngelicaPotion", new DataCraftingRecipe("AngelicaPotion", "Angelica Potion", new DataInventoryEntry[]{new DataInventoryEntry("Angelica Powder", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 30, "UI_Icon_Forge_Potion_Angelica", E_CraftTargetType.Item, 1)},
		{"Recipe_WormwoodPotion", new DataCraftingRecipe("WormwoodPotion", "Wormwood Potion", new DataInventoryEntry[]{new DataInventoryEntry("Wormwood Powder", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 30, "UI_Icon_Forge_Potion_Wormwood", E_CraftTargetType.Item, 1)},
		{"Recipe_VerbenaPotion", new DataCraftingRecipe("VerbenaPotion", "Verbena Potion", new DataInventoryEntry[]{new DataInventoryEntry("Verbena Powder", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 30, "UI_Icon_Forge_Potion_Verbena", E_CraftTargetType.Item, 1)},
		{"Recipe_CelandinePowder", new DataCraftingRecipe("CelandinePowder", "Celandine Powder", new DataInventoryEntry[]{new DataInventoryEntry("Healing Plants", 8)}, null, 10, "UI_Icon_Forge_Powder_Celandine", E_CraftTargetType.Item, 4)},
		{"Recipe_YarrowPowder", new DataCraftingRecipe("YarrowPowder", "Yarrow Powder", new DataInventoryEntry[]{new DataInventoryEntry("Healing Plants", 8)}, null, 10, "UI_Icon_Forge_Powder_Yarrow", E_CraftTargetType.Item, 4)},
		{"Recipe_AngelicaPowder", new DataCraftingRecipe("AngelicaPowder", "Angelica Powder", new DataInventoryEntry[]{new DataInventoryEntry("Healing Plants", 8)}, null, 10, "UI_Icon_Forge_Powder_Angelica", E_CraftTargetType.Item, 4)},
		{"Recipe_WormwoodPowder", new DataCraftingRecipe("WormwoodPowder", "Wormwood Powder", new DataInventoryEntry[]{new DataInventoryEntry("Healing Plants", 8)}, null, 10, "UI_Icon_Forge_Powder_Wormwood", E_CraftTargetType.Item, 4)},
		{"Recipe_VerbenaPowder", new DataCraftingRecipe("VerbenaPowder", "Verbena Powder", new DataInventoryEntry[]{new DataInventoryEntry("Healing Plants", 8)}, null, 10, "UI_Icon_Forge_Powder_Verbena", E_CraftTargetType.Item, 4)},
		
		// Ointments
		{"Recipe_CelandineOintment", new DataCraftingRecipe("CelandineOintment", "Celandine Ointment", new DataInventoryEntry[]{new DataInventoryEntry("Celandine Powder", 2), new DataInventoryEntry("Crap Meal", 2), new DataInventoryEntry("Fabric", 2)}, null, 20, "UI_Icon_Forge_Ointment_Celandine", E_CraftTargetType.Item, 2)},
		{"Recipe_YarrowOintment", new DataCraftingRecipe("YarrowOintment", "Yarrow Ointment", new DataInventoryEntry[]{new DataInventoryEntry("Yarrow Powder", 2), new DataInventoryEntry("Crap Meal", 2), new DataInventoryEntry("Fabric", 2)}, null, 20, "UI_Icon_Forge_Ointment_Yarrow", E_CraftTargetType.Item, 2)},
		{"Recipe_AngelicaOintment", new DataCraftingRecipe("AngelicaOintment", "Angelica Ointment", new DataInventoryEntry[]{new DataInventoryEntry("Angelica Powder", 2), new DataInventoryEntry("Crap Meal", 2), new DataInventoryEntry("Fabric", 2)}, null, 20, "UI_Icon_Forge_Ointment_Angelica", E_CraftTargetType.Item, 2)},
		{"Recipe_WormwoodOintment", new DataCraftingRecipe("WormwoodOintment", "Wormwood Ointment", new DataInventoryEntry[]{new DataInventoryEntry("Wormwood Powder", 2), new DataInventoryEntry("Crap Meal", 2), new DataInventoryEntry("Fabric", 2)}, null, 20, "UI_Icon_Forge_Ointment_Wormwood", E_CraftTargetType.Item, 2)},
		{"Recipe_VerbenaOintment", new DataCraftingRecipe("VerbenaOintment", "Verbena Ointment", new DataInventoryEntry[]{new DataInventoryEntry("Verbena Powder", 2), new DataInventoryEntry("Crap Meal", 2), new DataInventoryEntry("Fabric", 2)}, null, 20, "UI_Icon_Forge_Ointment_Verbena", E_CraftTargetType.Item, 2)},

		// Toxins
		{"Recipe_KolaPotion", new DataCraftingRecipe("KolaPotion", "Kola Potion", new DataInventoryEntry[]{new DataInventoryEntry("Kola Nuts", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 40, "UI_Icon_Forge_Potion_Kola", E_CraftTargetType.Item, 1)},
		{"Recipe_SagePotion", new DataCraftingRecipe("SagePotion", "Sage Potion", new DataInventoryEntry[]{new DataInventoryEntry("Sage Powder", 1), new DataInventoryEntry("Leather Bottle", 1)}, new DataWaterEntry[]{new DataWaterEntry(E_WaterType.PotableWater, 1.0f)}, null, 50, "UI_Icon_Forge_Potion_Sage", E_CraftTargetType.Item, 1)},
	};
}
