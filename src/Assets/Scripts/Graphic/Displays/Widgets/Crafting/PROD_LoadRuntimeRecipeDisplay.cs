/*
 * Places a CraftingRecipeDisplay for _recipeId under this object. When playing, Awake instantiates
 * _prefabToLoad as a child and sets its RecipeId, which resolves and draws the recipe. In edit
 * mode (the class runs there through ExecuteInEditMode), Awake only adopts an existing child
 * display. The context menu entries let that child be created or removed by hand.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class PROD_LoadRuntimeRecipeDisplay : TPBehavior
{
	[SerializeField]
	protected CraftingRecipeDisplay _prefabToLoad;
	
	[SerializeField]
	protected string _recipeId;

	protected CraftingRecipeDisplay _loadedDisplay;

    protected override void Awake()
    {
        base.Awake();
		if (Application.isPlaying)
		{
        	LoadDisplay();
		}
		else
		{
			_loadedDisplay = GetComponentInChildren<CraftingRecipeDisplay>();
		}
    }

	public string _RecipeID
	{
		get {
			return _recipeId;
		}
	}

	[ContextMenu("LoadDisplay")]
	public void LoadDisplay()
	{
		if (_prefabToLoad != null)
		{
			GameObject displayGo = NGUITools.AddChild(gameObject, _prefabToLoad.gameObject);
			if (displayGo != null)
			{
				_loadedDisplay = displayGo.GetComponent<CraftingRecipeDisplay>();
				if (_loadedDisplay != null)
				{
					// Assigning RecipeId runs InitWithRecipeId, which resolves the recipe and
					// draws it.
					_loadedDisplay.RecipeId = _recipeId;
				}
			}
		}
	}
	
	[ContextMenu("DestroyDisplay")]
	public void DestroyDisplay()
	{
		if (_loadedDisplay != null)
		{
			if (Application.isPlaying)
			{
				Destroy(_loadedDisplay.gameObject);
			}
			else
			{
				// Outside play mode Destroy is not allowed, so the child is removed immediately
				// instead.
				DestroyImmediate(_loadedDisplay.gameObject, false);
			}
		}
	}

	#region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    [Serializable]
    public class PROD_LoadRuntimeRecipeDisplayDebug
    {
    }
    public PROD_LoadRuntimeRecipeDisplayDebug DbgDataPROD_LoadRuntimeRecipeDisplay;
	#endregion
}
