/*
 * Fills one legacy material slot with an item sprite and a have/need label, coloured by whether
 * the inventory covers the need.
 */
using UnityEngine;

public class MaterialSlot : TPBehavior
{
    #region Original Fields - TO SET IN INSPECTOR
    public UISprite ItemSprite;
    public UILabel QuantityLbl;
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// An empty or unknown item id logs an error and leaves the slot unchanged. Otherwise isOngoing
    /// wins and shows "OK" in white. Next, a shortage shows a red label and sprite: for example, 2
    /// owned of 5 gives "[FF0000]2/5". In all other cases the plain count is shown.
    /// </summary>
    public void Fill(string itemId, int quantity, bool hasEnough, bool isOngoing)
    {
        if (string.IsNullOrEmpty(itemId))
        {
            TPDebug.LogError(string.Format("ItemId is null or empty. Aborting."), this);
            return;
        }
        if (DataLookup.GetItem(itemId) == null)
        {
            TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
            return;
        }

        ItemSprite.spriteName = DataLookup.GetItem(itemId)._SpriteName;

        if (isOngoing)
        {
            QuantityLbl.text = "OK";
            ItemSprite.color = Color.white;
        }
        else if (!hasEnough)
        {
            QuantityLbl.text = string.Format("{2}{0}/{1}", TPSingleton<Inventory>.Get().GetItemQuantity(itemId), quantity.ToString(), "[FF0000]");
            ItemSprite.color = Color.red;
        }
        else
        {
            QuantityLbl.text = string.Format("{0}/{1}", TPSingleton<Inventory>.Get().GetItemQuantity(itemId), quantity.ToString());
            ItemSprite.color = Color.white;
        }
    }
    #endregion

    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    [System.Serializable]
    public class ItemSlotDebug
    {
    }
    public ItemSlotDebug CustomDebug;
    #endregion
}
