using System.Collections.Generic;
using UnityEngine;

// Effect lists that dialogue lines run ("DIALOGUE_D0000_000"), looked up by DataLookup.
// (Assets/Scripts/Data/DataDialoguesEffects.cs holds another program's lists and is left out of the build.)
public static class DataDialoguesEffects
{
	private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists = new Dictionary<string, DataUsableItemEffectList>()
	{
		// The intro's last line (Intro/Start) gives the camp its starting goods, those a skipped intro gives.
		{"DIALOGUE_D0002_002", DataMiscEffects.GetEffectsList("QuickstartEffects")},
		// Siding with one in a mid-day quarrel raises the animosity.
		{"DIALOGUE_D0103_002", new DataUIEList_And(DataUIE.AddToAnimosity(new Vector2(70f, 70f)))},
		// Room entities' conversations: the wheat, the stranded barrels, the grave (the tribute), the chest.
		{"DIALOGUE_D0201_002", new DataUIEList_And(DataUIE.GiveItem("Wheat", new Vector2(2f, 4f)))},
		{"DIALOGUE_D0202_001", new DataUIEList_And(DataUIE.SetFlag("QUEST_GENERAL-CAMP-2", true),
		                                                DataUIE.GiveItem("Rope", new Vector2(2f, 2f)))},
		{"DIALOGUE_D0203_001", new DataUIEList_And(DataUIE.NextTribute())},
		{"DIALOGUE_D0204_006", new DataUIEList_And(DataUIE.GiveItem("Stone", new Vector2(2f, 3f)),
		                                                DataUIE.GiveItem("Tinder", new Vector2(1f, 1f)))},
		{"DIALOGUE_D0204_007", new DataUIEList_And(DataUIE.RegisterBattle("PLUNDx2"))},
		// Recruitment: the last line of a recruit's conversation (VALIDATED/RoomEntities/Entity_{recruit}/0) brings the recruit into
		// the camp and off the map.
		{"DIALOGUE_D0206_004", new DataUIEList_And(DataUIE.AddCharacter("LadyTomoe"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_Tomoe"))},
		{"DIALOGUE_D0207_004", new DataUIEList_And(DataUIE.AddCharacter("Angelico"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_Angelico"))},
		{"DIALOGUE_D0208_004", new DataUIEList_And(DataUIE.AddCharacter("Yaghoub"), DataUIE.AddCharacter("Parvaneh"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_YaghoubParvaneh"))},
		{"DIALOGUE_D0209_004", new DataUIEList_And(DataUIE.AddCharacter("Knut"), DataUIE.AddCharacter("Solveig"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_KnutSolveig"))},
		{"DIALOGUE_D0210_004", new DataUIEList_And(DataUIE.AddCharacter("Eustache"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_Eustache"))},
		{"DIALOGUE_D0211_004", new DataUIEList_And(DataUIE.AddCharacter("Cisse"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_Cisse"))},
		{"DIALOGUE_D0212_004", new DataUIEList_And(DataUIE.AddCharacter("Gudrun"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_Gudrun"))},
		{"DIALOGUE_D0213_004", new DataUIEList_And(DataUIE.AddCharacter("Shanaw"), DataUIE.SetFlag("MISC_FirstRecruit", true), DataUIE.KillEntityInCurrentRoom("Entity_Shanaw"))},
	};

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
