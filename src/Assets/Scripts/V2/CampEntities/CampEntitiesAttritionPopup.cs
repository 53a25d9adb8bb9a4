/*
 * A camp-entity popup that, each time it is displayed, refreshes every CampEntityAttritionDisplay
 * it found below itself at Awake. It also provides a coroutine that hides it and then scrolls to a
 * camp entity, and one that has Logic hide all popups and displays this one once none is visible.
 */
using UnityEngine;
using System.Collections;

public class CampEntitiesAttritionPopup : CampEntityBasicPopup
{
    #region Callbacks

    protected override void Awake()
    {
        base.Awake();
        // Cached once, with the default GetComponentsInChildren that skips inactive objects, so
        // displays added or inactive at this point are not refreshed later.
        _attritionDisplays = GetComponentsInChildren<CampEntityAttritionDisplay>();
    }

    #endregion
    #region Init

    #endregion
    #region Data

    #endregion
    #region Skill_effect

    #endregion
    #region Handicap

    #endregion
    #region Getter / Setter

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        if(_attritionDisplays != null)
        {
            for (int i = 0; i < _attritionDisplays.Length; i++)
            {
                _attritionDisplays[i].Refresh();
            }
        }
    }

    #endregion
    #region Life cycle

    public IEnumerator HideAndAutoScrollToCampEntity(CampEntity target)
    {
        Hide();
        // The scroll starts only after WaitForClosure ends; a null target just hides the popup.
        yield return WaitForClosure();

        if(target != null)
        {
            StartCoroutine(target.AutoScrollTo());
        }
    }

    public void HideOthersAndDisplay()
    {
        // Started on Logic, so the coroutine does not depend on this popup's own object being
        // active while other popups are hidden.
        TPSingleton<Logic>.Get().StartCoroutine(HideOthersAndDisplay_Coroutine());
    }

    protected IEnumerator HideOthersAndDisplay_Coroutine()
    {
        TPSingleton<Logic>.Get().HideAllPopups();
        yield return new WaitWhile(() => { return TPSingleton<Logic>.Get().IsAnyPopupVisible; });
        Display();
    }

    #endregion
    #region Utils

    #endregion
    #region CallBacks

    #endregion
    #region Debug

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
    #region Vars
    #region Inspector vars

    #endregion
    #region Hidden vars

    protected CampEntityAttritionDisplay[] _attritionDisplays;

    #endregion
    #endregion

    public class CampEntitiesAttritionPopupDebug
    {
    }
    public CampEntitiesAttritionPopupDebug CustomDebug;
}
