/*
 * Switches a list of GameObjects on or off, either by flipping each one's own active state on
 * demand or by setting them all to one value when this component is enabled or disabled. The
 * invert flag swaps which value each automatic hook applies.
 */
using UnityEngine;
using System.Collections.Generic;

public class TPToggleGOs : TPBehavior
{
	#region VARIABLES (PRIVATE)
	[SerializeField]
	protected List<GameObject> _gameObjects;

	[Header("Automatic behaviour")]
	[SerializeField]
	protected bool _activateThemOnEnable;
	[SerializeField]
	protected bool _deactivateThemOnDisable;
	[SerializeField]
	protected bool _invertEnableAndDisableBehaviour;
    #endregion

    #region STRUCTS
	[System.Serializable]
	public class TPToggleGOsDebug {}
    #endregion

    #region VARIABLES (PUBLIC)
	[Space(10)]
    public TPToggleGOsDebug DbgDataTPToggleGOs;
    #endregion

    #region METHODS
    #region METHODS (BUILTIN)
	protected override void OnEnable()
	{
		base.OnEnable();

		if (_activateThemOnEnable)
		{
			// Without inversion, enabling activates and disabling deactivates; with it, enabling
			// deactivates and disabling activates.
			SetActiveAll(!_invertEnableAndDisableBehaviour);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if (_deactivateThemOnDisable)
		{
			SetActiveAll(_invertEnableAndDisableBehaviour);
		}
	}
    #endregion

    #region METHODS (PUBLIC)
	public void ToggleGameObjects()
	{
		foreach (GameObject go in _gameObjects)
		{
			go.SetActive(!go.activeSelf);
		}
	}

	public void SetActiveAll(bool active)
	{
		foreach (GameObject go in _gameObjects)
		{
			go.SetActive(active);
		}
	}
    #endregion

    #region METHODS (OVERRIDE)
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
    #endregion
    #endregion
}
