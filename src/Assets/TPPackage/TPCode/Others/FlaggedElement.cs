/*
 * Shows or hides its GameObject from a list of game flag conditions, combined as AND or OR. Each
 * condition names a flag and the value it needs. Awake subscribes to every listed flag, and any
 * change re-runs CheckFlags over the whole list. The result sets the object active and is passed
 * to an Entity on the same object, if there is one. OnDestroy removes the subscriptions.
 */
using CydaRex;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Custom Component tied to a GameObject in the scene, it is controlled by a linked game flag
/// </summary>
public class FlaggedElement : TPBehavior
{
    #region Variables

    // Static
    public static bool DBG_DisableFlagEventLogs = false;

    [SerializeField]
    protected List<DataFlag> _flagsData;
    [SerializeField, Tooltip("If true, the list is an \"OR\" list.\nIf false, the list is an \"AND\" list.\n")]
    protected bool _onlyOneNeeded;

    protected Entity _myEntity;

    public FlaggedElementDebug CustomDebug;
    [Serializable]
    public class FlaggedElementDebug
    {
    }
    #endregion

    #region Main Methods

    protected override void Awake()
    {
        _myEntity = GetComponent<Entity>();

        // Every flag access checks for a GameFlags instance first; without one, nothing is
        // subscribed.
        if (TPSingleton<GameFlags>.Get(true) != null)
        {
            GameFlag gameFlag;
            for (int i = 0; i < _flagsData.Count; i++)
            {
                gameFlag = TPSingleton<GameFlags>.Get().GetFlag(_flagsData[i]._FlagId);
                // Unknown flag ids are logged and skipped, so the element ignores them.
                if (gameFlag == null)
                {
                    TPDebug.LogError(string.Format("Couldn't find the flag \"{0}...", _flagsData[i]._FlagId), this);
                    continue;
                }

                gameFlag.ValueChanged += OnFlagValueChanged;
                // After GameFlags.Init, no further forced notification will come, so the element
                // evaluates at once; before it, Init's forced change events do this. The value
                // passed is ignored because CheckFlags reads all flags again.
                if (TPSingleton<GameFlags>.Get()._IsInited)
                    OnFlagValueChanged(gameFlag.value);
            }
        }
    }
    /// <summary>
    /// Subscriptions last until destruction, so a deactivated element still hears flag changes and
    /// can reactivate itself.
    /// </summary>
    protected void OnDestroy()
    {
        if (TPSingleton<GameFlags>.Get(true) != null)
        {
            for (int i = 0; i < _flagsData.Count; i++)
            {
                GameFlag gameFlag = TPSingleton<GameFlags>.Get().GetFlag(_flagsData[i]._FlagId);
                if (gameFlag != null)
                    gameFlag.ValueChanged -= OnFlagValueChanged;
            }
        }
    }

    /// <summary>
    /// The condition is recorded only if the flag exists. Returns null when there is no GameFlags
    /// instance or the flag is unknown.
    /// </summary>
    public GameFlag AddFlag(string flagID, bool needToBeTrue)
    {
        // If we already have a GameFlags instance
        if (TPSingleton<GameFlags>.Get(true) != null)
        {
            GameFlag gameFlag = TPSingleton<GameFlags>.Get().GetFlag(flagID);
            if (gameFlag != null)
            {
                _flagsData.Add(new DataFlag(flagID, needToBeTrue));
                gameFlag.ValueChanged += OnFlagValueChanged;
                if (TPSingleton<GameFlags>.Get()._IsInited)
                    OnFlagValueChanged(gameFlag.value);
            }
            else
                TPDebug.LogError(string.Format("Couldn't find the flag \"{0}...", flagID), this);

            return gameFlag;
        }

        return null;
    }

    public bool isFlagIdPresent(string idToFind)
    {
        foreach(DataFlag f in _flagsData)
        {
            if(f._FlagId == idToFind)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Checks the link's state of the object
    /// </summary>
    public bool CheckFlags()
    {
        // If we have a GameFlags instance
        if (TPSingleton<GameFlags>.Get(true) != null)
        {
            GameFlag gameFlag;
            // Missing flags are skipped and count neither for nor against the result.
            for (int i = 0; i < _flagsData.Count; i++)
            {
                gameFlag = TPSingleton<GameFlags>.Get().GetFlag(_flagsData[i]._FlagId);
                if (gameFlag == null)
                    continue;
                if (gameFlag.value == _flagsData[i]._NeedsToBeTrue)
                {
                    if (_onlyOneNeeded)
                    {
                        return true;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (!_onlyOneNeeded)
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        // Reached when no early return happened: AND gives true (every present flag matched, or
        // the list is empty) and OR gives false. For example, with A needing true and B needing
        // false, and both false: OR returns true at B, while AND returns false at A.
        return !_onlyOneNeeded;
    }

    private void OnFlagValueChanged(bool val)
    {
        bool newValue = CheckFlags();

        // Deactivating the object does not unsubscribe it.
        gameObject.SetActive(newValue);

        if (_extendedDebug.Logs && TPSingleton<GameFlags>.Get()._IsInited && !DBG_DisableFlagEventLogs)
            TPDebug.Log(string.Format("OnFlagValueChanged => {0}", newValue), this);

        if (_myEntity != null)
        {
            _myEntity.OnEntityFlagValueChanged(newValue);
        }

    }

    #endregion

    #region Debug

    /// <summary>
    /// Casts the entity to CampEntity before calling its debug method.
    /// </summary>
    public void DebugShowMyEntityInstantly()
    {
        if (_myEntity != null)
        {
            (_myEntity as CampEntity).DebugAppearInstantly();
        }
    }

    #endregion
}
