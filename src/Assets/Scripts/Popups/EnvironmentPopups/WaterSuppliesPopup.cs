/*
 * Fading popup for water supplies that adds no behaviour of its own; display, hide and debug input
 * all defer to FadingPopup.
 */
using UnityEngine;


public class WaterSuppliesPopup : FadingPopup
{
	#region Classes
	[System.Serializable]
	public class WaterSuppliesPopupDebug
	{
	}
	#endregion


	#region Public Fields
	#region Debug
	public WaterSuppliesPopupDebug CustomDebug;
	#endregion
	#endregion


	#region Methods
	#region Public
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();
	}
	#endregion


	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	#endregion
}
