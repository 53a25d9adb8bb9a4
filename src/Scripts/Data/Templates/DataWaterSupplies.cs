/*
 * Tracks the current and maximum amount for one water type. The current amount is kept within
 * range, and a lazily created change event is raised whenever either value actually changes.
 */
using UnityEngine;
using UnityEngine.Events;


[System.Serializable]
public class DataWaterSupplies
{
    public E_WaterType WaterType;
    [SerializeField]
    protected float _maxValue;
    [SerializeField]
    protected float _value;


    //events

    private UnityEvent _onWaterSuppliesChanged; //Event called when the water supplies are either decreased or increased


    public DataWaterSupplies() { }


    public float Value
    {
        get { return _value; }
        // Clamps into 0 to MaxValue and raises the event only if the stored value moved, but adds
        // a log entry on every set; for example, setting 12 with MaxValue 10 stores 10.
        set
        {
            float preVal = this._value;
            this._value = Mathf.Clamp(value, 0, MaxValue);

            if (this._value != preVal)
                _OnWaterSuppliesChanged.Invoke();

            //Log
            TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_WaterSuppliesOffset(null, WaterType, preVal, this._value));
        }
    }

    public float MaxValue
    {
        get { return _maxValue; }
        set
        {
            float preVal = this._maxValue;
            this._maxValue = value;
            // Lowers _value directly rather than through Value, so shrinking the maximum writes no
            // log entry and raises the event only once.
            if (this._maxValue < Value)
                this._value = this._maxValue;

            if (this._maxValue != preVal)
                _OnWaterSuppliesChanged.Invoke();
        }
    }

    public bool _IsFull { get { return Value == MaxValue; } }
    /// <summary>
    /// A MaxValue of 0 forces Value to 0, so this computes 0 divided by 0 and gives NaN.
    /// </summary>
    public float _ValueAsPercentage { get { return Value / MaxValue; } }


    //events definition

    //event called when the water supplies are either decreased or increased
    public UnityEvent _OnWaterSuppliesChanged { get { if (_onWaterSuppliesChanged == null) _onWaterSuppliesChanged = new UnityEvent(); return _onWaterSuppliesChanged; } }
}
