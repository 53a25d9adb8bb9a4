/*
 * Starts a dialogue whose title is either a generated path from the owner's name and Index or a
 * fixed override, with the first chosen actor or null passed along.
 */
using System.Collections.Generic;
using UnityEngine;

public class CA_StartDialogue : CAction
{
	[Header("CA_StartDialogue specific options")]
	[SerializeField][Tooltip("If the dialogue associated to this CAction is not located at the root the entities' dialogues' folder (VALIDATED/RoomEntities), use this field to add the subfolder info.\n\ne.g. for a dialogue in 'VALIDATED/RoomEntities/Runes' just type 'Runes' in here.")]
	protected string _dialogueTitleFolder;
	[SerializeField]
	[Tooltip("Use this field to override the automatic process of looking for a dialogue with a generated ID, and instead look for a specific given dialogue (by title, not ID!)")]
	protected string _dialogueTitleOverride;

	protected string _DialogueTitle
	{
		// Example: folder "Runes", owner "Stone" and Index 3 give
		// "VALIDATED/RoomEntities/Runes/Stone/3", and with no folder they give
		// "VALIDATED/RoomEntities/Stone/3".
		get { return string.Format("{0}{1}/{2}/{3}", "VALIDATED/RoomEntities", _DialogueFolder, _OwnerEntity.name, Index); }
	}

	protected string _DialogueFolder
	{
		get { return string.IsNullOrEmpty(_dialogueTitleFolder) ? string.Empty : string.Format("/{0}", _dialogueTitleFolder); }
	}

	public override void Execute(List<CharacterEntity> actors)
	{
		string title = string.IsNullOrEmpty(_dialogueTitleOverride) ? _DialogueTitle : _dialogueTitleOverride;
		// An empty or null actor list passes null, as happens when the popup was skipped.
		CActionEffect.StartDialogue(title, actors != null && actors.Count > 0 ? actors[0] : null);
		base.Execute(actors);
	}
}
