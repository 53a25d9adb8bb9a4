/*
 * Keeps the day counter and a four-slot time of day, and runs the coroutine that moves time
 * forward. A daytime advance executes camp actions, refreshes the sky sprites and colour-grading
 * LUT, and may play mid-day dialogues; reaching slot 3 hands control to EndDay instead. EndDay
 * fades to the night scene and runs the night steps in a fixed order: dialogues, weather, hunger
 * and thirst, water and food sharing, traits, then fatigue, depression, fire and camp upkeep.
 * PrepareCampForDay then restores the day scene, computes new weather, moves time to slot 0
 * through an instantaneous AdvanceTime and increments the day. _nightActiveArhs only exists
 * between PrepareCampForNight and PrepareCampForDay, and _dayTimeBlendValue drives both the LUT
 * blend and the sky alpha. Awake must run before Init, because Init reads the night effect lists
 * that Awake builds.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using CydaRex;
using DG.Tweening;
using System;

public class DayManager : TPSingleton<DayManager> 
{
	[Header("Weather")]
	[SerializeField]
	protected WeatherManager _weatherManager;

	[Header("Tribute")]
	[SerializeField]
	protected TributeManager _tributeManager;

	/// <summary>
	/// Effect-list IDs resolved in Awake into _NightStateEffectLists under the keys "Hunger",
	/// "Fatigue" and "Depression"; an ID that resolves to null only skips that night step.
	/// </summary>
	[Header("Night Effects")]
	[SerializeField]
	protected string _nightHungerEffectListID;
	[SerializeField]
	protected string _nightFatigueEffectListID;
	[SerializeField]
	protected string _nightDepressionEffectListID;

	/// <summary>
	/// Both thirst timings are divided by the effects log speed multiplier before use, so with a
	/// multiplier of 2 a duration of 1.0 plays in 0.5 seconds.
	/// </summary>
	[SerializeField]
	protected float _nightThirstChangeDuration;
	[SerializeField]
	protected float _waitAfterNightThirstChange;

	[Header("SFX")]
	[SerializeField]
	protected AudioClip _nightRoomTypeAmbientClip;

	[Header("Refs")]
	[SerializeField]
	protected UILabel DayNumberLabel;
	[SerializeField]
	protected UILabel TimeOfDayLabel;
	[SerializeField]
	protected UILabel TimeOfDayAsIntLabel;

	[SerializeField]
	protected SpriteRenderer SkyRenderer;
	[SerializeField]
	protected SpriteRenderer SkyBlendRenderer;

	public AmplifyColorEffect DayTimeCamFilter;

    [SerializeField]
    protected TPAnimatedDisplay _NightTimePhasesTitleAnim;
    [SerializeField]
    protected UILabel _nightTimeStepsTitle;
    
    [SerializeField]
	protected LutMaskGenerator _maskGenerator;
    [SerializeField]
    protected GameObject _daytimeAmbientVisualsContainer;

    /// <summary>
    /// Hide delay handed to DisplayCurrentDynamicLog after each night effect batch.
    /// </summary>
    protected const float DleHideDelay = 1.2f;

    protected int _dayNumber;
	/// <summary>
	/// Every assignment rewrites the day label and asks the tribute manager to recompute its
	/// remaining time, so DayNumberLabel and _tributeManager must be assigned before the first set.
	/// </summary>
	public int _DayNumber
	{
		get {return _dayNumber;}
        protected set
        {
            _dayNumber = value;
            DayNumberLabel.text = _dayNumber.ToString();

            _TributeManager.RefreshTimeRemaining();
        }
	}

    /// <summary>
    /// Created empty in Awake. AutoVisitNextRoomInList always visits index 0, and
    /// RemoveRoomIfInMyList shrinks the list until it is empty.
    /// </summary>
    public List<Room> RoomsExploredDuringThisSequence { get; set; }

    /// <summary>
    /// Slots run 0 to 3: 1 is mid-day, 2 is the last slot before night and 3 is night, after which
    /// EndDay moves time back to 0.
    /// </summary>
    public const int DAYTIME_DIVISION = 4;
    /// <summary>
    /// Starts at -1 so that Init can tell no value was loaded and fall back to slot 0.
    /// </summary>
    int _timeOfDay = -1;
	public int _TimeOfDay
	{
		get {return _timeOfDay;}
		protected set
		{
            _timeOfDay = value;

            // Only slot 0 shows "1/2"; slots 1, 2 and 3 all show "2/2".
            if(_timeOfDay == 0)
            {
				TimeOfDayAsIntLabel.text = "1/2";
            }
            else
            {
				TimeOfDayAsIntLabel.text = "2/2";
			}

			// The label text comes from the localization key "DayTime_" followed by the slot
			// number, for example "DayTime_2".
			TimeOfDayLabel.text = Localization.Get(string.Format("DayTime_{0}",_timeOfDay));
		}
	}
	public bool _IsBeforeNight
	{
		get {return (_TimeOfDay == 2);}
	}
	public bool _IsNight
	{
		get {return (_TimeOfDay == 3);}
	}
	public bool _IsMidDay
	{
		get {return (_TimeOfDay == 1);}
	}

	protected float _dayTimeBlendValue;

	public int _NextTimeOfDay
	{
		get
		{
			// Repeat wraps the incremented slot into 0..3: from 2 it gives 3, and from 3 it gives
			// 0. The initial -1 also gives 0.
			return Mathf.FloorToInt(Mathf.Repeat(_TimeOfDay+1, DAYTIME_DIVISION));
		}
	}

	public bool _AdvancingTime
	{
		get;
		protected set;
	}
    public bool _ExecutingCampActions
    {
        get
        {
            return TPSingleton<Logic>.Get(false).CampRoom._ExecutingCampActions;
        }
    }

    /// <summary>
    /// Null outside an advance. At night the fire camp is reported as the acting entity; otherwise
    /// the camp room decides.
    /// </summary>
    public CampEntity _CurrentlyActingCampEntity
    {
        get
        {
            if(!_AdvancingTime)
            {
                return null;
            }

            if(_IsNight)
            {
                return TPSingleton<Logic>.Get(false).GetCampEntity("NightFireCamp");
            }

            return TPSingleton<Logic>.Get(false).CampRoom._CurrentlyActingCampEntity;
        }
    }
	
	public float _CampEntityConditionDecreasePerActor
	{
		get
		{
			// Grows linearly with the day number and is clamped to the boundaries vector. For
			// example, with boundaries (1, 3) and 0.5 per day, day 2 gives 1 + 1 = 2, while day 6
			// gives 4, which is clamped to 3.
			return Mathf.Clamp( DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES.x + (_DayNumber*DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_PER_DAY) , DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES.x , DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES.y);
		}
	}

	public Vector2 _NightFatigueDecrease
	{
		get
		{
            // Returns the error vector when no fatigue list was resolved; otherwise the estimate
            // for index 0 is normalised by the helper before it is returned.
            if(_NightStateEffectLists["Fatigue"] == null)
            {
                return TPHelpers.__VECTOR2_ERROR;
            }

			return TPHelpers.EnsureVectorIsPositiveAndMinMax(_NightStateEffectLists["Fatigue"].GetEstimatedResults(0));
		}
	}

	/// <summary>
	/// Indexed directly by key elsewhere, so it must be built in Awake before any night step, Init
	/// or this getter runs.
	/// </summary>
	public Dictionary<string , DataUsableItemEffectList> _NightStateEffectLists
	{
		get;
		private set;
	}
	public DataUsableItemEffectList _FireOverNightEffectList
	{
		get;
		protected set;
	}

	[SerializeField]
	protected string _fireOverNightEffectId = "Night_DecreaseFire";
    [SerializeField]
    protected AudioClip[] _nightWeatherAmbientClips = new AudioClip[4];

	public LutMaskGenerator _MaskGenerator
	{
		get
		{
			return _maskGenerator;
		}
	}

	public WeatherManager _WeatherManager
	{
		get
		{
			return _weatherManager;
		}
	}

	public TributeManager _TributeManager
	{
		get
		{
			return _tributeManager;
		}
	}

    
    [Header("AdvanceTime Sequence Cam Data")]
    [SerializeField]
    protected float _scrollDuration = 0.1f;
    [SerializeField]
    protected float _blurDuration = 1.0f;
    [SerializeField]
    protected float _waitDuration = 1.0f;


    /// <summary>
    /// Scroll and wait durations are divided by the sequence speed multiplier, but blur is not.
    /// With scroll 0.1, blur 1, wait 1 and multiplier 2, the first transition is 1 + 0.5 = 1.5, the
    /// transition without scroll is 2 + 0.5 = 2.5, and the total is 2.55.
    /// </summary>
    public float _SequenceScrollDuration
    {
        get
        {
            return _scrollDuration / TPSingleton<SettingsManager>.Get(false)._SequenceSpeedMult;
        }
    }
    public float _SequenceBlurDuration
    {
        get
        {
            return _blurDuration;
        }
    }
    public float _SequenceWaitDuration
    {
        get
        {
            return _waitDuration  / TPSingleton<SettingsManager>.Get(false)._SequenceSpeedMult;
        }
    }

    public float _FirstTransitionDuration
    {
        get
        {
            return _SequenceBlurDuration + _SequenceWaitDuration;
        }
    }
    public float _TransitionDurationWithoutScroll
    {
        get
        {
            return _SequenceBlurDuration *2 + _SequenceWaitDuration;
        }
    }
    public float _TotalTransitionDuration
    {
        get
        {
            return _SequenceScrollDuration + _TransitionDurationWithoutScroll;
        }
    }

    /// <summary>
    /// Moves time to the next slot. With instantaneous true, the camp actions, HUD toggling,
    /// _AdvancingTime, the advance event and EndDay are all skipped; only the visuals are reapplied
    /// and the weather popup is awaited. PrepareCampForDay uses that form to move from night back
    /// to slot 0.
    /// </summary>
    public IEnumerator AdvanceTime(bool instantaneous = false)
    {
        // Saving stays blocked until the UnblockSave at the end of the coroutine.
        TPSingleton<SaveManager>.Get(false).BlockSave();

        // Clears the two click-on-next tutorial flags as soon as an advance starts.
        GameFlag curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_ClickOnNext");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }

        curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_ClickOnNext2");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }

        if(!instantaneous)
        {
            // The advance event is raised with true here and with false once the sequence
            // finishes, so listeners see a matching pair.
            _AdvancingTime = true;
            _OnAdvanceTime.Invoke(true);


            TPSingleton<HudDisplayManager>.Get(false).EnableHUD(false, false);

            // Camp actions run before the slot changes, and only from slots 0 and 1; advancing
            // from slot 2 goes straight to the night.
            if(!_IsBeforeNight)
            {
                yield return TPSingleton<Logic>.Get(false).StartCoroutine( TPSingleton<Logic>.Get(false).CampRoom.ExecuteCampActions() );
            }
        }
        // The new slot is applied before any branch below, so _IsNight, _IsBeforeNight and
        // _IsMidDay describe the slot just entered.
        _TimeOfDay = _NextTimeOfDay;

        if(!instantaneous)
        {
            if(_IsNight)
            {
                // A demo that ends at night ends the game here, before EndDay plays any night
                // step.
                if(TPSingleton<DemoManager>.Get(false)._Demo && _DayNumber >= TPSingleton<DemoManager>.Get(false)._DemoEndDay && TPSingleton<DemoManager>.Get(false)._DemoEndTimeOfDay == 3)
                {
                    TPSingleton<Logic>.Get(false).GameOverInfos = DataGameOverInfos.CreateBadGameOverInfos(_DayNumber ,"Demo");
                    yield return TPSingleton<Logic>.Get(false).GameOver(1.0f);

                    yield break;
                }

                // When EndDay returns normally, PrepareCampForDay has already moved time to slot 0
                // and raised the day number.
                yield return EndDay();
            }
            else
            {
                ApplyTimeOfDayChanges();

                // Entering slot 2 restores the HUD that fits the current screen; entering slot 1
                // plays the mid-day dialogues instead.
                if(_IsBeforeNight)
                {
                    TPSingleton<HudDisplayManager>.Get(false).EnableCorrectHUD();
                }
                else if(_IsMidDay)
                {
                    yield return PlayMidDayDialogues(0.2f);
                }
            }
        }
        else
        {
            ApplyTimeOfDayChanges();
        }

        curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_WaitTransitionEnd");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }

        curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_WaitForEndOfDay");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }

        {
            // The demo end is compared against the slot reached by this advance. After a night
            // that slot is 0, which EndDay already handles.
            if(TPSingleton<DemoManager>.Get(false)._Demo && _DayNumber >= TPSingleton<DemoManager>.Get(false)._DemoEndDay && TPSingleton<DemoManager>.Get(false)._DemoEndTimeOfDay == _TimeOfDay)
            {
                TPSingleton<SaveManager>.Get(false).Save(false, true);

                TPSingleton<Logic>.Get(false).GameOverInfos = DataGameOverInfos.CreateBadGameOverInfos(_DayNumber ,"Demo");
                yield return TPSingleton<Logic>.Get(false).GameOver(1.0f);

                yield break;
            }
        }

        // Waits for the weather popup, which StartDay displays at the start of each day, before
        // handing control back.
        yield return TPSingleton<Logic>.Get(false).PopupsRef.WeatherPopup.WaitForClosure();

        if(!instantaneous)
        {
            TPSingleton<HudDisplayManager>.Get(false).EnableHUD(true, false);
            _OnAdvanceTime.Invoke(false);
            _AdvancingTime = false;
        }

        // Both the instantaneous and the normal paths reach this point unless a demo game over
        // ended the coroutine early.
        TPSingleton<SaveManager>.Get(false).UnblockSave();
    }


    #region Events

    /// <summary>
    /// Every event below is created on first access, so listeners can subscribe through the
    /// property at any time without a null check.
    /// </summary>
    private BoolEvent _onAdvanceTime;
    public BoolEvent _OnAdvanceTime
    {
        get
        {
            if (_onAdvanceTime == null)
            {
                _onAdvanceTime = new BoolEvent();
            }

            return _onAdvanceTime;
        }

    }

    private UnityEvent _onDayStarted;
    public UnityEvent _OnDayStarted
    {
        get
        {
            if (_onDayStarted == null)
            {
                _onDayStarted = new UnityEvent();
            }

            return _onDayStarted;
        }
    }
    /// <summary>
    /// Saves, shows the weather popup for the new day, shows the newsletter popup on day 3 of a
    /// convention demo, and sends the analytics new-day event when that integration exists.
    /// </summary>
    public void StartDay()
    {
        TPSingleton<SaveManager>.Get(false).Save(!TPSingleton<Logic>.Get(false)._DifficultySettings._IronMan, true);

        TPSingleton<Logic>.Get(false).PopupsRef.WeatherPopup.Display();

        if(TPSingleton<DemoManager>.Get(true) != null && TPSingleton<DemoManager>.Get(false)._Convention && _DayNumber == 3)
        {
            TPSingleton<DemoManager>.Get(false).DisplayNewsletterPopup();
        }

        if (TPSingleton<UnityAnalyticsIntegration>.Get(true))
        {
            TPSingleton<UnityAnalyticsIntegration>.Get(false).SendNewDayEvent();
        }
    }

    private UnityEvent _onFinishedAutoExploringRooms;
    public UnityEvent _OnFinishedAutoExploringRooms
    {
        get
        {
            if (_onFinishedAutoExploringRooms == null)
            {
                _onFinishedAutoExploringRooms = new UnityEvent();
            }

            return _onFinishedAutoExploringRooms;
        }
    }


    private UnityEvent _onNightStarted;
    public UnityEvent _OnNightStarted
    {
        get
        {
            if (_onNightStarted == null)
            {
                _onNightStarted = new UnityEvent();
            }

            return _onNightStarted;
        }
    }
    
    private DayTimeEvent _onDayTimeChanged;
    public DayTimeEvent _OnDayTimeChanged
    {
        get
        {
            if (_onDayTimeChanged == null)
            {
                _onDayTimeChanged = new DayTimeEvent();
            }

            return _onDayTimeChanged;
        }
    }

    #endregion


    /// <summary>
    /// Runs the whole night. Fade out, prepare the night scene and fade in; play the night steps
    /// unless the debug skip is set; then fade out, prepare the day and start it, or end a demo
    /// that reaches its last day.
    /// </summary>
    public IEnumerator EndDay()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("__________END OF THE DAY__________", this);
        }

        GameFlag curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_EndDay");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }

        // Looked up once and passed to the night preparation, weather and night steps that drive
        // its light.
        NightFireCampEntity _nightFireCamp = TPSingleton<Logic>.Get(false).GetCampEntity("NightFireCamp") as NightFireCampEntity;



        TPSingleton<Logic>.Get(false).HideAllPopups();

		// Night music and the "No Ambient" mixer snapshot both fade over 1.5 seconds, matching the
		// screen fade that follows.
		TPSingleton<SoundManager>.Get(false).StartCoroutine( TPSingleton<SoundManager>.Get(false).ChangeMusicSourcePlaylistWithFades((int)DayAndNightSnapshotsLoopedManager.Playlist.NIGHT_FIRE_CAMP, 1.5f, 1.0f));
		TPSingleton<SoundManager>.Get(false).TransitionToAudioMixerSnapshot("No Ambient", 1.5f);

		//Fade
		yield return TPSingleton<Logic>.Get(false).ScreenFade(false, 1.5f);

        // The night scene is only set up once the room has finished loading behind the faded
        // screen.
        while(!TPSingleton<Logic>.Get(false).RoomIsLoaded)
        {
            yield return null;
        }

        PrepareCampForNight(_nightFireCamp);

        //Unfade
		yield return TPSingleton<Logic>.Get(false).ScreenFade(true, 1.5f);

        // Read once the night has been prepared but before the weather and night effects lower the
        // fire, so the achievement below depends on the fire level when the night begins.
        bool nightWithoutFire = TPSingleton<FireIntensityManager>.Get(false).Value <= 0.0f;

        //Outside screen effects
        if (!CustomDebug.skipNight)
        {
            yield return PlayNightDialogues();

            //The night display should really be managed by Logic (like most other diplay screens !) However its CampHUD being quite different from the other screens, this adaptation would require quite alot of refactoring. This is relatively quickest.
            TPSingleton<EffectsLog>.Get(false).FlushDynamicLog();
            TPSingleton<Logic>.Get(false).CampHudMiscRef.NightTimeArhContainer.SetActive(true);
            
            // Cached 0.8 second pause between the night dialogues and the first night step.
            yield return _inBetweenNightStepsDelay;
            
            yield return ApplyWeatherEffects(_nightFireCamp);

            yield return ApplyDayEffects();

            yield return ShareTheWater();
            yield return ShareTheFood();

            yield return ApplyTraitEffects();

            yield return ApplyNightEffects(_nightFireCamp);

            // A null title hides the step title without showing a new one.
            yield return DisplayNightTimeStepTitle(null);
        }

        //End of the day screw-ups & UI Reset
        if (!TPSingleton<DemoManager>.Get(false)._Demo || _DayNumber < TPSingleton<DemoManager>.Get(false)._DemoEndDay -1 || TPSingleton<DemoManager>.Get(false)._DemoEndTimeOfDay != 0)
        {
            TPSingleton<SoundManager>.Get(false).StartCoroutine( TPSingleton<SoundManager>.Get(false).ChangeMusicSourcePlaylistWithFades(0, 1.5f, 1.0f));
        }
    	TPSingleton<SoundManager>.Get(false).TransitionToAudioMixerSnapshot("No Ambient", 1.5f);

        //Re-Fade
		yield return TPSingleton<Logic>.Get(false).ScreenFade(false, 1.5f);


        // Also moves time to slot 0, increments the day and raises the day-started event.
        PrepareCampForDay();

        if (!TPSingleton<DemoManager>.Get(false)._Demo || _DayNumber < TPSingleton<DemoManager>.Get(false)._DemoEndDay - 1 || TPSingleton<DemoManager>.Get(false)._DemoEndTimeOfDay != 0)
        {
            //Re-Unfade
            yield return TPSingleton<Logic>.Get(false).ScreenFade(true, 1.5f);
        }

        //Night without fire steam achievement
        if(TPSingleton<SteamStatsAndAchievements>.Get(true) && nightWithoutFire)
        {
            TPSingleton<SteamStatsAndAchievements>.Get(false).UnlockAchievement("Fails_03");
        }

        // Ends a demo that finishes on the morning of its end day, after saving, instead of
        // starting that day.
        if(TPSingleton<DemoManager>.Get(false)._Demo && _DayNumber >= TPSingleton<DemoManager>.Get(false)._DemoEndDay && TPSingleton<DemoManager>.Get(false)._DemoEndTimeOfDay == 0)
        {
            TPSingleton<SaveManager>.Get(false).Save(false, true);

            TPSingleton<Logic>.Get(false).GameOverInfos = DataGameOverInfos.CreateBadGameOverInfos(_DayNumber ,"Demo");
            yield return TPSingleton<Logic>.Get(false).GameOver(1.0f);

            yield break;
        }

        StartDay();
    }

    /// <summary>
    /// Called during an advance to walk the player through rooms explored in this sequence. It
    /// temporarily gives back the HUD and clears _AdvancingTime while the player is away from camp,
    /// then restores both.
    /// </summary>
    public IEnumerator AutoVisitRoomsJustExplored()
    {
        if(RoomsExploredDuringThisSequence.Count == 0)
        {
            yield break;
        }

        float delayBetweenVisits = 0.5f;
        yield return new WaitForSeconds(delayBetweenVisits);

        TPSingleton<HudDisplayManager>.Get(false).EnableHUD(true, false);
        _AdvancingTime = false;


        // Only the first room is opened here; the coroutine then waits for the player to return to
        // the camp room.
        AutoVisitNextRoomInList();

        yield return new WaitUntil( ()=> { return TPSingleton<Logic>.Get(false)._CurrentRoomIsCampRoom;});
        yield return new WaitForSeconds(delayBetweenVisits);

        // Restores the advance state that was cleared above, so the rest of AdvanceTime runs with
        // the HUD hidden again.
        _AdvancingTime = true;
        TPSingleton<HudDisplayManager>.Get(false).EnableHUD(false, false);
    }
    public void AutoVisitNextRoomInList()
    {
        // An empty list or a null first entry does nothing.
        if(RoomsExploredDuringThisSequence.Count == 0 || RoomsExploredDuringThisSequence[0] == null)
        {
            return;
        }

        RoomsExploredDuringThisSequence[0].GoToThisRoom();
    }

    public void RemoveRoomIfInMyList(Room room)
    {
        // The event fires only when the room was actually in the list and its removal emptied it;
        // removing an unknown room, or removing from an already empty list, does not fire it.
        if(RoomsExploredDuringThisSequence.Remove(room) && RoomsExploredDuringThisSequence.Count == 0)
        {
            _OnFinishedAutoExploringRooms.Invoke();
        }
    }

    /// <summary>
    /// Switches the camp to its night setup: night ambience and mixer snapshot, night screen,
    /// characters moved through the characters manager, fire light, camera position and night HUD.
    /// It ends by raising the night-started event.
    /// </summary>
    private void PrepareCampForNight(NightFireCampEntity nightFireCampEntity)
    {
    	TPSingleton<Logic>.Get(false).CampRoom.ChangeRoomTypeAmbientSfx(_nightRoomTypeAmbientClip);
        // Fails if the weather value is outside the clip array.
        TPSingleton<Logic>.Get(false).CampRoom.ChangeWeatherAmbientSfx(_nightWeatherAmbientClips[(int)_WeatherManager.Weather]);
		TPSingleton<SoundManager>.Get(false).TransitionToAudioMixerSnapshot("Normal", 1);

		TPSingleton<Logic>.Get(false).CampRoom._NightTimeScreenTr.gameObject.SetActive(true);
        TPSingleton<CharactersManager>.Get(false).BackupAllSlotsAndGoToFireCamp(false);

        // Cached for the title and food-sharing refreshes until PrepareCampForDay clears it.
        _nightActiveArhs = TPSingleton<Logic>.Get(false).CampHudMiscRef.NightTimeArhContainer.GetComponentsInChildren<ARH_Slot_NightFireCamp>();
        
        nightFireCampEntity.StartLightEffect();
        // Connects the fire light to the fire intensity event; the weather and night fire steps
        // detach it and then restore it through DisplayDleAndTweenLight.
        nightFireCampEntity.SetFireIntensityChangedEvent(TPSingleton<FireIntensityManager>.Get(false)._OnFireIntensityChanged);

        TPSingleton<ParallaxScrollingCam>.Get(false).GoToPosition(TPSingleton<Logic>.Get(false).CampRoom._NightTimeScreenTr.position);

        if(_daytimeAmbientVisualsContainer != null)
        {
            _daytimeAmbientVisualsContainer.SetActive(false);
        }

        TPSingleton<HudDisplayManager>.Get(false).SetupNightHUD(true);

        _OnNightStarted.Invoke();
    }

    /// <summary>
    /// Plays every mandatory dialogue for the night, each one preceded by the delay. One more
    /// normal dialogue follows only when there was no mandatory list or at most one mandatory
    /// dialogue; with two, the normal one is skipped.
    /// </summary>
    private IEnumerator PlayNightDialogues(float delayBetweenDials = 0.8f)
    {
        WaitForSeconds delay = new WaitForSeconds(delayBetweenDials);

        List<DataNightDialogue> mandatoryDials = DataNightDialogues.GetMandatoryDialoguesForThisNight();
        bool normalDialCanBePlayed = true;
        if(mandatoryDials != null)
        {
            // Decided before the loop, which empties the returned list.
            normalDialCanBePlayed = mandatoryDials.Count <= 1;

            while (mandatoryDials.Count > 0)
            {
                yield return delay;
                yield return mandatoryDials[0].Play();
                mandatoryDials.RemoveAt(0);
            }
        }

        if(!normalDialCanBePlayed)
        {
            yield break;
        }

        DataNightDialogue normalDial = DataNightDialogues.GetOneNormalDialogueForThisNight();
        if(normalDial != null)
        {
            yield return delay;
            yield return normalDial.Play();
        }
    }

    /// <summary>
    /// Same pattern as the night dialogues, with one difference: any mandatory dialogue suppresses
    /// the normal one, because this branch requires a count above 0, so the assignment is false.
    /// Without mandatory dialogues, a waiting animosity dialogue takes the normal dialogue's place.
    /// </summary>
    private IEnumerator PlayMidDayDialogues(float delayBetweenDials = 0.8f)
    {
        WaitForSeconds delay = new WaitForSeconds(delayBetweenDials);

        List<DataNightDialogue> mandatoryDials = DataNightDialogues.GetMandatoryDialoguesForThisMidDay();
        bool normalDialCanBePlayed = true;
        if(mandatoryDials != null && mandatoryDials.Count > 0)
        {
            normalDialCanBePlayed = mandatoryDials.Count <= 0;

            while (mandatoryDials.Count > 0)
            {
                yield return delay;
                yield return mandatoryDials[0].Play();
                mandatoryDials.RemoveAt(0);
            }
        }
        else if(TPSingleton<Logic>.Get(false)._Animosity._IsAnAnimosityDialWaitingToBePlayed)
        {
            yield return TPSingleton<Logic>.Get(false)._Animosity.TryPlayAnimosityDialogue();
            normalDialCanBePlayed = false;
        }

        // The animosity queue is updated whichever branch ran, including when nothing was played.
        TPSingleton<Logic>.Get(false)._Animosity.UpdateAnimosityDialoguesQueue();

        if(!normalDialCanBePlayed)
        {
            yield break;
        }

        DataNightDialogue normalDial = DataNightDialogues.GetOneNormalDialogueForThisMidDay();
        if(normalDial != null)
        {
            yield return delay;
            yield return normalDial.Play();
        }
    }

    /// <summary>
    /// Sunny weather applies nothing and shows no step title. Other weather applies fatigue, then
    /// depression, then a fire decrease, each followed by its effects log display. Storm also marks
    /// camp entities for the next camp actions.
    /// </summary>
    private IEnumerator ApplyWeatherEffects(NightFireCampEntity nightFireCampEntity)
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("__ Applying weather effects ___", this);
        }

		if(_weatherManager.Weather == E_Weather.Sun)
        {
            yield break;
        }

        //Weather has been chosen on the morning

        yield return DisplayNightTimeStepTitle("Night_WeatherEffects");

    	// Reset again at the end, so the following steps start from the same log mode.
    	TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
    	
    	_weatherManager.ApplyFatigueEffects();
        yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(true, DleHideDelay);

        _weatherManager.ApplyDepressionEffects();        
        yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(true, DleHideDelay);

        // Detached so that the fire change made next does not reach the light directly;
        // DisplayDleAndTweenLight reconnects the light to the log animation and then back to the
        // fire intensity event.
        nightFireCampEntity.SetFireIntensityChangedEvent(null);
        _weatherManager.ApplyFireDecreaseOverNight();
        yield return DisplayDleAndTweenLight(nightFireCampEntity);

        // The storm targets every built camp entity that has a condition: its special action lowers it in the next camp actions
        if(_weatherManager.Weather == E_Weather.Storm)
        {
            foreach(CampEntity campEntity in TPSingleton<Logic>.Get(false).CampRoom.CampEntitiesExecutionOrder)
            {
                if(campEntity != null && campEntity._IsBuilt && campEntity.UsesConditionSystem)
                    campEntity.TargetedByStorm = true;
            }
        }

    	TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
    }
    /// <summary>
    /// Applies the hunger effect list to all characters and shows its log. It then applies night
    /// thirst to each living character and waits until every active thirst display has finished its
    /// tween.
    /// </summary>
    private IEnumerator ApplyDayEffects()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("___ Applying day effects ___", this);
        }

        List<CharacterEntity> characters = TPSingleton<CharactersManager>.Get(false)._Characters;

    	//Log Grey Title
        yield return DisplayNightTimeStepTitle("Night_DayEffects");

    	TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);

        //HUNGER CHANGE
        if(_NightStateEffectLists["Hunger"] != null)
        {
            _NightStateEffectLists["Hunger"].Execute(characters);
        }
        yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(true, DleHideDelay);

        //Thirst (animated by ThirstDisplay script "Refresh()" which is tweening)
        foreach(CharacterEntity character in characters)
        {
            if(character != null && !character._IsDead)
            {
                character.ApplyNightThirstEffects();
            }
        }

        // Only active displays are collected, so hidden displays neither animate nor hold up the
        // wait below.
        ThirstDisplay[] thirstDisplays = TPSingleton<Logic>.Get(false).CampHudMiscRef.NightTimeArhContainer.GetComponentsInChildren<ThirstDisplay>(false);
        float speedMult = TPSingleton<EffectsLog>.Get(false)._DLE_SpeedMult;
        foreach(ThirstDisplay display in thirstDisplays)
        {
            display.Refresh(_nightThirstChangeDuration / speedMult, _waitAfterNightThirstChange / speedMult);
        }
        // Polls every frame and leaves on the first frame where no display reports that it is
        // tweening.
        while(true)
        {
            bool tweening = false;

            foreach(ThirstDisplay display in thirstDisplays)
            {
                tweening |= display._Tweening;
            }

            if(!tweening)
            {
                break;
            }

            yield return null;
        }

        TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
    }

    private IEnumerator ShareTheWater()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("___ Share the water ___", this);
        }

        // Uses a 0.25 second pause after the title appears instead of the default 0.8.
        yield return DisplayNightTimeStepTitle("ShareTheWater", 0.25f);

        // The tutorial flag is cleared after the popup is shown and before the coroutine waits for
        // the popup to close.
        TPSingleton<Logic>.Get(false).PopupsRef.ShareTheWaterPopup.Display();

        GameFlag curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_WaitForShareTheWaterPopup");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }
        yield return TPSingleton<Logic>.Get(false).PopupsRef.ShareTheWaterPopup.WaitForClosure();
    }

    private IEnumerator ShareTheFood()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("___ Share the food ___", this);
        }

        yield return DisplayNightTimeStepTitle("ShareTheFood");

        TPSingleton<Logic>.Get(false).PopupsRef.ShareTheFoodPopup.Display();
        // State-impact previews switch to food-sharing mode while the popup is open and switch
        // back only after both the popup and the effects log display have finished.
        RefreshARHsStatesImpactForFoodSharing(true);

        GameFlag curTutoFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_WaitForShareTheFoodPopup");
        if(curTutoFlag != null && curTutoFlag.value)
        {
            curTutoFlag.value = false;
        }
        yield return TPSingleton<Logic>.Get(false).PopupsRef.ShareTheFoodPopup.WaitForClosure();

        yield return TPSingleton<EffectsLog>.Get(false).WaitUntilDisplayFinished();

        RefreshARHsStatesImpactForFoodSharing(false);
    }
    
    /// <summary>
    /// Applies trait-based changes for five states, then handles each fire-camp slot with a
    /// character in turn. The character's traits are updated, the weather's disease list is run on
    /// that character alone, and any resulting log is shown under the traits title.
    /// </summary>
    private IEnumerator ApplyTraitEffects()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("___ Applying traits effects ___", this);
        }

        NightFireCampEntity nightFireCamp = (NightFireCampEntity)TPSingleton<Logic>.Get(false).CampRoom.GetCampEntity("NightFireCamp");

        TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
        
        yield return ApplyTraitsNightStateChange( "Fatigue");
        yield return ApplyTraitsNightStateChange( "Hunger");

        yield return ApplyTraitsNightStateChange( "Sickness");
        yield return ApplyTraitsNightStateChange( "Injury");
        yield return ApplyTraitsNightStateChange( "Depression");
        
        // Fetched once and applied to each seated character separately; a null list means no
        // overnight disease check.
        DataUsableItemEffectList effectList = _weatherManager.GetDiseaseEffectList();

        if(_extendedDebug.Logs)
        {
            TPDebug.Log("___ Managing traits evolution ___", this);
        }

        //Getting traits evolution
        foreach(CampEntitySlot slot in nightFireCamp._Slots)
        {
            if(slot == null || slot._RealAssignedCharacter == null)
            {
                continue;
            }

            // A change in the traits list only shows the title; the title display skips repeated
            // requests with the same text.
            if(slot._RealAssignedCharacter._TraitsManager.UpdateTraits())
            {
                if(_extendedDebug.Logs)
                {
                    TPDebug.Log("--Traits list has changed (can be added or removed trait(s))", slot._RealAssignedCharacter);
                }

                //Log Grey Title
                yield return DisplayNightTimeStepTitle("Night_TraitsEffects");
            }

            //Persistant diseases
            if(effectList != null)
            {
                if(_extendedDebug.Logs)
                {
                    TPDebug.Log("--Check for overnight diseases", slot._RealAssignedCharacter);
                }

                effectList.Execute(new List<CharacterEntity>{ slot._RealAssignedCharacter });
            }

            // Effects from the trait update or the disease list are shown per character, right
            // after that character is processed.
            if(TPSingleton<EffectsLog>.Get(false)._HasLogs)
            {
                //Log Grey Title
                yield return DisplayNightTimeStepTitle("Night_TraitsEffects");
                yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog();
            }
        }

        TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
    }

    /// <summary>
    /// Rolls, for each slot with an assigned character, a random change inside the range its traits
    /// give for the state, and applies the changes only if at least one is non-zero. The title and
    /// log therefore appear only when something actually changes.
    /// </summary>
    private IEnumerator ApplyTraitsNightStateChange(string stateID)
    {
        NightFireCampEntity nightFireCamp = (NightFireCampEntity)TPSingleton<Logic>.Get(false).CampRoom.GetCampEntity("NightFireCamp");

        // Holds one roll per occupied slot, in slot order, so that every roll is known before
        // anything is applied.
        List<float> stateChanges = new List<float>();
        bool stateChangeHappened = false;
        foreach(CampEntitySlot slot in nightFireCamp._Slots)
        {
            if(slot == null || slot._RealAssignedCharacter == null)
            {
                continue;
            }

            Vector2 stateChange = slot._RealAssignedCharacter._TraitsManager.GetNightStateChange(stateID);
            // The float overload of Random.Range includes both ends, so the range (0, 0) always
            // rolls 0.
            stateChanges.Add(UnityEngine.Random.Range(stateChange.x, stateChange.y));
            stateChangeHappened |= stateChanges[stateChanges.Count-1] != 0;
        }

        if(stateChangeHappened)
        {
            //Log Grey Title
            yield return DisplayNightTimeStepTitle("Night_TraitsEffects");

            // d counts only occupied slots to stay aligned with stateChanges. For slots [A, empty,
            // B], i = 0 uses d = 0 and i = 2 uses d = 1.
            for(int i = 0, d = 0; i < nightFireCamp._Slots.Count; i++)
            {
                if(nightFireCamp._Slots[i] != null && nightFireCamp._Slots[i]._RealAssignedCharacter != null)
                {
                    nightFireCamp._Slots[i]._RealAssignedCharacter.AddToStateValueFromId(stateID, stateChanges[d]);
                    d++;
                }
            }
            yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(true, DleHideDelay);
        }
    }

    /// <summary>
    /// Applies night fatigue and depression to all characters, then the fire decrease. It then runs
    /// the overnight behaviour of each built hunting, dryer, crop and pen entity, shows the rotten
    /// food popup when there is rotten food, and applies condition and attrition to each active
    /// camp entity.
    /// </summary>
    private IEnumerator ApplyNightEffects(NightFireCampEntity nightFireCampEntity)
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("___Start applying night effects___", this);
        }

        List<CharacterEntity> characters = TPSingleton<CharactersManager>.Get(false)._Characters;

        //Log Grey Title
        yield return DisplayNightTimeStepTitle("Night_NightEffects");

    	TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
        
        if(_NightStateEffectLists["Fatigue"] != null)
        {
            _NightStateEffectLists["Fatigue"].Execute(characters);
        }
        yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(true, DleHideDelay);
        
        if(_NightStateEffectLists["Depression"] != null)
        {
            _NightStateEffectLists["Depression"].Execute(characters);
        }
        yield return TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(true, DleHideDelay);


        //Fire Decrease
        if(_FireOverNightEffectList != null)
        {
            nightFireCampEntity.SetFireIntensityChangedEvent(null);
            _FireOverNightEffectList.Execute();
            yield return DisplayDleAndTweenLight(nightFireCampEntity);
        }
        else
        {
            TPDebug.LogError("_FireOverNightEffectList is null");
        }


        CampEntity campEntity = null;


        //ShutDown Traps
        campEntity = TPSingleton<Logic>.Get(false).GetCampEntity("Hunting");
        if(campEntity != null && campEntity._IsBuilt)
        {
            TPSingleton<Logic>.Get(false).PopupsRef.HuntingPopup.TrapsLiveTheirOwnLife();
        }


        //Dry Meat
        campEntity = TPSingleton<Logic>.Get(false).GetCampEntity("MeatDryer");
        if(campEntity != null && campEntity._IsBuilt)
        {
            TPSingleton<Logic>.Get(false).PopupsRef.DryerPopup.SlotsLiveTheirOwnLife();
        }


        //Grow Crops
        campEntity = TPSingleton<Logic>.Get(false).GetCampEntity("Crops");
        if(campEntity != null && campEntity._IsBuilt)
        {
            TPSingleton<Logic>.Get(false).PopupsRef.GardenPopup.ApplyNightEffects();
        }


        //Feed Animals
        campEntity = TPSingleton<Logic>.Get(false).GetCampEntity("Pens");
        if(campEntity != null && campEntity._IsBuilt)
        {
            TPSingleton<Logic>.Get(false).PopupsRef.PensPopup.ApplyNightEffects();
        }


        //Rotten Food
        RottenFoodPopup rottenFoodPopup = TPSingleton<Logic>.Get(false).PopupsRef.RottenFoodPopup;
        // The popup is shown and waited for only when the computation reports rotten food.
        if(rottenFoodPopup.ComputeRottenFood())
        {
            rottenFoodPopup.Display();
            yield return rottenFoodPopup.WaitForClosure();
        }


        //Condition & Attrition
        CampEntity[] campEntities = TPSingleton<Logic>.Get(false).CampRoom.CampEntitiesExecutionOrder;
        for(int i = 0; i < campEntities.Length; i++)
        {
            // Null entries and entities whose GameObject is inactive in the hierarchy get neither
            // condition nor attrition changes.
            if(campEntities[i] == null || !campEntities[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            campEntities[i].ApplyNightConditionChange();
            campEntities[i].ApplyNightAttritionChange();
        }

    	TPSingleton<EffectsLog>.Get(false).SetDynamicLogToNormalMode(true);
    }

    /// <summary>
    /// Undoes the night setup and starts the next day. It clears the night ambience, stops the fire
    /// light, moves the characters back, hides the night screen and night HUD, and computes new
    /// weather. It then moves time to slot 0, increments the day and raises the day-started event.
    /// </summary>
    private void PrepareCampForDay()
    {
    	TPSingleton<Logic>.Get(false).CampRoom.ChangeRoomTypeAmbientSfx(null);
        TPSingleton<Logic>.Get(false).CampRoom.ChangeWeatherAmbientSfx(null);
        // Runs before the increment below, so this demo test matches the one in EndDay that skips
        // the day music.
        if (!TPSingleton<DemoManager>.Get(false)._Demo || _DayNumber < TPSingleton<DemoManager>.Get(false)._DemoEndDay - 1 || TPSingleton<DemoManager>.Get(false)._DemoEndTimeOfDay != 0)
        {
            TPSingleton<SoundManager>.Get(false).TransitionToAudioMixerSnapshot("Normal", 1);
        }

        NightFireCampEntity nightFireCamp = TPSingleton<Logic>.Get(false).GetCampEntity("NightFireCamp") as NightFireCampEntity;
        if(nightFireCamp != null)
        {
            nightFireCamp.StopLightEffect();
        }

        // The same characters manager call as in PrepareCampForNight, with true instead of false.
        TPSingleton<CharactersManager>.Get(false).BackupAllSlotsAndGoToFireCamp(true);
        _nightActiveArhs = null;

        if(_daytimeAmbientVisualsContainer != null)
        {
            _daytimeAmbientVisualsContainer.SetActive(true);
        }
        TPSingleton<ParallaxScrollingCam>.Get(false).Reinit();

        TPSingleton<Logic>.Get(false).CampHudMiscRef.NightTimeArhContainer.SetActive(false);

        TPSingleton<Logic>.Get(false).CampRoom._NightTimeScreenTr.gameObject.SetActive(false);

        TPSingleton<HudDisplayManager>.Get(false).SetupNightHUD(false);
        
        // The new weather is computed before time is reset, so the sky and LUT chosen by the
        // instantaneous advance already use it.
        _weatherManager.ComputeDayWeather();

        // The coroutine runs up to its first yield before the increment below, so that part still
        // sees the previous day number.
        StartCoroutine(AdvanceTime(true));

        //Day End-Up
        _DayNumber++;

        _OnDayStarted.Invoke();
    }

    /// <summary>
    /// Starts the current effects log display without waiting for it. While a log entry is playing,
    /// the fire light follows that entry's tweened value and the coroutine waits until the display
    /// ends. The light is then reconnected to the fire intensity event, also when nothing was
    /// playing.
    /// </summary>
    private IEnumerator DisplayDleAndTweenLight(NightFireCampEntity nightFireCampEntity)
    {
        StartCoroutine(TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(false, -1f));

        if(TPSingleton<EffectsLog>.Get(false)._IsPlayingDLE)
        {
            nightFireCampEntity.SetFireIntensityChangedEvent(TPSingleton<EffectsLog>.Get(false)._CurrentDLE._TweenedValueChanged);
            yield return TPSingleton<EffectsLog>.Get(false).WaitUntilDisplayFinished();
        }

        nightFireCampEntity.SetFireIntensityChangedEvent(TPSingleton<FireIntensityManager>.Get(false)._OnFireIntensityChanged);
    }

    protected Tweener _dayTimeVisualsTweener;
    /// <summary>
    /// Starts a linear tween that adds offset to DayTimeBlendValue over duration and returns at
    /// once, so the tween runs on its own.
    /// </summary>
    public IEnumerator AdvanceTimeVisuals(float offset, float duration)
    {
        // Completing the previous tween first applies its end value, so the relative tween starts
        // from where the last one would have ended. For example, with a value of 0.2 and an
        // earlier +0.3 still running, completion gives 0.5 and an offset of 0.4 then tweens to
        // 0.9.
        if(_dayTimeVisualsTweener != null)
        {
            _dayTimeVisualsTweener.Complete();
        }

        _dayTimeVisualsTweener = DOTween.To(()=> DayTimeBlendValue, v => DayTimeBlendValue = v, offset, duration)
          .SetRelative()
          .SetId("DayTimeVisuals")
          .SetEase(Ease.Linear)
          ;

        yield break;
    }
    
    /// <summary>
    /// Reapplies every time-of-day visual for the current slot and raises the day-time event with
    /// the slot number.
    /// </summary>
    public void ApplyTimeOfDayChanges()
    {
        if(_extendedDebug.Logs)
        {
            Debug.Log(string.Format("_TimeOfDay changed, applying resulting effects."), this);
        }
        
        // Setting the blend to 0 shows the current slot's sky and LUT fully, with none of the next
        // slot's.
        DayTimeBlendValue = 0.0f;

        ApplyDayTimeSkyVisuals();
        ApplyDayTimeLUT();

        _OnDayTimeChanged.Invoke(_TimeOfDay);
    }

    /// <summary>
    /// The main renderer gets the current slot's sky, and the blend renderer gets the next slot's
    /// sky, which the blend fades in.
    /// </summary>
    public void ApplyDayTimeSkyVisuals()
    {
        SkyRenderer.sprite = TPSingleton<Logic>.Get(false).CurrentRoom.GetSkyForWeatherAndDayTime(_weatherManager.Weather, _TimeOfDay);
        SkyBlendRenderer.sprite = TPSingleton<Logic>.Get(false).CurrentRoom.GetSkyForWeatherAndDayTime(_weatherManager.Weather, _NextTimeOfDay);
    }

    public void ApplyDayTimeLUT()
    {
        DayTimeCamFilter.LutTexture = TPSingleton<Logic>.Get(false).CurrentRoom.GetLutForWeatherAndDayTime(_weatherManager.Weather, _TimeOfDay);
        DayTimeCamFilter.LutBlendTexture = TPSingleton<Logic>.Get(false).CurrentRoom.GetLutForWeatherAndDayTime(_weatherManager.Weather, _NextTimeOfDay);
        // Uses the field directly, so it keeps the current blend without re-running the sky alpha
        // update.
        DayTimeCamFilter.BlendAmount = _dayTimeBlendValue;
    }

	/// <summary>
	/// A single value drives both the camera LUT blend and the sky alpha, keeping the two
	/// transitions in step.
	/// </summary>
	public float DayTimeBlendValue
	{
		get {return _dayTimeBlendValue;}
		set
		{
			_dayTimeBlendValue = value;

			DayTimeCamFilter.BlendAmount = _dayTimeBlendValue;

			SkyBlendAmount = _dayTimeBlendValue;
		}
	}
    /// <summary>
    /// Stored as the inverse of the main sky's alpha. A blend of 0.3 sets the alpha to 0.7 and
    /// reads back as 0.3; values outside 0..1 are clamped.
    /// </summary>
    public float SkyBlendAmount
    {
        get
        {
            return 1.0f - SkyRenderer.color.a;
        }
        protected set
        {
            SkyRenderer.color = new Color(SkyRenderer.color.r, SkyRenderer.color.g, SkyRenderer.color.b , Mathf.Clamp01(1.0f - value));
        }
    }

    /// <summary>
    /// Shows a localized night step title, hiding the previous one first after the step delay. A
    /// null or empty ID only hides the title. Requesting the text already shown does nothing. A
    /// negative delay waits the default 0.8 seconds after the title appears, zero waits nothing,
    /// and a positive delay waits that many seconds.
    /// </summary>
    public IEnumerator DisplayNightTimeStepTitle(string locId, float overridePostAppearDelay = -1f)
    {
        if(!string.IsNullOrEmpty(locId))
        {
            locId = Localization.Get(locId);
        }

        // The comparison uses the localized text, so repeated requests for the same step are
        // ignored without replaying the animation.
        if(locId == _nightTimeStepsTitle.text)
        {
            yield break;
        }

        if(_NightTimePhasesTitleAnim._IsDisplayed)
        {
            yield return _inBetweenNightStepsDelay;
            yield return _NightTimePhasesTitleAnim.Display(false);
        }
        _nightTimeStepsTitle.text = locId;
        if(!string.IsNullOrEmpty(locId))
        {
            // The previews shown by the fire-camp slots are refreshed each time a new step title
            // appears.
            RefreshARHsStatesImpact();

            yield return _NightTimePhasesTitleAnim.Display(true);

            if(overridePostAppearDelay < 0)
            {
                yield return _inBetweenNightStepsDelay;
            }
            else if(overridePostAppearDelay > 0)
            {
                yield return new WaitForSeconds(overridePostAppearDelay);
            }
        }
    }
    
    public Sprite _SkySprite
    {
        get
        {
            return SkyRenderer.sprite;
        }
    }
    public Texture _LutTexture
    {
        get
        {
            return DayTimeCamFilter.LutTexture;
        }
    }


    /// <summary>
    /// Slot displays found in PrepareCampForNight. While this is null, as it is during the day,
    /// both refresh methods do nothing.
    /// </summary>
    protected ARH_Slot_NightFireCamp[] _nightActiveArhs;
    private void RefreshARHsStatesImpact()
    {
        if(_nightActiveArhs == null)
        {
            return;
        }

        foreach(ARH_Slot_NightFireCamp arh in _nightActiveArhs)
        {
            arh.RefreshContentStatesImpact();
        }
    }
    private void RefreshARHsStatesImpactForFoodSharing(bool enable)
    {
        if(_nightActiveArhs == null)
        {
            return;
        }

        foreach(ARH_Slot_NightFireCamp arh in _nightActiveArhs)
        {
            arh.RefreshContentStatesImpactForFoodSharing(enable);
        }
    }

    public void AdvanceTimeCallback()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("__________ADVANCING TIME__________", this);
        }
        StartCoroutine(AdvanceTime());
    }
    /// <summary>
    /// Pushes the stored blend value to the LUT and the sky without changing it.
    /// </summary>
    public void OnDayTimeVisualsTweenerUpdate()
    {
        DayTimeCamFilter.BlendAmount = _dayTimeBlendValue;
        SkyBlendAmount = _dayTimeBlendValue;
    }

    /// <summary>
    /// Assigns through both setters, so the labels and the tribute time are refreshed too. The
    /// visuals are not reapplied here; Init does that.
    /// </summary>
    public void Load(int dayNumber, int timeOfDay)
    {
        _DayNumber = dayNumber;
        _TimeOfDay = timeOfDay;
    }

    /// <summary>
    /// Links the night fatigue and depression lists to the "Shelter" camp entity; a null lookup
    /// result is stored as it is.
    /// </summary>
    public void InitShelterEffects()
    {
        //Default shelter effects
        CampEntity shelter = TPSingleton<Logic>.Get(false).GetCampEntity("Shelter");

        if(_NightStateEffectLists["Fatigue"] != null)
        {
            _NightStateEffectLists["Fatigue"].AssociatedCampEntity = shelter;
        }

        if(_NightStateEffectLists["Depression"] != null)
        {
            _NightStateEffectLists["Depression"].AssociatedCampEntity = shelter;
        }
    }

    /// <summary>
    /// Assigning each property to itself re-runs its setter, which rewrites the day and time labels
    /// with the current localization.
    /// </summary>
    void OnLocalize()
    {
        _DayNumber = _DayNumber;
        _TimeOfDay = _TimeOfDay;
    }

    void OnWeatherTooltip(bool show)
    {
        _weatherManager.OnTooltip(show);
    }



    /// <summary>
    /// Cached and reused by the night steps, so repeated waits do not allocate a new WaitForSeconds
    /// each time.
    /// </summary>
    protected WaitForSeconds _inBetweenNightStepsDelay = new WaitForSeconds(0.8f);



	protected override void Awake ()
	{
		base.Awake();

        RoomsExploredDuringThisSequence = new List<Room>();

        // Lists are looked up once here; an ID that resolves to nothing leaves a null value under
        // its key, which each night step checks.
        _NightStateEffectLists = new Dictionary<string , DataUsableItemEffectList>()
        {
            { "Hunger" , DataLookup.GetEffectsList(_nightHungerEffectListID) },
            { "Fatigue" , DataLookup.GetEffectsList(_nightFatigueEffectListID) },
            { "Depression" , DataLookup.GetEffectsList(_nightDepressionEffectListID) },
        };
        _FireOverNightEffectList = DataLookup.GetEffectsList(_fireOverNightEffectId);

        // Falls back to searching under the camera filter when no generator is assigned, and logs
        // an error if none is found there.
        if(_maskGenerator == null)
        {
            _maskGenerator = DayTimeCamFilter.GetComponentInChildren<LutMaskGenerator>();
            if(_maskGenerator == null)
            {
                TPDebug.LogError("LutMaskGenerator not found in DayManager", this);
            }
        }
        // The generator's GameObject is switched on if it was inactive.
        if(_maskGenerator != null && !_maskGenerator.gameObject.activeSelf)
        {
            _maskGenerator.gameObject.SetActive(true);
        }
	}
	
    
    /// <summary>
    /// Sets defaults when no saved values exist: day 1 when the day is 0 or less, and slot 0 while
    /// the time is still the initial -1. A game that was not loaded starts with sunny weather. Then
    /// the tribute manager is initialised, the visuals are applied and the shelter effects are
    /// linked.
    /// </summary>
    public override void Init()
    {
        base.Init();

        _WeatherManager.Init();

        if(_DayNumber <= 0)
        {
            _DayNumber = 1;
        }

        if(_TimeOfDay < 0)
        {
            _TimeOfDay = 0;
        }

        if (!TPSingleton<SaveManager>.Get(false)._LoadedGame)
        {
            _weatherManager.Weather = E_Weather.Sun;
        }


        _tributeManager.Init();

        ApplyTimeOfDayChanges();

        InitShelterEffects();
    }


    protected override void DebugInputs()
    {
        base.DebugInputs();

        if(Input.GetKeyDown(KeyCode.PageDown))
        {
            _DayNumber++;
        }

        if(Input.GetKeyDown(KeyCode.W))
        {
            // Cycles through every weather value and wraps to the first. With four values, the
            // last one (3) becomes 0.
            _weatherManager.Weather = (E_Weather)( ((int)_weatherManager.Weather +1) %(TPHelpers.HighestValueInEnumAsIndex<E_Weather>() +1) );
            ApplyTimeOfDayChanges();
        }

        if(Input.GetKeyDown(KeyCode.X))
        {
            if(_IsNight)
            {
                return;
            }
            // Cycles only through the daytime slots 0 to 2 (2 becomes 0) and does nothing at
            // night, so this key never reaches night.
            _TimeOfDay = (_TimeOfDay +1) %3;
            ApplyTimeOfDayChanges();
        }
    }



    [ContextMenu("Set TimeOfDay")]
    protected void SetTimeOfDayDbg()
    {
        // Ignored at night and for values above 3.
        if(_IsNight || CustomDebug.TimeOfDay > 3)
        {
            return;
        }

        _TimeOfDay = CustomDebug.TimeOfDay;
        ApplyTimeOfDayChanges();
    }

    [ContextMenu("Set Weather")]
    protected void SetWeatherDbg()
    {
        _weatherManager.Weather = CustomDebug.weather;
        ApplyTimeOfDayChanges();
    }

    [ContextMenu("Next Tribute")]
    void NextTribute()
    {
        _tributeManager.NextTribute();
    }

    [ContextMenu("OnDayStarted Invoke")]
    void DBG_OnDayStartedInvoke()
    {
        _OnDayStarted.Invoke();
    }

    /// <summary>
    /// Debug values read by EndDay (skipNight) and by the two context-menu setters (TimeOfDay and
    /// weather).
    /// </summary>
    [Serializable]
    public class DayManagerDebug
    {
        public bool skipNight;

        [Tooltip("0 = Morning\n1 = Afternoon\n2 = Evening")]
        public int TimeOfDay;

        public E_Weather weather;
    }
    public DayManagerDebug CustomDebug;
}
