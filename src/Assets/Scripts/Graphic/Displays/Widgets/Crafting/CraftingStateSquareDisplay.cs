/*
 * Shows a CraftingStateSquareDisplay.E_State as a sprite: the enum's integer value is looked up in
 * a float-to-string table for the sprite name. The sprite is hidden for Locked when _hideIfLocked
 * is set, and whenever the table has no name for that value.
 */
using UnityEngine;
using System;

public class CraftingStateSquareDisplay : TPBehavior
{
	[SerializeField]
	private UISprite _stateSprt;
	
	[SerializeField]
	protected DataFloatToStringTable _stateSpritenames;

	[SerializeField]
	protected bool _hideIfLocked;
	
	protected E_State _state;

	protected override void Awake()
	{
		base.Awake();

		if (_stateSprt == null)
		{
			_stateSprt = GetComponent<UISprite>();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (_stateSprt == null)
		{
			_stateSprt = gameObject.GetComponent<UISprite>();
		}
	}

	/// <summary>
	/// The integer values (-1, 0, 1, 2) are the keys looked up in _stateSpritenames.
	/// </summary>
	public enum E_State
	{
		Locked = -1,
		Unavailable,
		Available,
		Done
	}

	public E_State State
	{
		get {
			return _state;
		}
		
		// Setting Available, for example, looks up key 1 and shows that sprite. If no sprite is
		// found, or no table is assigned, the value is still stored.
		set {
			_state = value;
			if (_stateSprt != null)
			{
				if (_hideIfLocked && value == E_State.Locked)
				{
					_stateSprt.enabled = false;
				}
				else if (_stateSpritenames != null)
				{
					string spriteName = _stateSpritenames.GetStringForStrictValue((int)value);
					if (!string.IsNullOrEmpty(spriteName))
					{
						_stateSprt.spriteName = spriteName;
						_stateSprt.enabled = true;
					}
					else
					{
						_stateSprt.enabled = false;
					}
				}
			}
		}
	}

	#region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    [Serializable]
    public class CraftingStateSquareDisplayDebug
    {
    }
    public CraftingStateSquareDisplayDebug DbgDataCraftingStateSquareDisplay;
	#endregion
}
