/*
 * Switches one button between a back-to-camp look and a next look by setting its localization key
 * and icon sprite from serialized values.
 */
using System;
using UnityEngine;

public class CloseThisRoomBtn : TPBehavior
{
    [SerializeField]
    protected string _bckToCampIconSpritename;
    [SerializeField]
    protected string _bckToCampTextKey;
    [SerializeField]
    protected string _nextIconSpritename;
    [SerializeField]
    protected string _nextTextKey;

    [SerializeField]
    protected UILocalize _localize;
    [SerializeField]
    protected UISprite _icon;
    [SerializeField]
    protected UIButton _btn;

    #region Soft-related things
    public CloseThisRoomBtnDebug CustomDebug;

    [Serializable]
    public class CloseThisRoomBtnDebug { }
    #endregion

    /// <summary>
    /// The default argument gives the back-to-camp version. Only the label key and the icon change;
    /// _btn is not used here.
    /// </summary>
    public void Setup(bool backToCampVersion = true)
    {
        _localize.key = backToCampVersion ? this._bckToCampTextKey : this._nextTextKey;
        _icon.spriteName = backToCampVersion ? this._bckToCampIconSpritename : this._nextIconSpritename;
    }
    // DEBUG
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
