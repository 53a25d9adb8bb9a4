/*
 * Runs the water-sharing popup for the characters seated in the NightFireCamp slots. The player
 * drags water rations from stock or between characters. A timed sequence then makes each character
 * drink, refreshes the thirst displays and kills anyone whose thirst is above 3. Rations are
 * paired with slots by list index, so _allocatedWaterRations[i], slots[i] and thirstDisplays[i]
 * must line up. One hidden proxy ration carries the water being dragged: drag start moves water
 * into it, and drag end moves it to a target or back to supplies. OnPopupDisplay resets the
 * rations and attaches hover listeners before sharing, and EndWaterSharing ends with Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class ShareTheWaterPopup : FadingPopup
{
	#region Classes
	[System.Serializable]
	public class ShareTheWaterPopupDebug
	{
	}
	#endregion


	#region Public Fields
	#region Debug
	public ShareTheWaterPopupDebug CustomDebug;
	#endregion
	#endregion


	#region Editor Fields
	#region Refs
	[SerializeField, Header("Refs")]
	protected UIButton _finishSharing;
	/// <summary>
	/// Proxy ration that follows the pointer during a drag; Awake leaves it out of both lists, and
	/// it is shown only between drag start and drag end.
	/// </summary>
	[SerializeField]
	protected WaterRation _dragWaterRation;
	[SerializeField]
	protected GameObject _dleClickToFastForwardLabel;
	[SerializeField]
	protected UIPlaySound _giveWaterSfxPlaySound;
	[SerializeField]
	protected UIPlaySound _drinkWaterSfxPlaySound;
	#endregion

	#region Drinks Animations
	[SerializeField, Header("Drinks Animations"), Tooltip("the fade out duration of the empty assigned water ration")]
	protected float _initialFadeOutDuration = .5f;
	[SerializeField, Tooltip("Doesn't take fast forward")]
	protected float _waitAfterInitialFadeOut = .2f;
	[SerializeField, Space]
	protected float _drinkAnimDuration = .5f;
	[SerializeField]
	protected float _fadeOutDuration = .5f;
	[SerializeField, Tooltip("Doesn't take fast forward")]
	protected float _waitAfterFadeOut = .2f;
	[SerializeField, Space]
	protected float _thirstChangeDuration = .3f;
	[SerializeField, Tooltip("Doesn't take fast forward")]
	protected float _waitAfterThirstChange = .2f;
	[SerializeField, Tooltip("Doesn't take fast forward")]
	protected float _waitAfterDrinks = 1f;
	/// <summary>
	/// Once fast forward is on, ApplyFastForward returns this value in place of each non-inhibited
	/// duration instead of scaling it.
	/// </summary>
	[SerializeField, Tooltip("new duration for anim that will be accelerated when fast forward is asked")]
	protected float _fastForwardDuration = .1f;
	#endregion
	#endregion


	#region Members
	/// <summary>
	/// Source of the drag in progress, or null when there is none; while it is null, the drag-end
	/// and hover handlers do nothing.
	/// </summary>
	protected WaterRation _currentlyDraggedWaterRation;
	/// <summary>
	/// Holds only the opening fade-out phase of the end sequence; OnFastForwardAsked completes it
	/// early.
	/// </summary>
	protected Sequence _tween;
	protected bool _fastForward;
	/// <summary>
	/// Non-stocked rations, indexed like the fire-camp slots; each stays hidden unless a thirsty
	/// character sits in the matching slot.
	/// </summary>
	protected List<WaterRation> _allocatedWaterRations = new List<WaterRation>();
	protected List<WaterRation> _stockedWaterRations = new List<WaterRation>();
	#endregion


	#region Events
	#region Unity Callbacks
	protected override void Awake()
	{
		base.Awake();

		// Passing true also finds inactive rations, so both lists are complete even though
		// allocated rations get hidden.
		WaterRation[] rations = GetComponentsInChildren<WaterRation>(true);
		for (int waterRationIndex = 0; waterRationIndex < rations.Length; waterRationIndex++)
		{
			if (rations[waterRationIndex] != _dragWaterRation)
			{
				rations[waterRationIndex].DragStarted += OnWaterRationDragStarted;
				rations[waterRationIndex].DragEnded += OnWaterRationDragEnded;

				// Stocked rations hand out water from supplies; the others hold what a character
				// has been given.
				if (!rations[waterRationIndex]._Stocked)
				{
					_allocatedWaterRations.Add(rations[waterRationIndex]);
					rations[waterRationIndex].gameObject.SetActive(false);
				}
				else
				{
					_stockedWaterRations.Add(rations[waterRationIndex]);
				}
			}
		}
		_dragWaterRation.gameObject.SetActive(false);
	}
	#endregion
	#endregion


	#region Methods
	#region Public
	public void EndWaterSharing()
	{
		StartCoroutine(EndWaterSharingCoroutine());
	}
	#endregion


	#region Protected
	protected IEnumerator EndWaterSharingCoroutine()
	{
		_finishSharing.isEnabled = false;
		_dleClickToFastForwardLabel.SetActive(true);

		// The overlay covers the popup during the sequence, and a click on it triggers fast
		// forward.
		TPSingleton<TPOverlay>.Get().Tint = OverlayColor;
		TPSingleton<TPOverlay>.Get().Enable(true, this);
		TPSingleton<TPOverlay>.Get().SetOnClickDelegate(OnFastForwardAsked, true);

		NightFireCampEntity nightfire = TPSingleton<Logic>.Get().GetCampEntity("NightFireCamp") as NightFireCampEntity;
		List<CampEntitySlot> slots = nightfire._Slots;
		ThirstDisplay[] thirstDisplays = TPSingleton<Logic>.Get().CampHudMiscRef.NightTimeArhContainer.GetComponentsInChildren<ThirstDisplay>(true);

		_tween = DOTween.Sequence();
		// At once fades out every shown ration left empty, that is, a thirsty character who
		// received nothing.
		_tween.InsertCallback(0f, () =>
		{
			for (int thirstyCharIndex = 0; thirstyCharIndex < slots.Count; thirstyCharIndex++)
			{
				if (_allocatedWaterRations[thirstyCharIndex].gameObject.activeSelf && _allocatedWaterRations[thirstyCharIndex]._WaterQuantity <= 0f)
				{
					StartCoroutine(_allocatedWaterRations[thirstyCharIndex].FadeOut(ApplyFastForward(_initialFadeOutDuration)));
				}
			}
		});
		// The interval keeps the sequence running as long as the fades, so WaitForCompletion also
		// waits for them although they run as separate coroutines.
		_tween.AppendInterval(ApplyFastForward(_initialFadeOutDuration));
		_tween.Play();
		yield return _tween.WaitForCompletion();

		// This pause uses unscaled time and ignores both fast forward and the speed multiplier.
		yield return new WaitForSecondsRealtime(_waitAfterInitialFadeOut);

		for (int thirstyCharIndex = 0; thirstyCharIndex < slots.Count; thirstyCharIndex++)
		{
			// is non empty slot
			if (slots[thirstyCharIndex].AssignedCharacter != null)
			{
				// is still thirsty
				if (_allocatedWaterRations[thirstyCharIndex]._WaterQuantity > 0f)
				{
					if (_drinkWaterSfxPlaySound != null)
					{
						_drinkWaterSfxPlaySound.RandomClipIfPossible();
						_drinkWaterSfxPlaySound.Play();
					}

					// Drink takes the water before the animation plays, so thirst has already
					// changed when the display refreshes.
					slots[thirstyCharIndex].AssignedCharacter.Drink(_allocatedWaterRations[thirstyCharIndex]._WaterType, _allocatedWaterRations[thirstyCharIndex]._WaterQuantity);

					yield return _allocatedWaterRations[thirstyCharIndex].PlayDrinkAnimation(ApplyFastForward(_drinkAnimDuration));

					// The fade is not awaited; it runs alongside the following wait.
					StartCoroutine(_allocatedWaterRations[thirstyCharIndex].FadeOut(ApplyFastForward(_fadeOutDuration)));
					// Inhibited, so fast forward does not shorten this wait; only the speed
					// multiplier does.
					yield return new WaitForSeconds(ApplyFastForward(_waitAfterFadeOut, true));

					thirstDisplays[thirstyCharIndex].Refresh(ApplyFastForward(_thirstChangeDuration), ApplyFastForward(_waitAfterThirstChange, true));
					// Blocks until the thirst display's own tween has finished.
					yield return new WaitWhile(() => thirstDisplays[thirstyCharIndex]._Tweening);
				}

				// did not survive
				if (slots[thirstyCharIndex].AssignedCharacter._Thirst > 3)
				{
					// Checked for every seated character, including one who did not drink.
					slots[thirstyCharIndex].AssignedCharacter.Kill("Thirst");

					// Waits until the character manager has finished handling the death before the
					// next slot.
					yield return TPSingleton<CharactersManager>.Get().TryFinalizeCharacterDeath(slots[thirstyCharIndex].AssignedCharacter);
				}
			}
		}
		// With _waitAfterDrinks at 1 and a speed multiplier of 2, this waits 0.5 s whether or not
		// fast forward is on.
		yield return new WaitForSeconds(ApplyFastForward(_waitAfterDrinks, true));

		TPSingleton<TPOverlay>.Get().Enable(false, this);
		_dleClickToFastForwardLabel.SetActive(false);
		// Reset so that the next sharing round starts at normal speed.
		_fastForward = false;
		Hide();
	}

	/// <summary>
	/// Starts a fresh round: every allocated ration is emptied and shown only for a slot whose
	/// character has thirst above 0.
	/// </summary>
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		foreach (WaterRation stockedRation in _stockedWaterRations)
		{
			stockedRation.Refresh();
		}

		NightFireCampEntity nightfire = TPSingleton<Logic>.Get().GetCampEntity("NightFireCamp") as NightFireCampEntity;
		List<CampEntitySlot> slots = nightfire._Slots;
		for (int slotIndex = 0; slotIndex < slots.Count; slotIndex++)
		{
			// Resetting to potable water with quantity 0 clears whatever the previous round left.
			_allocatedWaterRations[slotIndex].SetWaterRation(E_WaterType.PotableWater, 0f);

			// has a thirsty character
			if (slots[slotIndex].AssignedCharacter != null && slots[slotIndex].AssignedCharacter._Thirst > 0)
			{
				_allocatedWaterRations[slotIndex].gameObject.SetActive(true);
				// will tween to it at enable
				_allocatedWaterRations[slotIndex].GetComponent<FollowElement>().TargetAsSlot = slots[slotIndex];
			}
			else
			{
				_allocatedWaterRations[slotIndex].gameObject.SetActive(false);
			}
		}
		_dragWaterRation.gameObject.SetActive(false);

		_finishSharing.isEnabled = true;

		// Hover handlers are added here and removed in OnPopupHide, so every display needs a
		// matching hide or characters collect duplicate subscriptions.
		foreach (CharacterEntity character in TPSingleton<CharactersManager>.Get()._Characters)
		{
			character.Hovered += OnCharacterHovered;
		}
	}

	public override void OnPopupHide()
	{
		foreach (CharacterEntity character in TPSingleton<CharactersManager>.Get()._Characters)
		{
			character.Hovered -= OnCharacterHovered;
		}

		TPSingleton<EffectsLog>.Get().FlushDynamicLog();

		base.OnPopupHide();
	}


	/// <summary>
	/// While a drag is in progress, forwards a character's hover to its allocated ration so that
	/// ration reacts as if it were hovered directly.
	/// </summary>
	protected void OnCharacterHovered(CharacterEntity character, bool isOver)
	{
		if (character != null && _currentlyDraggedWaterRation != null)
		{
			WaterRation linkedWaterRation = GetLinkedWaterRation(character);
			if (linkedWaterRation != null)
			{
				UICamera.Notify(linkedWaterRation.gameObject, "OnHover", isOver);
			}
		}
	}

	protected void OnFastForwardAsked()
	{
		// Complete(true) also fires pending callbacks, so the initial fade-outs still start; after
		// that the flag shortens later durations.
		_tween.Complete(true);
		_fastForward = true;

		_dleClickToFastForwardLabel.SetActive(false);
	}
	#endregion


	#region Private
	/// <summary>
	/// Unavailable rations are ignored: an empty allocated one, or a stocked one whose supply is
	/// too low.
	/// </summary>
	private void OnWaterRationDragStarted(WaterRation waterRation)
	{
		if (waterRation._Available)
		{
			// force end drag for previous one
			if (_currentlyDraggedWaterRation != null && !_currentlyDraggedWaterRation._Stocked)
			{
				// If a new drag starts before the previous one ended, the proxy's water is put
				// back into the previous allocated source.
				_currentlyDraggedWaterRation.SetWaterRation(_dragWaterRation._WaterType, _dragWaterRation._WaterQuantity);
			}
			_currentlyDraggedWaterRation = waterRation;

			_dragWaterRation.SetWaterRation(waterRation._WaterType, waterRation._WaterQuantity);
			_dragWaterRation.gameObject.SetActive(true);

			if (!_currentlyDraggedWaterRation._Stocked)
			{
				// An allocated source gives up its water for the length of the drag; supplies
				// change only on the drop.
				_currentlyDraggedWaterRation.SetWaterRation(_currentlyDraggedWaterRation._WaterType, 0f);
			}

			// True switches off both colliders of each allocated ration while the drag lasts.
			foreach (WaterRation allocatedRation in _allocatedWaterRations)
			{
				allocatedRation.ForceDisableAllColliders(true);
			}
		}
	}

	private void OnWaterRationDragEnded()
	{
		if (_currentlyDraggedWaterRation != null)
		{
			// The drop target is the allocated ration paired with the character under the pointer,
			// if there is one.
			WaterRation targetWaterRation = GetLinkedWaterRation(UICamera.hoveredObject.GetComponentInParent<CharacterEntity>());
			// if target ration is actually in use and is not a stock one
			if (targetWaterRation != null && targetWaterRation.gameObject.activeSelf && !targetWaterRation._Stocked)
			{
				// if current is from stock
				if (_currentlyDraggedWaterRation._Stocked)
				{
					// Add missing water
					if (_dragWaterRation._WaterType == targetWaterRation._WaterType)
					{
						// Returns the target's old water to supplies and takes the dragged amount:
						// if the target held 1 and the drag carries 2, supplies change by 1 - 2 =
						// -1.
						TPSingleton<WaterSupplies>.Get().AddToSupplies(_dragWaterRation._WaterType, targetWaterRation._WaterQuantity - _dragWaterRation._WaterQuantity);
					}
					else
					{
						// With different types, the dragged amount leaves its own type and the
						// target's old water goes back to its type.
						TPSingleton<WaterSupplies>.Get().AddToSupplies(_dragWaterRation._WaterType, -_dragWaterRation._WaterQuantity);
						TPSingleton<WaterSupplies>.Get().AddToSupplies(targetWaterRation._WaterType, targetWaterRation._WaterQuantity);
					}

					foreach (WaterRation stockedRation in _stockedWaterRations)
					{
						stockedRation.Refresh();
					}
				}
				else if (targetWaterRation != _dragWaterRation)
				{
					// Between two characters the rations swap: the source receives what the target
					// held.
					_currentlyDraggedWaterRation.SetWaterRation(targetWaterRation._WaterType, targetWaterRation._WaterQuantity);
				}

				// if the quantity actually changes
				if (_dragWaterRation._WaterQuantity != targetWaterRation._WaterQuantity)
				{
					if (_giveWaterSfxPlaySound != null)
					{
						_giveWaterSfxPlaySound.RandomClipIfPossible();
						_giveWaterSfxPlaySound.Play();
					}

					// When the quantities are equal, both the sound and this update are skipped.
					targetWaterRation.SetWaterRation(_dragWaterRation._WaterType, _dragWaterRation._WaterQuantity);
				}
			}
			else // not on a valid target
			{
				// if current is not from stock
				if (!_currentlyDraggedWaterRation._Stocked)
				{
					// When there is no valid target, water taken from an allocated ration goes
					// back to supplies, and that source stays empty.
					TPSingleton<WaterSupplies>.Get().AddToSupplies(_dragWaterRation._WaterType, _dragWaterRation._WaterQuantity);
					foreach (WaterRation stockedRation in _stockedWaterRations)
					{
						stockedRation.Refresh();
					}
				}

				TPSingleton<SoundManager>.Get().PlayDropFailSound();
			}

			_currentlyDraggedWaterRation = null;
			_dragWaterRation.gameObject.SetActive(false);

			// Restores each allocated ration's main collider to its availability and turns its
			// tooltip collider back on.
			foreach (WaterRation allocatedRation in _allocatedWaterRations)
			{
				allocatedRation.ForceDisableAllColliders(false);
			}
		}
	}


	/// <summary>
	/// Maps a character to the ration at its fire-camp slot index; returns null when the character
	/// is null or sits in no slot.
	/// </summary>
	protected WaterRation GetLinkedWaterRation(CharacterEntity character)
	{
		NightFireCampEntity nightFireCampEntity = TPSingleton<Logic>.Get().GetCampEntity("NightFireCamp") as NightFireCampEntity;

		if (character != null)
		{
			int waterRationIndex = nightFireCampEntity._Slots.FindIndex(s => s.AssignedCharacter == character);
			if (waterRationIndex >= 0)
			{
				return _allocatedWaterRations[waterRationIndex];
			}
		}
		return null;
	}



	/// <summary>
	/// Without inhibition, fast forward returns _fastForwardDuration; otherwise the duration is
	/// divided by the effects log speed multiplier, e.g. 0.5 / 2 = 0.25 s.
	/// </summary>
	protected float ApplyFastForward(float durationToModify, bool inhibFastForward = false)
	{
		return _fastForward && !inhibFastForward ? _fastForwardDuration : durationToModify / TPSingleton<EffectsLog>.Get()._DLE_SpeedMult;
	}
	#endregion


	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	#endregion
}
