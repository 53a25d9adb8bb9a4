/*
 * Keeps a fixed lookup from character ID to the loot that character can drop in battle, and hands
 * entries out through GetLoot. The table is built once, in the static initializer, from nested
 * calls to the private helpers. Loot wraps one item ID, a quantity range and a looter-only flag
 * into a PossibleLoot_Unique. Or groups several such entries into one PossibleLoot_Or. GetLoot
 * returns the stored array for a known ID, an empty array for characters listed with no drops, and
 * null when the ID is null or not in the table.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ObdeVo.Battle
{
    /// <summary>
    /// Static, so the table exists once and is built on first use of the class; there is no
    /// per-instance state. Each regular enemy entry has the same shape: a food-or-powder choice, a
    /// material choice, then one group without the looter-only flag and a matching group with it.
    /// The named characters use fixed quantities of 15 or 5.
    /// </summary>
    public static class DataBattleCharactersLoots
    {
        /// <summary>
        /// Item IDs passed as the first argument of every Loot call below. The string value, not
        /// the constant name, is what each PossibleLoot_Unique stores. Editing a value therefore
        /// changes the ID emitted by every entry that uses it, and adding an item needs a constant
        /// here plus its use in the table.
        /// </summary>
        public const string __ITEM_STONE = "Stone";
        public const string __ITEM_RAW_MEAT = "Raw Meat";
        public const string __ITEM_HEMP = "Hemp";
        public const string __ITEM_WHEAT = "Wheat";
        public const string __ITEM_WOOL = "Wool";
        public const string __ITEM_ROTTEN_FOOD = "Rotten Food";
        public const string __ITEM_FABRIC = "Fabric";
        public const string __ITEM_ROPE = "Rope";
        public const string __ITEM_PELTS = "Pelts";
        public const string __ITEM_WORMWOOD_POWDER = "Wormwood Powder";
        public const string __ITEM_WOOD = "Wood";
        public const string __ITEM_ARROWS = "Arrows";
        public const string __ITEM_IRON = "Iron";
        public const string __ITEM_YARROW_POWDER = "Yarrow Powder";
        public const string __ITEM_BEER = "Beer";
        public const string __ITEM_MEAD = "Mead";
        public const string __ITEM_HEALING_PLANTS = "Healing Plants";
        public const string __ITEM_LEATHER_BOTTLE = "Leather Bottle";
        public const string __ITEM_BANDAGE = "Bandage";
        public const string __ITEM_SEEDS = "Seeds";
        public const string __ITEM_CELANDINE_POWDER = "Celandine Powder";
        public const string __ITEM_FRESH_FRUITS = "Fresh Fruits";
        public const string __ITEM_ANGELICA_POWDER = "Angelica Powder";
        public const string __ITEM_VERBENA_POWDER = "Verbena Powder";
        public const string __ITEM_CRAP_MEAL = "Crap Meal";
        public const string __ITEM_DRIED_MEAL = "Dried Meal";
        public const string __ITEM_CHEESE = "Cheese";
        public const string __ITEM_DRY_FRUITS = "Dry Fruits";
        public const string __ITEM_RAW_FISH = "Raw Fish";
        public const string __ITEM_RAW_VEGETABLES = "Raw Vegetables";
        public const string __ITEM_MILK = "Milk";

        /// <summary>
        /// Keys are matched with the default case-sensitive ordinal comparer, so a lookup must
        /// match exactly, including the space and capitals in "Plunderer Elite". The collection
        /// initializer calls Add, so a duplicated key would throw during static initialization and
        /// every later use of the class would fail. As a worked case, Loot(__ITEM_ARROWS, 2, 4,
        /// true) becomes PossibleLoot_Unique("Arrows", Vector2(2, 4), true). Or(Loot(__ITEM_BEER,
        /// 1, 2), Loot(__ITEM_LEATHER_BOTTLE, 1, 2)) becomes one PossibleLoot_Or holding those two
        /// entries in that order.
        /// </summary>
        static readonly Dictionary<string, PossibleLoot[]> _loots = new Dictionary<string, PossibleLoot[]>
        {
            { 
                "Plunderer",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_WORMWOOD_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_HEMP, 0, 1), Loot(__ITEM_WHEAT, 0, 1), Loot(__ITEM_WOOL, 0, 1)),
                    Or(Loot(__ITEM_HEMP, 2, 3, true), Loot(__ITEM_WHEAT, 1, 1, true), Loot(__ITEM_WOOL, 2, 3, true))
                }
            },
            { 
                "KnivesGuy",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_YARROW_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Loot(__ITEM_MILK, 0, 1),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 1, 1, true),
                        Loot(__ITEM_YARROW_POWDER, 1, 1, true),
                        Loot(__ITEM_CELANDINE_POWDER, 1, 1, true),
                        Loot(__ITEM_ANGELICA_POWDER, 1, 1, true),
                        Loot(__ITEM_VERBENA_POWDER, 1, 1, true)
                    )
                }
            },
            {
                "Archer",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_CELANDINE_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Loot(__ITEM_ARROWS, 1, 3),
                    Loot(__ITEM_ARROWS, 2, 4, true)
                }
            },
            {
                "Slaver",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_ANGELICA_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(
                        Loot(__ITEM_DRIED_MEAL, 0, 1),
                        Loot(__ITEM_CHEESE, 0, 1),
                        Loot(__ITEM_DRY_FRUITS, 0, 4),
                        Loot(__ITEM_RAW_VEGETABLES, 0, 3),
                        Loot(__ITEM_MILK, 0, 3)
                    ),
                    Or(
                        Loot(__ITEM_DRIED_MEAL, 1, 1, true),
                        Loot(__ITEM_CHEESE, 1, 1, true),
                        Loot(__ITEM_DRY_FRUITS, 2, 2, true),
                        Loot(__ITEM_RAW_VEGETABLES, 2, 2, true),
                        Loot(__ITEM_MILK, 2, 2, true)
                    ),
                }
            },
            {
                "Drunkard",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_VERBENA_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_BEER, 1, 2), Loot(__ITEM_LEATHER_BOTTLE, 1, 2)),
                    Or(Loot(__ITEM_BEER, 1, 3, true), Loot(__ITEM_LEATHER_BOTTLE, 1, 3, true)),
                }
            },
            {
                "ShieldMaiden",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_PELTS, 0, 3)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_STONE, 0, 1), Loot(__ITEM_IRON, 0, 1)),
                    Or(Loot(__ITEM_STONE, 1, 1, true), Loot(__ITEM_IRON, 1, 1, true)),
                }
            },
            {
                "Berserker",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_PELTS, 0, 3)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_HEALING_PLANTS, 0, 1), Loot(__ITEM_BANDAGE, 0, 1)),
                    Or(Loot(__ITEM_HEALING_PLANTS, 1, 1, true), Loot(__ITEM_BANDAGE, 1, 1, true)),
                }
            },
            {
                "Plunderer Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_WORMWOOD_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_HEMP, 0, 2), Loot(__ITEM_WHEAT, 0, 2), Loot(__ITEM_WOOL, 0, 2)),
                    Or(Loot(__ITEM_HEMP, 2, 3, true), Loot(__ITEM_WHEAT, 1, 1, true), Loot(__ITEM_WOOL, 2, 3, true))
                }
            },
            {
                "KnivesGuy Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_YARROW_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 1, 1),
                        Loot(__ITEM_YARROW_POWDER, 1, 1),
                        Loot(__ITEM_CELANDINE_POWDER, 1, 1),
                        Loot(__ITEM_ANGELICA_POWDER, 1, 1),
                        Loot(__ITEM_VERBENA_POWDER, 1, 1)
                    ),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 1, 1, true),
                        Loot(__ITEM_YARROW_POWDER, 1, 1, true),
                        Loot(__ITEM_CELANDINE_POWDER, 1, 1, true),
                        Loot(__ITEM_ANGELICA_POWDER, 1, 1, true),
                        Loot(__ITEM_VERBENA_POWDER, 1, 1, true)
                    ),
                }
            },
            {
                "Archer Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_CELANDINE_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Loot(__ITEM_ARROWS, 1, 3),
                    Loot(__ITEM_ARROWS, 2, 4, true)
                }
            },
            {
                "Slaver Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_ANGELICA_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(
                        Loot(__ITEM_DRIED_MEAL, 0, 1),
                        Loot(__ITEM_CHEESE, 0, 1),
                        Loot(__ITEM_DRY_FRUITS, 0, 4),
                        Loot(__ITEM_RAW_VEGETABLES, 0, 3),
                        Loot(__ITEM_MILK, 0, 3)
                    ),
                    Or(
                        Loot(__ITEM_DRIED_MEAL, 1, 1, true),
                        Loot(__ITEM_CHEESE, 1, 1, true),
                        Loot(__ITEM_DRY_FRUITS, 2, 2, true),
                        Loot(__ITEM_RAW_VEGETABLES, 2, 2, true),
                        Loot(__ITEM_MILK, 2, 2, true)
                    ),
                }
            },
            {
                "Drunkard Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_VERBENA_POWDER, 0, 1)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_BEER, 1, 2), Loot(__ITEM_LEATHER_BOTTLE, 1, 2)),
                    Or(Loot(__ITEM_BEER, 1, 3, true), Loot(__ITEM_LEATHER_BOTTLE, 1, 3, true)),
                }
            },
            {
                "ShieldMaiden Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_PELTS, 0, 3)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_STONE, 0, 1), Loot(__ITEM_IRON, 0, 1)),
                    Or(Loot(__ITEM_STONE, 1, 1, true), Loot(__ITEM_IRON, 1, 1, true)),
                }
            },
            {
                "Berserker Elite",
                new[]
                {
                    Or(Loot(__ITEM_CRAP_MEAL, 0, 3), Loot(__ITEM_PELTS, 0, 3)),
                    Or(Loot(__ITEM_FABRIC, 0, 3), Loot(__ITEM_ROPE, 0, 2), Loot(__ITEM_WOOD, 0, 3)),
                    Or(Loot(__ITEM_HEALING_PLANTS, 0, 1), Loot(__ITEM_BANDAGE, 0, 1)),
                    Or(Loot(__ITEM_HEALING_PLANTS, 1, 1, true), Loot(__ITEM_BANDAGE, 1, 1, true)),
                }
            },
            { 
                "Egill",
                new[]
                {
                    Loot(__ITEM_RAW_MEAT, 15, 15),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 5, 5, true),
                        Loot(__ITEM_YARROW_POWDER, 5, 5, true),
                        Loot(__ITEM_CELANDINE_POWDER, 5, 5, true),
                        Loot(__ITEM_ANGELICA_POWDER, 5, 5, true),
                        Loot(__ITEM_VERBENA_POWDER, 5, 5, true)
                    ),
                }
            },
            { 
                "Grim",
                new[]
                {
                    Loot(__ITEM_ROPE, 15, 15),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 5, 5, true),
                        Loot(__ITEM_YARROW_POWDER, 5, 5, true),
                        Loot(__ITEM_CELANDINE_POWDER, 5, 5, true),
                        Loot(__ITEM_ANGELICA_POWDER, 5, 5, true),
                        Loot(__ITEM_VERBENA_POWDER, 5, 5, true)
                    ),
                }
            },
            { 
                "Gwendolen",
                new[]
                {
                    Loot(__ITEM_WOOD, 15, 15),
                    Loot(__ITEM_FABRIC, 15, 15),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 5, 5, true),
                        Loot(__ITEM_YARROW_POWDER, 5, 5, true),
                        Loot(__ITEM_CELANDINE_POWDER, 5, 5, true),
                        Loot(__ITEM_ANGELICA_POWDER, 5, 5, true),
                        Loot(__ITEM_VERBENA_POWDER, 5, 5, true)
                    ),
                }
            },
            { 
                "Njall",
                new[]
                {
                    Loot(__ITEM_MEAD, 5, 5),
                    Loot(__ITEM_MILK, 15, 15),
                    Or(
                        Loot(__ITEM_WORMWOOD_POWDER, 5, 5, true),
                        Loot(__ITEM_YARROW_POWDER, 5, 5, true),
                        Loot(__ITEM_CELANDINE_POWDER, 5, 5, true),
                        Loot(__ITEM_ANGELICA_POWDER, 5, 5, true),
                        Loot(__ITEM_VERBENA_POWDER, 5, 5, true)
                    ),
                }
            },
            { "Bjorn", new PossibleLoot[] { } },
            { "BjornImba", new PossibleLoot[] { } }
        };

        /// <summary>
        /// Returns the array stored in the table itself, not a copy, so a caller that writes into
        /// it changes that character's loot for every later lookup. There are three outcomes. A
        /// known ID gives its array, which is empty for "Bjorn" and "BjornImba" to mean no drops.
        /// An unknown ID gives null after a warning. A null ID gives null with no warning.
        /// </summary>
        public static PossibleLoot[] GetLoot(string characterID)
        {
            // Returns null instead of throwing when there is no table to search.
            if (_loots == null)
            {
                return null;
            }
            
            // Starts as null so that both the skipped lookup and the failed lookup end with null;
            // TryGetValue also writes null here when the key is missing.
            PossibleLoot[] result = null;

            // The null test comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key. With the && short-circuit, a null ID skips both
            // the lookup and the warning.
            if (characterID != null && !_loots.TryGetValue(characterID, out result))
            {
                // Logs to the Unity console, for example characterID "Archer elite" not found for
                // a wrongly cased key. Execution then falls through to return null, so callers
                // must handle a null result.
                Debug.LogWarning($"characterID \"{characterID}\" not found");
            }
            // Either the found array or null; no default loot is substituted.
            return result;
        }

        /// <summary>
        /// Builds a single-item drop whose quantity range is stored as a Vector2 with x =
        /// quantityMin and y = quantityMax, converted from int to float. Min and max are stored as
        /// given, so entries must list the minimum first; Loot(__ITEM_ROPE, 15, 15) gives a fixed
        /// 15. looterOnly defaults to false and is passed through unchanged.
        /// </summary>
        private static PossibleLoot Loot(string itemID, int quantityMin, int quantityMax, bool looterOnly = false)
        {
            return new PossibleLoot_Unique(itemID, new Vector2(quantityMin, quantityMax), looterOnly);
        }

        /// <summary>
        /// Fixed-quantity form: quantity fills both components, so Loot(id, 5) builds the same
        /// range as Loot(id, 5, 5). Calls with three ints resolve to the range overload, because an
        /// int third argument cannot convert to bool.
        /// </summary>
        private static PossibleLoot Loot(string itemID, int quantity, bool looterOnly = false)
        {
            return new PossibleLoot_Unique(itemID, new Vector2(quantity, quantity), looterOnly);
        }

        /// <summary>
        /// Wraps the given entries, in the order written, into one PossibleLoot_Or. The params
        /// array lets the table list any number of alternatives inline; choosing among them is left
        /// to PossibleLoot_Or.
        /// </summary>
        private static PossibleLoot Or(params PossibleLoot[] loots)
        {
            return new PossibleLoot_Or(loots);
        }
    }
}
