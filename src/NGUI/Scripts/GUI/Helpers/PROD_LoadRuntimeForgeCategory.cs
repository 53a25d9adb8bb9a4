/*
 * Instantiates a ForgingCategoryDisplay prefab as a child of this object and fills it from the
 * serialized category id, either when play starts or from the context menu in the editor;
 * DestroyDisplay removes it again.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class PROD_LoadRuntimeForgeCategory : TPBehavior
{
	// ====== Serialized & public ======

	[SerializeField]
	protected ForgingCategoryDisplay _prefabToLoad;

	[SerializeField]
	protected string _categoryId;

	protected ForgingCategoryDisplay _loadedDisplay;

	// ====== Propoerties

	public string _CategoryId { get { return _categoryId; } }

	// ====== Behavior ======

	protected override void Awake()
	{
		base.Awake();

		// The component also runs in edit mode, so without this check Awake in the editor would
		// add a display child.
		if (Application.isPlaying)
		{
			LoadDisplay();
		}
	}

	// ====== Helpers ======

	[ContextMenu("LoadDisplay")]
	public void LoadDisplay()
	{
		if (_prefabToLoad != null)
		{
			GameObject loadedGO = NGUITools.AddChild(gameObject, _prefabToLoad.gameObject);

			if (loadedGO != null)
			{
				_loadedDisplay = loadedGO.GetComponent<ForgingCategoryDisplay>();
				if (_loadedDisplay != null)
				{
					_loadedDisplay.InitDisplay(_categoryId);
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
				// Destroy is deferred and meant for play mode, so the editor path destroys the
				// child immediately.
				DestroyImmediate(_loadedDisplay.gameObject, false);
			}
		}
	}

	// ====== Private ======

	// -- Debug

	[Serializable]
	public class PROD_LoadRuntimeRecipeDisplayDebug
	{
	}

	public PROD_LoadRuntimeRecipeDisplayDebug DbgDataPROD_LoadRuntimeRecipeDisplay;

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
