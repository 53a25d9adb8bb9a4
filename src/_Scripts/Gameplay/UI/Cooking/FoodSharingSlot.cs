#define EDITOR_AND_DEBUG
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Shows one inventory item: enabled only while owned, with its hunger effect range; a drag goes
/// either to the parent scroll view or out as an item drag.
/// </summary>
public class FoodSharingSlot : TPBehavior
{
    // Serialized Object References. 
    [SerializeField]
    protected string _assignedItemId = "";

    [SerializeField]
    protected int _HungerEffectIndex = 0;

    [SerializeField]
    protected GameObject _itemStockContainer = null;
    [SerializeField]
    protected ItemStock _itemStock = null;

    [SerializeField]
    protected UILabel _effectLbl = null;

    protected UIButton _btn = null;

    protected UIDragScrollView _dragScrollView = null;

    // Members.
    protected bool _simulateDrag;

    // members linked to slot dragging handling
    private bool _currentDragIsForScrollview;           // when a drag has been instigated on this script, it's either for the scrollview or to drag the item into the radar
    private bool _dragStarted;                          // an internal flag used to only receive the first onDrag event, not subsequent ones until the drag end

    // members constants
    protected const float ScrollAngle = 25f;            // interpreted as the slope of the drag. 0 would mean straight left/right, 90 straight down

    // Debug
    [Serializable]
    public class FoodSlotDebug
    {

    }
    public FoodSlotDebug CustomDebug = null;

    #region Init

    protected override void Awake()
    {
        base.Awake();
        _simulateDrag = false;
        _dragScrollView = GetComponentInChildren<UIDragScrollView>();

        _btn = GetComponentInChildren<UIButton>();

        if(_itemStockContainer != null && _itemStock != null)
        {
            // AddChild spawns a copy of the prefab under the container; from here on _itemStock
            // refers to that copy.
            _itemStock = NGUITools.AddChild(_itemStockContainer.gameObject, _itemStock.gameObject).GetComponent<ItemStock>();
            InitItemStock();
        }

        InitEffectLbl();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        RefreshContent();
    }

    public override void Init()
    {
        base.Init();
    }
    protected void InitItemStock()
    {
        if(_itemStock != null)
        {
            _itemStock.AssignedItemId = _assignedItemId;
            _itemStock.UnderThisAmountIsBad = 1;
            _itemStock.SetAutoRefreshSettings(true, false);

            // Remove Collider.
            Collider col = _itemStock.GetComponent<Collider>();
            if(col != null)
            {
                col.enabled = false;
            }
        }
    }
    protected void InitEffectLbl()
    {
        if(_effectLbl != null)
        {
            DataUsableItemEffectList effectsList = DataLookup.GetItemEffectsList(DataLookup.GetItemEffectsListId(_assignedItemId));

            if(effectsList == null)
            {
                _effectLbl.text = "Missing";
                return;
            }

            // Signs are dropped so the label shows magnitudes: (-5, -20) becomes 5 and 20, written
            // as a percent range.
            Vector2 results = effectsList.GetEstimatedResults(_HungerEffectIndex);

            results.x = Mathf.Abs(results.x);
            results.y = Mathf.Abs(results.y);
            results = TPHelpers.EnsureVectorIsMinMax(results);

            _effectLbl.text = string.Format("{0}-{1}%", results.x, results.y);
        }
    }
    public void RefreshContent()
    {
        int quantity = TPSingleton<Inventory>.Get().GetItemQuantity(_assignedItemId);
        // A quantity of zero or less disables the button; OnEnable reruns this each time the slot
        // is shown.
        _IsEnabled = (quantity > 0);
    }
    #endregion // Init

    #region Properties

    public string _AssignedItem { get { return _assignedItemId; } }

    public bool _IsEnabled
    {
        // Without a button the slot always reads disabled and the setter does nothing.
        get { return _btn != null && _btn.isEnabled; }

        protected set
        {
            if (_btn == null)
                return;

            _btn.isEnabled = value;
        }
    }

    #endregion // Properties

    #region Drag Event Handling

    /// <summary>
    /// The event will be fired when the dragging action on this scroll view is actually successfully initiated.
    /// </summary>
    public event UnityAction<FoodSharingSlot> DragStarted;

    /// <summary>
    /// The event will be fired when the dragging action is finished, regardless of if it was initiated on a compatible script.
    /// </summary>
    public event UnityAction DragEnded;

