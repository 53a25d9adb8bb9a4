using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using System.Collections;
using System.Collections.Generic;

using CydaRex;

using ObdeVo;
using ObdeVo.Battle;


/*
 *  Launches the battle scene and does all the required steps.
 *  Can be quicktested with the B key.
 */

public class BattleLauncher : TPSingleton<BattleLauncher>
{
    public DataBattle _BattleData { get { return _battleData; } }

    public bool _BattleWaiting { get { return _battleState == E_BattleState.BattleWaiting; } }
    /// <summary>
    /// True in every state except NoBattle, so it also covers a battle still being fought or
    /// finalized.
    /// </summary>
    public bool _BattlePending { get { return _battleState != E_BattleState.NoBattle; } }

    [SerializeField] protected string _battleSceneName;

    protected DataBattle _battleData;
    protected List<CharacterEntity> _mandatoryFighters;

    protected enum E_BattleState
    {
        NoBattle,           // No battle data, no battle in sight.
        BattleWaiting,      // Battle data is set, waiting for the battle to be triggered.
        InBattle,           // Battle is going on, we're in the battle scene.
        FinalizingBattle    // Battle is finished, waiting for the end flags to be set then ending.
    }
    protected E_BattleState _battleState;

    protected TPToggleGOs _toggler;

    /// <summary>
    /// -1 in both backups means no music values are held; PrepareSoundAfterBattle sets them back to
    /// -1.
    /// </summary>
    protected int _musicPlaylistIdBackup;
    protected float _musicAttenuationBackup;

    [Space(10)]
    public BattleLauncherDebug DbgDataBattleLauncher;
    [System.Serializable]
    public class BattleLauncherDebug
    {
        [Tooltip("If empty random between all possible fights, " +
                "if a number random between today's fights in the encountersTable, else launch the battle with this ID")]
        public string battleID;
        public DataFloatToStringListTable encountersTable;
    }


    //-------------------------------------------------------------------//


    protected override void Awake ()
    {
        base.Awake();

        _toggler = GetComponent<TPToggleGOs>();

        // Just prepares the sound so that the popup closing at the end of battle does not mess it up
        Logic.Get().PopupsRef.BattleCharactersChoicePopup.Events.OnDisplay.AddListener(PrepareSoundForBattlePopup);

        _musicPlaylistIdBackup = -1;
        _musicAttenuationBackup = -1;
    }

    protected override void Update ()
    {
        base.Update();
    }


    //-------------------------------------------------------------------//
    // SET BATTLE DATA


    // Given the ID gets the data and sets it to be launched
    public bool SetBattle (string id, List<CharacterEntity> mandatoryFighters, bool useNextTimeOfDayInsteadOfCurrent = false)
    {
        // A battle can only be set or replaced while none has started; once InBattle or
        // FinalizingBattle the call is refused.
        if (_battleState == E_BattleState.NoBattle || _battleState == E_BattleState.BattleWaiting)
        {
            return SetBattle(DataBattlesList.GetDataBattle(id), mandatoryFighters, useNextTimeOfDayInsteadOfCurrent);
        }
        else
        {
            Debug.LogErrorFormat(this, "Cannot change the battleID while the state is {0}", _battleState);
            return false;
        }
    }
    // Given the data sets it to be launched
    public bool SetBattle (DataBattle battleData, List<CharacterEntity> mandatoryFighters, bool useNextTimeOfDayInsteadOfCurrent = false)
    {
        if (_battleState == E_BattleState.NoBattle || _battleState == E_BattleState.BattleWaiting)
        {
            // Passing null data clears any waiting battle and still returns true.
            _battleData = battleData;

            if (_battleData != null)
            {
                _battleState = E_BattleState.BattleWaiting;
                _mandatoryFighters = mandatoryFighters;
                // Weather and time of day are stamped when the battle is set, not when it
                // launches; the next time of day can be used for a battle that should take place
                // after the coming transition.
                _battleData.SetWeatherData(DayManager.Get()._WeatherManager.Weather,
                                            useNextTimeOfDayInsteadOfCurrent ? DayManager.Get()._NextTimeOfDay : DayManager.Get()._TimeOfDay);
            }
            else
            {
                _battleState = E_BattleState.NoBattle;
                _mandatoryFighters = null;
            }

            return true;
        }
        else
        {
            Debug.LogErrorFormat(this, "Cannot change the battleID while the state is {0}", _battleState);
            return false;
        }
    }


    //-------------------------------------------------------------------//
    // LAUNCH BATTLE


