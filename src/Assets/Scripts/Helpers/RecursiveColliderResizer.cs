using UnityEngine;
using System;
using UnityEngine.Serialization;

namespace ObdeVo
{
  /// <summary>
  /// Helper class to resize BoxCollider2D components of GameObjects from the menu and not changing 
  /// the GameObject scale, so all the children will not be impacted by the scale change.
  /// </summary>
  public class CharactersCollidersResizer : TPBehavior
  {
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
    /// Values saved under the old field name "_ratio" still load into Ratio.
    /// </summary>
    [FormerlySerializedAs("_ratio")]
    public float Ratio = 0.45f;

    /// <summary>
    /// Finds the BoxCollider2D components of this GameObject,
    /// and resizes them with the ratio.
    /// </summary>
    [ContextMenu("Resize colliders")]
    public void Execute()
    {
      // Only colliders on this GameObject are resized, not those on its children.
      BoxCollider2D[] boxColliders = GetComponents<BoxCollider2D>();

      foreach (BoxCollider2D collider in boxColliders)
      {
        // Scaling is done in place, so runs compound. Two runs at 0.45 leave 0.2025 of the
        // original size. The offset is scaled too, so the collider keeps its relative placement.
        collider.size *= Ratio;
        collider.offset *= Ratio;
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
