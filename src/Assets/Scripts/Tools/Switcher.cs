using System;
using UnityEngine;

public class Switcher : TPBehavior
{
	#region Attributes

	#region Editor
	// Current object activated
	protected GameObject	_current = null;
    #endregion;
    #endregion


    #region Debug
	public SwitcherDebug CustomDebug = null;

	[Serializable]
	public class SwitcherDebug
	{
	}
    #endregion

	#region Accessors
	// Set the new current object, automatically deactivate the old one
	// and activate the new one
	public GameObject _Current
	{
		get
		{
			return _current;
		}
		set
		{
			// Assigning the same object deactivates it and then activates it again.
			if (_current != null)
				_current.SetActive(false);

			_current = value;

			// Assigning null only deactivates the previous object.
			if (_current != null)
            {
				_current.SetActive(true);
                // Sent after activation so the newly shown object refreshes its localized content.
                _current.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
            }
		}
	}
	#endregion


	#region TP Lib Callbacks
	protected override void DebugInputs()
	{
		base.DebugInputs();
    }
    #endregion
};