    public void StartDrag()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("OnDragStart", this);
        }

        DataItem item = DataLookup.GetItem(_assignedItemId);

        // An id with no item data starts no drag: no event and no sound.
        if(item != null)
        {
            if(DragStarted != null)
                DragStarted(this);

            TPSingleton<SoundManager>.Get().PlayDragSound();
        }
    }

    public void EndDrag()
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log("OnDragEnd", this);
        }

        if(DragEnded != null)
            DragEnded();
    }

    void OnClick()
    {
        if(_extendedDebug.Logs)
        {
            TPDebug.Log("Clicked", this);
        }

        // NGUI uses -2 for the right mouse button: a right click picks the item up, and the next
        // left or right click drops it.
        if ( UICamera.currentTouchID == -2)
        {
            StartDrag();

            // should be subscribed as soon as the drag has started (done when the mouse btn is down). Subscribed if successful. 
            UICamera.onClick -= UICameraOnClick;
            UICamera.onClick += UICameraOnClick;
        }
    }

    /// <summary>
    /// Should be subscribed as soon as the drag has started (done when the mouse btn is down). Subscribed if successful.
    /// </summary>
    /// <param name="clickedObject"></param>
    void UICameraOnClick(GameObject clickedObject)
    {
        // The handler sits on a static event and may outlive the slot; Unity's equality reports a
        // destroyed component as null, so the handler unsubscribes itself.
        if (this == null)
        {
            UICamera.onClick -= UICameraOnClick;
            return;
        }

        if (UICamera.currentTouchID == -1 || UICamera.currentTouchID == -2)
        {
            UICamera.onClick -= UICameraOnClick;
            EndDrag();
        }
    }

    void OnPress(bool pressed)
    {
        if ( _dragScrollView != null)
        {
            // Forwarding the press lets the scroll view track the same gesture the slot receives.
            UICamera.Notify( _dragScrollView.gameObject, "OnPress", pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        // Only the first OnDrag of a gesture chooses between scroll and item drag; OnDragEnd
        // clears the flag.
        if (!_dragStarted)
        {
            InternalOnDragStart(delta);
        }


        // Either scrollview or draggable object
        if (_currentDragIsForScrollview && _dragScrollView != null)
        {
            UICamera.Notify(_dragScrollView.gameObject, "OnDrag", delta);
        }
    }

    void InternalOnDragStart(Vector2 delta)
    {
        _dragStarted = true;

        // Scroll wins for any negative y, or for a slope below tan 25° ≈ 0.466: delta (10, 4)
        // gives 0.4 and scrolls, while (10, 6) gives 0.6 and drags the item.
        _currentDragIsForScrollview = _dragScrollView != null &&
                                        _dragScrollView.scrollView != null &&
                                        _dragScrollView.scrollView.shouldMoveHorizontally &&
                                        (delta.y < 0 || (delta.x != 0 &&
                                         Mathf.Abs(delta.y) / Mathf.Abs(delta.x) < Mathf.Tan(ScrollAngle * Mathf.Deg2Rad)))
                                       
                                       ;   // either a down scrollview or a non vertically centered leftright scrollview

        // identified as a draggable fruit
        if (!_currentDragIsForScrollview)
        {
            // Left mouse drags end in OnDragEnd; right mouse drags end on the next click.
            if (UICamera.currentTouchID == -1)
            {
                StartDrag();
            }
            else if (UICamera.currentTouchID == -2)
            {
                StartDrag();

                // should be subscribed as soon as the drag has started (done when the mouse btn is down). Subscribed if successful. 
                UICamera.onClick -= UICameraOnClick;
                UICamera.onClick += UICameraOnClick;
            }
        }
    }

    private void OnDragEnd()
    {
        _dragStarted = false;

        // identified as a draggable fruit
        if (!_currentDragIsForScrollview && UICamera.currentTouchID == -1)
        {
            EndDrag();
        }
    }

    void OnScroll(float delta)
    {
        if (_dragScrollView != null)
        {
            UICamera.Notify(_dragScrollView.gameObject, "OnScroll", delta);
        }
    }
    #endregion  // Drag Event Handling


    /// <summary>
    /// Called when the object is hovered by the mouse.
    /// This function can be called continuously as the mouse hovers over the object, or can be sent with 'false' after it's already been sent with 'true' (i.e. the mouse is no longer over the object).
    /// </summary>
    /// <param name="show"></param>
    protected void OnTooltip(bool show)
    {
        if(show)
        {
            DataItem item = DataLookup.GetItem(_assignedItemId);

            if(item != null)
            {
                UITooltip.Show(item.GetTooltipText(TPSingleton<Inventory>.Get().GetItemQuantity(_assignedItemId)));
            }
        }
        else
        {
            UITooltip.Hide();
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

}
