/*
 * Serializable save record for one character: thirst, state values, XP and level, opinions and
 * skills keyed by name, and traits keyed by id. Each trait id maps to a list of durations, so the
 * same trait can be held several times at once. The trait methods create the dictionary when it is
 * null, since it has no initializer.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SavedData_Character
{
	public int Thirst;
	public float[] StatesValues = new float[5];
	public float XP;
	public int Level = 1;
	public int LevelUpCount;
	public string[] LevelUpTraitsSelection;
	public List<string> UsedLevelUpTraits = new List<string>();
	public Dictionary<string, float> Opinions = new Dictionary<string, float>();
	public Dictionary<string, Vector2> Skills = new Dictionary<string, Vector2>();
	public Dictionary<string, IntListWrapper> Traits;
	public int NewTraitsCount;
	public DataCharacterStatistics Statistics = new DataCharacterStatistics();
	public bool IsNameUnknown;
	public string SlotId = string.Empty;

	public void UpdateOpinion(string name, float val)
	{
		Opinions[name] = val;
	}

	public void UpdateSkill(string name, float val, float xp)
	{
		// x holds the skill value and y its xp.
		Skills[name] = new Vector2(val, xp);
	}

	public void AddTrait(string id, int duration)
	{
		if (Traits == null)
		{
			Traits = new Dictionary<string, IntListWrapper>();
		}

		if (Traits.ContainsKey(id))
		{
			Traits[id].List.Add(duration);
		}
		else
		{
			Traits[id] = new IntListWrapper { List = new List<int>{duration}};
		}
	}
	public void RemoveTrait(string id, int duration)
	{
		if (Traits == null)
		{
			Traits = new Dictionary<string, IntListWrapper>();
		}

		if (Traits.ContainsKey(id))
		{
			// Only the first matching duration is removed, and the id is dropped once its list is
			// empty, so these methods never leave an id with an empty list.
			Traits[id].List.Remove(duration);
			if (Traits[id].List.Count == 0)
			{
				Traits.Remove(id);
			}
		}
	}
	public void UpdateTrait(string id, int oldDuration, int newDuration)
	{
		if (Traits == null)
		{
			Traits = new Dictionary<string, IntListWrapper>();
		}

		if (Traits.ContainsKey(id))
		{
			// Only the first entry equal to oldDuration changes: {3,3} updated from 3 to 5 gives
			// {5,3}. An unknown id or duration changes nothing.
			for (int i = 0, count = Traits[id].List.Count; i < count; ++i)
			{
				if (Traits[id].List[i] == oldDuration)
				{
					Traits[id].List[i] = newDuration;

					break;
				}
			}
		}
	}

	public bool Alive
	{
		// A character counts as alive while no death cause is recorded.
		get { return string.IsNullOrEmpty(Statistics.DeathCause); }
	}
}
