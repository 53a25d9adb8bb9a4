/*
 * Builds the localized end-of-game text for a dead character from the statistics gathered during
 * play. GetDeathDescription builds a key from the death cause and gender, then fills in the days
 * survived and the bolded name. A "Sickness" cause goes to GetDeathBySicknessDescription instead.
 * That method lists the character's traits that have death texts, joined with commas and "and",
 * then adds one paragraph per trait.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataCharacterStatistics
{
	public Color Color;
	public bool Male;

	public int DaysSurvived;

	/// <summary>
	/// Read as the number in the CharacterEnding_{name}_{index} key when the character is alive at
	/// the end.
	/// </summary>
	public int EndingIndex = -2;


	public Dictionary<string, float> TotalStateIncrease;
	public Dictionary<string, float> MaxStateValue;

	public int TotalTraitsCount;
	public int DiseasesCount;
	public int WoundsCount;
	public int FightCount;
	public int KillCount;
	public int KoCount;
	public int MaxDamage;
	public int HitCount;
	public int MissCount;
	public int TotalDamageReceived;
	public int SkillCheckCount;
	public int SkillCheckSucceededCount;

	public string DeathCause = string.Empty;

	public Dictionary<string, float> ActivitiesCount = new Dictionary<string, float>();

	public static string GetDeathDescription(string characterName, SavedData_Character data)
	{
		if (data.Statistics.DeathCause == "Sickness")
		{
			return GetDeathBySicknessDescription(characterName, data);
		}

		string key = string.Format("DeathCause{0}{1}_Desc", data.Statistics.DeathCause, data.Statistics.Male ? "Male" : "Female");

		return Localization.Format(key, new object[] { data.Statistics.DaysSurvived, "[b]" + characterName + "[/b]" });
	}

	protected static string GetDeathBySicknessDescription(string characterName, SavedData_Character data)
	{
		string desc;
		List<string> traits = new List<string>();
		string sicknessDesc = string.Empty;

		if (data.Traits != null)
		{
			foreach (var trait in data.Traits)
			{
				// Only traits with a gendered death description are kept, so every later lookup of
				// that description finds a text.
				if (Localization.Exists(string.Format("Death_Trait_{0}_{1}_Desc", trait.Key, data.Statistics.Male ? "Male" : "Female")))
				{
					traits.Add(trait.Key);
				}
			}
		}

		
		// Index of the last kept trait; -1 when none are kept, which selects the default sickness
		// text.
		int traitCount = traits.Count - 1;
		if (traitCount < 0)
		{
			desc = Localization.Format(string.Format("Death_SicknessDefault_{0}_Desc", data.Statistics.Male ? "Male" : "Female"), new object[] { data.Statistics.DaysSurvived, "[b]" + characterName + "[/b]" });
		} else
		{
			string key = string.Format("DeathCause{0}{1}_Desc", data.Statistics.DeathCause, data.Statistics.Male ? "Male" : "Female");
			desc = Localization.Format(key, new object[] { data.Statistics.DaysSurvived, "[b]" + characterName + "[/b]" });
		}

		// Separators: with traits A, B, C (traitCount 2) the loop appends " A", ", B" and " and
		// C", giving "... A, B and C"; a single trait gets just a space.
		for (int i = 0; i < traits.Count; i++)
		{
			string sep = " ";
			if (traitCount >= 1 && traitCount == i)
			{
				sep = " and ";
			} else if (i < traitCount && i >= 1)
			{
				sep = ", ";
			}

			string traitLoc = string.Format("Death_Trait_{0}", traits[i]);
			if (Localization.Exists(traitLoc))
			{
				desc += sep + Localization.Get(traitLoc);
			} else
			{
				desc += sep + Localization.Get("Trait_Name_" + traits[i]);
			}

			sicknessDesc += Localization.Get(string.Format("Death_Trait_{0}_{1}_Desc", traits[i], data.Statistics.Male ? "Male" : "Female")) + "\n";
		}

		// The trait list is closed with a period, and the per-trait paragraphs follow after a
		// blank line.
		desc += ".\n\n" + sicknessDesc;

		return desc;
	}
}
