#define EDITOR_AND_DEBUG
using UnityEngine;

public class GardenSeedTooltip : TPBehavior
{

    [SerializeField]
    protected GardenSeed _seed = null;

	/// <summary>
	/// Called by NGUI event system when the mouse hovers/exits the object.
	/// </summary>
	/// <param name="show"></param>
	public void OnTooltip(bool show)
	{
		// Hides the tooltip when no seed is assigned rather than showing empty text.
		if(show && _seed != null)
		{
			UITooltip.Show(_seed.GetTooltip());
		}
		else
		{
			UITooltip.Hide();
		}
	}
}
