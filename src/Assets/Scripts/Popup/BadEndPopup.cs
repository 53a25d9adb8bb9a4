/*
 * Shows the bad-ending popup. It displays the days-survived sentence and a description of what
 * ended the game, and it switches to the end-popup music, which fades back out when the popup
 * hides.
 */
using UnityEngine;
using DG.Tweening;

public class BadEndPopup : FadingPopup
{
	#region Variables

	protected const string __LOC_YOUSURVIVEDXDAYS = "YouSurvivedXDays";
	protected const string __BADENDING_DESC_PREFIX = "BadEnding_Desc_";
	protected const string __BADENDING_DESC_MAINCHARACTERDEAD = "BadEnding_Desc_MainCharacterDead";

	//==============================================================

	#region Scene Objects

	[SerializeField]
	protected UITable _daySurvivedDisplayHolder;

	[SerializeField]
	protected UILabel _daySurvivedLabelPart1;
	[SerializeField]
	protected UILabel _daySurvivedDisplay;
	[SerializeField]
	protected UILabel _daySurvivedLabelPart2;

	[SerializeField]
	protected UILabel _badEndDescriptionDisplay;

	#endregion

	#region Debug

	[System.Serializable]
	public class BadEndPopupDebug
	{
		public float SoundFadeDuration = 0.5f;
	}

	[Space(10)]
	public BadEndPopupDebug DbgDataBadEndPopup;

	#endregion
	#endregion

	public void Display(DataGameOverInfos gameOverInfos)
	{
		// The localized sentence is split around its "{0}" placeholder so the day count can sit in
		// its own label between the two halves; the text must contain "{0}" for index 1 to exist.
		var daySurvivedLabelParts = Localization.Get(__LOC_YOUSURVIVEDXDAYS).Split(new string[] { "{0}" }, System.StringSplitOptions.None);

		_daySurvivedLabelPart1.text = daySurvivedLabelParts[0];
		_daySurvivedDisplay.text = gameOverInfos.DaySurvived.ToString();
		_daySurvivedLabelPart2.text = daySurvivedLabelParts[1];

		// Re-lays out the table after the three labels change width.
		_daySurvivedDisplayHolder.Reposition();

		// A cause that has an entity name is treated as a character, and its localized name fills
		// the main-character-dead text; any other cause looks up its own BadEnding_Desc_ key.
		if (Localization.Exists("Entity_Name_" + gameOverInfos.BadEndingCause))
		{
			_badEndDescriptionDisplay.text = Localization.Format(__BADENDING_DESC_MAINCHARACTERDEAD, Localization.Get("Entity_Name_" + gameOverInfos.BadEndingCause));
		} else {
			_badEndDescriptionDisplay.text = Localization.Get(__BADENDING_DESC_PREFIX+gameOverInfos.BadEndingCause);
		}

		TPSingleton<SoundManager>.Get(false).StartCoroutine(TPSingleton<SoundManager>.Get(false).ChangeMusicSourcePlaylistWithFades((int)PlaylistMusicRandomFromAll.GameStateType.EndPopup, 0.0f, DbgDataBadEndPopup.SoundFadeDuration, 1.0f));

		// The base display runs only after every label is filled.
		base.Display();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();
		TPSingleton<SoundManager>.Get(false).FadeMusicAttenuation(0, DbgDataBadEndPopup.SoundFadeDuration);
	}

	//	--------------------------------------------------------------

	#region Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	#endregion

}
