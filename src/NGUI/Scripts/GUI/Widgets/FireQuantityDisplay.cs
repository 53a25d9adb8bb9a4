/*
 * Shows the estimated percentage range of one effect from a data effect list. It also passes a
 * warning threshold to a linked FireIntensityDisplay so that its value can turn red. The list is
 * looked up once in Awake, and the label is refreshed each time the object is enabled.
 */
using UnityEngine;

public class FireQuantityDisplay : TPBehavior
{
	// ====== Serialized & Public Members ======

	[SerializeField]
	protected string _targetEffectListId;

	[SerializeField]
	protected int _targetEffectIndex;

	[SerializeField]
	protected UILabel _quantityLbl;

	[SerializeField]
	protected FireIntensityDisplay _fireStock;

	// ====== Private ======

	protected DataUsableItemEffectList _targetEffectList;

	// --

	protected float _underThisAmountIsBad;

	// -- Debug

	[System.Serializable]
	public class FireQuantityDisplayDebug
	{
	}

	public FireQuantityDisplayDebug DbgDataFireQuantityDisplay;

	// ====== Behavior ======
	protected override void Awake()
	{
		base.Awake();

		// --

		if (!string.IsNullOrEmpty(_targetEffectListId))
		{
			_targetEffectList = DataLookup.GetEffectsList(_targetEffectListId);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		RefreshContent();
	}

	// ====== Public ======

	public override void Init()
	{
		base.Init();
	}

	public virtual void RefreshContent()
	{
		RefreshQuantityContent();
	}

	public virtual void RefreshQuantityContent()
	{
		// --

		if (_targetEffectList == null)
		{
			return;
		}

		Vector2 quantityRange = _targetEffectList.GetEstimatedResults(_targetEffectIndex);
		// The sign is read before the range is normalized; a negative lower bound marks the amount
		// as bad.
		bool underIsBad = quantityRange.x < 0.0f;

		quantityRange = TPHelpers.EnsureVectorIsPositiveAndMinMax(quantityRange);

		// --

		float oldVal = _underThisAmountIsBad;
		// When bad, the threshold is the upper end of the normalized range; otherwise
		// float.MinValue means no value falls below it.
		_underThisAmountIsBad = underIsBad ? quantityRange.y : float.MinValue;

		// --

		if (_quantityLbl != null)
		{
			// Example: a range of (5, 10) shows "5-10%", while (5, 5) shows "5%".
			if (quantityRange.x != quantityRange.y)
			{
				_quantityLbl.text = string.Format("{0}-{1}%",
					quantityRange.x.ToString(),
					quantityRange.y.ToString());
			}
			else
			{
				_quantityLbl.text = string.Format("{0}%", quantityRange.x.ToString());
			}
		}

		// -- 

		if (_fireStock != null && oldVal != _underThisAmountIsBad)
		{
			_fireStock.UnderThisAmountIsBad = _underThisAmountIsBad;
		}
	}

	// ====== Private

	// -- Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
