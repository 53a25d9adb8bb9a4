/*
 * Shows a skill check result. Setup fills the skill label with the localized title and the actor's
 * skill name, fills the odds label with the success percentage tinted from a color table, and
 * turns on either the success or the fail object. Playback speed follows the settings manager's
 * speed multiplier: it is applied in Awake and OnEnable and kept current through a listener that
 * OnDestroy removes. The result sound plays at most once per Setup, whether it is triggered by the
 * animation or by SkipDisplaying.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SkillCheckDisplay : TPAnimatedDisplay
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class SkillCheckDisplayDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	// Generic
	[SerializeField]	protected	DataFloatToColorTable	_successLblColorTable;
	
	[SerializeField]	protected	UILabel	_skillCheckSkillLbl;
	[SerializeField]	protected	UILabel	_skillCheckChancesLbl;
	[SerializeField]	private	GameObject	_successGo;
	[SerializeField]	private	GameObject	_failGo;
	#endregion // Members
	//--------------------
	// Debug & Test
	//--------------------
	#region Debug2
	public	SkillCheckDisplayDebug	CustomDebug2;
	#endregion // Debug2
	// ==========================================================================
	
	// Accessors
	public DataSkillCheck	DataSkillCheck	{ get; set; }
	public	CharacterEntity	CurrentActor	{ get; set; }
	public bool				SkillCheckSuccessful	{ get; set; }	// success bool to display
	protected	bool			_resultSfxAlreadyPlayed;
	
	protected override void Awake()
	{
		base.Awake();
		
		TPSingleton<SettingsManager>.Get()._OnDleSpeedSettingChanged.AddListener(SetSpeed);
		SetSpeed(TPSingleton<SettingsManager>.Get()._DLE_SpeedMult);	// initial
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// always init anim speed at anim start/enable because of cached instances
		SetSpeed(TPSingleton<SettingsManager>.Get()._DLE_SpeedMult);	// refresh
	}
	
	protected void OnDestroy()
	{
		// If no settings manager is returned here, OnDestroy exits early and does not try to
		// remove the listener.
		if (TPSingleton<SettingsManager>.Get(true) == null)
			return;
		
		TPSingleton<SettingsManager>.Get()._OnDleSpeedSettingChanged.RemoveListener(SetSpeed);
	}
	
	// ===============================
	
	// Public functions
	public void Setup(CharacterEntity actor, DataSkillCheck skillCheck, bool success)
	{
		// Data to display
		SkillCheckSuccessful	= success;
		
		if (_skillCheckSkillLbl != null)
			_skillCheckSkillLbl.text = string.Format("{0} ({1})", Localization.Get("Skillcheck"), actor.GetSkillName(skillCheck._SkillId));
		
		if (_skillCheckChancesLbl != null)
		{
			float odds	= skillCheck.GetSuccessOdds(actor);
			// The odds are printed as they are, so 75 gives "75%"; the format neither rounds nor
			// scales, and a fractional value shows its decimals.
			_skillCheckChancesLbl.text	= string.Format("{0}%", odds);
			
			// Set color depending on the chances
			if (_successLblColorTable != null)
				_skillCheckChancesLbl.color	= _successLblColorTable.GetColorForValue(odds);
		}
		// Success / Fail 
		SetSuccessFailLabels();
		
		// Reset after the labels are set, so the next PlaySkillcheckResultSound call plays once
		// for this check.
		_resultSfxAlreadyPlayed	= false;
	}
	
	public void SetSuccessFailLabels()
	{
		// Unlike the labels, these objects are used without a null check, so both must be
		// assigned.
		_successGo.SetActive(SkillCheckSuccessful);
		_failGo.SetActive(!SkillCheckSuccessful);
	}
	
	// Sound
	public	void PlaySkillcheckResultSound()
	{
		if (_resultSfxAlreadyPlayed)
			return;	// don't test every frame
		
		_resultSfxAlreadyPlayed	= true;
		
		if (SkillCheckSuccessful)
			TPSingleton<SoundManager>.Get().PlaySkillcheckSuccessSound();
		else
			TPSingleton<SoundManager>.Get().PlaySkillcheckFailSound();
	}
	
	public	void PlaySkillcheckClickSound()
	{
		TPSingleton<SoundManager>.Get().PlaySkillcheckClickSound();
	}
	
	public	void PlaySkillcheckSwipeSound()
	{
		TPSingleton<SoundManager>.Get().PlaySkillcheckSwipeSound();
	}

	// Public accesors
	public	void	SkipDisplaying()
	{
		if(_extendedDebug.Logs)
			TPDebug.Log("Forced to end prematurely", this);
		
		// The result sound is played before the state change, so skipping still gives the success
		// or fail audio; the flag stops it from playing twice.
		PlaySkillcheckResultSound();
		SetState(true);
	}
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
