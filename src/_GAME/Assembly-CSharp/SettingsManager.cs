using UnityEngine;

/// <summary>
/// Each setting lives in PlayerPrefs. The serialized inspector value is only the default used when
/// its key is missing.
/// </summary>
public class SettingsManager : TPSingleton<SettingsManager>
{
	/// <summary>
	/// Overriden to call Init()
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Settings load in Awake, so scripts reading them in Start already get the stored values.
		Init();
	}
	/// <summary>
	/// Loads all the settings
	/// </summary>
	public override void Init()
	{
		base.Init();

		// Each Init writes through the public setter, so loading also rewrites PlayerPrefs and
		// raises the change events.
		InitSoundsSettings();
		InitDLEsSpeedSettings();
		InitBattleFeedbacksSpeedSettings();
		InitCamScrollingUserInputSettings();
		InitCamScrollingAdvanceTimeSettings();
		InitBattleMiscSettings();
		InitCamMiscSettings();
	}
	// 1/ ----------------------------
	#region Sounds/Audio

	[Range(0f, 1f)]
	[SerializeField]
	[Header("Sound")]
	float _masterVolume = 1f;
	[Range(0f, 1f)]
	[SerializeField]
	float _uiVolume = 1f;
	[Range(0f, 1f)]
	[SerializeField]
	float _musicVolume = 1f;
	[Range(0f, 1f)]
	[SerializeField]
	float _ambientVolume = 1f;

	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitSoundsSettings()
	{
		// These keys must match the ones the setters write, or saved values are ignored on the
		// next launch.
		MasterVolume = PlayerPrefs.GetFloat("MasterVolume", _masterVolume);
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", _musicVolume);
		AmbientVolume = PlayerPrefs.GetFloat("AmbientVolume", _ambientVolume);
		UiVolume = PlayerPrefs.GetFloat("UiVolume", _uiVolume);
	}

	/// <summary>
	/// Master volume
	/// </summary>
	public float MasterVolume
	{
		get { return _masterVolume; }
		set
		{
			// Values outside 0..1, from PlayerPrefs or from callers, are clamped before being
			// stored and broadcast.
			_masterVolume = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("MasterVolume", _masterVolume);
			_OnMasterVolumeSettingChanged.Invoke(_masterVolume);
		}
	}
	/// <summary>
	/// event: _masterVolume changed
	/// </summary>
	private CydaRex.FloatEvent __OnMasterVolumeSettingChanged;
	/// <summary>
	/// The event is created on first access, so setters running inside Awake never invoke a null
	/// event.
	/// </summary>
	public CydaRex.FloatEvent _OnMasterVolumeSettingChanged
	{
		get
		{
			if (__OnMasterVolumeSettingChanged == null)
				__OnMasterVolumeSettingChanged = new CydaRex.FloatEvent();

			return __OnMasterVolumeSettingChanged;
		}
	}

	/// <summary>
	/// UI volume
	/// </summary>
	public float UiVolume
	{
		get { return _uiVolume; }
		set
		{
			_uiVolume = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("UiVolume", _uiVolume);

			// event
			_OnUiVolumeSettingChanged.Invoke(_uiVolume);
		}
	}
	/// <summary>
	/// event: _uiVolume changed
	/// </summary>
	private CydaRex.FloatEvent __OnUiVolumeSettingChanged;
	public CydaRex.FloatEvent _OnUiVolumeSettingChanged
	{
		get
		{
			if (__OnUiVolumeSettingChanged == null)
				__OnUiVolumeSettingChanged = new CydaRex.FloatEvent();

			return __OnUiVolumeSettingChanged;
		}
	}

	/// <summary>
	/// Music volume
	/// </summary>
	public float MusicVolume
	{
		get { return _musicVolume; }
		set
		{
			_musicVolume = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("MusicVolume", _musicVolume);

			// event
			_OnMusicVolumeSettingChanged.Invoke(_musicVolume);
		}
	}
	/// <summary>
	/// event: _musicVolume changed
	/// </summary>
	private CydaRex.FloatEvent __OnMusicVolumeSettingChanged;
	public CydaRex.FloatEvent _OnMusicVolumeSettingChanged
	{
		get
		{
			if (__OnMusicVolumeSettingChanged == null)
				__OnMusicVolumeSettingChanged = new CydaRex.FloatEvent();

			return __OnMusicVolumeSettingChanged;
		}
	}

	/// <summary>
	/// Ambient volume
	/// </summary>
	public float AmbientVolume
	{
		get { return _ambientVolume; }
		set
		{
			_ambientVolume = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("AmbientVolume", _ambientVolume);

			// event
			_OnAmbientVolumeSettingChanged.Invoke(_ambientVolume);
		}
	}
	/// <summary>
	/// event: _ambientVolume changed
	/// </summary>
	private CydaRex.FloatEvent __OnAmbientVolumeSettingChanged;
	public CydaRex.FloatEvent _OnAmbientVolumeSettingChanged
	{
		get
		{
			if (__OnAmbientVolumeSettingChanged == null)
				__OnAmbientVolumeSettingChanged = new CydaRex.FloatEvent();

			return __OnAmbientVolumeSettingChanged;
		}
	}

	#endregion

	// 2/ ----------------------------
	#region DLEs Speed
	
	[SerializeField]
	[Header("DLEs Speed")]
	protected Vector2 _dleSpeedMultRange = Vector2.one;
	// Note: Don't rename that or you have to update your PlayerPrefs!
	[SerializeField]
	protected float _dleSpeedMultDefaultVal = 1f;
	/// <summary>
	/// This is not serialized. It is derived from PlayerPrefs in Init and kept in 0..1 by the
	/// setter's clamp.
	/// </summary>
	protected float _dleSpeedLerpFactor = 0f;

	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitDLEsSpeedSettings()
	{
		// make sure it is min max
		TPHelpers.EnsureVectorIsMinMax(_dleSpeedMultRange);
		// Clamping keeps the fallback inside the range. PlayerPrefs holds the multiplier, not the
		// factor, so on load the value is remapped against the current range.
		_dleSpeedMultDefaultVal = Mathf.Clamp(_dleSpeedMultDefaultVal, _dleSpeedMultRange.x, _dleSpeedMultRange.y);

		// Set dleLerp state from saved float
		DLE_SpeedLerpFactor = TPHelpers.Remap(PlayerPrefs.GetFloat("DleSpeed", _dleSpeedMultDefaultVal),
															_dleSpeedMultRange.x, _dleSpeedMultRange.y,
															0f, 1f);
	}

	/// <summary>
	/// Speed mult. Designers can set range in the inspector.
	/// </summary>
	public float _DLE_SpeedMult
	{
		// Lerps between the range ends. A range of (0.5, 2) with factor 0.5 gives 1.25.
		get { return Mathf.Lerp(_dleSpeedMultRange.x, _dleSpeedMultRange.y, _dleSpeedLerpFactor); }
	}
	public float DLE_SpeedLerpFactor
	{
		get { return _dleSpeedLerpFactor; }
		set
		{
			_dleSpeedLerpFactor = Mathf.Clamp01(value);
			// This stores the multiplier that Init reads back. Renaming the "DleSpeed" key loses
			// saved values.
			PlayerPrefs.SetFloat("DleSpeed", TPHelpers.Remap(_dleSpeedLerpFactor,
																0f, 1f,
																_dleSpeedMultRange.x, _dleSpeedMultRange.y));

			// Listeners receive the multiplier, not the 0..1 factor.
			_OnDleSpeedSettingChanged.Invoke(_DLE_SpeedMult);
		}
	}

	/// <summary>
	/// event: _dleSpeedMultLerpfactor changed
	/// </summary>
	private CydaRex.FloatEvent __OnDleSpeedSettingChanged;
	public CydaRex.FloatEvent _OnDleSpeedSettingChanged
	{
		get
		{
			if (__OnDleSpeedSettingChanged == null)
				__OnDleSpeedSettingChanged = new CydaRex.FloatEvent();

			return __OnDleSpeedSettingChanged;
		}
	}
	
	#endregion
	
	// 3/ ----------------------------
	#region Battle Feedbacks Speed
	
	[SerializeField]
	[Header("Battle Feedbacks Speed")]
	protected Vector2 _battleFeedbacksSpeedMultRange = Vector2.one;
	// Note: Don't rename that or you have to update your PlayerPrefs!
	[SerializeField]
	protected float _battleFeedbacksSpeedMultDefaultVal = 1f;
	/// <summary>
	/// This is not serialized. Init derives it from the stored multiplier.
	/// </summary>
	protected float _battleFeedbacksSpeedLerpFactor = 0f;

	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitBattleFeedbacksSpeedSettings()
	{
		// make sure it is min max
		TPHelpers.EnsureVectorIsMinMax(_battleFeedbacksSpeedMultRange);
		// The same pattern as DLE speed applies: the default is clamped into the range, then the
		// stored multiplier is turned into a 0..1 factor.
		_battleFeedbacksSpeedMultDefaultVal = Mathf.Clamp(_battleFeedbacksSpeedMultDefaultVal, _battleFeedbacksSpeedMultRange.x, _battleFeedbacksSpeedMultRange.y);

		// Set dleLerp state from saved float
		_BattleFeedbacksSpeedLerpFactor = TPHelpers.Remap(PlayerPrefs.GetFloat("BattleFeedbacksSpeed", _battleFeedbacksSpeedMultDefaultVal),
															_battleFeedbacksSpeedMultRange.x, _battleFeedbacksSpeedMultRange.y,
															0f, 1f);
	}

	/// <summary>
	/// Speed mult. Designers can set range in the inspector.
	/// </summary>
	/// <remarks>
	/// We've named it 'FeedbacksSpeed' because the numbers manipulated are used in DLEs, and Damager
	/// stuff like that.
	/// </remarks>
	public float _BattleFeedbacksSpeedMult
	{
		// A range of (1, 3) with factor 0.25 gives 1.5.
		get { return Mathf.Lerp(_battleFeedbacksSpeedMultRange.x, _battleFeedbacksSpeedMultRange.y, _battleFeedbacksSpeedLerpFactor); }
	}
	public float _BattleFeedbacksSpeedLerpFactor
	{
		get { return _battleFeedbacksSpeedLerpFactor; }
		set
		{
			_battleFeedbacksSpeedLerpFactor = Mathf.Clamp01(value);
			// This key must match the one read in Init.
			PlayerPrefs.SetFloat("BattleFeedbacksSpeed", TPHelpers.Remap(_battleFeedbacksSpeedLerpFactor,
																0f, 1f,
																_battleFeedbacksSpeedMultRange.x, _battleFeedbacksSpeedMultRange.y));

			// Listeners receive the multiplier, not the factor.
			_OnBattleFeedbacksSpeedSettingChanged.Invoke(_BattleFeedbacksSpeedMult);
		}
	}

	/// <summary>
	/// event: _battleFeedbacksSpeedMultLerpfactor changed
	/// </summary>
	private CydaRex.FloatEvent __OnBattleFeedbacksSpeedSettingChanged;
	public CydaRex.FloatEvent _OnBattleFeedbacksSpeedSettingChanged
	{
		get
		{
			if (__OnBattleFeedbacksSpeedSettingChanged == null)
				__OnBattleFeedbacksSpeedSettingChanged = new CydaRex.FloatEvent();

			return __OnBattleFeedbacksSpeedSettingChanged;
		}
	}

	#endregion

	// 4/ ----------------------------
	// Cam scroll linear damp 1
	#region Cam Scrolling - Advance Time
	
	[SerializeField]
	[Header("AdvanceTime Cam Speed")]
	[UnityEngine.Serialization.FormerlySerializedAs("SequenceSpeedMultRange")]
	protected Vector2 _sequenceSpeedMultRange = Vector2.one;
	// Note: Don't rename that or you have to update your PlayerPrefs!
	[SerializeField]
	[UnityEngine.Serialization.FormerlySerializedAs("SequenceSpeedMultDefaultVal")]
	protected float _sequenceSpeedMultDefaultVal = 0.3f;
	/// <summary>
	/// This is not serialized. FormerlySerializedAs on the fields above keeps inspector values
	/// saved under their older names.
	/// </summary>
	protected float _sequenceSpeedLerpFactor = 0f;

	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitCamScrollingAdvanceTimeSettings()
	{
		// make sure it is min max
		TPHelpers.EnsureVectorIsMinMax(_sequenceSpeedMultRange);
		// With the default Vector2.one range, the 0.3 default is clamped to 1.
		_sequenceSpeedMultDefaultVal = Mathf.Clamp(_sequenceSpeedMultDefaultVal, _sequenceSpeedMultRange.x, _sequenceSpeedMultRange.y);

		// Set dleLerp state from saved float
		SequenceSpeedLerpFactor = TPHelpers.Remap(PlayerPrefs.GetFloat("CamSequenceSpeed", _sequenceSpeedMultDefaultVal),
															_sequenceSpeedMultRange.x, _sequenceSpeedMultRange.y,
															0f, 1f);
	}

	/// <summary>
	/// Speed mult. Designers can set range in the inspector.
	/// </summary>
	public float _SequenceSpeedMult
	{
		get { return Mathf.Lerp(_sequenceSpeedMultRange.x, _sequenceSpeedMultRange.y, SequenceSpeedLerpFactor); }
	}
	public float SequenceSpeedLerpFactor
	{
		get { return _sequenceSpeedLerpFactor; }
		set
		{
			// Unlike the DLE and battle speeds, this raises no change event. Readers see the new
			// value only by reading _SequenceSpeedMult.
			_sequenceSpeedLerpFactor = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("CamSequenceSpeed", TPHelpers.Remap(_sequenceSpeedLerpFactor,
																		0f, 1f,
																		_sequenceSpeedMultRange.x, _sequenceSpeedMultRange.y) );
		}
	}
	

	#endregion

	// 5/ ----------------------------
	// Cam scroll Linear damp 2
	#region Cam Scrolling - User Input
	
	[SerializeField]
	[Header("Cam Scrolling - User Input")]
	protected Vector2 _scrollSpeedMultRange = Vector2.one;
	// Note: Don't rename that or you have to update your PlayerPrefs!
	[SerializeField]
	private float _scrollSpeedMultDefaultVal = 0.3f;
	protected float _scrollSpeedLerpFactor = 0f;

	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitCamScrollingUserInputSettings()
	{
		// make sure it is min max
		TPHelpers.EnsureVectorIsMinMax(_scrollSpeedMultRange);
		// With the default Vector2.one range, the 0.3 default is clamped to 1.
		_scrollSpeedMultDefaultVal = Mathf.Clamp(_scrollSpeedMultDefaultVal, _scrollSpeedMultRange.x, _scrollSpeedMultRange.y);

		// Set dleLerp state from saved float
		ScrollSpeedLerpFactor = TPHelpers.Remap(PlayerPrefs.GetFloat("CamInputScrollSpeed", _scrollSpeedMultDefaultVal),
															_scrollSpeedMultRange.x, _scrollSpeedMultRange.y,
															0f, 1f);
	}

	/// <summary>
	/// Speed mult. Designers can set range in the inspector.
	/// </summary>
	public float _ScrollSpeedMult
	{
		get { return Mathf.Lerp(_scrollSpeedMultRange.x, _scrollSpeedMultRange.y, _scrollSpeedLerpFactor); }
	}	
	public float ScrollSpeedLerpFactor
	{
		get { return _scrollSpeedLerpFactor; }
		set
		{
			// No change event is raised here either. _ScrollSpeedMult reflects the change on its
			// next read.
			_scrollSpeedLerpFactor = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("CamInputScrollSpeed", TPHelpers.Remap(_scrollSpeedLerpFactor,
																		0f, 1f,
																		_scrollSpeedMultRange.x, _scrollSpeedMultRange.y));
		}
	}
	

	#endregion

	// 6/ ----------------------------
	#region Battle Misc
	
	[SerializeField]
	[Header("Battle Misc")]
	protected bool _battleCamHandheld = true;
	[SerializeField]
	protected bool _battleStickyCharInfo = true;
	
	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitBattleMiscSettings()
	{
		// Booleans are stored as 1 or 0, and any other stored int reads as false.
		_BattleCamHandheld = (PlayerPrefs.GetInt("HandheldEnabled", (_battleCamHandheld ? 1 : 0)) == 1);
		_BattleStickyCharInfo = (PlayerPrefs.GetInt("StickyBattleCharInfo", (_battleStickyCharInfo ? 1 : 0)) == 1);
	}
	
	/// <summary>
	/// Hand held shake on battle cam
	/// </summary>
	public bool _BattleCamHandheld
	{
		get { return _battleCamHandheld; }
		set
		{
			_battleCamHandheld = value;
			PlayerPrefs.SetInt("HandheldEnabled", (_battleCamHandheld ? 1 : 0));
			
			// The setter does not compare values, so listeners are notified even when the value is
			// unchanged.
			_OnBattleCamHandheldSettingnChanged.Invoke(_battleCamHandheld);
		}
	}
	/// <summary>
	/// event: _battleCamHandheld changed
	/// </summary>
	private CydaRex.BoolEvent __OnBattleCamHandheldSettingChanged;
	public CydaRex.BoolEvent _OnBattleCamHandheldSettingnChanged
	{
		get
		{
			if (__OnBattleCamHandheldSettingChanged == null)
				__OnBattleCamHandheldSettingChanged = new CydaRex.BoolEvent();

			return __OnBattleCamHandheldSettingChanged;
		}
	}
	
	/// <summary>
	/// The battle character info are sticky over the Dude/Monster (the text doesn't shake)
	/// </summary>
	public bool _BattleStickyCharInfo
	{
		get { return _battleStickyCharInfo; }
		set
		{
			_battleStickyCharInfo = value;
			PlayerPrefs.SetInt("StickyBattleCharInfo", (_battleStickyCharInfo ? 1 : 0));

			// event
			_OnBattleStickyCharInfoSettingChanged.Invoke(_battleStickyCharInfo);
		}
	}
	
	/// <summary>
	/// event: _battleStickyCharInfo changed
	/// </summary>
	private CydaRex.BoolEvent __OnBattleStickyCharInfoSettingChanged;
	public CydaRex.BoolEvent _OnBattleStickyCharInfoSettingChanged
	{
		get
		{
			if (__OnBattleStickyCharInfoSettingChanged == null)
				__OnBattleStickyCharInfoSettingChanged = new CydaRex.BoolEvent();
			
			return __OnBattleStickyCharInfoSettingChanged;
		}
	}
	
	#endregion

	// 7/ ----------------------------
	#region Cam Misc

	[SerializeField]
	[Header("Cam Misc")]
	protected bool _camParallax = true;

	/// <summary>
	/// Load settings on Init()
	/// </summary>
	void InitCamMiscSettings()
	{
		// Stored as 1 or 0, like the battle toggles.
		_CamParallax = (PlayerPrefs.GetInt("ParallaxEnabled", (_camParallax ? 1 : 0)) == 1);
	}

	/// <summary>
	/// Camera parallax.
	/// </summary>
	public bool _CamParallax
	{
		get { return _camParallax; }
		set
		{
			_camParallax = value;
			// This key must match the one read in InitCamMiscSettings.
			PlayerPrefs.SetInt("ParallaxEnabled", (_camParallax ? 1 : 0));

			// event
			_OnCamParallaxSettingChanged.Invoke(_camParallax);
		}
	}

	/// <summary>
	/// event: _camParallax changed
	/// </summary>
	private CydaRex.BoolEvent __OnCamParallaxSettingChanged;
	public CydaRex.BoolEvent _OnCamParallaxSettingChanged
	{
		get
		{
			if (__OnCamParallaxSettingChanged == null)
				__OnCamParallaxSettingChanged = new CydaRex.BoolEvent();

			return __OnCamParallaxSettingChanged;
		}
	}
	#endregion

	// Debug
	#region Debug

	[System.Serializable]
	public class SettingsManagerDebug
	{
	}
	[Space(10)]
	public SettingsManagerDebug DbgDataSettingsManager;

	/// <summary>
	/// Debug()
	/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}


	#endregion
}
