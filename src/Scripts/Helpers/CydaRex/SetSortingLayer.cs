/*
 * Each time the component is enabled, assigns a configured sorting layer name, and optionally a
 * sorting order, to the renderer held by the base class. Awake sets the CRenderer flag in
 * _cacheMask before calling base.Awake, and OnEnable then passes _renderer to SetForRenderer.
 */
using UnityEngine;

public class SetSortingLayer : TPBehavior
{
    #region STRUCTS
    [System.Serializable]
    public class SetSortingLayerDebug {}
    #endregion

    #region VARIABLES (PRIVATE)
    [SerializeField]
    protected int _sortingOrder = 0;
    #endregion

    #region VARIABLES (PUBLIC)
    [SerializeField]
    protected string _sortingLayer = "Default";
    /// <summary>
    /// When false, only the layer changes and the renderer keeps its current sorting order.
    /// </summary>
    [SerializeField]
    protected bool _ChangeSortingOrder = true;

    public SetSortingLayerDebug CustomDebug;
    #endregion

    #region METHODS
    #region METHODS (BUILTIN)
    protected override void Awake() {
        TPFlagsHelper.Set(ref _cacheMask, CachedComponents.CRenderer);

        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();

        SetForRenderer(_renderer);
    }
    #endregion
    
    #region METHODS (PUBLIC)
    public void SetForRenderer(Renderer r) {
        if(r != null)
        {
            r.sortingLayerName = _sortingLayer;
            if (_ChangeSortingOrder)
            {
                r.sortingOrder = _sortingOrder;
            }
        }
        else {
            TPDebug.LogError("renderer is null. Aborting...", this);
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
