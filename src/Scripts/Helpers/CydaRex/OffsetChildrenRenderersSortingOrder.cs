/*
 * Applies a sorting-order offset to the renderers under a root object by handing the root and
 * Offset to TPHelpers.OffsetAllChildrenRenderersSortingOrder. This runs from Awake when
 * ExecuteOnAwake is set, or manually through the Execute context menu.
 */
using UnityEngine;

public class OffsetChildrenRenderersSortingOrder : TPBehavior
{
    #region STRUCTS
	[System.Serializable]
	public class OffsetChildrenRenderersSortingOrderDebug {}
    #endregion

    #region VARIABLES (SERIALIZED)
    [SerializeField]
	[Tooltip("All renderers children of this game object will have their SortingOrder offset by the given amount.\nIf left empty, will default to self.")]
    private GameObject _targetRoot = null;
    #endregion

    #region PROPERTIES
    #endregion

    #region VARIABLES (PUBLIC)
    public int Offset = 0;

	public OffsetChildrenRenderersSortingOrderDebug DbgDataOffsetChildrenRenderersSortingOrder;

	public bool ExecuteOnAwake = true;
    #endregion

    #region METHODS
    #region METHODS (BUILTIN)
    protected override void Awake() {
        base.Awake();
		
        // Runs after base.Awake so the base setup is done first; with ExecuteOnAwake off, nothing
        // happens until DoOffset is called.
        if(ExecuteOnAwake) {
            DoOffset();
		}
    }
    #endregion

    #region METHODS (PUBLIC)
    [ContextMenu("Execute")]
    public void DoOffset() {
        // A missing root falls back to this object and is stored, so later calls keep using self.
        if(_targetRoot == null) {
            _targetRoot = gameObject;
        }

        TPHelpers.OffsetAllChildrenRenderersSortingOrder(_targetRoot, Offset);
    }
    #endregion

    #region METHODS (OVERRIDE)
    protected override void DebugInputs() {
        base.DebugInputs();
    }
    #endregion
    #endregion
}
