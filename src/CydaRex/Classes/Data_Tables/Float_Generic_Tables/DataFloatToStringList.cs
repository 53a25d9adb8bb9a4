/*
 * Pairs lists of strings with float thresholds and adds a creatable asset table that returns the
 * list matched for a given float key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CydaRex
{
	[Serializable]
	public class DataFloatToStringList : DataFloatToGeneric<List<string>>
	{
	}

	[CreateAssetMenu(fileName = "NewDataFloatToStringListTable", menuName = "TP Lib/New/Float To StringList Table", order = 200)]
	public class DataFloatToStringListTable : DataFloatToGenericTable<DataFloatToStringList, List<string>>
	{
	}
}
