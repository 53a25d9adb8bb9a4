/*
 * Displays one quest's description with a checkmark and colors that switch between incomplete and
 * completed looks. Assigning Quest takes the completion state from the quest's validation flag,
 * and every change to _Completed redraws the entry. HideCompleted lets a parent list hide finished
 * quests.
 */
using UnityEngine;
using System;
using ObdeVo;

public class QuestEntry : TPBehavior
{
    [SerializeField]
    private UILabel _nameLbl;
    [SerializeField]
    private UISprite _checkmarkSprt;
    [SerializeField]
    private UISprite _bgSprt;

    [SerializeField]
    private DataColor[] _nameLblColors;
    [SerializeField]
    private DataColor[] _bgSprtColors;

    private DataQuest _quest;
    public DataQuest Quest
    {
        get { return _quest; }
        set
        {
            _quest = value;
            // The validation flag is copied at assignment time. Later changes to the quest show up
            // only when Quest or _Completed is set again.
            _Completed = _quest._Validated;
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

    [Space(10)]
    public QuestEntryDebug DbgDataQuestEntry;

    #region Content

    public void SetContent()
    {
        if (_quest == null)
        {
            gameObject.SetActive(false);
            TPDebug.LogError("Trying to SetContent() but I have no data! Aborting...", this);
            return;
        }

        if (_nameLbl != null)
        {
            // Completed quests are wrapped in NGUI's [s]...[/s] strikethrough encoding.
            _nameLbl.text = string.Format("{0}{1}{2}", _Completed ? "[s]" : string.Empty, _quest._Description, _Completed ? "[/s]" : string.Empty);

            if (_nameLblColors != null)
            {
                // Both color arrays are indexed 0 for incomplete and 1 for completed, so each
                // needs at least two entries.
                _nameLbl.color = _nameLblColors[_Completed ? 1 : 0]._Color;
            }
        }

        if (_checkmarkSprt != null)
        {
            _checkmarkSprt.gameObject.SetActive(_Completed);
        }

        if (_bgSprt != null)
        {
            if(_bgSprtColors != null)
            {
                _bgSprt.color = _bgSprtColors[_Completed ? 1 : 0]._Color;
            }
        }
    }

    public void HideCompleted(bool hide)
    {
        // Hidden only when hiding is requested and the quest is completed.
        gameObject.SetActive(!(hide && _Completed));
    }

    #endregion

    #region debug

    [Serializable]
    public class QuestEntryDebug
    {
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
