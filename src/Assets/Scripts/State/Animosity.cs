/*
 * Tracks an animosity value clamped to DataLookup.__ANIMOSITY_RANGE, plus a queue of animosity
 * night dialogues gated by a day countdown. Init subscribes to the day-start event, which lowers
 * the countdown. UpdateAnimosityDialoguesQueue appends dialogues and draws a new delay, and
 * TryPlayAnimosityDialogue plays and removes the head once the delay has run out. Load and
 * GetSaveData convert the value, the delay and the queued dialogue ids to and from
 * SavedData_Animosity.
 */
using UnityEngine;
using System.Collections;
using ObdeVo;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public class Animosity
{
  /// <summary>Value of the state, actually used in code.</summary>
  protected float _value;

  protected List<DataNightDialogue> _animosityDialoguesQueue = new List<DataNightDialogue>();
  /// <summary>Nb of days to wait for an Anim dial to come up.</summary>
  protected int _animosityDialogueDelay = -1;

  public Animosity() { }

  #region Ending for stative set at max value events.

  public event UnityAction<float> ThresholdReached;

  #endregion

  #region Init, save and load.

  public void Init()
  {
    TPSingleton<DayManager>.Get(false)._OnDayStarted.AddListener(OnDayStarted);
  }

  public void Load(SavedData_Animosity savedData)
  {
    _value = TPHelpers.Clamp(savedData.Value, DataLookup.__ANIMOSITY_RANGE);
    _animosityDialogueDelay = savedData.AnimationDialogueDelay;

    for (int i = 0; i < savedData.AnimosityDialoguesQueue.Count; i++)
    {
      _animosityDialoguesQueue.Add(new DataNightDialogue(savedData.AnimosityDialoguesQueue[i]));
    }
  }

  public SavedData_Animosity GetSaveData()
  {
    SavedData_Animosity ret = new SavedData_Animosity();

    ret.Value = _value;
    ret.AnimationDialogueDelay = _animosityDialogueDelay;

    for(int i = 0; i < _animosityDialoguesQueue.Count; i++)
    {
      ret.AnimosityDialoguesQueue.Add(_animosityDialoguesQueue[i]._Id);
    }

    return ret;
  }

  #endregion

  #region Standard State thing

  public float Value
  {
    get { return _value; }
    set
    {
      _value = TPHelpers.Clamp(value, DataLookup.__ANIMOSITY_RANGE);
      // Fires on every set that lands on the upper bound, including sets past it. If the range's y
      // were 100, setting 150 clamps to 100 and raises ThresholdReached.
      if (_value == DataLookup.__ANIMOSITY_RANGE.y && ThresholdReached != null)
      {
        ThresholdReached(_value);
      }
    }
  }

  #endregion

  #region Animosity dialogues

  /// <summary>True if an anim dialogue is playable.</summary>
  public bool _IsAnAnimosityDialWaitingToBePlayed
  {
    get
    {
      // The starting delay of -1 counts as elapsed, so a queued dialogue can play before any delay
      // is drawn.
      return _animosityDialogueDelay <= 0 && _animosityDialoguesQueue.Count > 0;
    }
  }

  public IEnumerator TryPlayAnimosityDialogue()
  {
    if (_IsAnAnimosityDialWaitingToBePlayed)
    {
      yield return _animosityDialoguesQueue[0].Play();
      if (TPSingleton<UnityAnalyticsIntegration>.Get(true))
      {
        TPSingleton<UnityAnalyticsIntegration>.Get(false).SendImportantEventOccuredEvent(string.Format("AnimosityDialogue{0}Played", _animosityDialoguesQueue[0]._Id));
      }
      // The head is removed only after its Play coroutine has finished.
      _animosityDialoguesQueue.RemoveAt(0);
    }
  }

  public void UpdateAnimosityDialoguesQueue()
  {
    List<DataNightDialogue> animosityDialogues = DataNightDialogues.GetAnimosityDialogues();
    if (animosityDialogues != null)
    {
      for (int i = 0; i < animosityDialogues.Count; i++)
      {
        animosityDialogues[i].ResetCanBeTriggered(true);
        _animosityDialoguesQueue.Add(animosityDialogues[i]);
      }
    }

    // Reset the delay.
    if (_animosityDialogueDelay <= 0 && _animosityDialoguesQueue.Count > 0)
    {
      // Random.Range with ints excludes the maximum, hence the +1: a range of (2, 4) yields 2, 3
      // or 4 days. A new delay is drawn only when the previous one has run out.
      _animosityDialogueDelay = Random.Range((int)DataLookup.__ANIMOSITY_DIALOGUE_DELAY.x, (int)DataLookup.__ANIMOSITY_DIALOGUE_DELAY.y + 1);
    }
  }

  protected void OnDayStarted()
  {
    // Stops at 0. The countdown only runs if Init has subscribed this handler to the day-start
    // event.
    if (_animosityDialogueDelay > 0)
      _animosityDialogueDelay--;
  }

  #endregion
}
