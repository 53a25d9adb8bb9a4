using UnityEngine;
using System;
using UnityEngine.Serialization;

namespace ObdeVo.Battle
{
  /// <summary>
  /// Helper class to set a new Material (new material) to every SpriteRenderer childrens of the current GameObject.
  /// </summary>
  public class SpritesSetMaterialRecursive : TPBehavior
  {
    /// <summary>
    /// With no material set, Execute does nothing.
    /// </summary>
    [SerializeField]
    private Material _newMat;

    #region Debug

    /// <summary>
    /// Serializable struct that contains every field we need to debug this class.
    /// All the debug fields of the class are under it in the inspector.
    /// </summary>
    [Serializable]
    public class CharactersCollidersResizerDebug
    {
    }

    [Space(10.0f)]
    public CharactersCollidersResizerDebug DbgDataCharactersCollidersResizer;

    #endregion

    /// <summary>
    /// Finds every SpriteRenderer in the children,
    /// and sets the new material on it.
    /// </summary>
    [ContextMenu("Set Material")]
    public void Execute()
    {
      if (_newMat == null)
        return;

      // This includes a SpriteRenderer on this GameObject itself. By default, inactive children
      // are skipped.
      SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

      foreach (SpriteRenderer renderer in spriteRenderers)
      {
        renderer.material = _newMat;
      }
    }

    #region Debug

    protected override void DebugInputs()
    {
      base.DebugInputs();
    }

    #endregion
  }
}
