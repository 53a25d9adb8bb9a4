/*
 * Holds a fixed table from dialogue ids to DataConditionList objects, built once by the static
 * constructor before the class is first used. Callers fetch a list by id through GetConditionList,
 * and the table is not changed afterwards.
 */
using System.Collections.Generic;

public static class DataDialogueConditions
{
	private static Dictionary<string, DataConditionList> _conditions = null;
	
	public static DataConditionList GetConditionList(string id)
	{
		DataConditionList datConds;
		// An unknown id leaves datConds null, so callers get null rather than an exception; a null
		// id throws from the dictionary.
		_conditions.TryGetValue(id, out datConds);
		return datConds;
	}
	
	static DataDialogueConditions()
	{
		// Add throws on a duplicate key, so each id may appear only once in this table.
		Dictionary<string, DataConditionList> condlDefinitions = new Dictionary<string, DataConditionList>();
		// Night dialogues (DataNightDialogues)
		condlDefinitions.Add("DIALOGUE_NIGHT_FREYJA-1", new DataConditionList(
			new DataCond_Flag("DIALOGUE_FREYJA-1"),
			new DataCond_DayNumber(1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		condlDefinitions.Add("DIALOGUE_NIGHT_MOIRA-EIRIK-1", new DataConditionList(
			new DataCond_CharExist("Moira", true),
			new DataCond_CharExist("Eirik", true),
			new DataCond_DayNumber(2, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		// Mid-day dialogues (DataNightDialogues)
		condlDefinitions.Add("DIALOGUE_MIDDAY_BLOD-EIRIK-1", new DataConditionList(
			new DataCond_CharExist("Blodeuwedd", true),
			new DataCond_CharExist("Eirik", true),
			new DataCond_DayNumber(3, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		// Unlike the other character-pair entries, this one has no DataCond_DayNumber condition.
		condlDefinitions.Add("DIALOGUE_MIDDAY_SOLVEIG-KARI-1", new DataConditionList(
			new DataCond_CharExist("Solveig", true),
			new DataCond_CharExist("Kari", true)
		));

		// Animosity dialogues (DataNightDialogues)
		condlDefinitions.Add("DIALOGUE_ANIMOSITY-1", new DataConditionList(
			new DataCond_Animosity(50f, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		// Recruitment (VALIDATED/RoomEntities/Entity_{recruit}/0): the joining choice needs a free place in the shelter for each recruit.
		condlDefinitions.Add("DIALOGUE_RECRUIT-1", new DataConditionList(
			new DataCond_AvailableCharSlots(1, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		// Same check as DIALOGUE_RECRUIT-1, with a threshold of two slots instead of one.
		condlDefinitions.Add("DIALOGUE_RECRUIT-2", new DataConditionList(
			new DataCond_AvailableCharSlots(2, TPHelpers.E_GenericComparison.MoreEqual, true)
		));

		// The table is assigned only after every entry has been added.
		_conditions = condlDefinitions;
	}
}
