/*
 * Queues quest change events raised by DataQuests and plays them back one at a time as a HUD
 * popup. Each queued event fills a category display and a quest display, then plays a quest-added
 * or quest-completed sound. It waits for the display animation before moving to the next event.
 * Playback starts only when DisplayQuestsChanges is called, and the queue is cleared once every
 * entry has been shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ObdeVo;

public class QuestHudDisplay : TPBehavior
{
    [SerializeField]
    protected QuestCategoryEntry _questCatDisplay;
    [SerializeField]
    protected QuestEntry _questDisplay;
    [SerializeField]
    protected TPAnimatedDisplay _anim;

    [Header("Sound")]
    [SerializeField]
    protected AudioSource _questAddedSfx;
    [SerializeField]
    protected AudioSource _questCompletedSfx;

    /// <summary>
    /// Yield instructions are cached and reused on every playback instead of allocating new waits.
    /// </summary>
    private YieldInstruction _initialDelay = new WaitForSeconds(0.5f);
    private YieldInstruction _delayBetweenDisplays = new WaitForSeconds(.25f);
    
    private List<DataQuests.QuestChangedEventArgs> _changedQuestsQueue;
    private Coroutine _displayCoroutine;

    [Space(10)]
    public QuestHudDisplayDebug DbgDataQuestHudDisplay;

    #region Lifecycle

    protected override void Awake()
    {
        base.Awake();

        // The event is static, so OnDestroy removes the handler to stop it from calling a
        // destroyed display.
        DataQuests.QuestChanged += OnQuestChanged;
        _changedQuestsQueue = new List<DataQuests.QuestChangedEventArgs>();
    }

    protected void OnDestroy()
    {
        DataQuests.QuestChanged -= OnQuestChanged;
    }

    #endregion

    #region Animation

    /// <summary>
    /// Starts playback only if none is running and something is queued. The returned Coroutine lets
    /// callers yield until playback ends; otherwise null is returned.
    /// </summary>
    public Coroutine DisplayQuestsChanges()
    {
        if(_displayCoroutine == null && _changedQuestsQueue != null && _changedQuestsQueue.Count > 0)
            return _displayCoroutine = StartCoroutine(DisplayQuestsChangesCoroutine());
        return null;
    }

    protected IEnumerator DisplayQuestsChangesCoroutine()
    {
        if (_changedQuestsQueue == null || _changedQuestsQueue.Count == 0)
        {
            yield break;
        }

        yield return _initialDelay;

        // Count is read on every pass, so events queued during playback are also shown before the
        // queue is cleared.
        for (int i = 0; i < _changedQuestsQueue.Count; i++)
        {
            if (_changedQuestsQueue[i] == null)
                continue;

            SetContent(_changedQuestsQueue[i]);

            PlayDisplaySfx(IsQuestCompleted(_changedQuestsQueue[i]));

            // Waits for the show animation, then sets the display back to hidden before the gap.
            yield return _anim.Display(true);

            _anim.SetState(false);

            yield return _delayBetweenDisplays;
        }

        ClearQueue();

        // Clearing the handle lets DisplayQuestsChanges start a new playback.
        _displayCoroutine = null;
    }

    private void SetContent(DataQuests.QuestChangedEventArgs content)
    {
        if (_questCatDisplay != null)
        {
            // Assigning the category rebuilds its quest list. The completion flag computed there
            // is then replaced by the event's own CategoryValidated value.
            _questCatDisplay.QuestCategory = content.QuestCategory;
            _questCatDisplay._Completed = content.CategoryValidated;
        }
        if (_questDisplay != null)
        {
            _questDisplay.Quest = content.Quest;
            _questDisplay._Completed = IsQuestCompleted(content);
        }
    }

    [ContextMenu("Clear Queue")]
    public void ClearQueue()
    {
        if (_changedQuestsQueue == null)
            return;

        _changedQuestsQueue.Clear();
    }

    private bool IsQuestCompleted(DataQuests.QuestChangedEventArgs content)
    {
        // Completed only for a Validated event whose value is true. Any other event plays the
        // quest-added sound.
        return content.ChangedEventArgs.EventID == DataQuest.ChangedEventArgs.E_EventID.Validated && content.ChangedEventArgs.Value;
    }
    #endregion

    #region Sound

    protected void PlayDisplaySfx(bool isCompleted)
    {
        if (isCompleted && _questCompletedSfx != null)
        {
            _questCompletedSfx.Play();
        }
        else if(!isCompleted && _questAddedSfx != null)
        {
            _questAddedSfx.Play();
        }
    }

    #endregion

    #region Events

    private void OnQuestChanged(DataQuests.QuestChangedEventArgs args)
    {
        // Only events whose value is true are queued.
        if (args.ChangedEventArgs.Value)
        {
            _changedQuestsQueue.Add(args);
        }
    }

    #endregion
    #region debug

    [Serializable]
    public class QuestHudDisplayDebug
    {
        public bool DontClearQueue;
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();

        if (Input.GetKeyDown(KeyCode.Q))
        {
            DisplayQuestsChanges();
        }
    }

    #endregion
}
