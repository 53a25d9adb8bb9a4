using System;
using System.Collections;
using UnityEngine;

using DG.Tweening;

/// <summary>
/// A widget to display the current state of an opinion.
/// Looks like the DLE feedback and support the same transitions.
/// </summary>
/// 
public class OpinionDisplay : TPBehavior
{
	// -- Serialized members

	[SerializeField]
	protected TweenParams _tweenParams;

	[SerializeField] protected CharacterPortrait _characTargetPortrait;
	[SerializeField] protected CharacterPortrait _characOtherPortrait;

	// -- 

	[SerializeField] protected GameObject _lblsContainer;
	[SerializeField] protected UILabel _quantityLbl;

	[SerializeField] protected UISprite _heartSprite;
	[SerializeField] protected UISprite _emptyHeartSprite;

	[SerializeField] protected string _brokenSpriteHeartName;
	[SerializeField] protected string _notBrokenSpriteHeartName;

	[SerializeField]
	[Tooltip("The amount we will add to the position in Y (with a tween) to the Container")]
	protected float _posYOffsetAnim;

	[Header("Sound")]

	[SerializeField]
	protected AudioSource _tweenPositiveSfx;

	[SerializeField]
	protected AudioSource _tweenNegativeSfx;

	[Header("Appear Anim")]

