using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The camp: the room holding the CampEntities (found in its content), whose actions are executed when time advances.
/// Its content is kept while other rooms are visited.
/// </summary>
public class CampRoom : Room
{
	[Header("Camp")]
	[SerializeField, Tooltip("Names of the camp entities, in the order their actions are executed when time advances.\nEntities not listed here are executed afterwards, in hierarchy order.")]
	protected string[] _campEntitiesExecutionOrder = new string[0];

	[SerializeField, Tooltip("Names of the camp entities in which characters are placed by default (first one with a free slot).")]
	protected string[] _defaultCampEntities = { "Shelter" };

	[SerializeField, Tooltip("Screen displayed at night. If null, a \"NightTimeScreen\" child of the room content is used.")]
	protected Transform _nightTimeScreenTr;

	protected const string __NIGHT_TIME_SCREEN_NAME = "NightTimeScreen";

	public List<CampEntity> _EntitiesAsCamp { get; protected set; }
	public CampEntity[] CampEntitiesExecutionOrder { get; protected set; } = new CampEntity[0];

	public Transform _NightTimeScreenTr {
		get {
			return _nightTimeScreenTr;
		}
	}

	public bool _ExecutingCampActions { get; protected set; }
	public CampEntity _CurrentlyActingCampEntity { get; protected set; }

	public override void Init()
	{
		base.Init();

		Logic.Get().CampRoom = this;
	}

	public override void Open()
	{
		base.Open();

		if (_roomContent != null) {
			SetCurrentScreenFromCamPos();
		}

		PlaceCharactersInCamp();
	}

	public override void GenerateVisualContent()
	{
		base.GenerateVisualContent();

		if (_nightTimeScreenTr == null && _roomContent != null) {
			_nightTimeScreenTr = TPHelpers.RecursiveFind(_roomContent.transform, __NIGHT_TIME_SCREEN_NAME);
		}
	}

	public override void GenerateEntitiesContent()
	{
		base.GenerateEntitiesContent();

		_EntitiesAsCamp = new List<CampEntity>(_roomContent.GetComponentsInChildren<CampEntity>(true));
		for (int i = 0; i < _EntitiesAsCamp.Count; i++) {
			_Entities.Add(_EntitiesAsCamp[i]);
		}

		// execution order: listed entities first, then the others
		List<CampEntity> executionOrder = new List<CampEntity>();
		for (int i = 0; i < _campEntitiesExecutionOrder.Length; i++) {
			CampEntity campEntity = GetCampEntity(_campEntitiesExecutionOrder[i]);
			if (campEntity != null && !executionOrder.Contains(campEntity)) {
				executionOrder.Add(campEntity);
			}
		}
		for (int i = 0; i < _EntitiesAsCamp.Count; i++) {
			if (!executionOrder.Contains(_EntitiesAsCamp[i])) {
				executionOrder.Add(_EntitiesAsCamp[i]);
			}
		}
		CampEntitiesExecutionOrder = executionOrder.ToArray();

		if (_extendedDebug.Logs) {
			TPDebug.Log(string.Format("{0} camp entities found", _EntitiesAsCamp.Count), this);
		}
	}

	public override void FreeContent()
	{
		// The camp keeps its content (entities, slots and the characters in them) while another room is visited.
		if (_extendedDebug.Logs) {
			TPDebug.Log("Camp content kept", this);
		}
	}

