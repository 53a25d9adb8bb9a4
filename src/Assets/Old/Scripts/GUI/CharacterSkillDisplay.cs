/*
 * Displays one skill of one character: its name, modified and original values, a gauge of the
 * original value and an optional impact arrow. With AutoRefresh on, assigning TargetCharacter
 * subscribes to the character's skill, state and trait events. Each event or skill change then
 * redraws either at once through RefreshContentValue or, when TweenOnRefresh is set and the object
 * is active, through a DOTween sequence built by TweenTo. That sequence floats a signed offset
 * label, pulses the value labels, fills the gauge and swaps in the new numbers partway through,
 * then may play a disappear animation and destroy the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CharacterSkillDisplay : TPBehavior
{
	#region members

	[Header("Main data")]
	public DataSkill Skill;
	[SerializeField]
	protected AutoRefreshInfo _autoRefreshInfo;

	//
	// Fields to edit in the editor
	//

	[Header("Skill Display")]
	[SerializeField]
	protected CharacterPortrait _characterPortrait = null;
	[SerializeField]
	protected UILabel _skillNameLbl = null;
	[SerializeField]
	protected UILabel _skillModifiedValueLbl = null;
	[SerializeField]
	protected UILabel _skillOriginalValueLbl = null;
	[SerializeField]
	protected UIProgressBar _skillOriginalValueGauge = null;
	[SerializeField]
	protected DataFloatToColorTable _colorsForValues = null;
	[SerializeField]
	protected DataFloatToColorTable _colorsForCategory = null;

	[Header("Animation")]
	[SerializeField]
	protected TweenParams _tweenParams;
	[SerializeField]
	protected UILabel _skillNameAnimLbl;
	[SerializeField]
	[Tooltip("Skill offset value label")]
	protected UILabel _skillValueAnimLbl;
	[SerializeField]
	[Tooltip("Container for bot skill Value label and skill Name label")]
	protected GameObject _lblsContainer;
	[Tooltip("The amount we will add to the position in Y (with a tween) to the Container")]
	[SerializeField]
	protected float _posYOffsetAnim;
	[SerializeField]
	protected DataAnimationCurve _animationCurveLblMove;

	[Header("Sound")]
	[SerializeField]
	[Tooltip("If true, this display will not play its SFX sound when being updated")]
	protected bool _dontPlayUpdateSfx = false;
	[SerializeField]
	protected AudioSource _tweenSfx;

	[Header("Appear Anim")]
	[SerializeField]
	[Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	protected TweenType _appearAnimType;
	[SerializeField]
	[Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	protected TweenType _disappearAnimType;

	[Header("Pos/Neg arrows display")]
	[SerializeField]
	protected UISprite _arrowSprt = null;
	[SerializeField]
	protected GameObject _arrowContainerGo = null;
	[SerializeField]
	protected Color[] _colorsForArrows = new Color[2];

	//
	// Internal cache and components
	//
	protected CharacterEntity _character = null;
	
	/// <summary>
	/// The last shown original value, on a 0–100 scale; TweenTo measures its offset from this
	/// value.
	/// </summary>
	protected float _value = 0;
	protected float _valueMin = 0;
	protected float _valueMax;

	protected Tween _tween = null;
	/// <summary>
	/// Set by RefreshAfterSourceDataChanged to silence the sound of the very next TweenTo, which
	/// clears it again.
	/// </summary>
	protected bool _dontPlayNextTweenSfx = false;
	#endregion

	#region update

	protected override void Awake()
	{
		base.Awake();

		// Defaults the container to the arrow's parent, so SetArrow rotates the container rather
		// than the sprite.
		if (_arrowSprt != null  &&  _arrowContainerGo == null)
		{
			_arrowContainerGo = _arrowSprt.transform.parent.gameObject;
		}
	}

	protected void Start ()
	{
		// Sends inspector-assigned values through the property setters so their listeners and
		// first refresh happen; without AutoRefresh nothing is bound here.
		if (_autoRefreshInfo.AutoRefresh)
		{
			if (Skill != null)
			{
				AssociatedSkill = Skill;
			}
			if (_character != null)
			{
				TargetCharacter = _character;
			}
		}
	}

	public void Init(float val, float minVal=0, float maxVal=100){
		_value = val;
		_valueMin = minVal; 
		_valueMax = maxVal;
        // Fills the gauge on a 0–100 scale, so val 45 gives 0.45.
        _skillOriginalValueGauge.value = _value / 100;
	}


	public CharacterEntity TargetCharacter
	{
		get
		{
			return _character;
		}
		set
		{
            // Listeners are removed only under AutoRefresh, the same condition under which they
            // were added.
            if (_character != null && _autoRefreshInfo.AutoRefresh)
			{
				_character._OnSkillValueChanged.RemoveListener(OnTargetCharacterSkillChanged);
                _character._OnStateValueChanged.RemoveListener(OnTargetCharacterStateChanged);
                _character.TraitAdded -= OnAssignedCharacterTraitsChange;
                _character.TraitRemoved -= OnAssignedCharacterTraitsChange;
			}

			_character = value;

			if (_character != null)
			{
				if (_autoRefreshInfo.AutoRefresh)
				{
					_character._OnSkillValueChanged.AddListener(OnTargetCharacterSkillChanged);
					_character._OnStateValueChanged.AddListener(OnTargetCharacterStateChanged);
					_character.TraitAdded += OnAssignedCharacterTraitsChange;
					_character.TraitRemoved += OnAssignedCharacterTraitsChange;

                    RefreshAfterSourceDataChanged();
				}
				// The portrait is updated even when AutoRefresh is off.
				if (_characterPortrait != null)
					_characterPortrait.SetContent(_character);
			}
		}
	}

    public DataSkill AssociatedSkill
    {
        get
        {
            return Skill;
        }
        set
        {
            Skill = value;

            // The name and category colour are redrawn first, then the values, which may be
            // tweened.
            RefreshContentSkill();
            RefreshAfterSourceDataChanged();
        }
    }

	public void RefreshAfterSourceDataChanged()
	{
		// Coroutines can only start on an active GameObject, so inactive displays redraw at once;
		// this path also silences the tween sound.
		if (_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy)
		{
			_dontPlayNextTweenSfx = true;
			StartCoroutine(TweeningRefresh());
		}
		else
		{
			RefreshContentValue();
		}
	}

    public void RefreshContentSkill()
    {
        if (Skill == null)
        {
            return;
        }

        if (_skillNameLbl != null)
        {
            _skillNameLbl.text = Skill._Name;
        }
        if (_skillOriginalValueGauge != null)
        {
            _skillOriginalValueGauge.foregroundWidget.color = Skill._Category._Color;
        }
    }

	/// <summary>
	/// Changes the values displayed by this set of labels
	/// </summary>
	public void RefreshContentValue ()
    {
        if (Skill == null || _character == null)
        {
            return;
        }
		
		// The modified value sets both the label's text and its colour, taken from the
		// value-to-colour table.
		float totalModifier = _character.GetSkillModifiedValue(Skill.name, true, true);

		if (_skillModifiedValueLbl != null)
		{
            _skillModifiedValueLbl.text = string.Format("{0:f0}", Mathf.Round(totalModifier));
			_skillModifiedValueLbl.color = _colorsForValues.GetColorForValue(totalModifier);
		}
		if (_skillOriginalValueLbl != null)
		{
            _skillOriginalValueLbl.text = string.Format("{0:f0}", Mathf.Round(_character.GetSkillOriginalValue(Skill.name, true, true)));
		}

        // Only update the gauge when hte tween is not playing
        if (!_IsTweening  &&  _autoRefreshInfo.AutoRefresh &&  _skillOriginalValueGauge != null)
        {
            // Skipped while a tween runs, because the tween owns the gauge fill; an original value
            // of 62 gives 0.62.
            _skillOriginalValueGauge.value = _character.GetSkillOriginalValue(Skill.name, false, true) / 100f;
        }
	}

    protected void SetArrow(E_StateImpact impact)
    {
        // None hides the arrow. Positive leaves the container unrotated and uses colour 0, and any
        // other impact turns the container 180 degrees and uses colour 1.
        switch (impact)
        {
            case E_StateImpact.None:
                _arrowSprt.gameObject.SetActive(false);
                break;
                
            default:
                if (impact == E_StateImpact.Positive)
                {
                    _arrowContainerGo.transform.localRotation = Quaternion.identity;
                    _arrowSprt.color = _colorsForArrows[0];
                }
                else // Negative
                {
                    _arrowContainerGo.transform.localRotation = Quaternion.Euler(0, 0, 180);
                    _arrowSprt.color = _colorsForArrows[1];
                }
                
                _arrowSprt.gameObject.SetActive(true);
                break;
        }
    }

	protected void PlayTweenSfx ()
	{
		if (_tweenSfx != null)
		{
			_tweenSfx.Play();
		}
	}

	/// <summary>
	/// A duration or waitDuration of -1 means the TweenParams default is used.
	/// </summary>
	public IEnumerator TweenTo (float newVal, float duration = -1, float waitDuration = -1)
	{
		Tween tweenToPrepend = null;
		if (_appearAnimType != TweenType.None)
		{
			tweenToPrepend = EffectsLog.Get(false)
							.TweenForType(gameObject, _appearAnimType, true, 0, 1, EffectsLog.Get(false)._DLE_AppearDuration);
		}

		// A running tween is killed with completion so its end values are in place before the new
		// sequence starts from them.
		if (_tween != null && _tween.IsPlaying())
		{
			_tween.Kill(true);
		}
		
		Sequence sequence = DOTween.Sequence();

		if (duration == -1)
			duration = _tweenParams.Duration;

		if (waitDuration == -1)
			waitDuration = _tweenParams.PostTweenWaitDuration;

		_tween = sequence;



		// The offset is measured from the last shown value: _value 40 and newVal 47 give +7, shown
		// as "+7" in the positive colour, while 50 to 47 shows "-3", the minus coming from the
		// number itself.
		float originalValOffset = newVal - _value;
		bool isPositive = originalValOffset > 0;
		float tweenDurationInSequence = 0;
		float startTweenTime = 0;
		float halfDuration = 0;


		if (_skillNameAnimLbl)
		{
			_skillNameAnimLbl.text = AssociatedSkill._Name;
		}

		if (_skillValueAnimLbl)
		{
            // Wraps the text in NGUI colour markup, closed by [-].
            _skillValueAnimLbl.text = string.Format("{0}{1}{2}[-]",
                                                    isPositive ? "[119000]" : "[FF0000]",
                                                    isPositive ? "+" : string.Empty,
                                                    Mathf.Round(originalValOffset).ToString());
			
			if (_lblsContainer == null)
			{
				_lblsContainer = _skillValueAnimLbl.gameObject;
			}
		}

		if (_lblsContainer)
		{
			// Starts the labels at zero scale; they pop in over the first quarter of the duration
			// while drifting up for a gain or down for a loss.
			_lblsContainer.transform.localScale = Vector3.zero;

			sequence.Insert(0,
				_lblsContainer.transform.DOLocalMoveY(isPositive ? _posYOffsetAnim : -_posYOffsetAnim, duration, false)
				.SetRelative()
				.SetEase(_animationCurveLblMove.Curve));

			sequence.Insert(0,
				_lblsContainer.transform.DOScale(1, duration * 0.25f)
				.SetEase(Ease.OutBack));

			// With labels and a duration of 1, the value pulse starts at 0.7 and halfDuration is
			// (1 - 0.8) * 0.5 = 0.1. The pulse runs from 0.7 to 0.9, and the new numbers appear at
			// 0.8, its peak. Without labels the pulse starts at 0 with halfDuration 0.5.
			tweenDurationInSequence = duration * 0.8f;
			startTweenTime = duration * 0.7f;
		}


		if (_skillOriginalValueLbl != null     &&     originalValOffset != 0)
		{
			halfDuration = (duration - tweenDurationInSequence) * 0.5f;

			// Shows the old value, clamped to 0–100, during the pulse; RefreshContentValue
			// replaces it at the callback.
			_skillOriginalValueLbl.text = Mathf.Abs(Mathf.Round(Mathf.Clamp(_value, 0, 100))).ToString();

			sequence.Insert(startTweenTime,
				_skillOriginalValueLbl.cachedTransform.DOScale(isPositive ? 1.2f : 0.8f, halfDuration)
				.SetLoops(2, LoopType.Yoyo)
				.SetEase(_tweenParams.Easing));
		}

		if (_skillModifiedValueLbl != null)
		{
			// Compares the new modified value with the number currently on the label, so the label
			// grows for a rise and shrinks for a fall.
			float offsetVal = _character.GetSkillModifiedValue(Skill.name, true, true) - float.Parse(_skillModifiedValueLbl.text);
			if (offsetVal != 0)
			{
				sequence.Insert(0,
					_skillModifiedValueLbl.cachedTransform.DOScale(offsetVal > 0 ? 1.2f : 0.8f, duration * 0.5f)
					.SetLoops(2, LoopType.Yoyo)
					.SetEase(_tweenParams.Easing));
			}
		}

		if (_skillOriginalValueGauge != null  &&  originalValOffset != 0)
		{
			// Animates the fill to the new value over the whole duration, clamped to 0–1, so
			// newVal 47 ends at 0.47.
			sequence.Insert(0,
				DOTween.To(
					()	=>	_skillOriginalValueGauge.value,
					(v)	=>	_skillOriginalValueGauge.value = v,
					Mathf.Clamp01(newVal/100f),
					duration)
				.SetEase(_tweenParams.Easing)
			);
		}

		sequence.InsertCallback(startTweenTime + halfDuration, RefreshContentValue)
				.OnComplete(OnTweenFinished);

		if (_appearAnimType != TweenType.None)
		{
			// Prepending shifts every inserted tween and the callback so they start after the
			// appear animation.
			sequence.Prepend(tweenToPrepend);
		}

		// Play Sfx if any
		if (!_dontPlayUpdateSfx && originalValOffset != 0 && !_dontPlayNextTweenSfx)
		{
			// Sound plays only when the value changed and neither the inspector flag nor the
			// one-shot flag suppresses it.
			PlayTweenSfx();
		}

		_dontPlayNextTweenSfx = false;

		// The coroutine waits for the sequence, the post-tween pause and any disappear animation
		// before the optional destroy.
		yield return _tween.WaitForCompletion();

		yield return new WaitForSeconds(waitDuration);

		if (_disappearAnimType != TweenType.None)
		{
			Tween tween = EffectsLog.Get(false)
					.TweenForType(gameObject, _disappearAnimType, false, 1, 0, EffectsLog.Get(false)._DLE_DisappearDuration);
			if (tween != null)
			{
				yield return tween.WaitForCompletion();
			}
		}

		yield return OnTweenIsCompletelyFinished();
	}

	public IEnumerator TweeningRefresh()
	{
		if (Skill == null || _character == null)
		{
			yield break;
		}
		// Reads the old value from the label on screen, so the offset is relative to what the
		// player last saw.
		_value = float.Parse(_skillOriginalValueLbl.text);
		yield return TweenTo(_character.GetSkillOriginalValue(Skill.name, true, true), -1, -1);
	}
        

	public void OnTweenFinished ()
	{

	}

	public void FinishInstantly ()
	{
        // Complete(true) jumps the sequence to its end and fires its callbacks, including the
        // value refresh.
        _tween.Complete(true);
	}

	protected IEnumerator OnTweenIsCompletelyFinished()
	{
		if (_tweenParams.DestroyOnTweenEnd)
		{
			GameObject.Destroy(gameObject);	
		}

        yield break;
	}

    public bool _IsTweening
    {
        get
        {
			return _tween != null && _tween.IsPlaying();
        }
	}

	#endregion

	#region events

	public void OnTargetCharacterSkillChanged(DataSkill skill)
	{
		// Ignores changes to other skills; unlike RefreshAfterSourceDataChanged, this path lets
		// the update sound play.
		if (AssociatedSkill == skill) {
			if (_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy)
			{
				StartCoroutine(TweeningRefresh());
			}
			else
			{
				RefreshContentValue();
			}
		}
	}

    public void OnTargetCharacterStateChanged(string state)
    {
        // State and trait changes can alter the modified value, so they are treated as a change to
        // this display's own skill.
        OnTargetCharacterSkillChanged(Skill);
    }

    public void OnAssignedCharacterTraitsChange(CharacterTrait trait)
    {
        OnTargetCharacterSkillChanged(Skill);
    }

	#endregion

	#region Tooltip
	private void OnTooltip(bool show)
	{
		// NGUI sends OnTooltip on hover; the tooltip text comes from the character for this skill.
		if(show && _character != null)
            UITooltip.Show(_character.GetSkillTooltipText(Skill.name));
		else
			UITooltip.Hide();
	}
	#endregion

	#region hack to force retranslate onEnable (really don't know why it's not done automatically by the

	private void OnLocalize(){
		// Sets the skill name again after a language change, only for auto-refreshing displays.
		if (_autoRefreshInfo.AutoRefresh)
			RefreshContentSkill();
	}

	#endregion
}
