/*
 * Gauge showing the supplies of one water type. With AutoRefresh on, it listens to that type's
 * change event in WaterSupplies. On each change, a new maximum reinitializes the gauge; otherwise
 * the value tweens (when allowed and active) or is set directly. Changing WaterType moves the
 * subscription, swaps the drop and foreground sprites and reloads value and maximum. The value
 * label turns red below UnderThisAmountIsBad.
 */
using UnityEngine;


public class WaterStock : GenericTweeningGauge
{
	#region Public Properties
	// -- COMPUTED -- //
	public E_WaterType WaterType
	{
		get
		{
			return _waterType;
		}
		set
		{
			// Unsubscribes from the old type before the field changes and subscribes to the new
			// one after, so repeated assignments leave a single listener.
			if (_autoRefreshInfo.AutoRefresh)
			{
				TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType)._OnWaterSuppliesChanged.RemoveListener(OnTargetWaterStockChanged);
			}
			_waterType = value;
			if (_autoRefreshInfo.AutoRefresh)
			{
				TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType)._OnWaterSuppliesChanged.AddListener(OnTargetWaterStockChanged);
			}

			RefreshWaterTypeDisplay();
		}
	}

	public float UnderThisAmountIsBad
	{
		get
		{
			return _underThisAmountIsBad;
		}
		set
		{
			_underThisAmountIsBad = value;
			// Redraws the label so the new threshold applies at once.
			SetValueContent();
		}
	}
	#endregion


	#region Editor Fields
	#region Gauge General
	[SerializeField]
	protected E_WaterType _waterType;

	[SerializeField]
	protected AutoRefreshInfo _autoRefreshInfo;

	[SerializeField]
	protected float _underThisAmountIsBad;
	#endregion

	#region Display

	// -- REFS -- //
	[SerializeField]
	protected UISprite _dropSprt;
	[SerializeField]
	protected UILabel _maxStockLbl;

	// -- PARAMETERS -- //
	[SerializeField]
	protected DataFloatToStringTable _dropSpritenames;
	[SerializeField]
	protected DataFloatToStringTable _gaugeFgSpritenames;
	#endregion
	#endregion


	#region Refs
	protected UISprite _gaugeFgSprt;
	#endregion


	#region UNITY METHODS (festival of overrides here)
	protected override void Awake()
	{
		base.Awake();

		if (Gauge != null)
		{
			// The "as" cast yields null if the foreground is not a UISprite, and the sprite swap
			// is then skipped.
			_gaugeFgSprt = Gauge.foregroundWidget as UISprite;
		}


		if (_autoRefreshInfo.AutoRefresh)
		{
			Init();
		}
	}

	private void OnDestroy()
	{
		// Only unsubscribes when Get(true) returns the supplies singleton.
		if (_autoRefreshInfo.AutoRefresh && TPSingleton<WaterSupplies>.Get(true) != null)
		{
			TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType)._OnWaterSuppliesChanged.RemoveListener(OnTargetWaterStockChanged);
		}
	}
	#endregion


	#region PUBLIC METHODS (festival of overrides here)
	public override void Init()
	{
		base.Init();

		// Assigning the field to itself runs the setter, which subscribes and refreshes the
		// display.
		WaterType = _waterType;
	}

	public void Init(E_WaterType waterType)
	{
		DataWaterSupplies watersupples = TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType);
		Init(WaterSupplies.GetWaterTypeName(WaterType), watersupples.Value, watersupples.MaxValue);
	}

	public override void Init(string name, float value, float valueMax, float valueMin = 0)
	{
		base.Init(name, value, valueMax, valueMin);

		RefreshMaxValueDisplay();
	}
	#endregion


	#region PROTECTED METHODS
	protected override void SetValueContent()
	{
		if (ValueLbl != null)
		{
			// Argument 1 is a prefix: below the threshold it is NGUI's red colour tag, so 1.5 with
			// a threshold of 2 shows "[FF0000]1.50".
			ValueLbl.text = string.Format("{1}{0}", Value.ToString("f2"), Value < _underThisAmountIsBad ? "[FF0000]" : string.Empty);
		}
	}

	protected void RefreshMaxValueDisplay()
	{
		DataWaterSupplies watersupples = TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType);
		if (_maxStockLbl != null)
		{
			_maxStockLbl.text = string.Format("{0}", watersupples.MaxValue.ToString("f2"));
		}
	}

	protected virtual void RefreshWaterTypeDisplay()
	{
		// The enum's numeric value is the key into both strict sprite tables.
		float waterTypeAsFloat = (int)_waterType;

		if (_dropSprt != null && _dropSpritenames != null)
		{
			_dropSprt.spriteName = _dropSpritenames.GetStringForStrictValue(waterTypeAsFloat, true);
		}

		if (_gaugeFgSprt != null && _gaugeFgSpritenames != null)
		{
			// replace or transfert spritename
			_gaugeFgSprt.spriteName = _gaugeFgSpritenames.GetStringForStrictValue(waterTypeAsFloat, true);
		}

		// Reloads name, value and maximum from the supplies of the current type.
		Init(_waterType);
	}
	#endregion


	#region EVENT RESPONSES
	protected override void PlayTickSound()
	{
		// Plays only when the floored percentage changes, so small moves within one step stay
		// silent.
		if (Mathf.FloorToInt(ValueAsPercentage) != Mathf.FloorToInt(TPHelpers.GetValueAsPercentage(_prevValue, _valueMax, _valueMin)))
		{
			TPSingleton<SoundManager>.Get().PlayGaugeTickSound();
		}
	}

	private void OnTargetWaterStockChanged()
	{
		DataWaterSupplies watersupples = TPSingleton<WaterSupplies>.Get().GetSupplies(WaterType);
		// A changed maximum needs a full reinitialization rather than a value update.
		if (watersupples.MaxValue != _valueMax)
		{
			Init(WaterType);
		}
		else if (_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy)
		{
			// Coroutines cannot start on an inactive object, hence the activeInHierarchy check.
			StartCoroutine(TweenTo(watersupples.Value));
		}
		else
		{
			Value = watersupples.Value;
		}
	}
	#endregion


	#region TOOLTIP
	protected void OnTooltip(bool show)
	{
		if (show)
		{
			UITooltip.Show(GetTooltipText());
		}
		else
		{
			UITooltip.Hide();
		}
	}

	public string GetTooltipText()
	{
		return Localization.Format(
			"WaterStockDisplay_Tooltip",
			WaterSupplies.GetWaterTypeName(_waterType),
			Value.ToString("f2"),
			_valueMax.ToString("f2")
		);
	}
	#endregion


	#region DEBUG
	[ContextMenu("SwitchWaterType")]
	private void SwitchWaterType()
	{
		// Toggles between the two types through the setter, so listeners and sprites follow.
		WaterType = WaterType == E_WaterType.NonPotableWater ? E_WaterType.PotableWater : E_WaterType.NonPotableWater;
	}
	#endregion
}
