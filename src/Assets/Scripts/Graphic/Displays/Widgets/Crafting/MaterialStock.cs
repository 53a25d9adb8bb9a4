/*
 * An ItemStock shown for one recipe material. Init either hides the stock or sets the required
 * amount and item. RefreshQuantityContent compares inventory against that amount to colour the
 * label and switch the state and path markers.
 */
using UnityEngine;
using System;

public class MaterialStock : ItemStock
{
	#region Original Fields - TO SET IN INSPECTOR
	[SerializeField]
	protected GameObject _quantityContainer;
	
	[SerializeField]
	private CraftingStateSquareDisplay _stateDisplay;
	[SerializeField]
	private CraftingPathDisplay _pathDisplay;
    #endregion

    #region Public Methods
	/// <summary>
	/// Assigns the craft material to display, or hides the stock when there is none.
	/// </summary>
	public void Init(DataInventoryEntry craftMaterial)
	{
		if (craftMaterial == null)
		{
			DisplayContent(false);
		}
		else
		{
			// The required quantity becomes the threshold below which the stock counts as short.
			_underThisAmountIsBad = craftMaterial.Quantity;
			AssignedItemId = craftMaterial.ItemId;
			DisplayContent(true);
		}
    }
	
	/// <summary>
	/// Changes the active state only when it differs, so repeated calls do not toggle the object.
	/// </summary>
	protected void DisplayContent(bool display)
	{
		if (gameObject.activeSelf != display)
		{
			gameObject.SetActive(display);
		}
	}
	
	/// <summary>
    /// Refresh only the quantity content.
    /// </summary>
    public override void RefreshQuantityContent()
    {
		bool hasEnough = false;
		DataItem itemData = DataLookup.GetItem(_assignedItemId);
		// An unknown item id leaves the label and markers as they were.
		if (itemData == null)
		{
			return;
		}
		
		int itemQuantity = TPSingleton<Inventory>.Get().GetItemQuantity(_assignedItemId);
		hasEnough = itemQuantity >= _underThisAmountIsBad;
		// Having 3 of a required 5 gives "[FF0000]3/5" (an NGUI red colour tag); having 6 gives
		// "6/5".
		_quantityLbl.text = string.Format("{1}{0}/{2}", itemQuantity.ToString(), (!hasEnough ? "[FF0000]" : string.Empty), UnderThisAmountIsBad.ToString());
		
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
    public class MaterialStockDebug
    {
    }
    public MaterialStockDebug DbgDataMaterialStock;
	#endregion
}
