using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

/////////////////////////////////////////////////////
// CampEntityConditionDisplay
////////////////////////////////////////////////////
/// <summary>
/// When the condition reaches its max it's considered OK
/// </summary>
public class CampEntityConditionDisplay : TPBehavior
{
	#region Protected & Private Members
	/// <summary>
	/// Looked up only in OnEnable, and only while no CampEntity is assigned. It is cleared after a
	/// successful lookup, so a failed lookup is retried on each later enable.
	/// </summary>
	[SerializeField][Tooltip("Use this string to init the target CampEntity later via string.\n Useful when you want to setup manuall the target CampEntity in the inspector because you have no instance to link to at this time.\n\n Leave empty if not needed.")]
	protected string _campEntityInitByName;
	[SerializeField] protected CampEntity _campEntity; // Target campEntity

	[SerializeField][Header("Refs")] protected UILabel _entityNameLbl;
	[SerializeField] protected UISprite _iconSprt;
	[SerializeField] protected UILabel _textlbl;
	[SerializeField] protected UILabel _efficiencyDisplay;
	[SerializeField] protected UIProgressBar _gauge;
	[SerializeField] protected UIButton _goToCampEntitiesPopup;
	[SerializeField] protected CampEntityPortrait _entityPortrait;

	[SerializeField][Header("Sound")] protected AudioSource _tweenIncreaseSfx;
	[SerializeField] protected AudioSource _tweenDecreaseSfx;

	[SerializeField][Header("Tween")] protected TweenParams _tweenParams; // Tween params when the value is changing
	[SerializeField] protected AutoRefreshInfo _autoRefreshInfos;

