/*
 * Shows how many of one recipe are currently queued in the Cooking singleton. In Awake it
 * subscribes to the queue's changed and cleared events and fills the label once. Change events for
 * other item ids are ignored.
 */
#define EDITOR_AND_DEBUG
using UnityEngine;
using System;

public class CookingRecipeQuantityDisplay : TPBehavior
{
    // Serialized Object References.
    [SerializeField]
    protected string _assignedItemId = "";

    [SerializeField]
    protected UILabel _quantityLbl = null;

    [Serializable]
    public class CookingRecipeQuantityDisplayDebug
    {

    }
    public CookingRecipeQuantityDisplayDebug DbgDataCookingRecipeQuantityDisplay = null;

    protected override void Awake()
    {
        base.Awake();

        TPSingleton<Cooking>.Get()._OnFoodToBeCookedChanged.AddListener(OnFoodToBeCookedChanged);
        TPSingleton<Cooking>.Get()._OnFoodToBeCookedCleared.AddListener(RefreshQuantityContent);

        // Fills the label immediately instead of waiting for the first event.
        RefreshQuantityContent();
    }

    #region Refresh and Sent Orders to _PreparedFoodStock
    /// <summary>
    /// Updates the quantity display.
    /// </summary>
    public void RefreshQuantityContent()
    {
        // Reads the total from Cooking rather than tracking offsets, so the label always shows the
        // current count.
        int quantity = TPSingleton<Cooking>.Get().GetRecipeQuantity(_assignedItemId);

        if(_quantityLbl != null)
        {
            _quantityLbl.text = quantity.ToString();
        }
    }

    #endregion // Refresh and Sent Orders to _PreparedFoodStock

    protected void OnFoodToBeCookedChanged(DataInventoryEntry inventoryEntry, int offset)
    {
        // Only the entry matching this display's item triggers a refresh; the offset is not used.
        if(inventoryEntry.ItemId == _assignedItemId)
        {
            RefreshQuantityContent();
        }
    }
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
