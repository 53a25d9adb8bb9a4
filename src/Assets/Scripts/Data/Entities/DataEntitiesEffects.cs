/*
 * Holds item-effect lists in a static dictionary keyed by string id and hands them out by id;
 * unknown ids yield null rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class DataEntitiesEffects
{
    private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>()
    {
        // A room entity's "Scavenge": what can be taken from it.
        {"ENTITY_Scavenge", new DataUIEList_And(DataUIE.GiveItem("Wood", new Vector2(2f, 4f)), DataUIE.GiveItem("Rope", new Vector2(0f, 1f)))},
    };

	public static DataUsableItemEffectList GetEffectsList(string listId)
	{
		// A null listId makes TryGetValue throw ArgumentNullException.
		if (!DataEntitiesEffects._effectsLists.TryGetValue(listId, out var value))
		{
			// Callers must check for null.
			return null;
		}
		return value;
	}
}
