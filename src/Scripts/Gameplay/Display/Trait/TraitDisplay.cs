/*
 * Displays a trait, either as bare DataTrait data or as a character's CharacterTrait, showing its
 * name, type icon, duration, quality colours, portrait and a not-yet-seen notification. Setting
 * TraitData clears the character trait, while setting Trait derives TraitData from it, and both
 * setters refresh the content. TweenTo is a coroutine that plays a sound, builds a DOTween
 * sequence that scales the container in and moves it by a relative Y offset, optionally prepends
 * an appear tween from EffectsLog, then waits, optionally plays a disappear tween and may destroy
 * the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TraitDisplay : TPBehavior {
	#region Refs

	[Tooltip("to display easily a DataTrait")]
	[SerializeField]
	protected string _traitID;

	[Header("Refs")]
	[SerializeField]
	protected UISprite _traitTypeIcon;
	[SerializeField]
	protected UISprite _background;
	[SerializeField]
	protected UILabel _traitName;
	[SerializeField]
	protected UISprite _durationDisplayHolder;
	[SerializeField]
	protected UILabel _durationLeft;
	[SerializeField]
	protected Notification _traitJustAddedNotification;

	[Header("Color")]
	[SerializeField]
	protected DataFloatToColorTable _traitQualityToBgColor;
	[SerializeField]
	protected DataFloatToColorTable _traitQualityToTextColor;

	#endregion

	[Header("Animation")]
    [SerializeField]
    protected TweenParams _tweenParams;

    [Tooltip("Game Object that contains the visual elements of this DLE")]
    [SerializeField]
    protected GameObject _container;

    [SerializeField]
    protected CharacterPortrait _characterPortrait;

    [Tooltip("The amount we will add to the position in Y (with a tween) to the Container")]
    [SerializeField]
    protected float _posYOffsetAnim;
    [SerializeField]
    protected Ease _easeScale;
    [SerializeField]
    protected Ease _easePos;

    [Header("Trait discovery animation")]
    [SerializeField]
    protected GameObject _traitDiscoveryBg;
    [SerializeField]
    protected UILabel _traitDiscoveryLbl;
    [SerializeField]
    [Tooltip("Offset in Y for the position of traitDiscoveryGO")]
    protected float _posYOffsetBg;

    [Tooltip("End time of the scale tween that affects the container. \nIn % of the total duration")]
    [Header("Anim value for scale and pos")]
    [SerializeField]
    protected float _scaleDuration;
    [Tooltip("Start time of the scale tween that affects the container. \nIn % of the total duration")]
    [SerializeField]
    protected float _scaleStart;
    [Tooltip("End time of the move tween that affects the container. \nIn % of the total duration")]
    [SerializeField]
    protected float _moveDuration;
    [Tooltip("Start time of the move tween that affects the container. \nIn % of the total duration")]
    [SerializeField]
    protected float _moveStart;

    [Header("Sound")]
    [SerializeField]
    protected AudioSource _addingPositiveTraitSfx;
    [SerializeField]
    protected AudioSource _addingNegativeTraitSfx;
    [SerializeField]
    protected AudioSource _removingPositiveTraitSfx;
    [SerializeField]
    protected AudioSource _removingNegativeTraitSfx;

    [Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [Header("Appear Anim")]
    [SerializeField]
    protected TweenType _appearAnimType;
    [Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [SerializeField]
    protected TweenType _disappearAnimType;

    /// <summary>
    /// When set, _traitData always comes from _trait._Data; a null _trait with non-null _traitData
    /// means only static data is shown.
    /// </summary>
    protected CharacterTrait _trait;
    protected DataTrait _traitData;

    protected Tween _tween;
    protected Vector3 _initialPos;

    [Space(10)]
	public TraitsDisplayDebug DbgDataTraitsDisplay = new TraitsDisplayDebug();
	[System.Serializable]
	public class TraitsDisplayDebug
	{
		
	}

	#region Unity Behaviour

	protected override void Awake()
	{
		base.Awake();

		// Lets a trait placed in the editor show itself from its id without any code assigning it.
		if(!string.IsNullOrEmpty(_traitID))
		{
			TraitData = DataLookup.GetTrait(_traitID);
		}
	}

	void Start() {
        if (_container != null) {
            _initialPos = _container.transform.localPosition;
        }
    }

	#endregion

	public DataTrait TraitData {
		get{
			return _traitData;
		}
		set{
			// Cleared so RefreshContent treats the display as static data, showing the duration
			// range and no portrait or notification.
			_trait = null;
			_traitData = value;

			RefreshContent();
		}
	}

	public CharacterTrait Trait {
		get{
			return _trait;
		}
		set{
			_trait = value;
			if(_trait != null) {
				_traitData = _trait._Data;
			} else {
				_traitData = null;
			}

			RefreshContent();
		}
	}

	public void RefreshContent()
	{
		if(_traitData != null)
		{
			if(_traitName != null) {
				_traitName.text = _traitData._Name;
			}
			if(_traitTypeIcon != null) {
				_traitTypeIcon.spriteName = "UI_Traits_" + _traitData._Type;
			}
			if(_durationDisplayHolder != null && _durationLeft != null) {
				// A live trait or a fixed range shows one number, for example a range of (3,3)
				// shows "3", and the holder is hidden when that number is -1 or lower; a range of
				// (2,5) shows "2-5" and leaves the holder's visibility unchanged.
				if(_trait != null || _traitData._Duration.x == _traitData._Duration.y) {
					int durationLeft = _trait != null ? _trait.DurationLeft : (int)(_traitData._Duration.x);
					_durationDisplayHolder.gameObject.SetActive(durationLeft > -1);
					_durationLeft.text = durationLeft.ToString();
				} else {
					_durationLeft.text = string.Format("{0}-{1}", _traitData._Duration.x.ToString(), _traitData._Duration.y.ToString());
				}
			}

			if(_traitName != null) {
				_traitName.color = _traitQualityToTextColor.GetColorForValue(_traitData._Quality);
			}
			if(_background != null) {
				_background.color = _traitQualityToBgColor.GetColorForValue(_traitData._Quality);
			}

			if(_trait != null) {
				if(_characterPortrait != null) {
					_characterPortrait.SetContent(_trait._Character);
				}

				if(_traitJustAddedNotification != null) {
					// 1 flags a trait the player has not seen yet, and 0 clears the flag.
					_traitJustAddedNotification.Value = _trait.AlreadySeen ? 0 : 1;
				}
			}
		}
	}

	/// <summary>
	/// Shows the duration box only when a trait is being added; RefreshContent, called later inside
	/// TweenTo, may set its visibility again from the duration.
	/// </summary>
	public IEnumerator AnimateTraitDisplay(bool addingTrait) {
        if(addingTrait) {
			_durationDisplayHolder.gameObject.SetActive(true);
		} else {
			_durationDisplayHolder.gameObject.SetActive(false);
		}

		if(_container != null) {
			_container.transform.localScale = Vector3.one;
		}

        // The -1 values make TweenTo use the durations from _tweenParams.
        yield return TweenTo(-1, -1, addingTrait);
	}

	public IEnumerator TweenTo(float duration = -1, float waitDuration = -1, bool addingTrait = true ) {
        Tween tweenToPrepend = null;
        if(_appearAnimType != TweenType.None)
        {
            // Created before the previous tween is killed and prepended to the sequence at the
            // end, so it plays first and pushes the inserted scale and move tweens later by its
            // own length.
            tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(gameObject, _appearAnimType, true, 0f, 1f, TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
        }

		if(_tween != null && _tween.IsPlaying()) {
			// Kill(true) completes the running tween first, so an interrupted animation jumps to
			// its end state instead of freezing midway.
			_tween.Kill(true);
		}

		// Setting duration and waitDuration to default values
		if(duration == -1f) {
            duration = _tweenParams.Duration;
        }
        if (waitDuration == -1f) {
            waitDuration = _tweenParams.PostTweenWaitDuration;
        }

        // The sound is chosen from adding or removing and from whether the trait is bad, so
        // TraitData must be set before TweenTo runs.
        PlayTweenSfx(addingTrait, !TraitData._Bad);

        Sequence sequence = DOTween.Sequence();
        _tween = sequence;

        RefreshContent();
		if(_container != null) {
			// Shift the Gameobject to the right a little, when the durration box is hidden
			if(_durationDisplayHolder && !_durationDisplayHolder.gameObject.activeSelf) {
				// Moves the container by half the x of the holder's fourth local corner to fill
				// the space left by the hidden duration box.
				_container.transform.localPosition = new Vector3(
					_container.transform.localPosition.x + _durationDisplayHolder.localCorners[3].x / 2,
					_container.transform.localPosition.y,
					_container.transform.localPosition.z);
			}

			_container.transform.localScale = Vector3.zero;
			// Start times and lengths are fractions of duration: with duration 2, _scaleStart 0.1
			// and _scaleDuration 0.5, the container scales from 0 to 1 between 0.2s and 1.2s of
			// the sequence.
			sequence.Insert(duration * _scaleStart, _container.transform.DOScale(1f, duration * _scaleDuration).SetEase(_easeScale));

			// SetRelative makes the move an offset of _posYOffsetAnim from the current local Y
			// rather than an absolute target.
			sequence.Insert(duration * _moveStart, _container.transform.DOLocalMoveY(_posYOffsetAnim, duration * _moveDuration).SetRelative().SetEase(_easePos));

			if(_traitDiscoveryLbl != null) {
				if(addingTrait) {
					_traitDiscoveryLbl.text = Localization.Get("TraitAdded");
				} else {
					_traitDiscoveryLbl.text = Localization.Get("TraitRemoved");
				}
			}
		}

        if(_appearAnimType != TweenType.None)
        {
            sequence.Prepend(tweenToPrepend);
        }

        // After the sequence finishes, the coroutine waits waitDuration, then plays the optional
        // disappear tween, then runs the end handling.
        yield return _tween.WaitForCompletion();

        yield return new WaitForSeconds(waitDuration);

        if (_disappearAnimType != TweenType.None) {
            _tween = TPSingleton<EffectsLog>.Get().TweenForType(gameObject, _disappearAnimType, false, 1f, 0f, TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);
            if (_tween != null) {
                yield return _tween.WaitForCompletion();
            }
        }

        yield return OnTweenIsCompletelyFinished();
	}

	public void OnTweenFinished() {
	}

	protected IEnumerator OnTweenIsCompletelyFinished() {
        // When DestroyOnTweenEnd is off, the object stays in place at its final animated position
        // and scale.
        if (_tweenParams.DestroyOnTweenEnd) {
            Destroy(gameObject);
        }
        yield break;
    }

	public void FinishInstantly() {
        // Completing the sequence releases TweenTo's WaitForCompletion, so the coroutine goes on
        // with its wait and disappear steps.
        _tween.Complete(true);
    }

    protected void PlayTweenSfx(bool addingTrait, bool positiveTrait) {
        if (addingTrait) {
            if (positiveTrait && _addingPositiveTraitSfx != null) {
                _addingPositiveTraitSfx.Play();
            } else if(!positiveTrait && _addingNegativeTraitSfx != null) {
                _addingNegativeTraitSfx.Play();
            }
        } else {
            if(positiveTrait && _removingPositiveTraitSfx != null) {
                _removingPositiveTraitSfx.Play();
            } else if(!positiveTrait && _removingNegativeTraitSfx != null) {
                _removingNegativeTraitSfx.Play();
            }
        }
    }

	// !important : Don't use OnHover since the outlines blocks the mouse over
	protected void OnTooltip(bool show) {
		if(show && _traitData != null) {
			// Passes -2 in place of a remaining duration when only static trait data is displayed.
			UITooltip.Show(_traitData.GetDescription((_trait != null) ? _trait.DurationLeft : -2, true));
		} else {
			UITooltip.Hide();
		}
	}

	#region Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();

	}

	#endregion
}
