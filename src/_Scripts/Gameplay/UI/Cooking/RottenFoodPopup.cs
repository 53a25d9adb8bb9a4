/*
 * Applies daily spoilage to the inventory and lists each change. ComputeRottenFood goes through
 * DataLookup._DailyTransformedItems. For each listed item held, it moves a rounded share of the
 * stock into the transformed item and fills one RottenFoodDisplay row. The first row is cloned
 * when more rows are needed. Unused rows are then hidden, the grid is repositioned and the scroll
 * resets. Awake gathers the rows already under the grid; at least one must exist to serve as the
 * template.
 */
#define EDITOR_AND_DEBUG
using UnityEngine;
using System;
using System.Collections.Generic;

public class RottenFoodPopup : CampEntityBasicPopup
{
    // Serialized Object References.
    [Header("Refs")]
    [SerializeField]
    protected UIGrid _rottenFoodDisplaysHolder = null;

    [SerializeField]
    protected UIScrollView _scrollView = null; // Used to reset scroll on popup display.

    // Members.
    protected List<RottenFoodDisplay> _rottenFoodDisplays;

    [Serializable]
    public class RottenFoodPopupDebug
    {

    }
    public RottenFoodPopupDebug DbgDataRottenFoodPopup = null;

    /// <summary>
    /// Computes what needs to be rotten. Returns true if something rotten.
    /// </summary>
    public bool ComputeRottenFood()
    {
        bool foodHasBeenRotten = false;
        Inventory inventory = TPSingleton<Inventory>.Get();

        DataInventoryEntry entry;
        // Counts the rows filled so far; rows past it are hidden at the end.
        int displayIndex = 0;

        for(int cpt = 0; cpt < DataLookup._DailyTransformedItems.Length; ++cpt)
        {
            if(inventory.TryGetEntry(DataLookup._DailyTransformedItems[cpt]._ItemId, out entry))
            {
                // For example, 7 units at 0.3 gives 2.1, which rounds to 2. One unit at 0.3 rounds
                // to 0 and is skipped.
                int quantityToTransform = Mathf.RoundToInt((float)entry.Quantity * DataLookup._DailyTransformedItems[cpt]._Percentage);
                if(quantityToTransform != 0)
                {
                    // Transforming.
                    int initialQuantity = entry.Quantity;
                    inventory.AddItem(entry.ItemId, -quantityToTransform, true);
                    // Adds what actually left the stack (starting quantity minus the remaining
                    // entry quantity) rather than quantityToTransform. For example, 7 minus 5 left
                    // adds 2.
                    inventory.AddItem(DataLookup._DailyTransformedItems[cpt]._TransformedItemId, initialQuantity - entry.Quantity, true);

                    // Display.
                    if(_rottenFoodDisplays != null && _rottenFoodDisplays.Count > 0)
                    {
                        if (displayIndex >= _rottenFoodDisplays.Count)
                        {
                            // Clones the first row under the grid holder when every existing row
                            // is already used.
                            _rottenFoodDisplays.Add(NGUITools.AddChild(_rottenFoodDisplaysHolder.gameObject, _rottenFoodDisplays[0].gameObject).GetComponent<RottenFoodDisplay>());
                        }

                        _rottenFoodDisplays[displayIndex].InitialFood.AssignedItemId = DataLookup._DailyTransformedItems[cpt]._ItemId;
                        // Min and max are equal so each display shows a single exact number.
                        _rottenFoodDisplays[displayIndex].InitialFood.ItemQuantityRange = new Vector2(initialQuantity, initialQuantity);

                        _rottenFoodDisplays[displayIndex].ResultFoodLeft.AssignedItemId = DataLookup._DailyTransformedItems[cpt]._ItemId;
                        _rottenFoodDisplays[displayIndex].ResultFoodLeft.ItemQuantityRange = new Vector2(entry.Quantity, entry.Quantity);

                        _rottenFoodDisplays[displayIndex].ResultFoodRight.AssignedItemId = DataLookup._DailyTransformedItems[cpt]._TransformedItemId;
                        // Shows the amount that was converted, the same value added to the
                        // transformed item.
                        _rottenFoodDisplays[displayIndex].ResultFoodRight.ItemQuantityRange = new Vector2(initialQuantity - entry.Quantity, initialQuantity - entry.Quantity);

                        _rottenFoodDisplays[displayIndex].gameObject.SetActive(true);
                        ++displayIndex;
                    }

                    // Result.
                    foodHasBeenRotten = true;
                }
            }
        }

        // Hide all displays not used.
        for(;displayIndex < _rottenFoodDisplays.Count; ++displayIndex)
        {
            // Hides rows left over from earlier days that this run did not use.
            _rottenFoodDisplays[displayIndex].gameObject.SetActive(false);
        }

        // Reposition grid.
        _rottenFoodDisplaysHolder.Reposition();

        // Reset scroll view.
        _scrollView.ResetPosition();

        // True if at least one item lost a nonzero amount.
        return foodHasBeenRotten;
    }

    #region PopupDisplayUtils

    public override void OnPopupHidden()
    {
        // Scroll resets on hide as well, so the list reopens at the top.
        _scrollView.ResetPosition();

        base.OnPopupHidden();
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();

        // Rows present at Awake; clones created later are appended to this same list.
        _rottenFoodDisplays = new List<RottenFoodDisplay>(_rottenFoodDisplaysHolder.GetComponentsInChildren<RottenFoodDisplay>());

        if(_rottenFoodDisplays.Count <= 0)
        {
            TPDebug.LogError("Error - need at least one RottenFoodDisplay as reference to generate the others one", null);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #region Debug

    [ContextMenu("Display")]
    void DisplayDbg()
    {
        Display();
    }

    [ContextMenu("Populate Full")]
    void PopulateFull()
    {
        // Debug helper that adds 100 of several foods so spoilage can be tested.
        TPSingleton<Inventory>.Get().AddItem("Fresh Fruits", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Milk", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Crap Meal", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Cooked Meal", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Raw Vegetables", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Vegetable Soup", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Tasty Vegetable Soup", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Raw Fish", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Fried Fish", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Tasty Fried Fish", 100, false);
        TPSingleton<Inventory>.Get().AddItem("Roasted Meat", 100, false);
    }

    #endregion // Debug
}
