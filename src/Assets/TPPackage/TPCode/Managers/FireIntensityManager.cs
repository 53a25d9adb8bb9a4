/*
 * Holds the fire's intensity as a whole number from 0 to 100. Every assignment is rounded and
 * clamped. The change event fires only on a real change, but each assignment adds an offset entry
 * to the effects log.
 */
using CydaRex;
using UnityEngine;
using System;

public class FireIntensityManager : TPSingleton<FireIntensityManager>
{
    #region Variables

    private FloatEvent _onFireIntensityChanged;

    /// <summary>
    /// Starts at -1, outside the clamped range, so the first assignment always counts as a change.
    /// </summary>
    [SerializeField]
    private float _value = -1f;
    public float Value
    {
        get { return _value; }
        set
        {
            float oldValue = _value;
            // For example, 42.6 → 43, 130 → 100 and -5 → 0.
            _value = Mathf.Clamp(Mathf.Round(value), 0, 100);
            if (_value != oldValue)
                _OnFireIntensityChanged.Invoke(_value);

            // Runs even when the value did not change, logging an offset from the old to the new
            // value.
            TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_FireIntensityOffset(null, Mathf.RoundToInt(oldValue), Mathf.RoundToInt(_value)));
        }
    }
    /// <summary>
    /// Created on first access so listeners can subscribe at any time.
    /// </summary>
    public FloatEvent _OnFireIntensityChanged
    {
        get
        {
            if (_onFireIntensityChanged == null)
                _onFireIntensityChanged = new FloatEvent();

            return _onFireIntensityChanged;
        }
    }
    public bool _IsFireIntensityFull
    {
        get { return Value == 100; }
    }
    public bool _IsFireLit
    {
        get { return Value > 0; }
    }


    public FireIntensityManagerDebug CustomDebug;
    [Serializable]
    public class FireIntensityManagerDebug
    {
        public float IntensityToAdd = 1f;
    }
    #endregion

    #region Main Methods

    public void Load(float fireIntensity)
    {
        Value = fireIntensity;
    }
    #endregion

    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

}
