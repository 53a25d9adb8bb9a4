/*
 * On Start, optionally checks the first UIToggle found under a holder transform. Toggle can set
 * any value, uses the override holder when one is given, and does nothing if no holder or toggle
 * is found.
 */
using UnityEngine;

public class OnStartToggler : TPBehavior {

	[SerializeField]
	private Transform _toggleHolder;

	[SerializeField]
	private bool _toggleOnStart = true;

	protected void Start()
	{
		if(_toggleOnStart)
		{
			Toggle(true);
		}
	}

	public void Toggle(bool toggled, Transform toggleHolderOverride = null)
	{
		var toggleHolder = toggleHolderOverride != null ? toggleHolderOverride : _toggleHolder;
		if(toggleHolder != null)
		{
			var toggle = toggleHolder.GetComponentInChildren<UIToggle>();
			if(toggle != null)
			{
				toggle.value = toggled;
			}
		}
	}
}
