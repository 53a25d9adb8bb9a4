/*
 * Drives a UI progress gauge whose value is clamped to a min/max range and shown as a fill
 * fraction, an optional number label and a color, and raises an event when the clamped value
 * really changes. Init must set the range before the value, because the Value setter clamps
 * against it. TweenTo is a coroutine that builds a DOTween sequence animating Value through its
 * setter, so each step of the tween refreshes the labels, the fill and the tick sound. Around that
 * it plays optional appear and disappear effects, a floating delta label and an increase or
 * decrease sound. Subclasses hook in through the virtual content setters and
 * OnTweenIsCompletelyFinished, which by default destroys the object.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using DG.Tweening;
using CydaRex;

public class GenericTweeningGauge : TPBehavior{
	#region Variables
	
	/// <summary>
	/// Supplies the default duration, post-tween wait, easing and speed-based flag that TweenTo
	/// uses when callers pass -1.
	/// </summary>
	[SerializeField] protected TweenParams _tweenParams;

	/// <summary>
	/// When true the value label shows the floored raw value; otherwise it shows the floored
	/// percentage of the range.
	/// </summary>
	[SerializeField] protected bool _displayRawValue;

	

	[Header("Animated Text")]
	[Tooltip("Label that will display offset of the values")] [SerializeField] protected UILabel _floatingAddedQuantityLbl;
	[SerializeField] protected UILabel _floatingNameLbl;
	[Tooltip("Contains both offset value label and name label")] [SerializeField] protected GameObject _lblsContainer;
	[SerializeField] protected DataAnimationCurve _animationCurveLblMove;
	[Tooltip("The amount we will add to the position in Y (with a tween) to the Container")] [SerializeField] protected float _posYOffsetAnim; 
	
	
	[Header("Sound")]
	[Tooltip("If set, will use this specific sfx as 'tick'. If left empty, will use the default one")] [SerializeField] protected UIPlaySound _overrideTickSfx;
	[Tooltip("If true, this gauge will not play the 'tick' sound when being updated")] [SerializeField] protected bool _dontPlayTickSfx;
	[FormerlySerializedAs("_tweenPositiveSfx")] [SerializeField] protected AudioSource _tweenIncreaseSfx;
	[FormerlySerializedAs("_tweenNegativeSfx")] [SerializeField] protected AudioSource _tweenDecreaseSfx;
	
	[Header("Gauge Refs")]
	[SerializeField] protected UIProgressBar Gauge;
	[SerializeField] protected UILabel NameLbl;
	[SerializeField] protected UILabel ValueLbl;
	
	[FormerlySerializedAs("_displayPercentSymobolOnValueLbl")] [SerializeField] protected bool _displayPercentSymbolOnValueLbl = true;
	
	[SerializeField] protected DataFloatToColorTable _colorForValues;

	[Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	[Header("Appear Anim")]
	[SerializeField] protected TweenType _appearAnimType;
	[Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	[SerializeField] protected TweenType _disappearAnimType;
	
	
	
	//data
	protected float _value;
	protected float _valueMin;
	protected float _valueMax;
	[SerializeField] [Tooltip("Set this to true if you want to round the offset value")] protected bool _roundOffset = true;
	
	//state
	public bool DestroyOnTweenEnd = true;
	public bool NameToUpperCase = true;


	//cache
	protected float _prevValue;
	/// <summary>
	/// Last sequence built by TweenTo; the Value setter ticks only while it is playing, and
	/// FinishInstantly completes it.
	/// </summary>
	protected Tween _tween;
	protected bool _invertVal = false; //set to true if you want the gauge to display a good thing when Increasing and a bad when decreasing
	/// <summary>
	/// One-shot suppression of the increase/decrease sound, cleared by HandleTweenSound each time a
	/// tween starts.
	/// </summary>
	protected bool _dontPlayNextTweenSfx;

	/// <summary>
	/// Created lazily by _OnValueChanged so listeners can subscribe before any value has been set.
	/// </summary>
	private FloatEvent _onValueChanged;
	#endregion Variables
	
	
	
	#region MonoBehaviour stuffs
	protected override void Awake(){
		base.Awake();
	}
	
	
	protected override void OnDisable(){
		base.OnDisable();
		
		// Unity stops coroutines when the object is disabled, so TweenTo would never reach its
		// final line; resetting here keeps _Tweening from staying true.
		_Tweening = false;
	}
	
	#endregion MonoBehaviour stuffs
	
	#region Init
	public virtual void Init(string name, float value, float valueMax, float valueMin = 0f){
		
		// Range first: the Value assignment below clamps against these bounds, so Init(n, 150,
		// 100) stores 100.
		_valueMin = valueMin;
		_valueMax = valueMax;
		
		
		this.SetNameContent(name);

		
		this.Value = value;

	}
	#endregion Init
	
	#region Setters
	public bool InvertValue{
		get{return _invertVal;}
		set{_invertVal = value;}
	}
	
	public FloatEvent _OnValueChanged{
		get{
			if(_onValueChanged == null)
				_onValueChanged = new FloatEvent();
			
			return _onValueChanged;
		}
	}
	
	public float Value{
		get{return _value;}
		set{
			// _prevValue keeps the old value for the tick check and for the change test at the end
			// of the setter.
			_prevValue = _value;
			_value = Mathf.Clamp(value, _valueMin, _valueMax);

			// Ticks only during a playing tween, so direct assignments stay silent; PlayTickSound
			// further limits it to changes of the floored percentage.
			if(_tween != null && _tween.IsPlaying() && !_dontPlayTickSfx)
				this.PlayTickSound();
			
			SetValueContent();
			SetGaugeContent();


			// Compared after clamping, so pushing past a bound that is already reached raises no
			// event.
			if(_prevValue != _value)
				_OnValueChanged.Invoke(_value);
		}
		
	}
	
	public float ValueAsPercentage01{
		get{return TPHelpers.GetValueAsPercentage01(Value, _valueMax, _valueMin);}
	}
	
	public float ValueAsPercentage{
		get{return TPHelpers.GetValueAsPercentage(Value, _valueMax, _valueMin);}
	}

	public UIWidget _ForegroundWidget{
		get{
			return Gauge != null ? Gauge.foregroundWidget :  null;
		}
	}

	#endregion Setters
	
	#region Content
	
	protected virtual void SetNameContent(string name){

		//standard
		if(NameLbl != null)
			NameLbl.text = this.NameToUpperCase ? name.ToUpper() : name;
		//floating
		if(_floatingNameLbl != null)
			_floatingNameLbl.text = name;
	}
	
	
	protected virtual void SetValueContent(){

		if(ValueLbl != null){
			// Both branches floor, so 37.9 shows as 37; the percent sign follows the flag in
			// either mode, raw values included.
			if(_displayRawValue)
				ValueLbl.text = string.Format("{0}{1}",Mathf.FloorToInt(Value), _displayPercentSymbolOnValueLbl ? "%" : string.Empty);
			else
				ValueLbl.text = string.Format("{0}{1}",Mathf.FloorToInt(ValueAsPercentage), _displayPercentSymbolOnValueLbl ? "%" : string.Empty);
		}
	}
	
	
	
	protected virtual void SetGaugeContent(){
		if(Gauge != null){
			// The progress bar takes a 0 to 1 fraction, while the color table below is looked up
			// by the raw value.
			Gauge.value = ValueAsPercentage01;

			//color buff
			if(_colorForValues != null)
				Gauge.foregroundWidget.color = _colorForValues.GetColorForValue(_value);
		}

	}
	
	
	//sfx
	protected virtual void PlayTickSound(){
		//tick only when the displayed percentage changes
		if(Mathf.FloorToInt(ValueAsPercentage) != Mathf.FloorToInt(TPHelpers.GetValueAsPercentage(_prevValue, _valueMax, _valueMin))){
			// Falls back to the shared SoundManager tick when no per-gauge sound is assigned.
			if(_overrideTickSfx == null)
				TPSingleton<SoundManager>.Get(false).PlayGaugeTickSound();
			else
				_overrideTickSfx.Play();
		}
	}
	
	protected virtual void PlayTweenSfx(bool isIncrease){
		if(isIncrease && _tweenIncreaseSfx != null){
			_tweenIncreaseSfx.Play();
		}else if(!isIncrease && _tweenDecreaseSfx != null){
			_tweenDecreaseSfx.Play();
		}
	}
	
	
	protected virtual void HandleTweenSound(float offset){
		// A zero offset plays nothing; the sign of the offset picks the increase or decrease
		// sound.
		if(offset != 0f && !_dontPlayNextTweenSfx)
			PlayTweenSfx(offset > 0f);
		
		// Reset on every call, so a suppression request covers exactly one tween.
		_dontPlayNextTweenSfx = false;
	}
	
	#endregion Content
	
	#region External Interface
	
	
	/// <summary>
	/// True from the start of TweenTo until its hide and completion steps are done, or until the
	/// object is disabled.
	/// </summary>
	public bool _Tweening{
		get;
		protected set;
	}
	
	/// <summary>
	/// Passing -1 for duration or waitDuration uses the values from _tweenParams instead.
	/// </summary>
	public IEnumerator TweenTo(float newVal, float duration = -1f, float waitDuration = -1f){
		_Tweening = true;

		//separate tween (to appear) from actual tween sequence in case we want to track these things : They pretty much have the same outcome
		//show effect
		Tween appearTween = null;
		// Built here but prepended to the sequence later, which pushes every step inserted at time
		// 0 to start after the appear effect.
		if(_appearAnimType != TweenType.None)
			appearTween = TPSingleton<EffectsLog>.Get(false).TweenForType(gameObject, _appearAnimType, true, 0f, 1f, TPSingleton<EffectsLog>.Get(false)._DLE_AppearDuration);

		//data process
		newVal = Mathf.Clamp(newVal, _valueMin, _valueMax);

		// With rounding, going from 40 to 42.6 gives an offset of 3; the clamp above keeps the
		// target inside the range.
		float offset = _roundOffset? Mathf.Round(newVal - Value) : newVal - Value;
		// Equal values count as a decrease, but the zero offset means HandleTweenSound plays
		// nothing.
		bool isIncrease = Value < newVal;

		//use in-xml data if not set
		if(duration == -1)
			duration = _tweenParams.Duration;
		
		if(waitDuration == -1)
			waitDuration = _tweenParams.PostTweenWaitDuration;
		

		#region Content processes
		//floating added quantity lbl content
		if(_floatingAddedQuantityLbl != null){
			// Non-inverted increases and inverted decreases share one color tag, and the other two
			// cases share the other; a negative offset carries its own minus sign, so only
			// increases get an explicit plus.
			if(!_invertVal){
				if(isIncrease)
					_floatingAddedQuantityLbl.text = string.Format("{0}{1}{2}[-]", "[119000]", "+", offset);
				else
					_floatingAddedQuantityLbl.text = string.Format("{0}{1}[-]", "[FF0000]", offset);
			}else{
				if(!isIncrease)
					_floatingAddedQuantityLbl.text = string.Format("{0}{1}[-]", "[119000]", offset);
				else
					_floatingAddedQuantityLbl.text = string.Format("{0}{1}{2}[-]", "[FF0000]", "+", offset);
			}
		}

		#endregion Content processes

		//sfx
		HandleTweenSound(offset);
		
		//tween process
		Sequence seq = DOTween.Sequence();
		_tween = seq;
		// Animates through the Value property so each step clamps, refreshes content and ticks;
		// with speed-based set, DOTween reads duration as a speed.
		seq.Insert(0f, DOTween.To(()=>{return Value;}, (v)=>{Value = v;}, newVal, duration).SetId(name+" Gauge Tween").SetEase(_tweenParams.Easing).SetSpeedBased(_tweenParams.SpeedBased).OnComplete(OnTweenFinished));

		//lbl effect
		if(_lblsContainer){
			// Starts hidden, slides up on increase or down on decrease over the full duration, and
			// pops in over the first quarter, e.g. 0.2 s of a 0.8 s tween.
			_lblsContainer.transform.localScale = Vector3.zero;
			seq.Insert(0f, _lblsContainer.transform.DOLocalMoveY(isIncrease ? _posYOffsetAnim : -_posYOffsetAnim, duration).SetRelative().SetEase(_animationCurveLblMove.Curve));
			seq.Insert(0f, _lblsContainer.transform.DOScale(1f, duration*.25f).SetEase(Ease.OutBack) );
		}


		//display effect stuffs
		if(_appearAnimType != TweenType.None)
			seq.Prepend(appearTween);


		//wait for completion
		yield return _tween.WaitForCompletion();

		// Holds the final state on screen before the hide effect.
		yield return new WaitForSeconds(waitDuration);


		//hide effect
		Tween hideTween = null;
		if(_disappearAnimType != TweenType.None){
			hideTween = TPSingleton<EffectsLog>.Get(false).TweenForType(gameObject, _disappearAnimType, false, 1f, 0f, TPSingleton<EffectsLog>.Get(false)._DLE_DisappearDuration);
			
			// A hide tween that comes back null is skipped rather than awaited.
			if(hideTween != null)
				yield return hideTween.WaitForCompletion();
		}


		
		//complete event for children
		yield return OnTweenIsCompletelyFinished();
		
		//finish process
		_Tweening = false;
	}
	
	/// <summary>
	/// Runs after hiding; overrides can yield extra work before this base step destroys the object.
	/// </summary>
	protected virtual IEnumerator OnTweenIsCompletelyFinished(){
		if(DestroyOnTweenEnd)
			Destroy(gameObject);

		yield break;
	}
	
	#endregion External Interface
	
	#region Sequence Callbacks
	/// <summary>
	/// Called by DOTween when the value tween completes; plays a last tick unless ticks are
	/// disabled for this gauge.
	/// </summary>
	public virtual void OnTweenFinished(){
		if(!_dontPlayTickSfx)
			PlayTickSound();	
	}
	#endregion Sequence Callbacks
	
	#region External Refresh
	public void FinishInstantly(){
		// Jumps the sequence to its end, so TweenTo stops waiting and moves on to the post-tween
		// wait.
		_tween.Complete();
	}
	#endregion External Refresh
}
