/*
 * Tests how many character slots are free against a fixed integer, using the stored comparison.
 * The free count is the CharactersManager singleton's maximum minus the characters alive. It
 * supports no dynamic events, so the value is recomputed at each evaluation. For MoreEqual it
 * shows a localized tooltip colored by the current result.
 */
using UnityEngine;

public class DataCond_AvailableCharSlots : DataCondition
{

	protected TPHelpers.E_GenericComparison _comparison;
	protected int _valueToCompare;


	public DataCond_AvailableCharSlots(int valueToCompare, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue = true)
		:
		base(needsToBeTrue)
	{
		_comparison = comparison;
		_valueToCompare = valueToCompare;
	}



	#region DataCondition


	/// <summary>
	/// False, so a list holding this condition is forced to Static rather than Dynamic.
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
		// Only MoreEqual has the localized slot tooltip; other comparisons fall back to the base
		// text.
		if (_comparison == TPHelpers.E_GenericComparison.MoreEqual)
		{
			return TPHelpers.NguiFormattedColoredStringDisplay(Localization.Format("TOOLTIP_DataCondition_AvailableSlot", _valueToCompare)
				, IsConditionMet() ? Color.green : Color.red);
		}

		return base.GetTooltipText();
	}	


	protected override bool CheckCondition()
	{
		// With a maximum of 10 and 7 alive, 3 slots are free, and that difference, not either
		// count, is compared with _valueToCompare.
		return TPHelpers.GenericComparison<int>
		(
			TPSingleton<CharactersManager>.Get()._MaxNbCharacters - TPSingleton<CharactersManager>.Get()._NbCharactersAlive
			, _valueToCompare, _comparison
		);
	}


	protected override string GetConditionText()
	{
		// Unlocalized description of the same subtraction-based test.
		return string.Format("Enough room in Shelter: available character slots {0} {1}", _comparison.ToText(), _valueToCompare);
	}


	#endregion
}
