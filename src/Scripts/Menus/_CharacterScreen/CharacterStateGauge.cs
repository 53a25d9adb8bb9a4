/*
 * Specializes the tweening gauge to show one state of a character, chosen by StateId, on a fixed 0
 * to 100 range. Assigning TargetCharacter with auto-refresh on subscribes to the character's
 * state-changed event and refreshes at once; later events for this state either tween to the new
 * value or set it directly. Around the value it manages a state icon, a value-driven foreground
 * sprite and label color, a skull at the last color band, an impact arrow and an attenuated or
 * highlighted look. When a tween ends at the maximum it can ask the characters manager to finalize
 * the character's death before the base cleanup.
 */
using UnityEngine;
using System.Collections;
using CydaRex;
using UnityEngine.Events;

public class CharacterStateGauge : GenericTweeningGauge{

	#region Variables
	
	[Header("Main data")]
	public string StateId;
	[SerializeField] protected CharacterEntity _character;
	[SerializeField] protected AutoRefreshInfo_CharState _autoRefreshInfo;


	[Header("Gauge display")] [SerializeField] protected bool _useBigStateIcons;
	[SerializeField] protected DataFloatToStringTable _gaugeFgSpritesForValues;
	[SerializeField] protected UISprite SkullSprt;
	[SerializeField] protected UISprite _stateIconSprt;

	[SerializeField] protected CharacterPortrait _characterPortrait;

	
	[Header("Attenuation display")]
	[SerializeField] private bool _attenuated;
	[SerializeField] protected AttenuationRefs _attenuationRefs;
	
	
	[Header("Pos/Neg arrows display")]
	[SerializeField] protected DataFloatToColorTable _colorsForArrows;
	[SerializeField] protected GameObject _arrowContainerGo;
	[SerializeField] protected UISprite _arrowSprt;


	protected E_StateImpact _impact;
	protected UISprite _gaugeFgSprt;

	[Tooltip("control if the gauge will finalize the character death (show the the death popup) if needed at the end of tweening")]
	[SerializeField] protected bool _canFinalizeDeath = true;
	
	
	#endregion Variables
	
	
	#region Monobehaviour stuffs
	
	
	protected override void Awake(){
		base.Awake();

		// Cached once; stays null when the foreground is not a UISprite, which turns off the
		// sprite swap in SetGaugeContent.
		if(Gauge != null)
			_gaugeFgSprt = Gauge.foregroundWidget as UISprite;
	}
	
	
	
	protected void Start(){
		// Only auto-refreshing gauges with a serialized character bind on start; going through the
		// property subscribes and refreshes.
		if(_autoRefreshInfo.AutoRefresh && _character != null && StateId != null)
			this.TargetCharacter = _character;
	}
	
	
	#endregion Monobehaviour stuffs
	
	
	#region Init
	/// <summary>
	/// Unlike the base, the value may be tweened rather than set, and the stored attenuation is
	/// reapplied so its visuals match.
	/// </summary>
	public override void Init(string name, float value, float valueMax, float valueMin = 0f){
		_valueMin = valueMin;
		_valueMax = valueMax;
		
		this.SetNameContent(name);

		//tween or not
		if(_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy)
			this.StartCoroutine(this.TweenTo(value));
		else
			Value = value;
		
		
		Attenuated = _attenuated;
		
		
	}
	
	public void Init(float val, string stateId){
		StateId = stateId;
		// The range is always 0 to 100 here, and the value is floored first, so 57.8 becomes 57.
		this.Init(DataLookup.GetStateName(StateId), Mathf.FloorToInt(val), Mathf.FloorToInt(100f), 0f);
	}
	#endregion Init
	
	#region Setters
	public E_StateImpact Impact{
		get{return _impact;}
		set{
			_impact = value;
			SetImpactContent();
		}
	}
	
	
	public CharacterEntity TargetCharacter{
		get{return _character;}
		set{
			//unregister event
			if(_character != null && _autoRefreshInfo.AutoRefresh)
				_character._OnStateValueChanged.RemoveListener(this.OnTargetCharacterStateChanged);

			_character = value;

			if(_character != null){
				if(_characterPortrait != null)
					_characterPortrait.SetContent(_character);
				
				if(_autoRefreshInfo.AutoRefresh){
					value._OnStateValueChanged.AddListener(this.OnTargetCharacterStateChanged);
					// Refreshing right after subscribing shows the current value without waiting
					// for a change event.
					this.Refresh();
				}
			}
		}
	}

	
	public void Refresh(){
		if(_character != null && !string.IsNullOrEmpty(StateId)){
			
			//tween or not
			if(_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy){
				// Refresh goes through Init, which tweens in this case; the flag silences that
				// tween's increase/decrease sound only.
				_dontPlayNextTweenSfx = true;
			}
			
			this.Init(DataLookup.GetStateName(StateId), Mathf.FloorToInt(_character.GetStateValueFromId(StateId)), Mathf.FloorToInt(100f), 0f);
		}
	}
	#endregion Setters
	
	#region Content
	
	protected override void SetNameContent(string name){
		base.SetNameContent(name);
		// The icon depends on StateId, so it is refreshed with every name change.
		SetIconContent();
	}
	
	protected void SetIconContent(){
		if(_stateIconSprt != null){
			_stateIconSprt.spriteName = CharacterEntity.GetStateIconSpritename(StateId, _useBigStateIcons);
		}
	}
	
	
	
