/*
 * Shows one quest category's name, sprites and completion checkmark, and builds a child QuestEntry
 * in the grid for each displayable quest. Assigning QuestCategory rebuilds those children and
 * computes completion. Setting _Completed redraws the visuals, so one assignment refreshes
 * everything. HideCompleted hides this entry and its completed quests, then lays out the grid
 * again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObdeVo;

public class QuestCategoryEntry : TPBehavior
{
    [SerializeField]
    private UILabel _nameLbl;
    [SerializeField]
    private UISprite _contentSprt;
    [SerializeField]
    private UISprite _bgSprt;
    [SerializeField]
    private UISprite _checkmarkSprt;
    [SerializeField]
    private GameObject _questEntryPrefab;
    [SerializeField]
    private UIGrid _questsGrid;

    private DataQuestCategory _questCategory;
    /// <summary>
    /// The field must be set before CheckIfCompleted reads its quest list, and the resulting
    /// _Completed assignment then triggers SetContent.
    /// </summary>
    public DataQuestCategory QuestCategory
    {
        get { return _questCategory; }
        set
        {
            _questCategory = value;
            _Completed = CheckIfCompleted();
        }
    }

    private bool _completed;
    public bool _Completed
    {
        get { return _completed; }
        set
        {
            _completed = value;
            SetContent();
        }
    }

    private List<QuestEntry> _quests;

    [Space(10)]
    public QuestCategoryEntryDebug DbgDataQuestCategoryEntry;
    #region Lifecycle

    protected override void Awake()
    {
        base.Awake();

        if (_quests == null)
        {
            _quests = new List<QuestEntry>();
        }
    }

    #endregion

    #region Content

    public void SetContent()
    {
        // Without data, the entry hides itself and logs an error instead of drawing stale content.
        if(_questCategory == null)
        {
            gameObject.SetActive(false);
            TPDebug.LogError("Trying to SetContent() but I have no data! Aborting...", this);
            return;
        }

        if (_nameLbl != null)
        {
            _nameLbl.text = _questCategory._Name;
        }

        if (_contentSprt != null)
        {
            _contentSprt.spriteName = _questCategory._Spritename;
        }

        if (_bgSprt != null)
        {
            _bgSprt.spriteName = _questCategory._BgSpritename;
        }

        if (_checkmarkSprt != null)
        {
            _checkmarkSprt.gameObject.SetActive(_completed);
        }

        if (_questsGrid != null)
        {
            _questsGrid.Reposition();
        }
    }

    public bool CheckIfCompleted()
    {
        // If the list (created in Awake), grid or prefab is missing, returns false without
        // touching existing children.
        if (_quests == null || _questsGrid == null || _questEntryPrefab == null)
            return false;

        List<DataQuest> quests = _questCategory._Quests;

        // Destroys the entries from a previous assignment, so repeated assignments do not stack
        // duplicates.
        foreach (QuestEntry old in _quests)
            NGUITools.Destroy(old.gameObject);
        _quests.Clear();

        bool allCompleted = true;
        foreach (DataQuest q in quests)
        {
            if (q == null)
                continue;

            // A quest that cannot be displayed gets no entry, but it still keeps the category
            // incomplete.
            if (!q._CanBeDisplayed)
            {
                allCompleted = false;
                continue;
            }

            GameObject container = NGUITools.AddChild(_questsGrid.gameObject, _questEntryPrefab);
            QuestEntry e = container.GetComponent<QuestEntry>();
            e.Quest = q;
            _quests.Add(e);

            if (allCompleted && !e._Completed)
            {
                allCompleted = false;
            }
            
        }
        // Complete only with at least one entry and every entry completed. Three quests with one
        // not displayable give false even if the other two are validated. A category with no
        // displayable quests is also false.
        return _quests.Count > 0 && allCompleted;
    }

    public void HideCompleted(bool hide)
    {
        if (_quests == null)
            return;

        // Deactivates only when hiding is requested and the category is completed; in every other
        // case the entry is made active again.
        gameObject.SetActive(!(hide && _Completed));

        foreach(QuestEntry q in _quests)
        {
            if (_quests == null)
                continue;

            q.HideCompleted(hide);
        }

        // Lays the grid out again after child entries changed visibility.
        _questsGrid.Reposition();
    }

    #endregion

    #region debug

    [Serializable]
    public class QuestCategoryEntryDebug
    {
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
