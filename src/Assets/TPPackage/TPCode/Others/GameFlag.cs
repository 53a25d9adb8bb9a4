using System;

[Serializable]
/// <summary>
/// All flag values are centralized in GameFlags, but need to be linked in the inspector.
/// Code objects are alerted to each flag's value change and should behave accordingly.
/// </summary>
public class GameFlag
{
    #region Variables
    public bool ValueOnStart;
    protected bool _value;

    #endregion

    #region Delegates / Events
    public delegate void FlagDelegateValue(bool val);
    public event FlagDelegateValue ValueChanged;

    public delegate void FlagDelegate();
    #endregion

    #region Main Methods

    /// <summary>
    /// This gets called when the game starts and our game code wants to get the gameFlags prepared
    /// </summary>
    public GameFlag(bool valueOnStart = false)
    {
        ValueOnStart = valueOnStart;
    }

    public bool value
    {
        get { return _value; }
        set
        {
            // -- Little optimization: leave now if the value is unchanged
            if (_value == value) return;
            // --
            _value = value;
            TriggerOnValueChanged();
        }
    }

    /// <summary>
    /// Setting the flag at inspector value and trigger the callbacks for our selected behaviors (for the serialized value)
    /// </summary>
    public void Init()
    {
        // Seeding _value with the opposite gets past the setter's unchanged check, so ValueChanged
        // always fires once with the start value.
        _value = !ValueOnStart;
        value = ValueOnStart;
    }

    /// <summary>
    /// Setting the flag at a given value and trigger the callbacks for our selected behaviors (for a loaded value)
    /// </summary>
    public void Load(bool loadedValue)
    {
        // Same trick as Init, so a loaded value always notifies subscribers even when it equals
        // the previous one.
        _value = !loadedValue;
        value = loadedValue;
    }

    public void Clean()
    {
        // Drops every subscriber at once; GameFlags calls this for each flag on destroy.
        ValueChanged = null;
    }
    #endregion

    #region Private Methods
    private void TriggerOnValueChanged()
    {
        if (ValueChanged != null)
            ValueChanged(value);
    }
    #endregion
}
