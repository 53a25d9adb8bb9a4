using System.Collections.Generic;

public static partial class DataEntitiesEffects
{
    private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>();

	public static DataUsableItemEffectList GetEffectsList(string listId)
	{
		if (!DataEntitiesEffects._effectsLists.TryGetValue(listId, out var value))
		{
			return null;
		}
		return value;
	}
}
