/*
 * Holds three quantity displays for one spoilage row: the starting stack, what remains of it, and
 * what it turned into. RottenFoodPopup fills these through the read-only properties and clones a
 * row as a template for more.
 */
#define EDITOR_AND_DEBUG
using UnityEngine;
using System;

public class RottenFoodDisplay : TPBehavior
{
    // Serialized Object References.
    [SerializeField]
    protected ItemQuantityDisplay _initialFood = null;

    [SerializeField]
    protected ItemQuantityDisplay _resultFoodLeft = null;

    [SerializeField]
    protected ItemQuantityDisplay _resultFoodRight = null;

    [Serializable]
    public class RotingFoodDebug
    {
    }
    [Space(10)]
    public RotingFoodDebug DbgDataRotingFood = null;

    #region Properties
    
    public ItemQuantityDisplay InitialFood { get { return _initialFood; } }
    public ItemQuantityDisplay ResultFoodLeft { get { return _resultFoodLeft; } }
    public ItemQuantityDisplay ResultFoodRight { get { return _resultFoodRight; } }

    #endregion // Properties

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
