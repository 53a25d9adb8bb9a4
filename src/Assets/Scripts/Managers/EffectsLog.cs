/*
 * Queues dynamic log entries and plays them through coroutines, either one after another or all at
 * once, then clears the queue. A click during playback can switch to skip mode. Skip mode finishes
 * the running entry's tween and makes every later duration read return its skip value. Normal
 * durations are divided by the speed multiplier from SettingsManager. TweenForType lets entries
 * build appear and disappear tweens from the configured types and eases through TweenHelper. Debug
 * keys build test entries and play them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EffectsLog : TPSingleton<EffectsLog>
{

	[System.Serializable]
	public class EffectsLogDebug
	{
		public enum DLE_Type
		{
			CharacterState,
			CharacterSkill,
			GiveFire,
			GiveWater,
			CampEntityCondition,
			GiveItem,
			OpinionChange,
			GiveTrait,
			HealTrait,
			Exploration
		}
		
		public DLE_Type Dle_Type;
		public string TargetEntity;
		[Tooltip("Give item : new item quantity \nHealTrait : <0 = heal fail et >0 = heal succeed \nOpinion Change : value to add")]public int StartValue;
		public KeyCode KeyToPress = KeyCode.Tab;
		public int EndValue = 10;
		[Tooltip("Heal trait and give trait : trait to add/remove/heal \nChar state and skill : skill/state ID \nGive Water : potable for potable water else it is not potable water")]public string AdditionalId = "DLE_String param";
		public int Stack = 1;

	}
	
	
	#region PARAMS
	
		#region TWEEN VALUES
		
			/// <summary>
			/// Appear and disappear durations are divided by the speed multiplier. In skip mode the
			/// transition skip duration replaces them unchanged.
			/// </summary>
			[Header("Transition between DLEs params")]
			[SerializeField]protected float _dleAppearDuration = 2;
			[SerializeField]private TweenType _appearType = TweenType.Fade;
			[SerializeField]protected float _dleDisappearDuration = 1;
			[SerializeField]protected TweenType _disappearType = TweenType.Fade;
			[SerializeField]protected float _dleTransitionSkipDuration = 1;
			[SerializeField][Tooltip("Default ease type for appear tween")]protected Ease _easeAppear;
			[SerializeField][Tooltip("Default ease type for disappear tween")]protected Ease _easeDisappear;
			
			
			public TweenType _AppearType { get { return _appearType; } }
			public TweenType _DisappearType { get { return _disappearType; } }
		
		#endregion
		
		#region SKIP MODE
			
			[SerializeField][Space(15)]protected GameObject _clickToSkipModeGO;
			/// <summary>
			/// Set by a click during playback. While it is true, the duration properties below
			/// return their skip values.
			/// </summary>
			public bool _DynamicLogSkipMode { get; protected set; }
			/// <summary>
			/// Gates SetDynamicLogToSkipMode. It opens when normal mode starts and closes once skip
			/// mode is entered or playback ends.
			/// </summary>
			private bool _canSetToSkipMode;
			/// <summary>
			/// Set only when playback starts while the dialogue popup is visible. While it is
			/// non-null, the click feedback uses the popup's own click-to-continue.
			/// </summary>
			public Transform _DynamicLogInPopupContainer { get; protected set; }
			/// <summary>
			/// Copied onto each entry as it is queued, so a later change does not affect entries
			/// already in the list.
			/// </summary>
			public Transform TargetPosOverrideForDLE { get; set; }
		#endregion
		
		#region DYNAMIC LOG ENTRIES
		
			private List<DynamicLogEntry> _dynamicLogEntries = new List<DynamicLogEntry>();
			public bool _HasLogs { get { return _dynamicLogEntries.Count > 0; } }
			public bool _IsPlayingDLE { get; private set; }
			private DynamicLogEntry _currentDLE;
			public DynamicLogEntry _CurrentDLE { get { return _currentDLE; } }
			
			/// <summary>
			/// -1 means no custom wait. Any other value replaces the default wait before the speed
			/// multiplier is applied.
			/// </summary>
			private float _customWaitDuration;
		#endregion
	
	#endregion
	
	public EffectsLogDebug CustomDebug;
	
	
	
	
	
	/// <summary>
	/// Starts with skipping disabled and an empty queue.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		DynamicLogCanBeSkipped(false);
		FlushDynamicLog();
	}
	
	
	protected override void Update()
	{
		base.Update();
		
		// A click counts only during playback, and only at night, while the dialogue popup is
		// shown, or when no popup is open. SetDynamicLogToSkipMode applies its own guards on top.
		if(_IsPlayingDLE && Input.GetMouseButtonDown(0))
		{
			if(TPSingleton<DayManager>.Get(false)._IsNight || TPSingleton<Logic>.Get(false).PopupsRef.DialoguePopup._Visible || !TPSingleton<Logic>.Get(false).IsAnyPopupVisible)
			{
				SetDynamicLogToSkipMode();
			}
		}
	}
	
	
	#region TWEENS
	
	/// <summary>
	/// TweenType.Error means "use the default": the configured appear or disappear type is chosen
	/// by direction. The ease always follows the direction.
	/// </summary>
	public Tween TweenForType(GameObject target, TweenType type, bool isAppearing, float startValue, float endValue, float duration)
	{
		if(type == TweenType.Error)
			{
				return TweenHelper.GetTweenForType(target, isAppearing ? _AppearType : _DisappearType, startValue, endValue, EaseForTweenAppearType(isAppearing), duration);
			}
			
			else
			{
				return TweenHelper.GetTweenForType(target, type, startValue, endValue, EaseForTweenAppearType(isAppearing), duration);
			}
	}
	
	public Ease EaseForTweenAppearType(bool isAppearing)
	{
		return isAppearing ? _easeAppear : _easeDisappear;
	}
	
	#endregion
	
	/// <summary>
	/// Null entries and entries that would show nothing are dropped, so the queue holds only
	/// displayable ones.
	/// </summary>
	public void AddDynamicLogEntry(DynamicLogEntry entry)
	{
		if(entry == null || !entry._WillDisplay) return;
		entry.TargetPosOverride = TargetPosOverrideForDLE;
		_dynamicLogEntries.Add(entry);
	}
	
	
	/// <summary>
	/// Resets all playback state, including the popup container and the target override. It runs
	/// from Awake and at the end of every playback.
	/// </summary>
	public void FlushDynamicLog()
	{
		_IsPlayingDLE = false;
		TargetPosOverrideForDLE = null;
		_DynamicLogInPopupContainer = null;
		_dynamicLogEntries.Clear();
		_currentDLE = null;
		ResetCustomWaitDuration();
	}
	
	/// <summary>
	/// A call made while playing, or with nothing queued, ends at once. The count is re-read on
	/// each pass, so entries appended during playback are still reached before the final flush.
	/// </summary>
	public IEnumerator DisplayCurrentDynamicLog(bool allTogether = false, float customWaitDuration = -1, bool resetSkipMode = true)
	{
		if(_IsPlayingDLE || _dynamicLogEntries == null || _dynamicLogEntries.Count == 0) yield break;
		_IsPlayingDLE = true;
		if(TPSingleton<Logic>.Get(false).PopupsRef.DialoguePopup._Visible) _DynamicLogInPopupContainer = TPSingleton<Logic>.Get(false).PopupsRef.DialoguePopup._DlContainer;
		
		
		// With resetSkipMode false, an earlier skip stays in force and only the click feedback is
		// refreshed.
		if(resetSkipMode) SetDynamicLogToNormalMode();
		else DisplayDynamicLogCanBeSetToSkipModeFeedback(_canSetToSkipMode && !_DynamicLogSkipMode);
		
		_customWaitDuration = customWaitDuration;
		
		Dictionary<Entity, int> offsets = new Dictionary<Entity, int>();
		List<Coroutine> coroutines = new List<Coroutine>();
		
		// Simultaneous entries share the volume: with 4 entries each plays at 0.25. The volume is
		// set back to 1 after playback.
		if(allTogether) TPSingleton<SoundManager>.Get(false).DLEVolume = 1f/(float)(_dynamicLogEntries.Count);
		for(int i = 0; i < _dynamicLogEntries.Count; i++)
		{
			if(_dynamicLogEntries[i] == null)
				continue;
			
			if(allTogether)
			{
				// Offsets count entries per target. The first entry for an entity gets 0, the
				// second 1 and the third 2. An entry without a target uses 0 and logs an error.
				int offset = 0;
				if(_dynamicLogEntries[i]._targetEntity != null)
				{
					if(!offsets.ContainsKey(_dynamicLogEntries[i]._targetEntity))
					{
						offsets.Add(_dynamicLogEntries[i]._targetEntity, 0);
					}
					
					else offset = offsets[_dynamicLogEntries[i]._targetEntity];
					
					offsets[_dynamicLogEntries[i]._targetEntity] = offset + 1;
				}
				
				else
				{
					Debug.LogErrorFormat(this, "no targetEntity in dynamic log entry {0}", _dynamicLogEntries[i].ToString());
				}
				
				
				// The coroutine is started but not awaited, so all entries run in parallel.
				coroutines.Add(StartCoroutine(_dynamicLogEntries[i].Display(offset)));
				
				
				// Waiting starts only once the last entry has started. Awaiting coroutines that
				// have already finished returns at once, so the total wait matches the longest
				// entry.
				if(i == _dynamicLogEntries.Count - 1)
				{
					//Last coroutine to be created, wait for everything before returning
					foreach(Coroutine co in coroutines)
					{
						yield return co;
					}
				}
			}
			
			else
			{
				// Stored so skip mode can finish this entry's running tween.
				_currentDLE = _dynamicLogEntries[i];
				yield return StartCoroutine(_currentDLE.Display());
			}
		}
		
		TPSingleton<SoundManager>.Get(false).DLEVolume = 1f;
		DynamicLogCanBeSkipped(false);
		FlushDynamicLog();
	}
	
	/// <summary>
	/// Ignored when already skipping, when skipping is not allowed, or when nothing is playing.
	/// Closing the gate also hides the click feedback. In simultaneous playback no current entry is
	/// set, so only durations read afterwards change.
	/// </summary>
	public void SetDynamicLogToSkipMode()
	{
		if(_DynamicLogSkipMode || !_canSetToSkipMode || !_IsPlayingDLE)
			return;
		
		if(_extendedDebug.Logs) TPDebug.Log("Setting to Skip mode", this);
		_DynamicLogSkipMode = true;
		
		//Stop current DL if exists
		DynamicLogCanBeSkipped(false);
		if(_currentDLE != null) _currentDLE.FinishCurrentTweenInstantly();
	}
	
	/// <summary>
	/// Reopens the skip gate, which shows the click feedback if playback is running.
	/// </summary>
	public void SetDynamicLogToNormalMode(bool displaySkipFeedback = true)
	{
		if(_extendedDebug.Logs) TPDebug.Log("Setting back to normal mode", this);
		_DynamicLogSkipMode = false;
		
		DynamicLogCanBeSkipped(true);
	}
	
	public void ResetCustomWaitDuration()
	{
		_customWaitDuration = -1;
	}
	
	/// <summary>
	/// Hiding always goes ahead, but showing needs active playback. Without a popup container the
	/// standalone object is toggled; otherwise the dialogue popup's feedback is used.
	/// </summary>
	public void DisplayDynamicLogCanBeSetToSkipModeFeedback(bool display = true)
	{
		if(_clickToSkipModeGO == null || (display && !_IsPlayingDLE))
			return;
		
		if(_DynamicLogInPopupContainer == null)
		{
			_clickToSkipModeGO.SetActive(display);
		}
		
		else
		{
			TPSingleton<Logic>.Get(false).PopupsRef.DialoguePopup.DisplayClickToContinueFeedback(display);
		}
	}
	
	/// <summary>
	/// Feedback is shown only when skipping is allowed and skip mode is not already on.
	/// </summary>
	private void DynamicLogCanBeSkipped(bool canBeSkipped)
	{
		_canSetToSkipMode = canBeSkipped;
		DisplayDynamicLogCanBeSetToSkipModeFeedback(canBeSkipped && !_DynamicLogSkipMode);
	}
	
	public void AllowSkipMode()
	{
		DynamicLogCanBeSkipped(true);
	}
	
	public void PreventSkipMode()
	{
		DynamicLogCanBeSkipped(false);
	}
	
	
	public float _DLE_SpeedMult { get { return TPSingleton<SettingsManager>.Get(false)._DLE_SpeedMult; }}
	/// <summary>
	/// With the default wait and a speed multiplier of 2, the result is half the constant. A custom
	/// wait of 3 with a multiplier of 1.5 gives 2. Skip mode does not change this value.
	/// </summary>
	public float _DLE_WaitDuration { get { return (_customWaitDuration != -1 ? _customWaitDuration : DynamicLogEntry.__DLE_WAIT_DURATION) / _DLE_SpeedMult; } }
	/// <summary>
	/// In skip mode the fixed skip duration is used as is, without dividing by the speed
	/// multiplier.
	/// </summary>
	public float _DLE_Duration { get { return _DynamicLogSkipMode ? DynamicLogEntry.__DLE_TWEEN_SKIP_DURATION : DynamicLogEntry.__DLE_TWEEN_DURATION / _DLE_SpeedMult; } }	
	public float _DLE_AppearDuration { get { return _DynamicLogSkipMode ? _dleTransitionSkipDuration : _dleAppearDuration / _DLE_SpeedMult; } }
	public float _DLE_DisappearDuration { get { return _DynamicLogSkipMode ? _dleTransitionSkipDuration : _dleDisappearDuration / _DLE_SpeedMult; } }
	
	/// <summary>
	/// Checks once per frame until playback ends. It finishes without further waiting if nothing is
	/// playing.
	/// </summary>
	public IEnumerator WaitUntilDisplayFinished()
	{
		yield return new WaitUntil(() => !_IsPlayingDLE);
	}
	
	#region DEBUG INPUTS
	
	/// <summary>
	/// The configured key clears the queue and queues Stack copies of the chosen entry type for the
	/// named character. It then plays them all together when Stack is above 1.
	/// </summary>
	protected override void DebugInputs ()
	{
		base.DebugInputs ();
		
		if(Input.GetKeyDown(CustomDebug.KeyToPress))
		{
			TPSingleton<EffectsLog>.Get(false).FlushDynamicLog();
			
			CharacterEntity c = TPSingleton<CharactersManager>.Get(false).GetCharacter(CustomDebug.TargetEntity, false);
			for (int i = 0; i < CustomDebug.Stack; i++)
			{
				switch(CustomDebug.Dle_Type)
				{
					case EffectsLogDebug.DLE_Type.CharacterState:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_StateChange(c, CustomDebug.AdditionalId, CustomDebug.StartValue, CustomDebug.EndValue));
						break;
					case EffectsLogDebug.DLE_Type.CharacterSkill:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_SkillOffset(c, CustomDebug.AdditionalId, CustomDebug.StartValue, CustomDebug.EndValue));
						break;
					case EffectsLogDebug.DLE_Type.GiveWater:
						// Only the text "potable", in any letter case, selects potable water.
						if(CustomDebug.AdditionalId.ToLower() == "potable")
						{
							TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_WaterSuppliesOffset(c, E_WaterType.PotableWater, CustomDebug.StartValue , CustomDebug.EndValue));
						}
						
						else
						{
							TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_WaterSuppliesOffset(c, E_WaterType.NonPotableWater, CustomDebug.StartValue, CustomDebug.EndValue));
						}
						break;
					case EffectsLogDebug.DLE_Type.GiveFire:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_FireIntensityOffset(c, CustomDebug.StartValue, CustomDebug.EndValue));
						break;
					case EffectsLogDebug.DLE_Type.CampEntityCondition:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_CampEntityConditionChange(TPSingleton<Logic>.Get(false).GetCampEntity(CustomDebug.TargetEntity), CustomDebug.StartValue, CustomDebug.EndValue));
						break;
					case EffectsLogDebug.DLE_Type.GiveTrait:
						// A StartValue above 0 passes true.
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_AddTrait(new CharacterTrait(c, DataLookup.GetTrait(CustomDebug.AdditionalId), true), CustomDebug.StartValue > 0 ? true : false));
						break;
					case EffectsLogDebug.DLE_Type.OpinionChange:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_OpinionChange(c, TPSingleton<CharactersManager>.Get(false).GetCharacter(CustomDebug.AdditionalId, false), CustomDebug.StartValue));
						break;
					case EffectsLogDebug.DLE_Type.GiveItem:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_GiveItem(c, CustomDebug.AdditionalId, CustomDebug.StartValue, CustomDebug.EndValue));
						break;
					case EffectsLogDebug.DLE_Type.HealTrait:
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_HealTrait(c, CustomDebug.StartValue > 0 ? true : false, new CharacterTrait(c, DataLookup.GetTrait(CustomDebug.AdditionalId), true)));
						break;
					case EffectsLogDebug.DLE_Type.Exploration:
						// Exploration uses the fixed arguments 0, 100 and 100, with the currently
						// explored room and the named camp entity.
						TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_Exploration(TPSingleton<Logic>.Get(false).CurrentlyExploredRoom, 0, 100, 100,TPSingleton<Logic>.Get(false).GetCampEntity(CustomDebug.TargetEntity)));
						break;
				}
				
			} 
			StartCoroutine(DisplayCurrentDynamicLog(CustomDebug.Stack > 1 ? true : false));
		}
		
		if(Input.GetKeyDown(KeyCode.P))
		{
			DBG_SimultaneousLogTest();
		}
	}
	
	[ContextMenu("DisplayLogs")]
	protected void DisplayLogs_Dbg()
	{
		StartCoroutine(DisplayCurrentDynamicLog());
	}
	
	[ContextMenu("SimultaneousLogTest")]
	protected void DBG_SimultaneousLogTest()
	{
		FlushDynamicLog();
		
		// Because i is pre-incremented, the first character's Injury change is 3 and each
		// following character's is one higher.
		int i = 2;
		foreach(CharacterEntity c in TPSingleton<CharactersManager>.Get(false)._Characters)
		{
			c.AddToStateValueFromId("Injury", ++i, false);
		}
		
		// Plays whatever is queued, all at once.
		StartCoroutine(DisplayCurrentDynamicLog(true));
	}
	
	#endregion
}
