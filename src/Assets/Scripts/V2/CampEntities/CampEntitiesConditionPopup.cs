/*
 * A camp-entity popup whose tabs under _tabsHolder map by index to the camp room screens. Display
 * selects the tab for a given screen, by default the CampRoom's current screen, and hiding turns
 * every tab off. HideOthersAndDisplay has Logic hide all popups, waits until none is visible, then
 * displays this one at the requested screen.
 */
using UnityEngine;
using System.Collections;

public class CampEntitiesConditionPopup : CampEntityBasicPopup
{
	#region Callbacks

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

    public override void Display()
    {
        Display(TPSingleton<Logic>.Get().CampRoom._CurrentScreenIndex);
    }

    public void Display(int screenIndex)
    {
        base.Display();

        var campRoomTabs = _tabsHolder.GetComponentsInChildren<UIToggle>();
        // No bounds check: screenIndex must be below the number of active UIToggle children, and
        // their order must match the screens. Inactive tabs are skipped by GetComponentsInChildren
        // and shift the indices.
        campRoomTabs[screenIndex].value = true;
    }

    public void HideOthersAndDisplay(int screenIndex)
    {
        TPSingleton<Logic>.Get().StartCoroutine(HideOthersAndDisplay_Coroutine(screenIndex));
    }

    protected IEnumerator HideOthersAndDisplay_Coroutine(int screenIndex)
    {
        TPSingleton<Logic>.Get().HideAllPopups();
        // Displays only once Logic reports no visible popup, so the popup fading out does not
        // overlap this one.
        yield return new WaitWhile(() => { return TPSingleton<Logic>.Get().IsAnyPopupVisible; });
        Display(screenIndex);
    }
    #endregion
    #region Life cycle

    public IEnumerator HideAndAutoScrollToCampEntity(CampEntity target)
    {
        Hide();
        yield return WaitForClosure();

        if (target != null)
        {
            // Scrolling is started only after the closing has finished; a null target just hides.
            StartCoroutine(target.AutoScrollTo());
        }
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();
        // Every active tab is switched off, so no selection is left over; the next Display turns
        // exactly one back on.
        var campRoomTabs = _tabsHolder.GetComponentsInChildren<UIToggle>();
        for (int i = 0; i < campRoomTabs.Length; i++)
        {
            campRoomTabs[i].value = false;
        }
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

    /// <summary>
    /// the GameObject that contains all the tabs(OffsetToggle). They must have the same order than the pages and the camproom screens
    /// </summary>
    [SerializeField]
    [Header("Pages")]
    [Tooltip("the GameObject that contains all the tabs(OffsetToggle). They must have the same order than the pages and the camproom screens")]
    private GameObject _tabsHolder;
    #endregion
    #region Hidden vars
    #endregion
    #endregion

    public class CampEntitiesConditionPopupDebug
    {
    }
    public CampEntitiesConditionPopupDebug CustomDebug;
}
