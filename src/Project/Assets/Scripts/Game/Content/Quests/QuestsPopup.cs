/*
 * Builds a scrollable list of quest categories each time the popup opens and destroys it when the
 * popup closes, so the list matches current quest data. Each displayable category gets a
 * QuestCategoryEntry, which builds its own quest rows. A toggle, restored from and saved to
 * PlayerPrefs, hides completed categories and quests. After filtering, the table, scroll view and
 * empty-state sprite are updated.
 */
using UnityEngine;
using System.Collections.Generic;
using ObdeVo;
using System;

public class QuestsPopup : FadingPopup
{
    [SerializeField]
    private UIToggle _hideCompletedToggle;
    [SerializeField]
    private GameObject _questCategoryEntryPrefab;
    [SerializeField]
    private UITable _questCategoriesTable;
    [SerializeField]
    private UIScrollView _questCategoriesScrollView;
    [SerializeField]
    private UISprite _emptySprt;

    private List<QuestCategoryEntry> _questCategories;

    [Space(10)]
    public QuestsPopupDebug DbgDataQuestsPopup;
    #region Lifecycle

    protected override void Awake()
    {
        base.Awake();

        if (_questCategories == null)
        {
            _questCategories = new List<QuestCategoryEntry>();
        }

        // Restores the stored choice: 1 hides completed quests, and the default of 0 shows
        // everything.
        _hideCompletedToggle.Set(PlayerPrefs.GetInt("HideCompletedQuests", 0) == 1, true);
    }

    #endregion
    #region Display

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
        GenerateContent();
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();
        ClearContent();
    }

    #endregion
    #region Content

    private void GenerateContent()
    {
        List<DataQuestCategory> questCategories = DataQuests._QuestCategories;

        if (_questCategories == null || _questCategoriesTable == null || _questCategoryEntryPrefab == null)
            return;

        // Entries are appended without clearing first, so this depends on OnPopupHidden having
        // cleared the previous list.
        foreach(DataQuestCategory c in questCategories)
        {
            if (c == null || !c._CanBeDisplayed)
                continue;

            GameObject container = NGUITools.AddChild(_questCategoriesTable.gameObject, _questCategoryEntryPrefab);
            QuestCategoryEntry e = container.GetComponent<QuestCategoryEntry>();
            // Assigning the category builds that entry's quest rows and its completion state.
            e.QuestCategory = c;
            _questCategories.Add(e);
        }

        // Applies the current filter to the new entries; this also writes the toggle's value back
        // to PlayerPrefs.
        OnHideCompletedValueChanged();

        if (_questCategoriesScrollView != null)
        {
            _questCategoriesScrollView.ResetPosition();
        }
    }

    protected void ClearContent()
    {
        _questCategories.Clear();

        if (_questCategoriesTable == null)
            return;

        // The loop ends only because NGUITools.Destroy detaches each child at once. Unity's own
        // Destroy waits until the end of the frame, so childCount would not drop.
        while (_questCategoriesTable.transform.childCount > 0)
        {
            NGUITools.Destroy(_questCategoriesTable.transform.GetChild(0).gameObject);
        }

        if (_questCategoriesScrollView != null)
        {
            _questCategoriesScrollView.ResetPosition();
        }
    }

    private void HideCompleted(bool hide)
    {
        if (_questCategories == null)
            return;

        foreach (QuestCategoryEntry q in _questCategories)
        {
            if (q == null)
                continue;

            q.HideCompleted(hide);
        }

        if (_questCategoriesTable != null)
        {
            _questCategoriesTable.Reposition();
        }
        if (_questCategoriesScrollView != null)
        {
            // Releases any drag, stops the spring and clamps the view into the new bounds
            // instantly, so a shorter list does not leave the view scrolled past its end.
            _questCategoriesScrollView.Press(false);
            _questCategoriesScrollView.DisableSpring();
            _questCategoriesScrollView.RestrictWithinBounds(true);
            _questCategoriesScrollView.UpdateScrollbars();
        }

        if (_emptySprt != null)
        {
            // Shows the empty-state sprite when the table's child list is empty after filtering.
            _emptySprt.gameObject.SetActive(_questCategoriesTable.GetChildList().Count == 0);
        }
    }
    #endregion

    /// <summary>
    /// Hook for the toggle: applies the filter and stores the choice as 1 or 0.
    /// </summary>
    public void OnHideCompletedValueChanged()
    {
        if(_hideCompletedToggle != null)
        {
            HideCompleted(_hideCompletedToggle.value);
            PlayerPrefs.SetInt("HideCompletedQuests", _hideCompletedToggle.value ? 1 : 0);
        }
    }

    #region debug

    [Serializable]
    public class QuestsPopupDebug
    {
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();

        if (Input.GetKeyDown(KeyCode.A))
        {
            _questCategoriesTable.Reposition();
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            _questCategoriesScrollView.Press(false);
            _questCategoriesScrollView.RestrictWithinBounds(false);
            _questCategoriesScrollView.UpdateScrollbars();
        }
    }
    #endregion
}
