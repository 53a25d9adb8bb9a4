/*
 * Shows the localized text for Key as a tooltip when NGUI sends OnTooltip(true), and hides the
 * tooltip on false.
 */
using UnityEngine;


public class UILocalizeTooltip : TPBehavior
{
	#region Classes
	[System.Serializable]
	public class UILocalizeTooltipDebug
	{
	}
	#endregion


	#region Public Fields
	public string Key;
	#endregion


	#region Public Fields
	#region Debug
	[Space(10f)]
	public UILocalizeTooltipDebug DbgDataUILocalizeTooltip;
	#endregion
	#endregion


	#region Methods
	private void OnTooltip(bool show)
	{
		// A null Key makes both showing and hiding do nothing.
		if (Key == null)
		{
			return;
		}

		if (show)
		{
			UITooltip.Show(Localization.Get(Key));
		}
		else
		{
			UITooltip.Hide();
		}
	}


	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	#endregion
}
