/*
 * Defines a garden seed as a designer asset. It holds an ideal humidity, x/y ranges for growth
 * rate and harvest quantity, and the ID of the item that gets harvested. The asset's name keys its
 * localized plant name, and the tooltip joins these values into one localized string.
 */
using UnityEngine;



public class GardenSeed : ScriptableObject
{
	[SerializeField]
	protected int _bestHumidity;
	[SerializeField]
	protected Vector2 _growthRate;
	[SerializeField]
	protected string _harvestedItemID;
	[SerializeField]
	protected Vector2 _harvestQuantity;
	
	public int _BestHumidity
	{
		get
		{
			return _bestHumidity;
		}
	}
	public Vector2 _GrowthRate
	{
		get
		{
			return _growthRate;
		}
	}
	public string _HarvestedItemID
	{
		get
		{
			return _harvestedItemID;
		}
	}
	public Vector2 _HarvestQuantity
	{
		get
		{
			return _harvestQuantity;
		}
	}
	
	public string _PlantName
	{
		get
		{
			// The localization key is built from the Unity asset name, so renaming the asset
			// changes which text is found.
			return Localization.Get("GardenSeed_PlantName_" + name);
		}
	}
	
	public string GetTooltip()
	{
		string itemName;
		DataItem harvestedDataItem = DataLookup.GetItem(_harvestedItemID);
		if (harvestedDataItem != null)
		{
			itemName = harvestedDataItem._Name;
		}
		else
		{
			// If the harvested item ID does not resolve, the tooltip still builds with a visible
			// error marker.
			itemName = "#ERROR#";
		}
		// The argument order must match the placeholder indices in the "GardenSeed_Tooltip" text.
		// Range ends are rounded to whole numbers first.
		return Localization.Format("GardenSeed_Tooltip", new object[]
		{
			_PlantName,
			Mathf.Round(_growthRate.x),
			Mathf.Round(_growthRate.y),
			_bestHumidity,
			
			Mathf.Round(_harvestQuantity.x),
			Mathf.Round(_harvestQuantity.y),
			itemName,
		});
	}
}