	[Header("Animated Text")]
	[Tooltip("Label that will display the offset value")]
	[SerializeField] protected UILabel _floatingAddedQuantityLbl; // Label in which we will display the add/removed value
	[Tooltip("GameObject that contains the label displaying the offset. \nMostly used in order to create a tween of type move/scale")]
	[SerializeField] protected GameObject _lblsContainer;
	[SerializeField] protected DataAnimationCurve _animationCurveLblMove;
	[Tooltip("The amount we will add to the position in Y (with a tween) to the Container")]
	[SerializeField] protected float _posYOffsetAnim; // The amount we will add to the position in Y (with a tween) to the Container
	[SerializeField][Header("Appear Anim")][Tooltip("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	protected TweenType _appearAnimType; // Type of animation when we will append
	[SerializeField][Tooltip("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
	protected TweenType _disappearAnimType; // Type of animation when we will disaappear

	/// <summary>
	/// Condition on a 0-100 scale. SetDisplay clamps to that range and the gauge gets value / 100.
	/// </summary>
	protected float _value;
	/// <summary>
	/// Value before the last Value set, compared by PlayTickSound to detect a change of whole
	/// percent.
	/// </summary>
	protected float _prevValue;
	protected float _minConditionValue;
	protected UISprite _gaugeFgSprt;

	protected Tweener _tweener; // Represent the last Tweener that was used
	protected Tween _tween; // Represent the last Tween that was used
	#endregion

	#region Main Loop
	protected override void Awake()
	{
		base.Awake();

		if(_gauge != null)
		{
			// Null when the gauge foreground is not a UISprite; gauge sprite swapping in
			// SetDisplay is then skipped.
			_gaugeFgSprt = _gauge.foregroundWidget as UISprite;
		}

		if(_goToCampEntitiesPopup != null)
		{
			_goToCampEntitiesPopup.onClick.Add(new EventDelegate(OnGoToCampEntitiesPopupButtonClicked));
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// If no CampEntity yet was assigned via code, we try to init it by its name
		if(CampEntity == null && !string.IsNullOrEmpty(_campEntityInitByName))
		{
			CampEntity campEntity = Logic.Get().GetCampEntity(_campEntityInitByName);

			if(campEntity != null)
			{
				Init(campEntity);

				// Reset init name so we will no longer look for it next time this component will be activated
				_campEntityInitByName = null;
			}
		}
	}
	#endregion

	#region Init
	/// <summary>
	/// Initialize the condition display for this campEntity
	/// </summary>
	public void Init(CampEntity campEntity)
	{
		SetCampEntity(campEntity);

		if(CampEntity != null && CampEntity.UsesConditionSystem)
		{
			// The ConditionDisplay will init based on the Condition of its target campEntity
			SetDisplay(CampEntity.Condition);
		}
		else
		{
			Debug.LogWarning("The ConditionDisplay will not work correctly since it has no target CampEntity!", this);
		}
	}

	/// <summary>
	/// Initialize the condition display for this campEntity but with an init value
	/// </summary>
	public void Init(CampEntity campEntity, float value)
	{
		SetCampEntity(campEntity);

		// Stored without redrawing; it shows up only on a later SetDisplay or OnLocalize.
		_value = value;
	}

	public CampEntity CampEntity
	{
		get { return _campEntity; }
		// Refresh may hide this GameObject and clear the entity again if it does not use the
		// condition system.
		set	{ SetCampEntity(value); Refresh(); }
	}

	public float Value
	{
		get { return _value; }
		set
		{
			_prevValue = _value;

			_value = value;

			// Play Tick sfx when we change the display value
			if(_tween != null && _tween.IsPlaying())
			{
				PlayTickSound();
			}

			SetDisplay(_value);
		}
	}

	/// <summary>
	/// Value as a percentage between 0-100
	/// </summary>
	public float ValueAsPercentage
	{
		get { return TPHelpers.GetValueAsPercentage(Value, 100, 0); }
	}
	#endregion

	#region Public API
	/// <summary>
	/// Tween to campEntity current condition
	/// </summary>
	public void Refresh()
	{
		if(CampEntity != null)
		{
			if(CampEntity.UsesConditionSystem)
			{
				gameObject.SetActive(true);

				// Tween toward new value if we want to
				if(_autoRefreshInfos.TweenOnRefresh
					&& gameObject.activeInHierarchy)
				{
					if(_tweener == null || !_tweener.IsPlaying())
					{
						// Starts from the fill shown on the gauge (0-1 scaled to 0-100), not from
						// _value, so the bar continues from what is on screen.
						_tweener = DOTween.To(()=> 100 * _gauge.value, (f)=>{ SetDisplay(f); }, CampEntity.Condition, _tweenParams.Duration).SetEase(_tweenParams.Easing)
							.OnUpdate(PlayTickSound);
					}
					else
					{
						// Tween is already happening, chang the end value instead
						_tweener.ChangeEndValue(CampEntity.Condition, true);
					}
				}
				else
				{
					SetDisplay(CampEntity.Condition);
				}
			}
			else
			{
				// Goes through the setter, so the condition listener is removed; the nested
				// Refresh sees no entity and does nothing.
				CampEntity = null;
				gameObject.SetActive(false);
			}
		}
	}
	#endregion

	/// <summary>
	/// General purpose method that will assign the target campEntityto both AnimatedValue and CampEntityConditionDisplay
	/// </summary>
	protected void SetCampEntity(CampEntity campEntity)
	{
		// Listeners are only swapped when the entity changes, so setting the same entity twice
		// does not add a second listener.
		if(_campEntity != campEntity)
		{
			// Unregister to previous if we had one
			if(_campEntity != null)
			{
				_campEntity._OnConditionChanged.RemoveListener(OnTargetCampEntityConditionChanged);
			}

			_campEntity = campEntity;

			// Register to new one if not null
			if(_campEntity != null && _autoRefreshInfos.AutoRefresh)
			{
				_campEntity._OnConditionChanged.AddListener(OnTargetCampEntityConditionChanged);
			}
		}

		// Name display
		if(_entityNameLbl != null && _campEntity != null)
		{
			_entityNameLbl.text = _campEntity._Name;
		}

		// Portrait
		if(_entityPortrait != null)
		{
			_entityPortrait.SetContent(_campEntity);
		}

		// Rewrites the text and efficiency labels for the new entity.
		OnLocalize();
	}

	/// <summary>
	/// Set the display by specifying a new Condition
	/// </summary>
	protected void SetDisplay(float condition)
	{
		condition = Mathf.Clamp(condition, 0f, 100f);

		if(_iconSprt != null)
		{
			_iconSprt.spriteName = Logic.Get()._DataCampEntityCondition.GetIconSpriteNameForConditionValue(condition);
		}

		if(_textlbl != null)
		{
			_textlbl.text = string.Format("{0} ({1}%)",
             		Logic.Get()._DataCampEntityCondition.GetLocTextForConditionValue(condition), Mathf.Ceil(condition * 100 / 100));

			_textlbl.color = Logic.Get()._DataCampEntityCondition.GetColorForValue(condition);
		}

		if (_efficiencyDisplay != null && CampEntity != null)
		{
			// Literal minus followed by a percent, e.g. a mult of 0.75 gives "-25%".
			string colorMultBonus =  String.Format("{0:-0%}", 1f - Logic.Get()._DataCampEntityCondition.GetMultForConditionValue(condition));
			string colorMultBonusFormatted = TPHelpers.NguiFormattedColoredStringDisplay(colorMultBonus, Logic.Get()._DataCampEntityCondition.GetColorForValue(condition));
			
						_efficiencyDisplay.text = String.Format("{0} {1}", CampEntity._Action._ActionPowerText, colorMultBonusFormatted);
		}

		if(_gauge != null)
		{
			_gauge.value = condition / 100f;

			if(_gaugeFgSprt != null)
			{
				_gaugeFgSprt.spriteName = Logic.Get()._DataCampEntityCondition.GetGaugeSpriteNameForValue(condition);
			}
		}
		
		// Portrait
		if(_entityPortrait != null)
		{
			_entityPortrait.SetContent(_campEntity);
		}
	}

	/// <summary>
	/// Allow to move the condition of this entityto a new value with tweens
	/// </summary>
	public IEnumerator TweenTo(float newCondition, float duration = -1, float waitDuration = -1)
	{
		#region Appear anim
		// Animation when we appear
		Tween appearTween = null;
		if(_appearAnimType != TweenType.None)
		{
			appearTween = EffectsLog.Get().TweenForType(gameObject, _appearAnimType, true, 0, 1, EffectsLog.Get()._DLE_AppearDuration);	
		}
		#endregion
	
		if(duration == -1)
			duration = _tweenParams.Duration;
		
		if(waitDuration == -1)
			waitDuration = _tweenParams.PostTweenWaitDuration;
		
		// Remove old value from new so it can remove if it's now inferior
		float condOffset = Mathf.Round(newCondition - _value);
		
		// Check if offset is supperior (ie. add), or inferior (ie. removed)
		bool isAdd = _value < newCondition;
		
		// Play a sound based on the offest
		HandleTweenSound(condOffset);
		
		// Create sequence so we can kill it everything
		Sequence sequence = DOTween.Sequence();

		// Handle value change
		sequence.Insert(0f, DOTween.To(()=>Value, (f)=>Value = f, newCondition, duration).SetEase(_tweenParams.Easing)
			.OnUpdate(PlayTickSound));

		// Kept so the Value setter only plays tick sounds while this sequence runs, and so
		// FinishInstantly can complete it.
		_tween = sequence;
		
		// Allow to move the lbl content in order to float
		if (_floatingAddedQuantityLbl != null)
		{
			// Text (need to be set right now or otherwise some frame are wrongly displayed
			if (isAdd)
			{
				// NGUI color tag closed by [-]. The plus is added by hand because positive numbers
				// format without a sign; negative offsets carry their own minus.
				_floatingAddedQuantityLbl.text = string.Format("{0}{1}{2}[-]", "[119000]", "+", condOffset);
			}
			else
			{
				_floatingAddedQuantityLbl.text = string.Format("{0}{1}[-]", "[FF0000]", condOffset);
			}
		}

		if(_lblsContainer)
		{
			// Scaled up over the first quarter of the duration while moving for all of it, e.g.
			// 0.5 s of a 2 s tween.
			_lblsContainer.transform.localScale = Vector3.zero;
			sequence.Insert(0, _lblsContainer.transform.DOLocalMoveY((isAdd) ? _posYOffsetAnim : -_posYOffsetAnim, duration).SetRelative().SetEase(_animationCurveLblMove.Curve));
			
			// Scale stuffs
			sequence.Insert(0, _lblsContainer.transform.DOScale(1f, duration * 0.25f).SetEase(Ease.OutBack));
		}

		// Play the appear animation before the value change
		if(_appearAnimType != TweenType.None)
		{
			// Prepending shifts everything inserted at 0 so the value changes only after the
			// appear animation.
			sequence.Prepend(appearTween);
		}

		yield return _tween.WaitForCompletion();

		// Normal wait time
		yield return new WaitForSeconds(waitDuration);
		
		#region Disappear anim
		// Animation when we disappear
		if(_disappearAnimType != TweenType.None)
		{
			// TweenForType can return null.
			Tween disappearTween = EffectsLog.Get().TweenForType(gameObject, _disappearAnimType, false, 1, 0, EffectsLog.Get()._DLE_DisappearDuration);		
			
			// null means the tween was not created, don't take it into account
			if(disappearTween != null)
			{
				yield return disappearTween.WaitForCompletion();
			}
		}
		#endregion

		// Take care of end of tween instructions
		yield return OnTweenIsCompletelyFinished();
	}
	
	protected void PlayTickSound()
	{
		// Ticks only when the whole percent changes, e.g. 41.2 to 41.9 is silent and 41.9 to 42.1
		// ticks.
		if(Mathf.FloorToInt(ValueAsPercentage) != Mathf.FloorToInt(TPHelpers.GetValueAsPercentage(_prevValue, 100, 0)))
		{
			SoundManager.Get().PlayGaugeTickSound();
		}
	}
	
	/// <summary>
	/// Play tween sound if the offest is != of 0
	/// </summary>
	protected void HandleTweenSound(float offset)
	{
		if(offset != 0)
		{
			PlayTweenSfx(offset > 0);
		}
	}

	protected void PlayTweenSfx(bool isIncrease)
	{
		if(isIncrease && _tweenIncreaseSfx != null)
		{
			_tweenIncreaseSfx.Play();
		}
		else if(!isIncrease && _tweenDecreaseSfx != null)
		{
			_tweenDecreaseSfx.Play();
		}
	}

	protected void OnGoToCampEntitiesPopupButtonClicked()
	{
		// Open the CampEntitiesConditionPopup and auto scroll to the campEntity
		if (_campEntity != null)
		{
			Logic.Get().PopupsRef.CampEntitiesConditionPopup.HideOthersAndDisplay(Logic.Get().CampRoom.ComputeScreenFromPos(_campEntity.transform.position.x));
		}
	}

	/// <summary>
	/// Only usable after TweenTo has assigned _tween. Completing jumps to the end value, and the
	/// waiting TweenTo coroutine then moves on.
	/// </summary>
	public void FinishInstantly()
	{
		_tween.Complete();
	}

	// Called when we finish tweening this value over the network or with our own methods
	protected virtual IEnumerator OnTweenIsCompletelyFinished()
	{
		// Destroy
		if(_tweenParams.DestroyOnTweenEnd)
		{
			// Removed before destroying so the entity's event does not call into a destroyed
			// object.
			if(_campEntity != null)
			{
				_campEntity._OnConditionChanged.RemoveListener(OnTargetCampEntityConditionChanged);
			}

			Destroy(gameObject);
		}

		yield break;
	}

	private void OnTargetCampEntityConditionChanged(float newVal)
	{
		Refresh();
	}

	protected void OnLocalize()
	{
		// Uses the entity's condition when there is one, otherwise the value given to Init.
		float condition; // Target condition. Could be the one of the campEntity, or our own

		if (CampEntity != null)
		{
			condition = CampEntity.Condition;
		}
		else
		{
			condition = _value;
		}

		if(_textlbl != null)
		{
			_textlbl.text = string.Format("{0} ({1}%)", Logic.Get()._DataCampEntityCondition.GetLocTextForConditionValue(condition), Mathf.Ceil(condition * 100 / 100));
		}

		// Update efficiency when language change
		if (_efficiencyDisplay != null && CampEntity != null)
		{
			string colorMultBonus =  String.Format("{0:-0%}", 1f - Logic.Get()._DataCampEntityCondition.GetMultForConditionValue(condition));
			string colorMultBonusFormatted = TPHelpers.NguiFormattedColoredStringDisplay(colorMultBonus, Logic.Get()._DataCampEntityCondition.GetColorForValue(condition));
			
			_efficiencyDisplay.text = String.Format("{0} {1}", CampEntity._Action._ActionPowerText, colorMultBonusFormatted);
		}
	}
}
