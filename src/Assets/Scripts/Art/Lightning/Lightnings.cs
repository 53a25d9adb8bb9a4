using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Triggers one random lightning from the list at random intervals drawn from _delayRange.
/// </summary>
public class Lightnings : TPBehavior
{
	//--------------------
	// Data
	//--------------------
	[System.Serializable] public class LightningsDebug
	{}
	
	//--------------------
	// Members
	//--------------------
	#region Members
	[SerializeField] protected	Vector2						_delayRange	= new Vector2(10f, 20f);
	[SerializeField] protected	List<GameObject>			_lightnings	= null;
	#endregion // Members
	
	//--------------------
	// Debug
	//--------------------
	#region Debug
	[Space(10f)] public LightningsDebug	DbgDataLightnings;
	#endregion // Debug
	
	protected float	_nextLightningTime	= -1f;

	// ==========================================================================

	protected override void Update()
	{
		base.Update();
		
		if (Time.time >= _nextLightningTime)
			ThorBePraised();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Rescheduled on each enable, so the first strike comes after a delay rather than
		// immediately.
		RandomDelay();	// refresh
	}
	
	/// <summary>
	/// Strikes immediately and restarts the delay timer.
	/// </summary>
	[ContextMenu("Thor Be Praised!")]
	void	ThorBePraised()
	{
		// Replay a random instance
		var	lightning	= TPHelpers.RandomElement(_lightnings);
		if (lightning != null)
		{
			lightning.SetActive(false);	// Deactivate / Reactivate is better than using .SetActive(true) straight away, because sometimes the previous lightning would still be alive as the root for the next plays, resulting in pure black screen. Faster than Destroying then recreating the instance anyway (bypassing Instantiate()).
			lightning.SetActive(true);
		}
				
		// Rescheduled even when no lightning was picked, so an empty pick does not retry every
		// frame.
		RandomDelay();
	}
	
	void	RandomDelay()
	{
		_nextLightningTime	= Time.time + TPHelpers.RandomFloatInRange(_delayRange);
	}
	
	// Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