    // Given the ID sets and launches it
    public Coroutine TryLaunchBattle (string id = null, List<CharacterEntity> mandatoryFighters = null)
    {
        // With no id, whatever battle is already waiting is launched; the result of SetBattle is
        // not checked, and the state test below decides.
        if (!string.IsNullOrEmpty(id))
        {
            SetBattle(id, mandatoryFighters);
        }

        // Only a waiting battle launches, so a call during a battle returns null instead of
        // starting a second coroutine.
        if (_battleState == E_BattleState.BattleWaiting)
        {
            return StartCoroutine(LaunchBattle());
        }

        return null;
    }
    // Given the data sets and launches it
    public Coroutine TryLaunchBattle (DataBattle battleData, List<CharacterEntity> mandatoryFighters = null)
    {
        if (battleData != null)
        {
            SetBattle(battleData, mandatoryFighters);  
        }

        if (_battleState == E_BattleState.BattleWaiting)
        {
            return StartCoroutine(LaunchBattle());
        }

        return null;
    }


    // Launches the battle with the set data
    protected IEnumerator LaunchBattle ()
    {
        // Keyboard input and saving stay blocked for the whole battle; saving is only unblocked at
        // the very end.
        Logic.Get().KeyboardInputsAllowed = false;

        SaveManager.Get().BlockSave();

        // Set before the first yield so any other launch or SetBattle call made during the popup
        // is refused.
        _battleState = E_BattleState.InBattle;

        // Prepare the loading
        AsyncOperation sceneLoader = SceneManager.LoadSceneAsync("Fight", LoadSceneMode.Additive);
        // The scene loads in the background while the player chooses fighters, but is held back
        // from activating until the screen has faded out.
        sceneLoader.allowSceneActivation = false;

        // Send the mandatory fighters to the battle
        if (_mandatoryFighters != null)
        {
            foreach (var fighter in _mandatoryFighters)
            {
                if (fighter != null)
                {
                    _battleData.AddPlayer1Character(fighter.GetDataBattleCharacterInfos(), true);
                }
            }
        }

        // Display and wait for the choice from the player !
        Logic.Get().PopupsRef.BattleCharactersChoicePopup.Display();
        yield return Logic.Get().PopupsRef.BattleCharactersChoicePopup.WaitForClosure();

        // Validated -> send the remaining battlers to the battle as well
        foreach (var choice in Logic.Get().PopupsRef.BattleCharactersChoicePopup._SelectedChoices)
        {
            // Locked choices are not added here; the fight count below still counts every selected
            // choice, locked or not.
            if (!choice.Locked)
            {
                _battleData.AddPlayer1Character(choice._BattleCharacterData, true);
            }

            var character = CharactersManager.Get().GetCharacter(choice._BattleCharacterData._CharacterID);

            if (character != null)
            {
                character._SavedData.Statistics.FightCount += 1;
            }
        }

        yield return Logic.Get().ScreenFade(false, 1.5f, null);

        // Update the animations
        DisplayScene(false);

        // Finish the loading
        sceneLoader.allowSceneActivation = true;
        yield return sceneLoader;

        Scene battleScene = SceneManager.GetSceneByName("Fight");
        // Made active so objects created from now on go into the battle scene.
        SceneManager.SetActiveScene(battleScene);

        ParallaxScrollingCam.Get().gameObject.SetActive(false);
        SoundManager.Get().TransitionToAudioMixerSnapshot("Normal", 0.5f);

        yield return Logic.Get().ScreenFade(true, 1.5f, null);

        // Launch the battle and wait for it to finish!
        BattleManager.Get().BattleFinished += OnBattleFinished;
        BattleManager.Get().StartCoroutine(BattleManager.Get().StartBattle());
        // Ends when OnBattleFinished runs or the debug B key forces FinalizingBattle.
        yield return new WaitWhile(() => _battleState == E_BattleState.InBattle);

        PrepareSoundAfterBattle();

        // Exit the battle
        yield return Logic.Get().ScreenFade(false, 1.5f, null);
        ParallaxScrollingCam.Get().gameObject.SetActive(true);

        // Apply all flags
        foreach (var flagKVP in (BattleManager.Get()._PlayerWon ? _battleData._VictoryFlags : _battleData._DefeatFlags))
        {
            // Flags unknown to GameFlags are skipped.
            GameFlag flag = GameFlags.Get().GetFlag(flagKVP.Key);

            if (flag != null)
            {
                flag.value = flagKVP.Value;
            }
        }

        // Unload the battle scene
        yield return SceneManager.UnloadSceneAsync(battleScene);

        DisplayScene(true);
        SoundManager.Get().TransitionToAudioMixerSnapshot("Normal", 0.5f);

        yield return Logic.Get().ScreenFade(true, 1, null);

        // Input returns before deaths and quest changes are shown; the state stays non-NoBattle
        // until those are done, so no new battle can be set meanwhile.
        Logic.Get().KeyboardInputsAllowed = true;

        // Finalize characters death and related changes
        yield return CharactersManager.Get().FinalizeAllCharactersDeath();

        Logic.Get().DisplayQuestsChangesAnim();

        _battleData = null;
        _battleState = E_BattleState.NoBattle;

        SaveManager.Get().UnblockSave();
    }


