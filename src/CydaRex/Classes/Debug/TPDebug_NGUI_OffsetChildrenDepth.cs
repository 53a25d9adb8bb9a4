/*
 * Shifts the NGUI depth of every widget under a root object by Offset, once in Awake when
 * ExecuteOnAwake is set, or on demand through the Execute context menu.
 */
using UnityEngine;
using System;
using static TPHelpers;

public class TPDebug_NGUI_OffsetChildrenDepth : TPBehavior
{
    [SerializeField]
    [Tooltip("All NGUI Widgets children of this game object will have their depth offset by the given amount.\nIf left empty, will default to self.")]
    private GameObject _targetRoot;

    [UnityEngine.Serialization.FormerlySerializedAs("_offset")]
    public int Offset;

    public bool ExecuteOnAwake = true;

    [Serializable]
    public class TPDebug_NGUI_OffsetChildrenDepthDebug
    {

    }
    public TPDebug_NGUI_OffsetChildrenDepthDebug DbgDataTPDebug_NGUI_OffsetChildrenDepth;




    protected override void Awake()
    {
        base.Awake();
        if (ExecuteOnAwake)
        {
            DoOffset();
        }
    }

    [ContextMenu("Execute")]
    public void DoOffset()
    {
        if (_targetRoot == null)
        {
            // An empty root is replaced by this object and stored in the field, so every later
            // run, from Awake or the context menu, targets the same root.
            _targetRoot = this.gameObject;
        }

        TPHelpers.NguiOffsetAllChildrenDepth(_targetRoot, Offset);
    }



    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
