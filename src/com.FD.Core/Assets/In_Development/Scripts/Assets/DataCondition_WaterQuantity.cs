/*
 * Compares the current stock of one water type with a fixed amount, using the stored comparison.
 * The stock is read from the WaterSupplies singleton on each check. The condition supports no
 * dynamic events. In the MoreEqual case the tooltip gives the amount and the type's display name
 * in localized text, green when met and red otherwise.
 */
using UnityEngine;

/// <summary>
/// DataCondition that checks if the value of a quantity of a certain water type
/// has reached a certain point.
/// </summary>
public class DataCond_WaterQuantity : DataCondition
{
	/// <summary>
	/// Picks which supply GetSupplies returns, and is also shown as a name in the tooltip and the
	/// condition text.
	/// </summary>
	protected E_WaterType _type;
	protected float _quantity;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_WaterQuantity(E_WaterType type, float quantity, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
		:
		base(needsToBeTrue)
	{
		_type = type;
		_quantity = quantity;
		_comparison = comparison;
	}

	#region DataCondition


	/// <summary>
	/// False, so any DataConditionList containing this is limited to Static events.
	/// </summary>
	public override bool _CanHaveDynamicEvents
	{
		get { return false; }
	}


	protected override void SetupEventsType(bool dynamic)
	{
	}


	public override string GetTooltipText()
	{
		// Only MoreEqual reads naturally as a "needs this much" requirement; other comparisons use
		// the base tooltip.
		if (_comparison == TPHelpers.E_GenericComparison.MoreEqual)
		{
			return TPHelpers.NguiFormattedColoredStringDisplay(
				Localization.Format("TOOLTIP_DataCondition_Resources", _quantity, WaterSupplies.GetWaterTypeName(_type))
				, IsConditionMet() ? Color.green : Color.red);
		}

		return base.GetTooltipText();
	}	


	protected override bool CheckCondition()
	{
		// The supply's Value is the left operand and _quantity the right, fetched anew on every
		// evaluation.
		return TPHelpers.GenericComparison<float>(TPSingleton<WaterSupplies>.Get().GetSupplies(_type).Value, _quantity, _comparison);
    }


	protected override string GetConditionText()
	{
		// Uses the enum name rather than the localized water type name, so this text is not
		// player-facing wording.
		return string.Format("{0} quantity {1} {2}", _type.ToString(), _comparison.ToText(), _quantity);
    }


    #endregion
}
