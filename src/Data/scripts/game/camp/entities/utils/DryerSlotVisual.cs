/*
 * World sprite that mirrors one dryer popup slot: Init subscribes UpdateVisuals to the slot's
 * state changes, and each change picks a sprite from the tables.
 */
using UnityEngine;
using CydaRex;

public class DryerSlotVisual : TPBehavior
{
	#region Serialized vars
	/// <summary>
	/// Indexed first by the assigned item's internal index, then by the state's integer value.
	/// </summary>
	[SerializeField] protected DataFloatToSpriteTableTable[] _visualsSpritesTablesTables;
	#endregion

	#region Member vars
	SpriteRenderer _sprtRenderer;
	#endregion

	#region Init / Login / Save
	public void Init(DryerSlot associatedPopupSlot)
	{
		base.Init();

		_sprtRenderer = GetComponentInChildren<SpriteRenderer>(true);
		associatedPopupSlot._OnStateChanged.AddListener(UpdateVisuals);
	}
	#endregion

	#region Public Methods
	public void UpdateVisuals(int assignedItemInternalIndex, E_DryerSlotState state)
	{
		Sprite tmpSprt = null;

		// An out-of-range index or a missing table leaves the sprite null, e.g. index 3 with only
		// three tables.
		if (_visualsSpritesTablesTables != null &&
			assignedItemInternalIndex >= 0 && assignedItemInternalIndex < _visualsSpritesTablesTables.Length &&
			_visualsSpritesTablesTables[assignedItemInternalIndex] != null)
		{
			DataSpriteTable targetSpriteTable = _visualsSpritesTablesTables[assignedItemInternalIndex].GetValue((int)state);
			if (targetSpriteTable != null) tmpSprt = targetSpriteTable._RandomSprite;
		}

		if (_sprtRenderer != null)
		{
			// A null sprite hides the renderer's object, so an empty or unmatched slot shows
			// nothing; the sprite is set only while the object is active.
			_sprtRenderer.gameObject.SetActive(tmpSprt != null);
			if (_sprtRenderer.gameObject.activeSelf) _sprtRenderer.sprite = tmpSprt;
		}
	}
	#endregion

	#region Inspector
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class DryerSlotVisualDebug
	{
	}
	[Space(10)]
	public DryerSlotVisualDebug DbgDataDryerSlotVisual;
	#endregion
}
