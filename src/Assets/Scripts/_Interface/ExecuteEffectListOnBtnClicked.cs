/*
 * Looks up a usable-item effect list by id once in Awake and runs it whenever a button calls
 * ExecuteEffectList. When the id is not found, Awake logs an error, and every later call logs an
 * error instead of executing.
 */
using System;
using UnityEngine;

public class ExecuteEffectListOnBtnClicked : TPBehavior
{
    public DataUsableItemEffectList _EffectList { get; protected set; }

    #region Soft-related things
    public ExecuteEffectListOnBtnClickedDebug DbgDataExecuteEffectListOnBtnClicked;

    [Serializable]
    public class ExecuteEffectListOnBtnClickedDebug { }
    #endregion

    [SerializeField]
    protected string _effectListId = "CAMP_CA_PurifyWater";

    protected override void Awake()
    {
        base.Awake();

        _EffectList = DataLookup.GetEffectsList(_effectListId);
        if(_EffectList == null)
        {
            TPDebug.LogError(String.Format("No effect list found for id [{0}]! Aborting..", _effectListId), this);
        }
    }

    public void ExecuteEffectList()
    {
        if(_EffectList != null)
        {
            // Execute receives null, so this button passes nothing to the effects.
            _EffectList.Execute(null);
        }
        else
        {
            TPDebug.LogError("ExecuteList() => _EffectList is null! Aborting..", this);
        }
    }

    // DEBUG
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
