/*
 * Shows portraits of the characters just recruited in a grid whose cell width depends on how many
 * there are. Once the popup is fully shown, it unlocks recruitment achievements. The names come
 * from CharactersManager._NewCharacters. When the popup hides, the portraits are destroyed and
 * that list is cleared, so each display shows only the recruits added since the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharactersRecrutedPopup : FadingPopup
{
	#region Variables

	protected const string __CHARACTER_EXPRESSION = "Neutral";

	//==============================================================

	#region Scene Objects

	[SerializeField]
	protected UIGrid _characterPortraitsHolder;
	/// <summary>
	/// Total row width per recruit count: entry n-1 is used for n recruits, and the last entry for
	/// any larger count.
	/// </summary>
	[SerializeField]
	protected float[] _width;
	[SerializeField]
	protected int _portraitsDepthOffset;

	#endregion

	#region Debug

	[System.Serializable]
	public class CharactersRecrutedPopupDebug
	{
		public List<string> Characters = null;
	}

	[Space(10)]
	public CharactersRecrutedPopupDebug DbgDataCharactersRecrutedPopup;

	#endregion
	#endregion

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		List<string> characters = new List<string>();
		for (int i = 0; i < TPSingleton<CharactersManager>.Get(false)._NewCharacters.Count; i++)
		{
			characters.Add(TPSingleton<CharactersManager>.Get(false)._NewCharacters[i].name);
		}

		// Cell width is the chosen total divided by the count: with three entries, 2 recruits give
		// _width[1] / 2 and 5 recruits give _width[2] / 5; at least one recruit is expected.
		_characterPortraitsHolder.cellWidth = (characters.Count <= _width.Length ? _width[characters.Count - 1] : _width[_width.Length - 1]) / characters.Count;
		for (int i = 0; i < characters.Count; i++)
		{
			string characterResourcePath = string.Format("{0}{1}/{1}_{2}", "Prefabs/Interface/Dialogues/Faces/", characters[i], __CHARACTER_EXPRESSION);
			NGUITools.AddChild(_characterPortraitsHolder.gameObject, Resources.Load(characterResourcePath) as GameObject);
			// AddChild appends, so the newest portrait is the holder's last child.
			GameObject portraitRoot = _characterPortraitsHolder.transform.GetChild(_characterPortraitsHolder.transform.childCount - 1).gameObject;
			// Each portrait's widgets are shifted by a multiple of _portraitsDepthOffset so the
			// portraits' depth ranges stay apart.
			TPHelpers.NguiOffsetAllChildrenDepth(portraitRoot, _portraitsDepthOffset * i);

			DialogExpressionAnim expressionAnim = portraitRoot.GetComponentInChildren<DialogExpressionAnim>();
			// Portraits are frozen on a static expression.
			expressionAnim.SetToStaticExpression();
			expressionAnim.SetPlaying(false);

			_characterPortraitsHolder.Reposition();
		}
	}

	public override void OnPopupDisplayed()
	{
		base.OnPopupDisplayed();

		if (TPSingleton<SteamStatsAndAchievements>.Get(true))
		{
			TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Recruitment_01");

			// Recruitment_03 needs at least 10 living characters, while Recruitment_01 unlocks on
			// any display.
			if(TPSingleton<CharactersManager>.Get(false)._NbCharactersAlive >= 10)
			{
				TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Recruitment_03");
			}
		}
	}

	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
		
		NGUITools.DestroyChildren(this._characterPortraitsHolder.transform);
		// Cleared here so the next display starts from an empty list.
		TPSingleton<CharactersManager>.Get(false)._NewCharacters.Clear();
		TPSingleton<Logic>.Get(false).StartCoroutine(TPSingleton<Logic>.Get(false).UnloadUnusedAssetsAfterOneFrame()); // we have destroyed the character's renderers, we frees up the texture that are not used anymore
	}

	//	--------------------------------------------------------------

	#region Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[ContextMenu("Refresh")]
	protected void Refresh_Dbg()
	{
		// The count falls back from the debug list to the pending recruits and then to 1, so the
		// width can be previewed with no recruits; only the cell width is recomputed, and no
		// portraits are loaded.
		int charactersCount = DbgDataCharactersRecrutedPopup.Characters != null && DbgDataCharactersRecrutedPopup.Characters.Count > 0 ? DbgDataCharactersRecrutedPopup.Characters.Count : TPSingleton<CharactersManager>.Get(false)._NewCharacters.Count > 0 ? TPSingleton<CharactersManager>.Get(false)._NewCharacters.Count : 1;
		_characterPortraitsHolder.cellWidth = (charactersCount <= _width.Length ? _width[charactersCount - 1] : _width[_width.Length - 1]) / charactersCount;
		_characterPortraitsHolder.Reposition();
	}

	#endregion

}
