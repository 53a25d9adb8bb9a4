/*
 * Pairs DataSpriteTable values with float thresholds and adds a creatable asset table that picks
 * one by float key.
 */
using UnityEngine;
using System;

namespace CydaRex
{
	[Serializable]
	public class DataFloatToSpriteTable : DataFloatToGeneric<DataSpriteTable>
	{
	}

	[CreateAssetMenu(fileName = "NewDataFloatToSpriteTableTable", menuName = "TP Lib/New/Float To DataSpriteTable Table", order = 200)]
	public class DataFloatToSpriteTableTable : DataFloatToGenericTable<DataFloatToSpriteTable, DataSpriteTable>
	{
	}
}
