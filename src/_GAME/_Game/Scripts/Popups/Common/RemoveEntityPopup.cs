/*
 * Shows a localized title, description and effect text taken from a camp entity's action when that
 * action is removed, and plays the quest-changes animation once the popup is fully displayed.
 */
using System;
using CydaRex;
using UnityEngine;

public class RemoveEntityPopup : FadingPopup
{
    #region Inspector Fields
    [SerializeField] private UILabel _description;
    [SerializeField] private UILabel _effectDescription;
    [SerializeField] private UILabel _title;
    #endregion
    #region Debug
    [Serializable]
    public class CampEntityBasicPopupDebug
    {
    }
    public CampEntityBasicPopupDebug DbgDataCampEntityBasicPopupDebug;

    #endregion

    public override void OnPopupDisplayed()
    {
        base.OnPopupDisplayed();
        TPSingleton<Logic>.Get(false).DisplayQuestsChangesAnim();
    }

    public void Display(CampEntity entity)
    {
        // A null entity or action leaves the popup hidden and its labels unchanged.
        if (entity == null || entity._Action == null)
            return;

        _description.text = Localization.Get(entity._Action._DescriptionOnActionRemoved);
        _effectDescription.text = Localization.Get(entity._Action._EffectOnActionRemoved);
        _title.text = Localization.Get(entity._Action._TitleOnActionRemoved);
        Display();

    }
    #region Tooling
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