    // Save the currently playing music's values
    public void PrepareSoundForBattlePopup()
    {
        // While the dialogue popup is still open behind the scenes with its own music backup, that
        // backup is used, so the music restored after battle is the one from before the dialogue
        // rather than the dialogue's.
        if (!Logic.Get().PopupsRef.DialoguePopup._StillOpenDespiteVisuallyClosed
            || Logic.Get().PopupsRef.DialoguePopup._MusicPlaylistIdBackup == -1)
        {
            _musicPlaylistIdBackup = SoundManager.Get()._CurrentMusicPlaylistIndex;
            _musicAttenuationBackup = SoundManager.Get()._CurrentWantedMusicAttenuation;
        }
        else
        {
            _musicPlaylistIdBackup = Logic.Get().PopupsRef.DialoguePopup._MusicPlaylistIdBackup;
            _musicAttenuationBackup = Logic.Get().PopupsRef.DialoguePopup._MusicAttenuationBackup;
        }

        SoundManager.Get().StartCoroutine(SoundManager.Get().ChangeMusicSourcePlaylistWithFades(3, 1, 0.3f, 1));
        SoundManager.Get().TransitionToAudioMixerSnapshot("No Ambient", 1);
    }
    // Restore the music sound values
    public void PrepareSoundAfterBattle()
    {
        // Clears the dialogue popup's music data so its own closing does not restore music over
        // what is restored here.
        if (Logic.Get().PopupsRef.DialoguePopup._StillOpenDespiteVisuallyClosed)
        {
            Logic.Get().PopupsRef.DialoguePopup.CleanMusicData();
        }

        SoundManager.Get().StartCoroutine(SoundManager.Get().ChangeMusicSourcePlaylistWithFades(_musicPlaylistIdBackup, 1, 0.3f, _musicAttenuationBackup));
        SoundManager.Get().TransitionToAudioMixerSnapshot("No Ambient", 1);
        Logic.Get().CurrentRoom.PlayAmbient(true);

        _musicPlaylistIdBackup = -1;
        _musicAttenuationBackup = -1;
    }


    // Enable/disbale the hud + the current room
    public void DisplayScene (bool display)
    {
        HudDisplayManager.Get().EnableHUDCompletely(display);

        if (_toggler != null)
        {
            _toggler.SetActiveAll(display);
        }
    }


    // This is called when BattleManager ask for the end of the battle (scriptedly naturally); the flag now has to be set so that the battle manager goes on its thing.
    protected void OnBattleFinished ()
    {
        // Only changes the state; the LaunchBattle coroutine is polling it and carries on from
        // there.
        _battleState = E_BattleState.FinalizingBattle;
    }


    //-------------------------------------------------------------------//
    // TESTING


    protected override void DebugInputs ()
    {
        base.DebugInputs();

        // Launches the battle!
        if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.B))
        {
            if (_battleState != E_BattleState.InBattle)
            {
                LaunchBattleDbg();
            }
            else
            {
                // In a battle scene, the battle manager allows this to finalize the battle
                _battleState = E_BattleState.FinalizingBattle;
            }
        }
    }


    [ContextMenu("Launch Battle")]
    public void LaunchBattleDbg ()
    {
        // Random battle type
        if (string.IsNullOrEmpty(DbgDataBattleLauncher.battleID))
        {
            TryLaunchBattle(DataBattlesList.GetRandomBattleID());
        }
        else
        {
            // A number: random between the fights of the encounters table for it
            int level;
            // A numeric id picks a random battle among the table's entries for that number;
            // nothing launches if the lookup fails.
            if (int.TryParse(DbgDataBattleLauncher.battleID, out level))
            {
                List<string> battleTypes = new List<string>();
                if (DbgDataBattleLauncher.encountersTable.FindValue(ref battleTypes, level, TPHelpers.E_GenericComparison.Error, CydaRex.E_Bounds.Error))
                {
                    TryLaunchBattle(TPHelpers.RandomElement(battleTypes));
                }
            }
            // Specific data ID (scripted one)
            else
            {
                TryLaunchBattle(DbgDataBattleLauncher.battleID);
            }
        }
    }
}
