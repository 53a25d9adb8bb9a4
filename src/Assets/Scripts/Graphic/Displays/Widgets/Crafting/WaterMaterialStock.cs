/*
 * The water version of a material stock. Init sets the required amount and water type, or hides
 * the stock. Whenever the base class redraws the water type, the current supply is compared with
 * the requirement to colour the label and set the state and path markers.
 */
using UnityEngine;
using System;

public class WaterMaterialStock : WaterStock
{
	#region Original Fields - TO SET IN INSPECTOR
	[SerializeField]
	protected GameObject _quantityContainer;
	
	[SerializeField]
	protected UILabel _quantityLbl;
	
	[SerializeField]
	private CraftingStateSquareDisplay _stateDisplay;
	[SerializeField]
	private CraftingPathDisplay _pathDisplay;
    #endregion

    #region Public Methods
	/// <summary>
	/// Assigns the water material to display, or hides the stock when there is none.
	/// </summary>
	public void Init(DataWaterEntry waterCraftMaterial)
	{
		if (waterCraftMaterial == null)
		{
			DisplayContent(false);
		}
		else
		{
			_underThisAmountIsBad = waterCraftMaterial.Quantity;
			WaterType = waterCraftMaterial.WaterType;
			DisplayContent(true);
		}
    }
	
	protected void DisplayContent(bool display)
	{
		if (gameObject.activeSelf != display)
		{
			gameObject.SetActive(display);
		}
	}
	
	/// <summary>
    /// Refreshes the water type display and the quantity content.
    /// </summary>
	protected override void RefreshWaterTypeDisplay()
    {
		base.RefreshWaterTypeDisplay();
		
		// The supply amount is a float, so the label can show fractions.
		float quantity = TPSingleton<WaterSupplies>.Get().GetSupplies(_waterType).Value;
		
		bool hasEnough = quantity >= _underThisAmountIsBad;
		// A supply of 2.5 against a requirement of 4 gives "[FF0000]2.5/4"; a supply of 4 gives
		// "4/4".
		_quantityLbl.text = string.Format("{1}{0}/{2}", quantity.ToString(), (!hasEnough ? "[FF0000]" : string.Empty), _underThisAmountIsBad.ToString());
		
		if (_stateDisplay != null)
		{
			_stateDisplay.State = hasEnough ? CraftingStateSquareDisplay.E_State.Available : CraftingStateSquareDisplay.E_State.Unavailable;
		}
		
		if (_pathDisplay != null)
		{
			_pathDisplay.State = hasEnough ? CraftingStateSquareDisplay.E_State.Available : CraftingStateSquareDisplay.E_State.Unavailable;
		}
    }
	#endregion
	
	#region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    [Serializable]
    public class WaterMaterialStockDebug
    {
    }
    public WaterMaterialStockDebug DbgDataWaterMaterialStock;
	#endregion
}
