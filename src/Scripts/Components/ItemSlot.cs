/*
 * A selectable inventory cell. Awake clones the referenced ItemStock under the container and then
 * forwards item ids to that copy. When its UIToggle is on, OnSelected reports the slot to
 * OnSelectedMessageTarget with an ItemSlotSelected message, which InventoryPopup handles by making
 * the slot its selection.
 */
using ES2Types;
using UnityEngine;

public class ItemSlot : TPBehavior
{
	#region Refs ➤ Inspector
	[SerializeField]
	protected GameObject				_itemStockContainer	= null;
	[SerializeField]
	protected ItemStock					_itemStock			= null;
	#endregion
	
	#region Members
	[HideInInspector]
	public GameObject					OnSelectedMessageTarget = null;
	
	private UIToggle					_toggle				 = null;

	public ItemSlotDebug                CustomDebug         = null;
    #endregion
    
    
	#region Awake / Show (not MonoBehaviour)
	protected override void Awake()
	{
		base.Awake();
		
		// The toggle is optional here: Select does nothing when the object has no UIToggle.
		_toggle = GetComponent<UIToggle>();
		
		if (_itemStockContainer != null && _itemStock != null)
		{
			// From here on _itemStock points at the new child instance, not at the inspector
			// reference, so AssignedItemId reads and writes the copy shown inside this slot.
			_itemStock = NGUITools.AddChild(_itemStockContainer.gameObject, _itemStock.gameObject).GetComponent<ItemStock>();
			_itemStock.SetAutoRefreshSettings(true, true);
			_itemStock.UnderThisAmountIsBad = 1;
			
			Collider itemCollider = _itemStock.GetComponent<Collider>();
			if (itemCollider != null)
			{
				// Turns off the copy's own collider, if it has one, so that the copy does not take
				// input meant for the slot.
				itemCollider.enabled = false;
			}
		}
	}

    public string AssignedItemId
    {
        get
        {
			// With no stock the slot carries no item id: the getter returns null and the setter
			// drops the value.
			if (_itemStock == null)
				return null;

            return _itemStock.AssignedItemId;
        }
        set
        {
			if (_itemStock == null)
				return;

            _itemStock.AssignedItemId = value;
        }
    }

    public void Select(bool val = true)
    {
        if (_toggle == null)
        {
            return;
        }

        _toggle.Set(val, true);
    }
	
	/// <summary>
	/// Only reports when the toggle is on, so turning a slot off sends no message.
	/// </summary>
	public void OnSelected()
	{
		if (_toggle.value && OnSelectedMessageTarget != null)
		{
			OnSelectedMessageTarget.SendMessage("ItemSlotSelected", this, SendMessageOptions.DontRequireReceiver);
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
    #endregion
}
