/// <summary>
/// Holds a fixed table of named quest-progress flags, each created false and shared as the same
/// GameFlag instances for as long as the program runs. The dictionary is private and readonly, so
/// no keys can be added or removed, but the flag objects handed out can have their values changed
/// by callers. GetFlag returns null for an unknown name instead of throwing. DoForEachFlag passes
/// every name/flag pair to the given action through TPHelpers.ForEach, in the dictionary's
/// enumeration order, which is not guaranteed to match the listing order.
/// </summary>
public static class DataQuestsFlags
{
	private static readonly System.Collections.Generic.Dictionary<string, GameFlag> _flags = new System.Collections.Generic.Dictionary<string, GameFlag>()
	{
		{ "QUEST_GENERAL-STEP-1", new GameFlag(false) },
		{ "QUEST_GENERAL-STEP-2", new GameFlag(false) },
		{ "QUEST_GENERAL-STEP-3", new GameFlag(false) },
		{ "QUEST_GENERAL-STEP-4", new GameFlag(false) },
		{ "QUEST_GENERAL-STEP-5", new GameFlag(false) },
		{ "QUEST_GENERAL-STEP-6", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-1", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-2", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-3", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-4", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-5", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-6", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-7", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-8", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-9", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-10", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-11", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-12", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-13", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-14", new GameFlag(false) },
		{ "QUEST_GENERAL-CAMP-COMPLETE", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-1", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-2", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-3", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-4", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-5", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-6", new GameFlag(false) },
		{ "QUEST_GWENDOLEN-STEP-7", new GameFlag(false) },
		{ "QUEST_EGILL-STEP-1", new GameFlag(false) },
		{ "QUEST_EGILL-STEP-2", new GameFlag(false) },
		{ "QUEST_EGILL-STEP-3", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-1", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-2", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-3", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-4", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-5", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-6", new GameFlag(false) },
		{ "QUEST_GRIM-STEP-7", new GameFlag(false) },
		{ "QUEST_NJALL-STEP-1", new GameFlag(false) },
		{ "QUEST_NJALL-STEP-2", new GameFlag(false) },
		{ "QUEST_NJALL-STEP-3", new GameFlag(false) },
		{ "QUEST_NJALL-STEP-4", new GameFlag(false) },
		{ "QUEST_NJALL-STEP-5", new GameFlag(false) },
		{ "QUEST_ELOF-STEP-1", new GameFlag(false) },
		{ "QUEST_ELOF-STEP-2", new GameFlag(false) },
		{ "QUEST_ELOF-STEP-3", new GameFlag(false) },
		{ "QUEST_ELOF-STEP-4", new GameFlag(false) },
		{ "QUEST_ELOF-STEP-5", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-1", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-2", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-3", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-4", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-5", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-6", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-7", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-8", new GameFlag(false) },
		{ "QUEST_FREYJA-STEP-9", new GameFlag(false) },
	};
	public static GameFlag GetFlag(string name)
	{
		GameFlag result;
		
		if (!_flags.TryGetValue(name, out result))
		{
			return null;
		}
		
		return result;
	}
	public static void DoForEachFlag(System.Action<string, GameFlag> action)
	{
		TPHelpers.ForEach(_flags, (flagKey, flagValue) =>
		{
			action(flagKey, flagValue);
		});
	}
}