	#region Camp entities
	public CampEntity GetCampEntity(string id)
	{
		if (_EntitiesAsCamp == null) {
			return null;
		}

		for (int i = 0; i < _EntitiesAsCamp.Count; i++) {
			if (_EntitiesAsCamp[i] != null && _EntitiesAsCamp[i].name == id) {
				return _EntitiesAsCamp[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the camp entity shown by the given flag (e.g. the output of a camp crafting recipe).
	/// </summary>
	public CampEntity GetFlaggedCampEntity(string flagId)
	{
		if (_EntitiesAsCamp == null) {
			return null;
		}

		for (int i = 0; i < _EntitiesAsCamp.Count; i++) {
			if (_EntitiesAsCamp[i] == null) {
				continue;
			}

			FlaggedElement flaggedElement = _EntitiesAsCamp[i].GetComponent<FlaggedElement>();
			if (flaggedElement != null && flaggedElement.isFlagIdPresent(flagId)) {
				return _EntitiesAsCamp[i];
			}
		}
		return null;
	}

	public void PlaceCharacterInFirstDefaultSlotAvailable(CharacterEntity character)
	{
		if (character == null) {
			return;
		}

		for (int i = 0; i < _defaultCampEntities.Length; i++) {
			CampEntity campEntity = GetCampEntity(_defaultCampEntities[i]);
			if (campEntity == null || !campEntity._IsBuilt || campEntity._Slots == null || campEntity._Action == null || campEntity.NeedToRemoveCampAction) {
				continue;
			}

			if (character.CurrentSlot != null && campEntity._AssignedCharacters.Contains(character)) {
				return;
			}

			if (campEntity._AvailableSlots.Count > 0) {
				character.CurrentSlot = campEntity._AvailableSlots[0];
				return;
			}
		}

		TPDebug.LogWarning(string.Format("PlaceCharacterInFirstDefaultSlotAvailable() => no free default slot for {0}.", character.name), this);
	}

	/// <summary>
	/// Once the camp entities are inited (the camp opens): puts each character not yet placed back in its saved slot ("{Entity}|{index}") if free, else in the first default slot.
	/// </summary>
	public void PlaceCharactersInCamp()
	{
		List<CharacterEntity> characters = CharactersManager.Get()._Characters;
		for (int i = 0; i < characters.Count; i++) {
			CharacterEntity character = characters[i];
			if (character == null || character._IsDead || character.CurrentSlot != null) {
				continue;
			}

			CampEntitySlot slot = GetSlot(character._SavedData.SlotId);
			if (slot != null && slot.AssignedCharacter == null && slot._OwnerEntity.gameObject.activeInHierarchy) {
				character.CurrentSlot = slot;
			}
			else {
				PlaceCharacterInFirstDefaultSlotAvailable(character);
			}
		}
	}

	public CampEntitySlot GetSlot(string slotId)
	{
		string[] parts = string.IsNullOrEmpty(slotId) ? null : slotId.Split('|');
		int index;
		if (parts == null || parts.Length != 2 || !int.TryParse(parts[1], out index)) {
			return null;
		}

		CampEntity campEntity = GetCampEntity(parts[0]);
		if (campEntity == null || campEntity._Slots == null || index < 0 || index >= campEntity._Slots.Count) {
			return null;
		}
		return campEntity._Slots[index];
	}
	#endregion

	#region Camp actions
	/// <summary>
	/// Executes, in CampEntitiesExecutionOrder, the action of every camp entity that has actors (or a special action to execute).
	/// </summary>
	public IEnumerator ExecuteCampActions()
	{
		_ExecutingCampActions = true;
		DayManager.Get().RoomsExploredDuringThisSequence.Clear();

		int screenIndexBackup = _CurrentScreenIndex;

		for (int i = 0; i < CampEntitiesExecutionOrder.Length; i++) {
			CampEntity campEntity = CampEntitiesExecutionOrder[i];
			if (campEntity == null || !campEntity.gameObject.activeInHierarchy) {
				continue;
			}

			if (!(campEntity._Action != null && campEntity._HasAssignedCharacters) && !campEntity._NeedsToExecuteSpecialAction) {
				continue;
			}

			if (_extendedDebug.Logs) {
				TPDebug.Log(string.Format("Executing camp action of {0}", campEntity.name), this);
			}

			_CurrentlyActingCampEntity = campEntity;
			yield return Logic.Get().StartCoroutine(campEntity.GoToAndExecuteAction());
		}

		_CurrentlyActingCampEntity = null;

		// Used-up actions are removed once every entity has acted: the characters they free do not act twice in this turn
		for (int i = 0; i < CampEntitiesExecutionOrder.Length; i++) {
			if (CampEntitiesExecutionOrder[i] != null && CampEntitiesExecutionOrder[i].NeedToRemoveCampAction) {
				CampEntitiesExecutionOrder[i].RemoveCampAction();
			}
		}

		if (screenIndexBackup >= 0) {
			yield return Logic.Get().StartCoroutine(AutoScrollCamToScreenCoroutine(screenIndexBackup, DayManager.Get()._SequenceScrollDuration));
		}

		_ExecutingCampActions = false;
	}
	#endregion

	#region Ambient
	public void ChangeRoomTypeAmbientSfx(AudioClip clip)
	{
		if (_roomContent != null) {
			_roomContent.SetRoomTypeAmbient(clip);
		}
	}

	public void ChangeWeatherAmbientSfx(AudioClip clip)
	{
		if (_roomContent != null) {
			_roomContent.SetWeatherAmbient(clip);
		}
	}
	#endregion

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
