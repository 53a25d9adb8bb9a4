/*
 * Turns a condition value into display and gameplay outputs through designer-assigned lookup
 * tables. When a table is unassigned, its getter returns a fallback: null for strings, transparent
 * black for the color, or -1 for multipliers and threshold indices. Attrition multipliers use no
 * table and remap a value in 0–100 onto ranges held in DataLookup.
 */
using UnityEngine;



public class DataCampEntityCondition : ScriptableObject
{
	[SerializeField]
	[Header("Generic")]
	private DataFloatToStringTable _outputGaugeSpriteNameTable;
	[SerializeField]
	private DataFloatToColorTable _outputColorTable;
	
	
	[SerializeField]
	[Header("Condition")]
	private DataFloatToFloatTable _outputMultiplierTable;
	[SerializeField]
	private DataFloatToFloatTable _invertedOutputMultiplierTable;
	[SerializeField]
	private DataFloatToStringTable _outputSpriteNameTable;
	[SerializeField]
	private DataFloatToStringTable _outputLocTextTable;
    [Header("Attrition")]
	[SerializeField]
	private CydaRex.DataFloatToStringTable _outputTreeGaugeSpriteNameTable;
	
	
	public string GetGaugeSpriteNameForValue(float val)
	{
		if (_outputGaugeSpriteNameTable == null)
		{
			return null;
		}
		return _outputGaugeSpriteNameTable.GetStringForValue(val);
	}
	public Color GetColorForValue(float val)
	{
		if (_outputColorTable == null)
		{
			return new Color(0f, 0f, 0f, 0f);
		}
		return _outputColorTable.GetColorForValue(val);
	}
	public float GetMultForConditionValue(float val)
	{
		if (_outputMultiplierTable == null)
		{
			// A result of -1 means no table is assigned, not a real multiplier, so callers must
			// test for it.
			return -1f;
		}
		return _outputMultiplierTable.GetFloatForValue(val);
	}
	public float GetInvertedMultForConditionValue(float val)
	{
		if (_invertedOutputMultiplierTable == null)
		{
			return -1f;
		}
		return _invertedOutputMultiplierTable.GetFloatForValue(val);
	}
	public int GetMultThresholdIndexForConditionValue(float val)
	{
		if (_outputMultiplierTable == null)
		{
			return -1;
		}
		return _outputMultiplierTable.GetThresholdIndexForValue(val);
	}
	public string GetIconSpriteNameForConditionValue(float val)
	{
		if (_outputSpriteNameTable == null)
		{
			return null;
		}
		return _outputSpriteNameTable.GetStringForValue(val);
	}
	public string GetLocTextForConditionValue(float val)
	{
		if (_outputLocTextTable == null)
		{
			return null;
		}
		// The table gives a localization key, and Localization.Get turns it into display text.
		return Localization.Get(_outputLocTextTable.GetStringForValue(val));
	}
	
	
	public string GetTreeGaugeSpriteNameForValue(float val)
	{
		string str = null;
		if (_outputTreeGaugeSpriteNameTable != null)
		{
			// str stays null unless FindValue writes a result into it.
			_outputTreeGaugeSpriteNameTable.FindValue(ref str, val, TPHelpers.E_GenericComparison.Error, CydaRex.E_Bounds.Error);
		}
		return str;
	}
	public float GetMultForAttritionValue(float val)
	{
		// Maps the 0–100 attrition scale onto the x to y range.
		return TPHelpers.Remap(val, 0f, 100f, DataLookup.__ACTIONBONUS_ATTRITION_REMAP_RANGE.x, DataLookup.__ACTIONBONUS_ATTRITION_REMAP_RANGE.y);
	}
	public float GetInvertedMultForAttritionValue(float val)
	{
		// Remaps onto -y..-x and negates the result, which swaps the endpoints. An attrition of 0
		// gives y and 100 gives x.
		return -TPHelpers.Remap(val, 0f, 100f, -DataLookup.__ACTIONBONUS_ATTRITION_INVERTED_REMAP_RANGE.y, -DataLookup.__ACTIONBONUS_ATTRITION_INVERTED_REMAP_RANGE.x);
	}
}
