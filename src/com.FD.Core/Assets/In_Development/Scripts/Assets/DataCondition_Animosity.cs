using UnityEngine;

/// <summary>
/// DataCondition that checks if the value of the animosity in the map
/// has reached a certain point.
/// </summary>
public class DataCond_Animosity : DataCondition
{
	#region DataCondition


	protected TPHelpers.E_GenericComparison _comparison;
	protected float _valueToCompare;


	public DataCond_Animosity(float valueToCompare, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
		:
		base(needsToBeTrue)
	{
		_comparison = comparison;
		_valueToCompare = valueToCompare;
	}


	/// <summary>
	/// Always false, so a list holding this condition can only be polled. This is also why
	/// SetupEventsType has nothing to set up.
	/// </summary>
	public override bool _CanHaveDynamicEvents
	{
		get { return false; }
	}


	protected override void SetupEventsType(bool dynamic)
	{
	}

		
	protected override bool CheckCondition()
	{
		// The current animosity is passed first and the threshold second, matching the order in
		// GetConditionText.
		return TPHelpers.GenericComparison<float>(TPSingleton<Logic>.Get()._Animosity.Value, _valueToCompare, _comparison);
	}


	protected override string GetConditionText()
	{
		return string.Format("Animosity {0} {1}", _comparison.ToText(), _valueToCompare);
	}


	#endregion
}
