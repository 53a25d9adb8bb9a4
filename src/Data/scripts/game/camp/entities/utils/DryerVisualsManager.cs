/*
 * Links the dryer's in-world slot visuals to the dryer popup's meal slots and fruit slots once the
 * object starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class DryerVisualsManager : TPBehavior
{
	#region Serialized vars
	[SerializeField] private GameObject _mealSlotsContainer = null;
	[SerializeField] private GameObject _fruitSlotsContainer = null;
	#endregion


	#region Login / Save
	protected void Start()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();

		// Reads the popup through the Logic singleton's popup references, so those must already be
		// set up when Start runs.
		var popup = TPSingleton<Logic>.Get().PopupsRef.DryerPopup;

		LinkVisualsToSlots(_mealSlotsContainer, popup._MealSlots);
		LinkVisualsToSlots(_fruitSlotsContainer, popup._FruitSlots);
	}
	#endregion

	void LinkVisualsToSlots(GameObject visualsContainer, List<DryerSlot> targetPopupSlots)
	{
		// Inactive children are included, and visuals pair with popup slots by hierarchy order, so
		// the child order must match the order of the popup list.
		var popupSlotsVisuals = visualsContainer.GetComponentsInChildren<DryerSlotVisual>(true);
		// A count mismatch links nothing in that container, e.g. 3 visuals for 4 slots, while the
		// other container is still linked.
		if (popupSlotsVisuals.Length != targetPopupSlots.Count)
		{
			TPDebug.LogError($"LinkVisualsToSlots() for container '{visualsContainer}' => 'slotVisuals.Length = {popupSlotsVisuals.Length} (ingame visuals)' != 'targetPopupSlots.Count = {targetPopupSlots.Count} (popup visuals)', it can't work that way! Aborting...", this);
			return;
		}

		for (int i = 0; i < popupSlotsVisuals.Length; i++)
		{
			popupSlotsVisuals[i].Init(targetPopupSlots[i]);
		}
	}

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class DryerVisualsManagerDebug
	{
	}
	[Space(10)]
	public DryerVisualsManagerDebug DbgDataDryerVisualsManager;
	#endregion
}
