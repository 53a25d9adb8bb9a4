/*
 * Shows the cooking odds and fire cost in the camp cooking popup, reading every value from the
 * Cooking singleton. The odds are refreshed when the popup opens. The fire-intensity line is also
 * refreshed whenever the food to cook changes or is cleared, through listeners added in Awake.
 */
using UnityEngine;

public class CookingPopup : CampEntityBasicPopup
{
/// <summary>
/// Attributes
/// </summary>
	[SerializeField]
	protected UILabel _cookingFailChancesLbl;
	[SerializeField]
	protected UILabel _cookingSuccessChancesLbl;
	[SerializeField]
	protected UILabel _cookingNormalSuccessChancesLbl;
	[SerializeField]
	protected UILabel _cookingCritSuccessChancesLbl;
	[SerializeField]
	protected UILabel _fireIntensityReducedLbl;
   	
	#region Unity API
	protected override void Awake()
	{
		base.Awake();

		// These listeners are added once per instance and are not removed in this class, so the
		// label follows Cooking events for the popup's whole life.
		TPSingleton<Cooking>.Get(false)._OnFoodToBeCookedChanged.AddListener(OnFoodToBeCookedChanged);
		TPSingleton<Cooking>.Get(false)._OnFoodToBeCookedCleared.AddListener(RefreshFireIntensityConsumedContent);
	}

	#endregion

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		RefreshExplanationsContent();
		RefreshFireIntensityConsumedContent();
	}

	public void RefreshExplanationsContent()
	{
		float successChances = TPSingleton<Cooking>.Get(false)._SuccessChances;

		if (_cookingFailChancesLbl != null)
		{
			// Fail and success are complements of one value: with successChances 0.73 this shows
			// 27%, and the success label shows 73%.
			_cookingFailChancesLbl.text = string.Format("{0}%", Mathf.Round((1f - successChances) * 100f));
		}
		
		if (_cookingSuccessChancesLbl != null)
		{
			_cookingSuccessChancesLbl.text = string.Format("{0}%", Mathf.Round(successChances * 100f));
		}

		// Crit chances split a success into normal and critical: a value of 0.2 shows 80% normal
		// and 20% crit.
		float critSuccessChances = TPSingleton<Cooking>.Get(false)._CritChances;
		
		if (_cookingNormalSuccessChancesLbl != null)
		{
			_cookingNormalSuccessChancesLbl.text = string.Format("{0}%", Mathf.Round((1f - critSuccessChances) * 100f));
		}
		
		if (_cookingCritSuccessChancesLbl != null)
		{
			_cookingCritSuccessChancesLbl.text = string.Format("{0}%", Mathf.Round(critSuccessChances * 100f));
		}
	}

	public void RefreshFireIntensityConsumedContent()
	{
		Vector2 fireIntensityUsed = TPSingleton<Cooking>.Get(false)._FireIntensityConsumption;

		if (_fireIntensityReducedLbl != null)
		{
			_fireIntensityReducedLbl.text = Localization.Format("Cooking_FireIntensityUsed", fireIntensityUsed.x, fireIntensityUsed.y);
		}
	}

	/// <summary>
	/// The entry and offset are ignored, and any change just recomputes the consumption.
	/// </summary>
	protected void OnFoodToBeCookedChanged(DataInventoryEntry inventoryEntry, int offset)
	{
		RefreshFireIntensityConsumedContent();
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

#pragma warning disable 414
#pragma warning disable 169
	[System.Serializable]
	public class CookingPopupDebug
	{}
	public CookingPopupDebug DbgDataCookingPopup;
#pragma warning restore

}
