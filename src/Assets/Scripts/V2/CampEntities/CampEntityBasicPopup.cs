/*
 * A FadingPopup subclass that adds no behaviour beyond a serializable, empty debug holder;
 * DebugInputs just forwards to the base.
 */
using UnityEngine;

public class CampEntityBasicPopup : FadingPopup
{
	#region Callbacks

	#endregion
	#region Init

	#endregion
	#region Data

	#endregion
	#region Skill_effect

	#endregion
	#region Handicap

	#endregion
	#region Getter / Setter

	#endregion
	#region Life cycle

	#endregion
	#region Utils

	#endregion
	#region CallBacks

	#endregion
	#region Debug

	protected override void DebugInputs()
	{
	    base.DebugInputs();
	}
	#endregion
	#region Vars
	#region Inspector vars

	#endregion
	#region Hidden vars

	#endregion
	#endregion

    [System.Serializable]
    public class CampEntityBasicPopupDebug
    {
    }
    public CampEntityBasicPopupDebug DbgDataCampEntityBasicPopupDebug;
}
