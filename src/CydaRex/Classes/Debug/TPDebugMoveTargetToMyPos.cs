/*
 * Moves a Target transform to this object's position, only on the axes enabled in FollowOnAxes,
 * whenever MoveTarget is called.
 */
using UnityEngine;
using System;
using static TPHelpers;

public class TPDebugMoveTargetToMyPos : TPBehavior
{
	public Transform Target;

	[Serializable]
	public class AllowedAxes
	{
		public bool X;
		public bool Y;
		public bool Z;
	}
	public AllowedAxes FollowOnAxes;

	[Serializable]
	public class TPDebugMoveTargetToMyPosDebug
	{

	}
	public TPDebugMoveTargetToMyPosDebug CustomDebug;



    public void MoveTarget()
    {
        if (Target != null)
        {
            // Disabled axes keep the Target's own coordinate: self (1,2,3), target (7,8,9), with X
            // and Z on, gives (1,8,3). A null Target is left alone.
            Target.transform.position =
                new Vector3(
                    FollowOnAxes.X ? this.transform.position.x : Target.transform.position.x,
                    FollowOnAxes.Y ? this.transform.position.y : Target.transform.position.y,
                    FollowOnAxes.Z ? this.transform.position.z : Target.transform.position.z
                );
        }
    }



    protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
