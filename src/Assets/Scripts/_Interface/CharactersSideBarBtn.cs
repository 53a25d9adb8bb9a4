/*
 * Toggles a linked animated display on click. It asks to show the display only when it is neither
 * shown nor in the middle of displaying, and otherwise asks to hide it. The animation runs as a
 * coroutine.
 */
using System;
using UnityEngine;

public class CharactersSideBarBtn : TPBehavior
{
    [SerializeField]
    private TPAnimatedDisplay _animatedDisplay; //Linked to the content hud in editor
                                             
    #region Soft-related things
    public CharactersSideBarBtnDebug CustomDebug;

    [Serializable]
    public class CharactersSideBarBtnDebug { }
    #endregion

    public void OnClick()
    {
        StartCoroutine(_animatedDisplay.Display(!_animatedDisplay._IsDisplayed && !_animatedDisplay._IsDisplaying));
    }

    // DEBUG
    protected override void DebugInputs()
    {
        base.DebugInputs();

        // Right Control triggers the same toggle as a click.
        if (Input.GetKeyDown(KeyCode.RightControl))
        {
            OnClick();
        }
    }
}
