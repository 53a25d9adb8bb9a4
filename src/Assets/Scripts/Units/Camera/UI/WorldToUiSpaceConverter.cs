using UnityEngine;

/// <summary>
/// Provides help for converting Unity's world-space coordinates to a NGUI UI coordinates which are intended to be used in heads-up display (HUD) only. 
/// All functions return values relative to (0, 0) and the returned values variy from (-ui.manualWidth  / 2, -ui.manualHeight / 2) to (ui.manualWidth / 2, ui.manualHeight / 2). 
/// where ui.manualWidth and ui.manualHeight are the dimension (in pixels) of the UI space specified in the UI Root component found in the scene.
/// </summary>
public class WorldToUiSpaceConverter : TPSingleton<WorldToUiSpaceConverter>
{
	#region Classes
	[System.Serializable]
	public class WorldToUiSpaceConverterDebug
	{
	}
	#endregion


	#region Editor Fields
	[SerializeField]
	private UIRoot _uiRoot;
	#endregion


	#region Public Fields
	#region Debug
	[Space(10f)]
	public WorldToUiSpaceConverterDebug DbgDataWorldToUiSpaceConverter;
	#endregion
	#endregion


	#region Unity Callbacks
	protected override void Awake()
	{
		base.Awake();

		FindUiRoot();
	}
	#endregion


	#region Methods
	#region Private
	/// <summary>
	/// An inspector-assigned root is kept; otherwise the scene is searched, and an error is logged
	/// if none exists.
	/// </summary>
	private void FindUiRoot()
	{
		if (_uiRoot != null)
		{
			return;
		}
		_uiRoot = FindObjectOfType<UIRoot>();
		
		if (_uiRoot == null)
		{
			TPDebug.LogError("_uiRoot is null. Aborting...", this);
			return;
		}
	}
	#endregion


	#region Public
	/// <summary>
	/// Takes viewport coordinates and centers them on the root. Example: manualWidth 1920 and x
	/// 0.75 give 480. Returns zero with no root, the same as the center.
	/// </summary>
	public Vector2 ViewportToNGUISpace(Vector2 point)
	{
		if (_uiRoot == null)
		{
			// Retried here in case the root appeared after Awake.
			FindUiRoot();
			if (_uiRoot == null)
			{
				return Vector2.zero;
			}
		}

		return new Vector2(
			(point.x - .5f) * _uiRoot.manualWidth,
			(point.y - .5f) * _uiRoot.manualHeight
		);
	}
	#endregion


	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	#endregion
}
