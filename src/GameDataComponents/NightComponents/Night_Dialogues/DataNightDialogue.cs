using UnityEngine;
using System.Collections;

public class	DataNightDialogue
{
	public readonly int	_Id;
	public readonly DataConditionList _ConditionsList;


	public DataNightDialogue(int id, DataConditionList conditionsList = null)
	{
		_Id = id;
		_ConditionsList = conditionsList;
		_CanBeTriggered = true;
	}

	public DataNightDialogue(int id, string conditionListID)
	{
		_Id = id;
		_ConditionsList = DataLookup.GetConditionList(conditionListID);
		_CanBeTriggered = true;
	}



	/// <summary>
	/// Dialogues are configured in the editor, so no need to save them once they appear for the first time
	/// We still need to save if they already appeared or not
	/// </summary>
	public bool		_CanBeTriggered { get; protected set; }



	public bool	CanBePlayed()
	{
		return (_CanBeTriggered && AreConditionsMet());
	}


	protected bool	AreConditionsMet()
	{
		// No condition list means the dialogue has no requirements.
		return (_ConditionsList == null || _ConditionsList.AreConditionsMet());
	}


	/// <summary>
	/// Play this dialogue
	/// </summary>
	public IEnumerator	Play()
	{
		// Cleared before the popup opens, so the dialogue cannot retrigger while showing and stays
		// consumed even if the coroutine is stopped early.
		_CanBeTriggered = false;

		TPSingleton<Logic>.Get().PopupsRef.DialoguePopup.StartDialogue(DialogueHelpers.GetConversationTitleFromId(_Id));

		yield return TPSingleton<Logic>.Get().PopupsRef.DialoguePopup.WaitForClosure();
	}



	/// <summary>
	/// Lets the saved played-state be restored, since only this flag needs saving.
	/// </summary>
	public void	ResetCanBeTriggered(bool canBeTriggered)
	{
		_CanBeTriggered = canBeTriggered;
	}
}
