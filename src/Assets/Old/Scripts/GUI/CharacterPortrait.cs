/*
 * Shows a character's small portrait by copying the background and foreground sprite names from a
 * CharacterEntity onto two NGUI sprites.
 */
using UnityEngine;
using System;

public class CharacterPortrait : TPBehavior
{
	#region Virtual fields

	[SerializeField]
	protected UISprite _bgSprt = null;
	[SerializeField]
	protected UISprite _characterSprt = null;

	#endregion

	#region Debug and custom methods

    [Serializable]
    public class CharacterPortraitDebug {}
    public CharacterPortraitDebug CustomDebug;

	/// <summary>
	/// Fills the display with the information taken from the entity 
	/// </summary>
	/// <param name="character"></param>
	public void SetContent (CharacterEntity character)
	{
		// A null character leaves both sprites showing whatever they last held.
		if (character == null) { return; }

		// Uses the small variant of the portrait, one sprite name for each layer.
		_bgSprt.spriteName = character._PortraitBgSmallSpriteName;
		_characterSprt.spriteName = character._PortraitFgSmallSpriteName;
	}

	#endregion
	
	#region Disable on inactive

	protected override void DebugInputs ()
	{
		base.DebugInputs ();
	}

	#endregion
}
