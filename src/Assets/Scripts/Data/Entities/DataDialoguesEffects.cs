using System.Collections.Generic;

// Effect lists that dialogue lines run ("DIALOGUE_D0000_000"), looked up by DataLookup.
// (Assets/Scripts/Data/DataDialoguesEffects.cs holds another program's lists and is left out of the build.)
public static class DataDialoguesEffects
{
	private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>();

	public static DataUsableItemEffectList GetEffectsList(string listId)
	{
		DataUsableItemEffectList effectsList;
		if (listId == null || !_effectsLists.TryGetValue(listId, out effectsList))
		{
			return null;
		}
		return effectsList;
	}
}
