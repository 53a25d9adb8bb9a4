/*
 * Holds fixed night, mid-day and animosity dialogue pools as static lists, with night and mid-day
 * each split into mandatory and normal pools. Mandatory getters return every playable entry,
 * normal getters pick one playable entry at random, and the animosity getter returns playable
 * entries not yet queued and records them in a shared id set. GetAlreadyPlayedDialoguesIds and
 * ResetDialogues are a save and load pair. The first gathers the queued ids plus those of
 * dialogues whose _CanBeTriggered is false. The second clears the queue, resets each dialogue's
 * trigger flag from the given ids, and requeues animosity dialogues left untriggerable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Night, mid-day and animosity dialogues. Ids are conversation ids of the dialogue database,
/// conditions are DIALOGUE_ lists of DataDialogueConditions.
/// </summary>
public static class DataNightDialogues
{
	static readonly List<DataNightDialogue> _mandatoryNightDialogues = new List<DataNightDialogue>()
	{
		new DataNightDialogue(101, "DIALOGUE_NIGHT_FREYJA-1"),
	};

	static readonly List<DataNightDialogue> _normalNightDialogues = new List<DataNightDialogue>()
	{
		new DataNightDialogue(102, "DIALOGUE_NIGHT_MOIRA-EIRIK-1"),
	};

	static readonly List<DataNightDialogue> _mandatoryMidDayDialogues = new List<DataNightDialogue>()
	{
		new DataNightDialogue(103, "DIALOGUE_MIDDAY_BLOD-EIRIK-1"),
	};

	static readonly List<DataNightDialogue> _normalMidDayDialogues = new List<DataNightDialogue>()
	{
		new DataNightDialogue(104, "DIALOGUE_MIDDAY_SOLVEIG-KARI-1"),
	};

	static readonly List<DataNightDialogue> _animosityDialogues = new List<DataNightDialogue>()
	{
		new DataNightDialogue(105, "DIALOGUE_ANIMOSITY-1"),
	};

	/// <summary>Animosity dialogues already handed to the animosity queue (they are played from there).</summary>
	static readonly HashSet<int> _queuedAnimosityDialoguesIds = new HashSet<int>();



	public static List<DataNightDialogue> GetMandatoryDialoguesForThisNight()
	{
		return GetPlayableDialogues(_mandatoryNightDialogues);
	}

	public static List<DataNightDialogue> GetMandatoryDialoguesForThisMidDay()
	{
		return GetPlayableDialogues(_mandatoryMidDayDialogues);
	}

	public static DataNightDialogue GetOneNormalDialogueForThisNight()
	{
		return GetOnePlayableDialogue(_normalNightDialogues);
	}

	public static DataNightDialogue GetOneNormalDialogueForThisMidDay()
	{
		return GetOnePlayableDialogue(_normalMidDayDialogues);
	}

	public static List<DataNightDialogue> GetAnimosityDialogues()
	{
		List<DataNightDialogue> dialogues = GetPlayableDialogues(_animosityDialogues);
		// Drops dialogues already queued, so an animosity dialogue that is still playable is
		// returned by one call only.
		dialogues.RemoveAll(dialogue => _queuedAnimosityDialoguesIds.Contains(dialogue._Id));
		foreach (DataNightDialogue dialogue in dialogues)
			_queuedAnimosityDialoguesIds.Add(dialogue._Id);
		return dialogues;
	}

	/// <summary>
	/// Ids of the dialogues that can't be triggered anymore (played, or queued for animosity)
	/// </summary>
	public static HashSet<int> GetAlreadyPlayedDialoguesIds()
	{
		HashSet<int> ids = new HashSet<int>(_queuedAnimosityDialoguesIds);
		DoForEachDialogue(dialogue => { if (!dialogue._CanBeTriggered) ids.Add(dialogue._Id); });
		return ids;
	}

	public static void ResetDialogues(HashSet<int> alreadyPlayedIds)
	{
		_queuedAnimosityDialoguesIds.Clear();
		// A null set means nothing was played, so every dialogue gets true.
		DoForEachDialogue(dialogue => dialogue.ResetCanBeTriggered(alreadyPlayedIds == null || !alreadyPlayedIds.Contains(dialogue._Id)));
		// Rebuilds the queue from the animosity dialogues left untriggerable, so
		// GetAnimosityDialogues skips them after a load.
		foreach (DataNightDialogue dialogue in _animosityDialogues)
		{
			if (!dialogue._CanBeTriggered)
				_queuedAnimosityDialoguesIds.Add(dialogue._Id);
		}
	}



	static List<DataNightDialogue> GetPlayableDialogues(List<DataNightDialogue> dialogues)
	{
		return dialogues.FindAll(dialogue => dialogue.CanBePlayed());
	}

	static DataNightDialogue GetOnePlayableDialogue(List<DataNightDialogue> dialogues)
	{
		List<DataNightDialogue> playables = GetPlayableDialogues(dialogues);
		// Unity's int Random.Range excludes its max, so the index stays in 0..Count-1; no playable
		// entry gives null.
		return playables.Count > 0 ? playables[Random.Range(0, playables.Count)] : null;
	}

	/// <summary>
	/// Visits all five pools; a pool left out here would be neither saved by
	/// GetAlreadyPlayedDialoguesIds nor reset.
	/// </summary>
	static void DoForEachDialogue(System.Action<DataNightDialogue> action)
	{
		_mandatoryNightDialogues.ForEach(action);
		_normalNightDialogues.ForEach(action);
		_mandatoryMidDayDialogues.ForEach(action);
		_normalMidDayDialogues.ForEach(action);
		_animosityDialogues.ForEach(action);
	}
}
