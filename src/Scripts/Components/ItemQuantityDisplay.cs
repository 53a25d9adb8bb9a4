using DG.Tweening;
using ES2Types;
using UnityEngine;

/// <summary>
/// Shows the quantity range an item effect yields and pushes the item id and a "bad amount"
/// threshold to an optional ItemStock.
/// </summary>
public class ItemQuantityDisplay : TPBehavior
{
    #region Refs ➤ Inspector
    [SerializeField]
    [Header("Init")]
    protected string            _targetEffectListId   = null;
    [SerializeField]
    protected int               _targetEffectIndex    = 0;
    [Tooltip("This will be automatically fetched from the effect in the given effectList at the given index.\n\n>Only use this if you don't want to link the display to an effectList (though the quantity displayed will default to 1)")]
    [SerializeField]
    protected string            _assignedItemId       = null;
    [Tooltip("If true the item will be set via code. The others init parameters will not work")]
    [SerializeField]
    protected bool              _itemWillBeAssignedLater = false;

    [SerializeField]
    [Header("Refs")]
    protected UILabel           _quantityLbl          = null;
    [SerializeField]
    protected ItemStock         _itemStock            = null;
    #endregion

    #region Members
    protected Vector2           _itemQuantityRange       = Vector2.one;
    protected DataUsableItemEffectList _targetEffectList = null;
    protected int               _underThisAmountIsBad    = 0;

    public ItemQuantityDisplayDebug DbgDataItemQuantityDisplayDebug = null;
    #endregion


    #region Awake / OnEnable / Start
    protected override void Awake()
    {
        base.Awake();

        // This isn't mandatory as you can set the itemId via code if you do not know the range or the item that will be dispensed...
        if (!_itemWillBeAssignedLater)
        {
            // If we've got a target effectList, try to fetch the assignedItemId from the effect linked to this quantity display.
            if (!string.IsNullOrEmpty( _targetEffectListId ))
            {
                _targetEffectList   = DataLookup.GetEffectsList( _targetEffectListId );
            }

            // Stays null when the id is empty or the lookup fails; the inspector item id then
            // stays and the quantity shows 1.
            if (_targetEffectList != null)
            {
                _assignedItemId     = _targetEffectList.GetEffectContentId( _targetEffectIndex );
            }
            
            // Skipped when the item is assigned later, so nothing reaches the ItemStock until
            // AssignedItemId is set.
            RefreshAssignedItemContent();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Each enable re-reads the range, but the item id is not pushed again.
        RefreshContent();
    }
    #endregion




    #region Public Methods
    
    public string AssignedItemId
    {
        get { return _assignedItemId; }
        set
        {
            _assignedItemId = value;
            RefreshAssignedItemContent();
        }
    }
	
    public Vector2 ItemQuantityRange
    {
        get { return _itemQuantityRange; }
        set
        {
            // Normalised so x is the minimum before display.
            _itemQuantityRange = TPHelpers.EnsureVectorIsMinMax(value);
            RefreshQuantityContent();
        }
    }
    
    public override void Init()
    {
		base.Init();
    }
    #endregion



    #region Content Generation
    public virtual void RefreshContent()
    {
        RefreshQuantityContent();
    }

    public virtual void RefreshAssignedItemContent()
    {
        if (_itemStock != null)
        {
            _itemStock.AssignedItemId   = _assignedItemId;
        }

        RefreshQuantityContent();
    }

    public virtual void RefreshQuantityContent()
    {
         Vector2 range;
        // A linked effect list always wins, so the ItemQuantityRange setter has no visible effect
        // while one is set.
        if (_targetEffectList == null)
        {
            range = _itemQuantityRange;
        }
        else
        {
            // Gets the range according to the effectsList linked to this quantityDisplayer.
            range = _targetEffectList.GetEstimatedResults( _targetEffectIndex );
        }

        // Check if this is negative quantity.
        bool isNegative = range.x < 0;

        // Even if negative, set it to positive for display.
		range = TPHelpers.EnsureVectorIsPositiveAndMinMax( range );

        // Check if we are loosing/winning items then (used to colorize)
        var prevUnderThisAmountIsBad = _underThisAmountIsBad;
        // A negative range makes its rounded magnitude the threshold; otherwise int.MinValue, so
        // no amount counts as bad.
        _underThisAmountIsBad        = isNegative ? Mathf.RoundToInt( range.y ) : int.MinValue;

        // Set the UILabel text.
        if (_quantityLbl != null)
        {
            // Min/Max
            if (range.x != range.y)
            {
                // Float ToString, so a fractional estimate prints with decimals, e.g. "1-2.5".
                _quantityLbl.text = string.Format("{0}-{1}", range.x.ToString(), range.y.ToString());
            }
            // Static
            else
            {
                _quantityLbl.text = range.x.ToString();
            }
        }

        // Edit ItemStock property that will change the label color if the amount is bad.
        if (_itemStock != null && prevUnderThisAmountIsBad != _underThisAmountIsBad)
        {
            _itemStock.UnderThisAmountIsBad = _underThisAmountIsBad;
        }
    }
    #endregion



    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    [System.Serializable]
    public class ItemQuantityDisplayDebug
    {

    }
    #endregion
}
