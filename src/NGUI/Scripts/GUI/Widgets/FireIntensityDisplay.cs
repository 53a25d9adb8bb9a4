/*
 * Shows the fire intensity held by the FireIntensityManager singleton in a tweening gauge, and
 * turns the value red below a threshold. It also shows either the light-fire or the feed-fire
 * buttons, depending on whether the fire is out. With auto refresh on, Init subscribes to the
 * manager's change event, which then either tweens to the new value or sets it directly.
 */
using UnityEngine;

public class FireIntensityDisplay : GenericTweeningGauge
{
	// ====== Exposed & Public ======

	// @note - In order to display this we don't use an index that just changes
	// the content displayed anymore (for the same reason we don't anymore in DataUsableItemEffectList:-:DisplayInRectWithIconsAndContent)
	// => because in certain cases there are multiple texts displayed at a time (BurnCharacter & FireEffects)

	[SerializeField]
	protected AutoRefreshInfo _autoRefreshInfo;

	[SerializeField]
	protected float _underThisAmountIsBad;

	// ====== Serialized members

	[SerializeField]
	protected ParticleSystem _addToFirePs;

	[SerializeField]
	private GameObject _lightFireContainerGo;

	[SerializeField]
	private GameObject _feedFireContainerGo;

	// ====== Private ======

	private Color _valueTextNormalColor;
	/// <summary>
	/// Ensures the label color is cached once, before the first red tint can overwrite it.
	/// </summary>
	private bool _valueTextNormalColorInited = false;

	protected override void Awake()
	{
		base.Awake();

		InitValueTextNormalColor();

		if (_autoRefreshInfo.AutoRefresh)
		{
			Init();
		}
	}

	public override void Init()
	{
		base.Init();

		// --

		Init(TPSingleton<FireIntensityManager>.Get().Value);

		// --

		if (_autoRefreshInfo.AutoRefresh)
		{
			TPSingleton<FireIntensityManager>.Get()._OnFireIntensityChanged
				.AddListener(OnFireIntensityChanged);
		}

		RefreshBtns();
	}

	public void Init(float val)
	{
		// The value is floored before display, e.g. 42.7 becomes 42.
		Init(Localization.Get("ToChangeToFireIntensityLoc"), Mathf.FloorToInt(val), 100.0f, 0.0f);
	}

	protected void InitValueTextNormalColor()
	{
		if (ValueLbl != null && !_valueTextNormalColorInited)
		{
			_valueTextNormalColor = ValueLbl.color;
			_valueTextNormalColorInited = true;
		}
	}

	protected override void SetValueContent()
	{
		base.SetValueContent();

		if (ValueLbl != null)
		{
			if (!_valueTextNormalColorInited)
			{
				InitValueTextNormalColor();
			}

			// Example: with a threshold of 20, a value of 19 shows red, while 20 keeps the cached
			// normal color.
			ValueLbl.color = (Value < _underThisAmountIsBad) ? Color.red : _valueTextNormalColor;
		}
	}

	protected void RefreshBtns()
	{
		if (_lightFireContainerGo != null)
		{
			// At exactly 0 only the light container is active; above 0 only the feed container is.
			_lightFireContainerGo
				.SetActive(TPSingleton<FireIntensityManager>.Get().Value == 0.0f);
		}

		if (_feedFireContainerGo != null)
		{
			_feedFireContainerGo
				.SetActive((TPSingleton<FireIntensityManager>.Get().Value > 0.0f));
		}
	}

	// ====== Public

	public float UnderThisAmountIsBad
	{
		set
		{
			_underThisAmountIsBad = value;
			// Setting the threshold recolors the label right away.
			SetValueContent();
		}

		get
		{
			return _underThisAmountIsBad;
		}
	}

	public string GetTooltipText()
	{
		string tooltipText = Localization.Format("FireIntensityDisplay_Tooltip",
			Value.ToString("F0"));

		return tooltipText;
	}

	// ====== Imported Functions ======

	// -- Events

	protected void OnFireIntensityChanged(float newVal)
	{
		RefreshBtns();

		// A coroutine can't be started on an inactive object, so in that case the value is set
		// directly.
		if (_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy)
		{
			StartCoroutine(TweenTo(newVal));
		}
		else
		{
			Value = newVal;
		}
	}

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
}
