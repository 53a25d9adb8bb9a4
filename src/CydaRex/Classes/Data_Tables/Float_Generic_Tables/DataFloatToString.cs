/*
 * Pairs string values with float thresholds and adds a creatable asset table that looks them up by
 * key.
 */
using UnityEngine;
using System;

namespace CydaRex
{
	[Serializable]
	public class DataFloatToString : DataFloatToGeneric<string>
	{
	}

	[CreateAssetMenu(fileName = "NewDataFloatToStringTable", menuName = "TP Lib/New/Float To String Table", order = 200)]
	public class DataFloatToStringTable : DataFloatToGenericTable<DataFloatToString, string>
	{
	}
}
