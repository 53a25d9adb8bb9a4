/*
 * A water ration with a type and a quantity. It is either stocked (a fixed amount offered from
 * supplies) or allocated (water given to a character). Refresh recomputes availability, sprite,
 * label and tint, and availability also switches the main collider. A drag starts from a
 * left-button drag, or from a right click or right-button drag that ends at the next left or right
 * click anywhere. Either way it raises DragStarted and DragEnded for the owning popup. The class
 * also plays the shrink and fade animations used when water is drunk.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using DG.Tweening;


public class WaterRation : TPBehavior
{
	#region Classes
	[System.Serializable]
	public class FoodSlotDebug
	{
	}
	#endregion


	#region Public Methods
	public E_WaterType _WaterType
	{
		get
		{
			return _waterType;
		}
	}

	public float _WaterQuantity
	{
		get
		{
			return _waterQuantity;
		}
	}

	public bool _Stocked
	{
		get
		{
			return _stocked;
		}
	}

	/// <summary>
	/// Setting availability also enables or disables the main collider, so an unavailable ration
	/// receives no pointer events through it.
	/// </summary>
	public bool _Available
	{
		get
		{
			return _available;
		}
		protected set
		{
			_available = value;
			if (_collider != null)
			{
				_collider.enabled = _available;
			}
		}
	}
	#endregion


	#region Editor Fields
	#region Members
	[SerializeField]
	protected E_WaterType _waterType;
	[SerializeField]
	protected float _waterQuantity;

	[SerializeField]
	protected bool _stocked;
	#endregion

	#region Parameters
	[SerializeField, Header("Parameters")]
	protected DataFloatToStringTable _maxWaterQuantityToSpriteName;

	[SerializeField]
	protected Color _disabledColor;
	#endregion

	#region Refs
	[SerializeField, Header("Refs")]
	protected UILabel _waterQuantityLabel;
	[SerializeField]
	protected UISprite _rationDisplay;
	[SerializeField]
	protected Collider _tooltipCollider;
	#endregion
	#endregion


	#region Members
	protected bool _available = true;
	#endregion


	#region Refs
	protected Collider _collider;
	#endregion


	#region Events
	public event UnityAction<WaterRation> DragStarted;
	public event UnityAction DragEnded;
	#endregion


	#region Public Fields
	#region Debug
	public FoodSlotDebug CustomDebug;
	#endregion
	#endregion


	#region Unity Callbacks
	protected override void Awake()
	{
		base.Awake();

		_collider = GetComponent<Collider>();

		Refresh();

		// The global click listener added for click-to-drop drags is removed at every drag end,
		// whatever ended the drag.
		DragEnded += () =>
		{
			UICamera.onClick -= UICameraOnClick;
		};
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Undoes the shrink left by PlayDrinkAnimation when the ration is shown again.
		_rationDisplay.transform.localScale = Vector3.one;
		Refresh();
	}
	#endregion


	#region Methods
	#region Public
	public void SetWaterRation(E_WaterType waterType, float waterQuantity)
	{
		_waterType = waterType;
		_waterQuantity = waterQuantity;

		Refresh();
	}

	public void Refresh()
	{
		if (_stocked)
		{
			// A stocked ration is usable only while its type's supply holds at least its quantity:
			// a supply of 1.5 covers a ration of 1 but not one of 2.
			_Available = TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType).Value >= _waterQuantity;
		}
		else
		{
			_Available = _waterQuantity > 0f;
		}

		if (_rationDisplay != null)
		{
			_rationDisplay.spriteName = _maxWaterQuantityToSpriteName.GetStringForValue(_waterQuantity);
		}

		if (_waterQuantityLabel != null)
		{
			_waterQuantityLabel.text = string.Format("{0}", _waterQuantity);
		}

		// The tint follows the availability just computed.
		_rationDisplay.color = _Available ? Color.white : _disabledColor;
	}


	/// <summary>
	/// A stocked ration yields at once without animating.
	/// </summary>
	public IEnumerator PlayDrinkAnimation(float duration)
	{
		if (!_Stocked)
		{
			Tween tween = DOTween.To(
				() => _rationDisplay.transform.localScale,
				v => _rationDisplay.transform.localScale = v,
				Vector3.zero,
				duration
			).SetEase(Ease.InOutSine);
			yield return tween.WaitForCompletion();
		}
	}

	public IEnumerator FadeOut(float duration)
	{
		if (!_Stocked)
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			Color initialColor = widget.color;
			Tween tween = DOTween.To(
				() => widget.color.a,
				a => widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, a),
				0f,
				duration
			).SetEase(Ease.InOutSine);
			yield return tween.WaitForCompletion();

			// Deactivates the ration first, then restores the original colour so it is opaque the
			// next time it is shown.
			gameObject.SetActive(false);
			widget.color = initialColor;
		}
	}


	public void ForceDisableAllColliders(bool disable)
	{
		if (_collider != null)
		{
			// Re-enabling gives the main collider back its availability rather than forcing it on.
			_collider.enabled = disable ? false : _available;
		}

		if (_tooltipCollider != null)
		{
			_tooltipCollider.enabled = !disable;
		}
	}
	#endregion


	#region Protected
	protected void StartDrag()
	{
		if (DragStarted != null)
		{
			DragStarted(this);
		}

		TPSingleton<SoundManager>.Get().PlayDragSound();
	}

	protected void EndDrag()
	{
		if (DragEnded != null)
		{
			DragEnded();
		}
	}
	#endregion


	#region Private
	private void OnClick()
	{
		// NGUI reports -2 for the right mouse button: a right click starts a drag that lasts until
		// the next click.
		if (UICamera.currentTouchID == -2)
		{
			StartDrag();
			UICamera.onClick += UICameraOnClick;
		}
	}

	private void UICameraOnClick(GameObject clickedObject)
	{
		// A left (-1) or right (-2) click anywhere ends a drag that a right click started.
		if (UICamera.currentTouchID == -1 || UICamera.currentTouchID == -2)
		{
			EndDrag();
		}
	}

	private void OnDragStart()
	{
		if (UICamera.currentTouchID == -1)
		{
			StartDrag();
		}
		else if (UICamera.currentTouchID == -2)
		{
			StartDrag();
			UICamera.onClick += UICameraOnClick;
		}
	}

	private void OnDragEnd()
	{
		// Only left-button drags end on release; right-button drags wait for a click.
		if (UICamera.currentTouchID == -1)
		{
			EndDrag();
		}
	}
	#endregion


	#region Tooltip
	protected void OnTooltip(bool show)
	{
		if (show)
		{
			// The key is built from the quantity text, e.g. 2 gives "WaterRation_Tooltip_2";
			// ToString follows the current culture.
			UITooltip.Show(Localization.Get("WaterRation_Tooltip_" + _waterQuantity.ToString()));
		}
		else
		{
			UITooltip.Hide();
		}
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
