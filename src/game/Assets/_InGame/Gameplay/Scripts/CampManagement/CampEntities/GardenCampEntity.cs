/*
 * Camp entity for the garden, which mirrors each garden popup parcel onto an in-world plot. Init
 * pairs _plots[i] with gardenPopup._Parcels[i] by index. It subscribes each plot to its parcel's
 * growth and plot-value events, so the scene follows popup changes without polling. Each
 * GardenPlot caches its crop sprite renderers and picks a crop container from the seed's harvested
 * item ID. Action need combines the base check with the garden popup's own check.
 */
using System;
using UnityEngine;
using CydaRex;

public class GardenCampEntity : CampEntity
{
	#region Props
	[Serializable]
	protected class GardenPlot
	{
		public DataFloatToSpriteTable PlotGroundSpriteTable;
		public DataFloatToSpriteTableTable GrowthToWheatSpritesTable;
		public DataFloatToSpriteTableTable GrowthToHempSpritesTable;
		public DataFloatToSpriteTableTable GrowthToVegetablesSpritesTable;
		
		public GameObject VegetablesContainer, HempContainer, WheatContainer;
		public SpriteRenderer PlotGroundRenderer;
		
		private SpriteRenderer[] _vegetablesSpriteRenderers, _hempSpriteRenderers, _wheatSpriteRenderers;

		public bool IsVisualAlreadyActive { get; set; }

		
		public void Init()
		{
			// The true argument includes inactive children, so the renderers are cached even
			// though the containers are hidden right after.
			_vegetablesSpriteRenderers = VegetablesContainer.GetComponentsInChildren<SpriteRenderer>(true);
			_hempSpriteRenderers = HempContainer.GetComponentsInChildren<SpriteRenderer>(true);
			_wheatSpriteRenderers = WheatContainer.GetComponentsInChildren<SpriteRenderer>(true);
			
			SetPlantsVisualOff();
		}
		
		
		public void SetPlantsVisualOff()
		{
			VegetablesContainer.SetActive(false);
			HempContainer.SetActive(false);
			WheatContainer.SetActive(false);
		}
		
		
		public void ChangeParcelPlantsVisuals(GardenSeed seed, float growthValue)
		{
			if(seed == null)
			{
				SetPlantsVisualOff();
				return;
			}
			
			GameObject container;
			SpriteRenderer[] renderers;
			DataFloatToSpriteTableTable table;
			switch(seed._HarvestedItemID)
			{
				case "Hemp": container = HempContainer;
							renderers = _hempSpriteRenderers;
							table = GrowthToHempSpritesTable;
							break;
				case "Wheat": container = WheatContainer;
							  renderers = _wheatSpriteRenderers;
							  table = GrowthToWheatSpritesTable;
							  break;
				case "Raw Vegetables": container = VegetablesContainer;
									   renderers = _vegetablesSpriteRenderers;
									   table = GrowthToVegetablesSpritesTable;
									   break;
				// An unknown harvested item ID logs an error and changes nothing.
				default:
							TPDebug.LogError(string.Format("ChangeParcelPlantsVisual() => No visual found for this plant of type '{0}'", seed._HarvestedItemID));
							return;
			}
			container.SetActive(true);

			// Each renderer draws its own random sprite from the set chosen for growthValue, so
			// plants in one plot can differ.
			foreach(SpriteRenderer rend in renderers)
			{
				rend.sprite = table.GetValue(growthValue)._RandomSprite;
			}
		}
		
		
		public void ChangePlotGroundVisuals(float plotValue)
		{
			// A plot with no ground table keeps its current ground sprite.
			if(PlotGroundSpriteTable != null)
				PlotGroundRenderer.sprite = PlotGroundSpriteTable.GetSpriteForValue(plotValue);
		}
	}
	
	[SerializeField]
	[Header("Visuals (specific)")]
	protected Transform[] _parcelsDleTargets;

	[SerializeField]
	protected GardenPlot[] _plots;

	[Serializable]
	public class GardenCampEntityDebug
	{
	}
	[Space(10)]
	public GardenCampEntityDebug DbgDataGardenCampEntity;
	#endregion
	
	
	#region Init
	public override void Init()
	{
		base.Init();
		
        GardenPopup gardenPopup = TPSingleton<Logic>.Get(false).PopupsRef.GardenPopup;
		
		// Pairing is by index, so the counts must match. On a mismatch, no plot is initialized or
		// subscribed.
		if(_plots.Length != gardenPopup._Parcels.Length)
		{
			TPDebug.LogError("Init() => '_plots.Length (ingame visuals) != gardenPopup._Parcels.Length (popup visuals)', it can't work that way! Aborting...", this);
			return;
		}
		
		for(int i = 0; i < _plots.Length; i++)
		{
			_plots[i].Init();
			gardenPopup._Parcels[i]._OnGrowthValueChanged.AddListener(_plots[i].ChangeParcelPlantsVisuals);
			gardenPopup._Parcels[i]._OnPlotValueChanged.AddListener(_plots[i].ChangePlotGroundVisuals);
		}
	}
	#endregion


    public Transform GetParcelDleTargetOverride(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if (index < 0 || index >= _parcelsDleTargets.Length)
            return null;
        return _parcelsDleTargets[index];
    }

	#region Exec Action
	public override bool _NeedsToExecuteAction
	{
		get
		{
			return base._NeedsToExecuteAction && TPSingleton<Logic>.Get(false).PopupsRef.GardenPopup.NeedToExecuteAction();
		}
	}
	#endregion
	
	
	#region Utility
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
