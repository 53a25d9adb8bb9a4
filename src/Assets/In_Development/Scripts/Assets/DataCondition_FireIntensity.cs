/*
 * Compares the live value of the FireIntensityManager singleton with a fixed threshold, using the
 * stored comparison, and builds text that describes the test. The condition offers no dynamic
 * events, so its state is learned only when it is evaluated.
 */
using UnityEngine;

/// <summary>
/// DataCondition that checks if the value of the fire intensity
/// has reached a certain point.
/// </summary>
public class DataCond_FireIntensity : DataCondition
{
	protected float _intensity;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_FireIntensity(float intensity, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
		:
		base(needsToBeTrue)
	{
		_intensity = intensity;
		_comparison = comparison;
	}

	#region DataCondition


	/// <summary>
	/// Returning false makes a DataConditionList that holds this condition refuse Dynamic and fall
	/// back to Static.
	/// </summary>
	public override bool _CanHaveDynamicEvents
	{
		get { return false; }
	}


	/// <summary>
	/// Left empty because no event source is wired, whatever type is requested.
	/// </summary>
	protected override void SetupEventsType(bool dynamic)
	{
	}


	public override string GetTooltipText()
	{
		// Only MoreEqual gets the localized tooltip, green when met and red otherwise; every other
		// comparison uses the base tooltip.
		if (_comparison == TPHelpers.E_GenericComparison.MoreEqual)
		{
			return TPHelpers.NguiFormattedColoredStringDisplay(Localization.Format("TOOLTIP_DataCondition_FireIntensity", _intensity)
				, IsConditionMet() ? Color.green : Color.red);
		}

		return base.GetTooltipText();
	}


	protected override bool CheckCondition()
	{
		// The manager's value is the left operand and the threshold the right, read fresh on each
		// check.
		return TPHelpers.GenericComparison<float>(TPSingleton<FireIntensityManager>.Get().Value, _intensity, _comparison);
	}


	protected override string GetConditionText()
	{
		// Plain text that is not localized, with the operator rendered by ToText.
		return string.Format("fire intensity {0} {1}", _comparison.ToText(), _intensity);
	}


	#endregion
}
