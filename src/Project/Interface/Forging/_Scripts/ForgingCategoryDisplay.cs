using UnityEngine;

/// <summary>
/// A display for a category (used in category page)
/// </summary>
public class ForgingCategoryDisplay : TPBehavior
{
	// ====== Data ======

	// -- Serialized 

	[SerializeField]
	protected UISprite _portrait;

	[SerializeField]
	protected UILabel _categoryName;

	// -- Debug

	[System.Serializable]
	public class ForgingCategoryDisplayDebug
	{
	}

	[Space(10.0f)]
	public ForgingCategoryDisplayDebug DbgDataForgingCategoryDisplay;

	// ====== Behavior ======

	// ====== Interface ======
	public void InitDisplay(string categoryID)
	{
		if (_portrait != null)
		{
			// The category ID builds both the sprite name and the localisation key, for example
			// "Sword" gives "UI_ForgePortrait_Sword". Both must exist for the ID.
			_portrait.spriteName = string.Format("UI_ForgePortrait_{0}", categoryID);
		}

		if (_categoryName != null)
		{
			_categoryName.text = Localization.Get(string.Format("Forge_Category_Name_{0}", categoryID));
		}
	}

	// ====== Private ======

	// -- Debug section 

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
