/*
 * Shows a water quantity on a label and passes a water type and a low-amount threshold to an
 * optional WaterStock. Type and quantity come either from an effect list chosen by id and index in
 * Awake, or from code through WaterType and WaterQuantityRange when the type is assigned later.
 * Each refresh rebuilds the label but passes the threshold on only when it changed.
 */
using System;
using UnityEngine;

public class WaterQuantityDisplay : TPBehavior
{
    [SerializeField]
    protected string _targetEffectListId;
    [SerializeField]
    protected int _targetEffectIndex;
    [SerializeField]
    protected UILabel _quantityLbl;
    [SerializeField]
    protected WaterStock _waterStock;
    [SerializeField]
    [Tooltip("If true the water type will be set via code. The others init parameters will not work")]
    protected bool _waterTypeWillBeAssignedLater;

    /// <summary>
    /// Stays null when the type is assigned by code; the manual range is then used for quantities.
    /// </summary>
    protected DataUsableItemEffectList _targetEffectList;
    protected E_WaterType _waterType;
    protected Vector2 _waterQuantityRange = Vector2.one;

    protected float _underThisAmountIsBad;

    public WaterQuantityDisplayDebug DbgDataWaterQuantityDisplayDebug;
    #region Lifecycle

    protected override void Awake()
    {
        base.Awake();

        // With the flag set, the id and index fields are ignored and nothing is resolved here.
        if (!_waterTypeWillBeAssignedLater)
        {
            if (!string.IsNullOrEmpty(_targetEffectListId))
            {
                _targetEffectList = DataLookup.GetEffectsList(_targetEffectListId);
            }

            if (_targetEffectList != null)
            {
                _waterType = WaterSupplies.GetWaterTypeFromId(_targetEffectList.GetEffectContentId(_targetEffectIndex));
                RefreshWaterTypeContent();
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Refreshes on each enable so the label picks up estimates that changed while the object
        // was disabled.
        RefreshContent();
    }

    #endregion

    #region Init

    public E_WaterType WaterType
    {
        get { return _waterType; }
        set
        {
            _waterType = value;
            RefreshWaterTypeContent();
        }
    }

    public Vector2 WaterQuantityRange
    {
        get { return _waterQuantityRange; }
        set
        {
             // The range is only used when no effect list was resolved.
             _waterQuantityRange = TPHelpers.EnsureVectorIsMinMax(value);
            RefreshQuantityContent();
        }
    }

    public override void Init()
    {
        base.Init();
    }

    #endregion

    #region Content

    public virtual void RefreshContent()
    {
        RefreshQuantityContent();
    }

    public virtual void RefreshWaterTypeContent()
    {
        if (_waterStock != null)
        {
            _waterStock.WaterType = _waterType;
        }

        RefreshQuantityContent();
    }

    public virtual void RefreshQuantityContent()
    {
        Vector2 value;
        if (_targetEffectList == null)
        {
            value = _waterQuantityRange;
        }
        else
        {
            value = _targetEffectList.GetEstimatedResults(_targetEffectIndex);
        }

        // A negative lower bound marks the value as a use rather than a gain. It is checked before
        // the vector is made positive.
        bool isUseValue = value.x < 0;
        value = TPHelpers.EnsureVectorIsPositiveAndMinMax(value);

        float underThisAmountIsBad = _underThisAmountIsBad;

        // For a use, the upper bound becomes the threshold; otherwise it is float.MinValue. The
        // field starts at 0, so the first refresh passes the threshold on unless the new value is
        // also 0.
        _underThisAmountIsBad = isUseValue ? value.y : float.MinValue;

        if (_quantityLbl != null)
        {
            // (1.5, 2) shows "1.50-2.00" and (2, 2) shows "2.00". ToString("f2") uses the current
            // culture's decimal separator.
            if(value.x != value.y)
            {
                _quantityLbl.text = string.Format("{0}-{1}", value.x.ToString("f2"), value.y.ToString("f2"));
            }
            else
            {
                _quantityLbl.text = value.x.ToString("f2");
            }
        }
        if (_waterStock != null && underThisAmountIsBad != _underThisAmountIsBad)
        {
            _waterStock.UnderThisAmountIsBad = _underThisAmountIsBad;
        }
    }

    #endregion

    #region debug

    [Serializable]
    public class WaterQuantityDisplayDebug
    {
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