	[SerializeField]
	[Tooltip("Animation type when this DLE appears : " +
		"\nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	protected TweenType _appearAnimType;

	[SerializeField]
	[Tooltip("Animation type when this DLE disappears : " +
		"\nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	protected TweenType _disappearAnimType;

	protected float _value;

	protected float _valueMin;
	protected float _valueMax;

	protected Tween _tween;

	protected CharacterEntity _targetChar;
	protected CharacterEntity _otherChar;

	protected int _fullDurationTweenGhostVal = 0;

	// -- Debug

	[System.Serializable]
	public class CharacterOpinionDebug
	{
	}

	[Space(10.0f)]
	public CharacterOpinionDebug DbgDataCharacterOpinion;

	// ====== Public 

	public void Init(float value,
		float valueMin = 0.0f, float valueMax = 100.0f)
	{
		_value = value;
		_valueMax = valueMax;
		_valueMin = valueMin;
	}

	public void Init(float value,
		CharacterEntity target, CharacterEntity other,
		float valueMin = 0.0f, float valueMax = 100.0f)
	{
		// This overload goes through the properties rather than the fields, so the portraits are
		// refreshed too.
		_value = value;
		_valueMax = valueMax;
		_valueMin = valueMin;

		// -- 

		TargetCharacter = target;
		OtherCharacter = other;
	}

	/// <summary>
	/// Plays the appear anim, then the value feedback, waits, plays the disappear anim, and may
	/// destroy the widget. A value of exactly 0 counts as negative here: broken heart, red label,
	/// no "+" sign, and the negative sound.
	/// </summary>
	public IEnumerator TweenTo(float value,
		float duration = -1.0f, float waitDuration = -1.0f)
	{
		// Get the tween (if any) for the appear anim to prepend it later at the beginning of our tween
		Tween tweenToPrepend = null;
		// The appear tween is built now but only prepended once the whole sequence exists.
		// Prepending then shifts every insert below by the appear duration.
		if (_appearAnimType != TweenType.None)
		{
			tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(gameObject, _appearAnimType, true,
				0.0f, 1.0f, TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
		}

		// --

		bool isPositive = value > 0.0f;

		// -1 is the sentinel for "use the serialized TweenParams". Any other value, including 0,
		// is taken as given.
		if (duration == -1.0f) duration = _tweenParams.Duration;
		if (waitDuration == -1.0f) waitDuration = _tweenParams.PostTweenWaitDuration;

		PlayTweenSfx(isPositive);

		// --

		Sequence seq = DOTween.Sequence();
		_tween = seq;

		// --

		if (_heartSprite != null)
		{
			_heartSprite.alpha = 0.0f;
			_heartSprite.spriteName = (isPositive ? _notBrokenSpriteHeartName : _brokenSpriteHeartName);

			// Timeline for duration = 1s: heart fades in 0-0.5s, label fades in 0.35-0.6s,
			// container moves 0.35-0.75s, container scales 0.4-0.8s. The ghost tween spans 0-1s.
			seq.Insert(0, DOTween.To(
				() => _heartSprite.alpha, v => _heartSprite.alpha = v, 1.0f, duration * 0.5f)
				.SetEase(Ease.InSine)
				.OnComplete(() =>
					{
						// For some animation, the other effect sprite is very close and "broken" sprite changed from a BG to the empty heart
						_emptyHeartSprite.alpha = 0.0f;
					}));
		}

		if (_quantityLbl != null)
		{
			// -- Content : For some props, the value may have decimals, 
			// but for performance and also because such decimals does not seem
			// to be very useful, we just display the floored value !
			_quantityLbl.text = string.Format("{0}{1}{2}[-]",
				isPositive ? "[119000]" : "[FF0000]",
				isPositive ? "+" : string.Empty,
				Mathf.FloorToInt(value).ToString());

			// --

			_quantityLbl.alpha = 0.0f;

			seq.Insert(duration * 0.35f, DOTween.To(
				() => _quantityLbl.alpha, v => _quantityLbl.alpha = v, 1.0f, duration * 0.25f)
				.SetRelative()
				.SetEase(Ease.InCirc));

			// -- Container : unless there's a reference to an another container, the quantity label goes inside the containter

			if (_lblsContainer == null)
			{
				// This assignment persists on the component, so later calls also use the label as
				// the container.
				_lblsContainer = _quantityLbl.gameObject;
			}
		}

		if (_lblsContainer)
		{
			// The container starts at zero scale and pops in with OutBack. Without this reset it
			// would be visible before its scale tween starts.
			_lblsContainer.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

			// We move it a little up or down, as it's in a bubble, relative to its current position
			seq.Insert(duration * 0.35f, _lblsContainer.transform
				.DOLocalMoveY(isPositive ? _posYOffsetAnim : -_posYOffsetAnim, duration * 0.4f)
				.SetRelative()
				.SetEase((_tweenParams.Easing)));

			seq.Insert(duration * 0.4f, _lblsContainer.transform
				.DOScale(1.0f, duration * 0.4f)
				.SetEase(Ease.OutBack));
		}

		// In all cases, in case nothing anims => we need a duration that corresponds to the duration passed 
		// !! => Add a tween target that block the tween 
		// @note - fulldur
		seq.Insert(0.0f, DOTween.To(() => _fullDurationTweenGhostVal, v => _fullDurationTweenGhostVal = v, 0, duration));

		// -- 

		// Precedently, we got the tween for appear anim, now, we prepend it at the beginning of the tween of this widget
		if (_appearAnimType != TweenType.None)
		{
			seq.Prepend(tweenToPrepend);
		}

		// -- Wait for anims end

		yield return _tween.WaitForCompletion();

		// -- Optional wait

		yield return new WaitForSeconds(waitDuration);

		// -- 

		if (_disappearAnimType != TweenType.None)
		{
			Tween disappearTween = TPSingleton<EffectsLog>.Get().TweenForType(gameObject, _disappearAnimType, false, 1.0f, 0.0f,
				TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);

			// The disappear tween may be null; in that case the coroutine goes straight to the
			// end-of-tween handling.
			if (disappearTween != null)
			{
				// Wait for the disappear anim end
				yield return disappearTween.WaitForCompletion();
			}
		}

		// -- END
		// --

		yield return OnTweenIsCompletelyFinished();
	}

	// ====== Internals

	public void FinishInstantly()
	{
		// Completes the sequence and its callbacks in one step. The coroutine then resumes past
		// WaitForCompletion.
		_tween.Complete(true);
	}

	protected void PlayTweenSfx(bool isPositive)
	{
		if (isPositive && _tweenPositiveSfx != null)
		{
			_tweenPositiveSfx.Play();
		}
		else if (!isPositive && _tweenNegativeSfx != null)
		{
			_tweenNegativeSfx.Play();
		}
	}

	/// <summary>
	/// Destroys the widget only if DestroyOnTweenEnd is set; otherwise it stays on screen in its
	/// final state.
	/// </summary>
	protected IEnumerator OnTweenIsCompletelyFinished()
	{
		// --

		if (_tweenParams.DestroyOnTweenEnd)
		{
			Destroy(gameObject);
		}

		yield break;
	}

	// ====== Properties

	public CharacterEntity TargetCharacter
	{
		get { return _targetChar; }

		set
		{
			_targetChar = value;

			if (_characTargetPortrait != null)
			{
				_characTargetPortrait.SetContent(_targetChar);
			}
		}
	}

	public CharacterEntity OtherCharacter
	{
		get { return _otherChar; }

		set
		{
			_otherChar = value;

			if (_characOtherPortrait != null)
			{
				_characOtherPortrait.SetContent(_otherChar);
			}
		}
	}


	public float Value
	{
		get { return _value; }
		set { }
	}

	// ====== Private 

	// -- Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
