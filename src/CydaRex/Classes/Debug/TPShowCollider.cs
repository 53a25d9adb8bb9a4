/*
 * An edit-mode TPBehavior carrying an empty debug settings class; its DebugInputs only defers to
 * TPBehavior.
 */
using UnityEngine;
using System;
using static TPHelpers;

[ExecuteInEditMode]
public class TPShowCollider : TPBehavior
{
	[Serializable]
	public class TPShowColliderDebug
	{

	}
	public TPShowColliderDebug CustomDebug;
    private Collider2D[] _coll2D;

    protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
