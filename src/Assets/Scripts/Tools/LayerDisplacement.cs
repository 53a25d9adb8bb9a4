using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// put that script on any object you want to be displaced in layer sorting order.
/// Drag the object you want to displace in the list to do it in play mode
/// </summary>
public class LayerDisplacement : TPBehavior
{
	#region Attributes
	/// <summary>
	/// Added to each sprite's sortingOrder every time the menu command runs, so the effect stacks.
	/// </summary>
	public int LayerOffsetValue = 0;

	public List<GameObject> ObjectsToDisplace = null;
	#endregion

	#region Debug
	[Space(10)]
	public LayerDisplacementDebug DbgDataLayerDisplacement = null;

	[Serializable]
	public class LayerDisplacementDebug
	{
	}
	#endregion

	#region TP Lib Callbacks
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion

	#region Methods
	[ContextMenu("DisplaceObject")]
	void DisplaceObjs()
	{
		// ObjectsToDisplace must be assigned. Objects without a SpriteRenderer are skipped.
		foreach (GameObject go in ObjectsToDisplace)
		{
			if (go.GetComponent<SpriteRenderer>() != null)
			{
				SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
				// Example: order 5 with offset -2 becomes 3, and 1 after a second run.
				spr.sortingOrder = spr.sortingOrder + LayerOffsetValue;
			}
		}
	}
	#endregion
}
