/*
 * Combine child DataConditions into one condition. DataCond_And passes when every child is met,
 * and DataCond_Or when at least one is. A null or empty array counts as met for both. When set to
 * dynamic, each forwards Dynamic to its children and subscribes to their Changed events, so any
 * child change makes the parent Refresh. Their text joins the children's tooltips with & or |, in
 * parentheses when there are two or more.
 */
using UnityEngine;

/// <summary>
/// A DataCondition that requires ALL children to be met, like an AND condition.
/// </summary>
public class DataCond_And : DataCondition
{


	#region DataCondition

	/// <summary>
	/// Kept by reference; null or empty makes CheckCondition return true and the text read "true".
	/// </summary>
	protected DataCondition[] _conditions;

	public DataCond_And(DataCondition[] conditions, bool needsToBeTrue = true)
		:
		base(needsToBeTrue)
	{
		_conditions = conditions;
	}


	/// <summary>
	/// True, so a list may set this to Dynamic; changes then arrive through the children's events.
	/// </summary>
	public override bool _CanHaveDynamicEvents
	{
		get { return true; }
	}


	/// <summary>
	/// Dynamic sets each child to Dynamic and subscribes; any other setting puts children in None
	/// and removes the handler.
	/// </summary>
	protected override void SetupEventsType(bool dynamic)
	{
		for (int i = 0; i < _conditions.Length; ++i)
		{
			if (dynamic)
			{
				_conditions[i].SetEventsType(E_DataConditionEventsType.Dynamic);
				_conditions[i].Changed += OnConditionChanged;
			}
			else
			{
				_conditions[i].SetEventsType(E_DataConditionEventsType.None);
				_conditions[i].Changed -= OnConditionChanged;
			}
		}
	}


	/// <summary>
	/// Stops at the first unmet child, so for met, unmet, met it returns false after checking two.
	/// </summary>
	protected override bool CheckCondition()
	{
		if (_conditions == null || _conditions.Length <= 0) return true;

		for (int i = 0; i < _conditions.Length; ++i)
		{
			if (!_conditions[i].IsConditionMet()) return false;
		}
		return true;
	}


	protected override string GetConditionText()
	{
		if (_conditions == null || _conditions.Length <= 0) return "true";

		var sb = new System.Text.StringBuilder();

		// Parenthesis only when there are two conditions or more.
		if (_conditions.Length >= 2)
		{
			sb.Append("(");
		}

		// Children add their tooltip text, which may be localized and colored, not their condition
		// text.
		sb.Append(_conditions[0].GetTooltipText());
		for (int i = 1; i < _conditions.Length; ++i)
		{
			sb.AppendFormat(" & {0}", _conditions[i].GetTooltipText());
		}

		if (_conditions.Length >= 2)
		{
			sb.Append(")");
		}

		return sb.ToString();
	}

	#endregion

	/// <summary>
	/// The child's reported value is unused; Refresh works out the parent's state again from all
	/// children.
	/// </summary>
	protected void OnConditionChanged(DataCondition sender, bool value)
	{
		Refresh();
	}
}


/// <summary>
/// A DataCondition that requires ONE OR MORE children to be met, like an OR condition.
/// </summary>
public class DataCond_Or : DataCondition
{

	#region DataListenerClass


	/// <summary>
	/// Same ownership as in DataCond_And: stored as given, and null or empty counts as met.
	/// </summary>
	protected DataCondition[] _conditions;

	public DataCond_Or(DataCondition[] conditions, bool needsToBeTrue = true)
		:
		base(needsToBeTrue)
	{
		_conditions = conditions;
	}


	public override bool _CanHaveDynamicEvents
	{
		get { return true; }
	}


	/// <summary>
	/// Mirrors DataCond_And: Dynamic subscribes to each child, anything else sets children to None
	/// and unsubscribes.
	/// </summary>
	protected override void SetupEventsType(bool dynamic)
	{
		for (int i = 0; i < _conditions.Length; ++i)
		{
			if (dynamic)
			{
				_conditions[i].SetEventsType(E_DataConditionEventsType.Dynamic);
				_conditions[i].Changed += OnConditionChanged;
			}
			else
			{
				_conditions[i].SetEventsType(E_DataConditionEventsType.None);
				_conditions[i].Changed -= OnConditionChanged;
			}
		}
	}


	/// <summary>
	/// Returns at the first met child, so for unmet, met, unmet it returns true after two checks.
	/// </summary>
	protected override bool CheckCondition()
	{
		if (_conditions == null || _conditions.Length <= 0) return true;

		for (int i = 0; i < _conditions.Length; ++i)
		{
			if (_conditions[i].IsConditionMet()) return true;
		}
		return false;
	}


	protected override string GetConditionText()
	{
		if (_conditions == null || _conditions.Length <= 0) return "true";

		var sb = new System.Text.StringBuilder();

		// Parenthesis only when there are two conditions or more.
		if (_conditions.Length >= 2)
		{
			sb.Append("(");
		}

		sb.Append(_conditions[0].GetTooltipText());
		for (int i = 1; i < _conditions.Length; ++i)
		{
			// Same layout as DataCond_And but joined by " | ", so a single child shows without
			// parentheses.
			sb.AppendFormat(" | {0}", _conditions[i].GetTooltipText());
		}

		if (_conditions.Length >= 2)
		{
			sb.Append(")");
		}

		return sb.ToString();
	}

	#endregion

		
	/// <summary>
	/// Ignores which child changed and what it reported, and lets Refresh recompute the OR over all
	/// children.
	/// </summary>
	protected void OnConditionChanged(DataCondition sender, bool value)
	{
		Refresh();
	}
}
