/*
 * Component holding a serialized UILabel reference that is assigned in the Inspector. Apart from
 * that field, it only overrides DebugInputs, which passes straight to the base implementation.
 */
using UnityEngine;

public class OptionsEntryDisplay : TPBehavior
{
    #region Inspector data
    public OptionsEntryDisplayDebug CustomDebug;
    [System.Serializable]
    public class OptionsEntryDisplayDebug
    {
    }
    #endregion

    #region Serialized private data
    [SerializeField] protected UILabel _valueLbl;
    #endregion

    #region Setup and update (Awake, Start, OnEnable, OnDisable, Update, OnDestroy)
    #endregion

    #region Public event methods
    #endregion

    #region Public getters/setters
    #endregion

    #region Public methods
    #endregion

    #region Private methods/methods that shouldn't be used from outside
    #endregion

    #region Others
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Misc
    #endregion
}
