/*
 * Camp entity for the animal pens. It exposes per-pen target transforms and sheep positions by
 * index, returning null for an out-of-range index. It refreshes its HUD when the pens popup
 * reports a sheep count change, and it adds the pens popup's own check to the action need.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using CydaRex;

public class PensCampEntity : CampEntity
{
	#region Props
	[Serializable]
	protected class NestedSerializableTrArray
	{
		public Transform[] transforms;
	}

	[SerializeField]
	[Header("Visuals (specific)")]
	protected Transform[] _pensDleTargets;

	[Serializable]
	public class PensCampEntityDebug
	{
	}

	[SerializeField]
	[Tooltip("Array thats contains each transforms where we want our sheeps to appear")]
	[FormerlySerializedAs("_trSheepToAdd")]
	protected NestedSerializableTrArray[] _sheepPossiblePositionsTr;

	[Space(10)]
	public PensCampEntityDebug DbgDataPensCampEntity;
	#endregion
	
	
	#region Init
	public override void Init()
	{
		base.Init();
        // _hudInfo must already be set when Init runs, because its method is bound here as the
        // delegate.
        TPSingleton<Logic>.Get(false).PopupsRef.PensPopup.SheepNumberChanged += _hudInfo.RefreshOnChange;
	}
	#endregion

    public Transform GetPensDleTargetOverride(int index)
    {
        if (index < 0 || index >= _pensDleTargets.Length)
            return null;
        return _pensDleTargets[index];
    }
	
    public Transform[] GetSheepPossiblePositions(int penIndex)
    {
        if (_sheepPossiblePositionsTr == null)
            return null;

        // A null array or an index out of range both return null.
        if (penIndex < _sheepPossiblePositionsTr.Length && penIndex >=  0)
            return _sheepPossiblePositionsTr[penIndex].transforms;

        return null;
    }
	#region Exec Action
	public override bool _NeedsToExecuteAction
	{
		get
		{
			return base._NeedsToExecuteAction && TPSingleton<Logic>.Get(false).PopupsRef.PensPopup.NeedToExecuteAction();
		}
	}
	#endregion
	
	
	#region Utility
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
