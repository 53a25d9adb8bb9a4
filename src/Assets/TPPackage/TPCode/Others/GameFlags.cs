/*
 * Central registry of game flags, spread over four data holders. GetFlag picks a holder by name
 * prefix, and DoForEachFlag walks all four. Init gives each flag its saved value from
 * LoadedFlagValues, or else its start value. Both paths force a ValueChanged event, so every
 * subscriber runs once even when the value is unchanged. _IsInited turns true only afterwards,
 * which tells late subscribers such as FlaggedElement to evaluate at once.
 */
using UnityEngine;
using UnityEngine.UI;
using CydaRex;
using System;
using System.Collections.Generic;

/// <summary>
/// Singleton class containing self-instanciating GameFlags.
/// </summary>
public class GameFlags : TPSingleton<GameFlags>
{
    #region Variables

    public GameFlagsDebug CustomDebug;
    [Serializable]
    public class GameFlagsDebug
    {
        public string FlagName;
    }

    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();
        // Stays false until Init has run over every flag.
        _IsInited = false;
    }

    protected void OnDestroy()
    {
        // Clean drops every subscriber on each flag, so callbacks from destroyed objects are not
        // kept.
        this.DoForEachFlag(
             (string flagName, GameFlag flag) =>
             {
                 if (flag != null)
                 {
                     if (_extendedDebug.Logs)
                         TPDebug.Log(string.Format("cleaning flag {0}", flagName));
                     flag.Clean();
                 }
             });

    }
    #endregion

    #region Main Methods

    public bool _IsInited { get; protected set; }

    public override void Init()
    {
        base.Init();

        DoForEachFlag(
            (string flagName, GameFlag flag) =>
            {
                if (flag != null)
                {
                    // LoadedFlagValues must be filled before Init. Saved names that match no flag
                    // are never read.
                    if (LoadedFlagValues.ContainsKey(flagName))
                    {
                        // Load and Init both invert the stored value before setting it, so the
                        // setter always sees a change and notifies.
                        flag.Load(LoadedFlagValues[flagName]);
                    }
                    else
                    {
                        flag.Init();
                    }
                    if (_extendedDebug.Logs)
                        TPDebug.Log(string.Format("-> {0} to {1}", flagName, flag.value));
                }
            });

        if(_extendedDebug.Logs)
            Debug.Log("Flags init done\n------------------");
        _IsInited = true;
    }

    /// <summary>
    /// Maps a flag name to its saved value; Init reads it.
    /// </summary>
    public Dictionary<string, bool> LoadedFlagValues = new Dictionary<string, bool>();

    /// <summary>
    /// Order: camp entities, quests, dialogues, then misc flags.
    /// </summary>
    public void DoForEachFlag(System.Action<string, GameFlag> action)
    {
        DataCampEntitiesFlags.DoForEachFlag(action);
        DataQuestsFlags.DoForEachFlag(action);
        DataDialoguesFlags.DoForEachFlag(action);
        DataMiscFlags.DoForEachFlag(action);
    }

    public GameFlag GetFlag(string name)
    {
        // For example, "QUEST_X" goes to the quest flags; any name without one of the three
        // prefixes is looked up in the misc flags.
        if (name.StartsWith("CAMP_ENTITY_"))
        {
            return DataCampEntitiesFlags.GetFlag(name);
        }
        else if (name.StartsWith("QUEST_"))
        {
            return DataQuestsFlags.GetFlag(name);
        }
        else if (name.StartsWith("DIALOGUE_"))
        {
            return DataDialoguesFlags.GetFlag(name);
        }
        else
        {
            return DataMiscFlags.GetFlag(name);
        }
    }

    public void AddCallbackToFlag(string flagName, GameFlag.FlagDelegateValue callback)
    {
        // Fetching the flag
        GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(flagName);
        // Handling missing flag
        if (flag == null)
        {
            // On a missing flag the callback is not attached, only logged.
            TPDebug.LogError(string.Format("Couldn't find the flag \"{0}\" in GameFlags! Aborting...", flagName), this);
            return;
        }
        flag.ValueChanged += callback;
    }
    public void RemoveCallbackFromFlag(string flagName, GameFlag.FlagDelegateValue callback)
    {
        // Fetching the flag
        GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(flagName);
        // Handling missing flag
        if (flag == null)
        {
            TPDebug.LogError(string.Format("Couldn't find the flag \"{0}\" in GameFlags! Aborting...", flagName), this);
            return;
        }
        flag.ValueChanged -= callback;
    }
    #endregion

    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    /// <summary>
    /// Debug toggle of the flag named in CustomDebug.FlagName; the setter notifies its subscribers.
    /// </summary>
    [ContextMenu("Toggle Given Flag")]
    private void ToggleGivenFlag()
    {
        TPDebug.Log(string.Format("--Debug Command-- ToggleGivenFlag {0}", CustomDebug.FlagName), this);

        GameFlag flag = GetFlag(CustomDebug.FlagName);
        if (flag == null)
        {
            TPDebug.LogError(string.Format("Couldn't find the flag \"{0}\"! Aborting..", CustomDebug.FlagName), this);
            return;
        }

        flag.value = !flag.value;
    }
    #endregion

}