	protected override void SetGaugeContent(){
		//normal value
		if(Gauge != null)
			Gauge.value = ValueAsPercentage01;
		
		
		//apply Things that depend on the value percent (not value) : skull icon & value lbl color
		if(_colorForValues != null){
			// Here the table colors the value label rather than the fill as in the base class.
			if(ValueLbl != null)
				ValueLbl.color = _colorForValues.GetColorForValue(_value);
			if(SkullSprt != null)
				SkullSprt.gameObject.SetActive(_colorForValues.IsLastOfTable(_value)); //skull will appear only if value is equal to max
		}
		
		
		//update FG sprite
		if(_gaugeFgSpritesForValues != null && _gaugeFgSprt != null){
			string newFgSprtName = _gaugeFgSpritesForValues.GetStringForValue(_value);
			// Assigns only on a real change, so tween steps inside the same band leave the sprite
			// alone.
			if(newFgSprtName != _gaugeFgSprt.spriteName)
				_gaugeFgSprt.spriteName = newFgSprtName;
		}

	}
	
	#endregion Content
	
	#region Impact Content
	
	protected void SetImpactContent(){
		if(_arrowSprt != null)
			this.SetupImpactArrow(_impact);
		
		// No impact means the gauge is shown attenuated.
		Attenuated = (_impact == E_StateImpact.None);
	}
	
	
	protected void SetupImpactArrow(E_StateImpact impact){
		//check if arrow actually has to display
		if(_character == null || _character._IsDead)
			impact = E_StateImpact.None;

		
		if(impact == E_StateImpact.None){
			_arrowSprt.gameObject.SetActive(false);
		}else{
			//positive
			if(impact == E_StateImpact.Positive){
				// Positive turns the arrow container by 180 degrees; negative leaves it unrotated.
				_arrowContainerGo.transform.localRotation = Quaternion.Euler(0f,0f,180f);
				
				if(_colorsForArrows != null){
					Color? tempColor = _colorsForArrows.GetColorForStrictValue(0f, true);
					if(tempColor != null)
						_arrowSprt.color = (Color)tempColor;
				}
			} //negative
			else{
				_arrowContainerGo.transform.localRotation = Quaternion.identity;
				
				if(_colorsForArrows != null){
					Color? tempColor = _colorsForArrows.GetColorForStrictValue(0f, true);
					if(tempColor != null)
						_arrowSprt.color = (Color)tempColor;
				}
			}
			
			
			_arrowSprt.gameObject.SetActive(true);
		}
	}
	#endregion Impact Content
	
	#region Attenuation Stuffs
	
	[System.Serializable]
	protected class AttenuationRefs{
		[Header("Animated")]
		[Tooltip("Anim that will handle the whole attenuation/not process. Be aware that if you disable the gameobject, the animator is reset, so better use this when it remains active over its whole use.\n\nNB: if this is set, the following parameters won't be used.")]
		public TPAnimatedDisplay AttenuationAnim;
		
		[Header("Manual")]
		public Transform AttenuationContainerTr;
		public UIWidget AttenuationMaskWidget;
		public UISprite HighlightSprt;
	}
	
	
	public bool Attenuated{
		get{return _attenuated;}
		set{
			_attenuated = value;
			
			
			//anim style
			if(_attenuationRefs.AttenuationAnim != null){
				if(gameObject.activeInHierarchy)
					this.StartCoroutine(_attenuationRefs.AttenuationAnim.Display(!_attenuated));
			}
			//manual style
			else{
				if(_attenuationRefs.HighlightSprt != null)
					_attenuationRefs.HighlightSprt.gameObject.SetActive(!_attenuated);
				if(_attenuationRefs.AttenuationMaskWidget != null)
					_attenuationRefs.AttenuationMaskWidget.gameObject.SetActive(_attenuated);
				if(_attenuationRefs.AttenuationContainerTr != null)
					_attenuationRefs.AttenuationContainerTr.localPosition = _attenuated? Vector3.zero : new Vector3(0f, -10f, 0f);
			}
		}
	}

	protected override IEnumerator OnTweenIsCompletelyFinished(){
		// Exact equality with the max, which with the 0 to 100 range means 100; the death
		// coroutine runs on the characters manager and is awaited before the base step, which may
		// destroy this object.
		if(Value == _valueMax && _canFinalizeDeath)
			yield return TPSingleton<CharactersManager>.Get(false).StartCoroutine(TPSingleton<CharactersManager>.Get(false).TryFinalizeCharacterDeath(TargetCharacter));

		yield return base.OnTweenIsCompletelyFinished();
	}
	
	#endregion Attenuation Stuffs
	

	#region HighLights Stuffs
	public bool UnAttenuateOnRefresh{
		get{return _autoRefreshInfo.UnAttenuateOnRefresh;}
		set{_autoRefreshInfo.UnAttenuateOnRefresh = value;}
	}
	#endregion HighLight Stuffs
	
	
	
	#region Refresh/Event listening stuffs
	public void OnTargetCharacterStateChanged(string state){
		if(state == StateId){
			float newStateValue = this.TargetCharacter.GetStateValueFromId(StateId);
			
			
			// Tweens only when the value differs, so an unchanged state never reruns the appear,
			// wait and hide sequence.
			if(_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy && newStateValue != this.Value){
				if(_autoRefreshInfo.UnAttenuateOnRefresh)
					this.Attenuated = false;

				this.StartCoroutine(this.TweenTo(newStateValue));
			}else{
				this.Value = newStateValue;
			}
		}
	}
	
	#endregion Refresh/Event listening stuffs
	
	#region Callbacks
	private void OnTooltip(bool show){
		if(show && _character != null){
			// Hides the tooltip when show is false or no character is set.
			UITooltip.Show(_character.GetStateTooltipText(StateId));
		}else{
			UITooltip.Hide();
		}
	}
	
	private void OnLocalize(){
		// Re-reads the localized state name only for auto-refreshing gauges.
		if(_autoRefreshInfo.AutoRefresh)
			SetNameContent(DataLookup.GetStateName(StateId));
	}
	#endregion Callbacks
}
