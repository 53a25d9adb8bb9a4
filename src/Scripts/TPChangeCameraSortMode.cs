/*
 * Applies the chosen transparency sort mode to the sibling Camera whenever the component is
 * enabled; ExecuteInEditMode makes this happen in the editor outside Play mode too.
 */
using UnityEngine;

/// <summary>
/// Changes the camera sort mode.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class TPChangeCameraSortMode : TPBehavior {
    #region STRUCTS
	[System.Serializable]
	public class TPChangeCameraSortModeDebug {}
    #endregion

    #region VARIABLES (PUBLIC)
    /// <summary>
    /// Read only in OnEnable, so a change made while enabled takes effect after the component is
    /// re-enabled.
    /// </summary>
    [SerializeField] private TransparencySortMode _transparencySortMode;

    public TPChangeCameraSortModeDebug CustomDebug;
    #endregion
    
    #region METHODS
    #region METHODS (BUILTIN)
    protected override void OnEnable() {
        base.OnEnable();

        Camera cam = GetComponent<Camera>(); 
        if(cam != null) {
            cam.transparencySortMode = _transparencySortMode;
        }
    }
    #endregion

    #region METHODS (OVERRIDE)
    protected override void DebugInputs() {
        base.DebugInputs();
    }
    #endregion
    #endregion
}
