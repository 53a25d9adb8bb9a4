/*
 * Defines a map room: its severity, entity slots, exploration progress and the runtime content
 * built when it is opened. CreateRoom loads a severity-and-type template prefab, places a copy
 * under the rooms container, sets its MapPosition and then calls Init, which reads this room's
 * save record from the LevelData grid at that position. Open builds the visual content and
 * entities, sets up sound, weather and dialogue listeners, and shows the room. Close removes those
 * listeners and frees the content again. Exploration, visit state, entity names and custom map
 * icon are written into _SavedData as they change, and the camp-room screen index drives the camp
 * screen buttons and screen flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Room : TPBehavior
{
	public E_RoomType RoomType;			// basically the theme of the whole room (and not the weather, as weather can change gameplay-wise)

	public bool StartExplored;          // false => user must explore the room to generate content & cannot skip to this room
	
	[System.Serializable]
	public class RoomDebug {
	}
	public RoomDebug CustomDebug;

	public int Severity = 1;			// severity from 1 to 9; 9 being the most severe
	public int NbEntitySlots = 3;       // normally 3
	public List<string> PossibleRoomContent = new List<string>();       // the room may have different layouts

	/// <summary>
	/// Contains the severity of the zone as an index that can be used to index immediately in the data arrays.
	/// For example: Severity of 1 => 0 (for the first data index, like in datasets).
	/// </summary>
	public int _SeverityAsIndex {
		get {
			return Severity - 1;
		}
	}

	/// <summary>
	/// Used as the grid index into LevelData's loaded rooms in Init, so CreateRoom sets it before
	/// calling Init.
	/// </summary>
	public Vector2 MapPosition { get; protected set; }

	/// <summary>
	/// The exact value of exploration needed to completely explore this room.
	/// </summary>
	public float _ExplorationNeededValue { get; protected set; }

	protected float _exploredValue;

	/// <summary>
	/// Percentage of _ExploredValue / _ExplorationNeededValue
	/// </summary>
	public float _ExploredValuePercentage {
		get {
			// Example: 3 explored out of 12 needed gives 25.
			return (_exploredValue / _ExplorationNeededValue) * 100f;
		}
	}

	/// <summary>
	/// The current exact value of the explored zones in this room.
	/// </summary>
	public float ExploredValue {
		get {
			return _exploredValue;
		}
		set {
			// Example: with 10 needed, setting 12 stores 10 and setting -2 stores 0. Because of
			// this clamp, _IsExplored can compare floats exactly.
			value = Mathf.Clamp(value, 0, _ExplorationNeededValue);

			if (_exploredValue == value) {
				return;
			}

			float previousValue = _exploredValue;
			_exploredValue = value;

			// The exploration log entry is only added once a camp room exists.
			if (Logic.Get().CampRoom != null) {
				EffectsLog.Get().AddDynamicLogEntry(new DLE_Exploration(this, previousValue, _exploredValue, Mathf.FloorToInt(_ExplorationNeededValue), DayManager.Get()._CurrentlyActingCampEntity));
			}

			Logic.Get().PopupsRef.Map.UpdateTilesInfo(MapPosition);
			
			if (Logic.Get().CurrentlyExploredRoom == this) {
				Logic.Get()._OnCurrentlyExploredRoomChanged.Invoke();
			}

			// Rooms completed while time is not advancing are not added to DayManager's list.
			if (_exploredValue == _ExplorationNeededValue && DayManager.Get()._AdvancingTime) {
				// remove 1 notification when a whole sequence is done, independing of the amount of rooms that were fully explored
				// (otherwise removing 1 notification per fully explored room => can remove more notifs than there are...)
				DayManager.Get().RoomsExploredDuringThisSequence.Add(this);
			}

			// Every accepted change is saved immediately. Start writes _exploredValue directly
			// instead, so that path skips the log, the events and this save.
			_SavedData.ExploredValue = _exploredValue;
		}
	}

	public bool _IsExplored {
		get {
			// Exact equality works because the setter clamps to exactly _ExplorationNeededValue
			// and Start assigns that same value.
			return ExploredValue == _ExplorationNeededValue;
		}
	}

	public bool _IsExploredAndGenerated {
		get {
			// True only between GenerateVisualContent and FreeContent; the explored state is not
			// checked here.
			return _roomContent != null;
		}
	}

	protected bool _hasBeenVisitedOnce;
	public bool _HasBeenVisitedOnce {
		get {
			return _hasBeenVisitedOnce;
		}
		protected set {
			_hasBeenVisitedOnce = value;
			_SavedData.HasBeenVisitedOnce = value;
		}
	}

	/// <summary>
	/// All the entities that this room has
	/// </summary>
	public List<Entity> _Entities { get; protected set; }
	/// <summary>
	/// All the entities that this room has, as in their names
	/// </summary>
	public List<string> _EntitiesAsString { get; protected set; }

	/// <summary>
	/// True while this room holds fewer entities than NbEntitySlots.
	/// </summary>
	public bool _HasFreeEntitySlot {
		get {
			// Counts entity names, not instantiated entities, so it also works before the room is
			// generated.
			return _EntitiesAsString.Count < NbEntitySlots;
		}
	}

	public virtual bool _HasEntities	{
		get {
			return _EntitiesAsString.Count > 0;			// override for special cases
		}
	}


	/// <summary>
	/// Some custom entities may have an icon on the map ("MAP_ICON_REBECCA" for example).
	/// </summary>
	protected string _customMapIconId;
	public string _CustomMapIconId {
		get {
			return _customMapIconId;
		}
		protected set {
			_customMapIconId = value;
			_SavedData.CustomMapIconId = value;
		}
	}

	/// <summary>
	/// Assigned in Init; the setters above write into it, so they must not run before Init.
	/// </summary>
	public SavedData_Room _SavedData { get; protected set; }

	/// <summary>
	/// -1 means no screen has been selected yet; the _CurrentScreenIndex setter skips deselecting
	/// the previous button in that case.
	/// </summary>
	protected int _currentScreenIndex = -1;

	/// <summary>
	/// Static cache shared by all rooms, keyed by template name. LoadResourcesCleanup nulls it, and
	/// Awake or CreateRoom rebuild it on the next use.
	/// </summary>
	protected static Dictionary<string, Room> __roomsTemplates;
	
	protected bool _generated;
	protected RoomContent _roomContent;

	/// <summary>
	/// Read by WaitUntilRoomIsOpen; Open clears it at its start and sets it at its end.
	/// </summary>
	protected bool _openingIsComplete = false;
	/// <summary>
	/// Remembers a PlayAmbient request made while the object was inactive, so OnEnable can replay
	/// it.
	/// </summary>
	protected bool _playAmbientSoundsOnEnable = false;

	protected override void Awake()
	{
		base.Awake();

		if (__roomsTemplates == null) {
			__roomsTemplates = new Dictionary<string, Room>();
		}
	}

	protected virtual void Start()
	{
		// Rooms that start explored are filled without the ExploredValue setter, so no log entry
		// or saved-data write happens here.
		if (StartExplored || _IsExplored) {
			if (_roomContent == null) {
				_exploredValue = _ExplorationNeededValue;
				Logic.Get().PopupsRef.Map.UpdateTilesInfo(MapPosition);
			}
		}

		// CreateRoom activates every room for Init, so every room except the start room is hidden
		// again here.
		if (Logic.Get().StartRoom != this) {
			gameObject.SetActive(false);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (_playAmbientSoundsOnEnable) {
			PlayAmbient();
		}
	}

	/// <summary>
	/// Yields once per frame until Open has finished, so a caller can wait for the room before
	/// using it.
	/// </summary>
	public IEnumerator WaitUntilRoomIsOpen()
	{
		while (!_openingIsComplete) {
			yield return null;
		}
	}

	public virtual void Open()
	{
		_openingIsComplete = false;

		if (_extendedDebug.Logs) {
			TPDebug.Log("Opening", this);
		}

		// Must run before _HasBeenVisitedOnce is set below, because GenerateEntitiesContent only
		// shuffles the entity slots on a first visit.
		if (!_generated) {
			Generate();
		}

		// DAY TIME
		DayManager.Get().ApplyDayTimeLUT();
		
		// First-visit work: lowers the map button notification count by one, refreshes the map
		// tile, and adds one to the explored-zones stat when that singleton exists.
		if (!_HasBeenVisitedOnce) {
			_HasBeenVisitedOnce = true;

			Logic.Get().MapButtonNotif.Setup(Logic.Get().MapButtonNotif._Value - 1);
			Logic.Get().PopupsRef.Map.UpdateTilesInfo(MapPosition);

			if (SteamStatsAndAchievements.Get(true)) {
				SteamStatsAndAchievements.Get().ExploredZonesCount++;
			}
		}

		// Activated before PlayAmbient so that the ambient starts right away instead of being
		// deferred to OnEnable.
		gameObject.SetActive(true);

		HudDisplayManager.Get().EnableCorrectHUD();

		ParallaxScrollingCam.Get().Reinit();

		// Dead entities are removed when a dialogue is closed; Close removes this listener again.
		Logic.Get().PopupsRef.DialoguePopup.Events.OnHidden.AddListener(ExecutePendingKills);

		DayManager.Get().RemoveRoomIfInMyList(this);

		PlayAmbient();

		DayManager.Get()._WeatherManager._OnWeatherChanged.AddListener(OnWeatherChanged);
		SoundManager.Get().FadeMusicAttenuation(0f, 2f);

		// Opening any room other than the camp clears the visit-room tutorial flag.
		if (this != Logic.Get().CampRoom) {
			GameFlag visitRoomFlag = TPSingleton<GameFlags>.Get().GetFlag("MISC_Tutorial_VisitRoom");
			if (visitRoomFlag != null) {
				visitRoomFlag.value = false;
			}
		}

		_openingIsComplete = true;
	}

	public virtual void Close()
	{
		if (_extendedDebug.Logs) {
			TPDebug.Log("Closing", this);
		}

		// Stopped while still active: once the object is inactive, PlayAmbient(false) would only
		// clear the deferred flag and leave the sound playing.
		PlayAmbient(false);
		gameObject.SetActive(false);

		Logic.Get().PopupsRef.DialoguePopup.Events.OnHidden.RemoveListener(ExecutePendingKills);

		DayManager.Get()._WeatherManager._OnWeatherChanged.RemoveListener(OnWeatherChanged);

		CleanCampScreenBtns();

		// Destroys the generated content, so the next Open builds it again.
		FreeContent();
	}

	public void GoToThisRoom()
	{
		if (!_IsExplored) {
			if (_extendedDebug.Logs) {
				TPDebug.LogWarning("Can't \"GoToThisRoom\" if unexplored! Auto-exploring it.", this);
			}
			// Goes through the setter, so the auto-exploration is logged, saved and shown on the
			// map like normal progress.
			ExploredValue = _ExplorationNeededValue;
		}

		Logic.Get().CurrentRoom = this;
	}

	/// <summary>
	/// Gets the room at the specified position.
	/// </summary>
	/// <returns>The room at position.</returns>
	/// <param name="pos">Position.</param>
	public static Room GetRoomAtPos(Vector2 pos)
	{
		return LevelData.Get().GetRoomAtPos(pos);
	}

	/// <summary>
	/// Checks if a given room is explorable.
	/// </summary>
	/// <returns><c>true</c>, if explorable was ised, <c>false</c> otherwise.</returns>
	/// <param name="room">Room.</param>
	public static bool IsExplorable(Room room)
	{
		return LevelData.Get().IsExplorable(room);
	}

	public bool _IsExplorable {
		get {
			return LevelData.Get().IsExplorable(this);
		}
	}

	/// <summary>
	/// Removes only the first match, from the live list, the name list and the saved names. An
	/// entity that is not found changes nothing. The fade-out coroutine runs on this room, so it
	/// needs the room to be active.
	/// </summary>
	public void RemoveEntity(Entity entity)
	{
		for (int i = 0; i < _Entities.Count; i++) {
			if (_Entities[i] == entity) {
				_Entities.RemoveAt(i);
				StartCoroutine(entity.FadeOutAndDestroy());

				_EntitiesAsString.Remove(entity.name);

				_SavedData.EntitiesNames.Remove(entity.name);
			
				Logic.Get().PopupsRef.Map.UpdateTilesInfo(MapPosition);
				return;
			}
		}
	}

	public Entity GetEntity(string nameToFind)
	{
		for (int i = 0; i < _Entities.Count; i++) {
			if (_Entities[i].name == nameToFind) {
				return _Entities[i];
			}
		}
		return null;
	}

	public void ExecutePendingKills()
	{
		// Entities are collected first because RemoveEntity shrinks _Entities, and removing while
		// looping over it by index would skip the next entity.
		List<Entity> pendingKillEntities = new List<Entity>();

		for (int i = 0; i < _Entities.Count; i++) {
			if (_Entities[i]._PendingKill) {
				pendingKillEntities.Add(_Entities[i]);
			}
		}

		for (int i = 0; i < pendingKillEntities.Count; i++) {
			RemoveEntity(pendingKillEntities[i]);
		}
	}

	public Texture2D GetLutForWeatherAndDayTime(E_Weather weather, int dayTime)
	{
		// Returns null while the room has no generated content.
		if (_roomContent == null) {
			return null;
		}

		return _roomContent.GetLutForWeatherAndDayTime(weather, dayTime);
	}

	public Sprite GetSkyForWeatherAndDayTime(E_Weather weather, int dayTime)
	{
		if (_roomContent == null) {
			return null;
		}

		return _roomContent.GetSkyForWeatherAndDayTime(weather, dayTime);
	}
	
	public override void Init()
	{
		base.Init();

		_generated = false;

		// Caps severity so that later lookups stay inside the severity data.
		Severity = Mathf.Min(Severity, DataLookup.__MAX_SEVERITY);

		// Without loaded data a fresh save record is used; otherwise the record at MapPosition in
		// the loaded grid is used.
		if (LevelData.Get().LoadedDataRooms == null) {
		    _SavedData = new SavedData_Room();
		}
		else {
		    _SavedData = LevelData.Get().LoadedDataRooms[(int)MapPosition.x, (int)MapPosition.y];
		}

        _Entities = new List<Entity>();

		_EntitiesAsString = new List<string>();
		// Null or empty saved names are dropped, so slot order comes from the remaining names.
		if (_SavedData.EntitiesNames.Count > 0) {
			for (int i = 0; i < _SavedData.EntitiesNames.Count; i++) {
				if (string.IsNullOrEmpty(_SavedData.EntitiesNames[i])) {
					continue;
				}

				_EntitiesAsString.Add(_SavedData.EntitiesNames[i]);
			}
		}

		// new rooms
		if (_SavedData.ExplorationNeededValue == -1) {
            // A saved ExplorationNeededValue of -1 marks a room that has not been saved before.
            DataRoomSeverityEffect roomSeverityEffect = DataLookup.GetRoomSeverityEffect(Severity);
			// The integer Random.Range excludes its upper bound, hence the +1. Example: min 3 and
			// max 5 give 3, 4 or 5.
			_ExplorationNeededValue = Random.Range((int)roomSeverityEffect._ExplorationNeededMin, (int)roomSeverityEffect._ExplorationNeededMax + 1);
			_SavedData.ExplorationNeededValue = _ExplorationNeededValue;
		}
		else {	// loaded rooms
			_ExplorationNeededValue = _SavedData.ExplorationNeededValue;
			// A saved ExploredValue of -1 means no progress was stored, so _exploredValue keeps
			// its default.
			if (_SavedData.ExploredValue != -1) {
				_exploredValue = _SavedData.ExploredValue;
			}
		}
		
		_hasBeenVisitedOnce = _SavedData.HasBeenVisitedOnce;
		_customMapIconId = _SavedData.CustomMapIconId;
	}
	
	/// <summary>
	/// Returns null for the Error type (with a logged error), for the Empty type, and when the
	/// template prefab is missing or has no Room component.
	/// </summary>
	public static Room CreateRoom(Vector2 pos, E_RoomType roomType, int roomSeverity)
	{
		int i = (int)pos.x;
		int j = (int)pos.y;

		if (roomType == E_RoomType.Error) {
			TPDebug.LogError(string.Format("Room{0},{1} is of type ERROR!", i, j));
			return null;
		}
		if (roomType == E_RoomType.Empty) {
			return null;
		}

		// Example: a Camp room of severity 1 looks for the template "Room_Camp_1".
		string templateName = string.Format("Room_{0}_{1}", roomType.ToString(), roomSeverity);

		if (__roomsTemplates == null) {
			__roomsTemplates = new Dictionary<string, Room>();
		}

		Room roomTemplate;
		// Only a template that was found and valid is cached, so a missing one is searched for
		// again on each call.
		if (__roomsTemplates.ContainsKey(templateName)) {
			roomTemplate = __roomsTemplates[templateName];
		}
		else {
			GameObject roomPrefab = Resources.Load(string.Format("Prefabs/Rooms/RoomsTemplates/{0}", templateName)) as GameObject;
			if (roomPrefab == null) {
				TPDebug.LogError(string.Format("Room template \"{0}\" not found for Room_{1}_{2}! Aborting its creation.", templateName, i, j));
				return null;
			}

			roomTemplate = roomPrefab.GetComponent<Room>();
			if (roomTemplate == null) {
				TPDebug.LogError(string.Format("Room template \"{0}\" for Room_{1}_{2} is invalid! Aborting its creation.", templateName, i, j));
				return null;
			}
			__roomsTemplates.Add(templateName, roomTemplate);
		}
		
		// The copy is renamed with its grid position, type and severity, which keeps instances
		// from the same template apart.
		Room roomCopy = Instantiate(roomTemplate) as Room;
		roomCopy.transform.parent = Logic.Get().RoomsContainerTR;
		roomCopy.transform.localPosition = Vector3.zero;
		
		roomCopy.name = string.Format("Room_{0},{1}_{2}_{3}", i, j, roomType, roomSeverity);

		roomCopy.MapPosition = pos;

		roomCopy.gameObject.SetActive(true);

		roomCopy.Init();

		// The first Camp room of severity 1 that is created becomes the start room; later ones do
		// not replace it.
		if (Logic.Get().StartRoom == null && roomType == E_RoomType.Camp && roomSeverity == 1) {
			Logic.Get().StartRoom = roomCopy;
		}
		
		return roomCopy;
	}

	/// <summary>
	/// Marks the room as generated so that Open does not build it twice; FreeContent resets this.
	/// </summary>
	public void Generate()
	{
		GenerateVisualContent();

		GenerateEntitiesContent();

		_generated = true;
	}

	public virtual void GenerateVisualContent()
	{
		if (_extendedDebug.Logs) {
			TPDebug.Log("Generating visual content", this);
		}

		if (PossibleRoomContent.Count == 0) {
			TPDebug.LogError("This room has no possible content! ABORTING...", this);
			return;
		}

		GameObject roomContentTemplate = null;
		
		// A content layout already chosen in a save is reused, so a room looks the same after
		// loading.
		if (!string.IsNullOrEmpty(_SavedData.RoomContentTemplateID)) {
			roomContentTemplate = Resources.Load<GameObject>(string.Format("Prefabs/Rooms/RoomsContentTemplates/{0}", _SavedData.RoomContentTemplateID));
		}

		// Otherwise layouts are picked at random. Names that fail to load are removed from this
		// instance's list until one loads or the list is empty.
		if (roomContentTemplate == null) {
			int rndIndex;
			do {
				rndIndex = Random.Range(0, PossibleRoomContent.Count);
				roomContentTemplate = Resources.Load<GameObject>(string.Format("Prefabs/Rooms/RoomsContentTemplates/{0}", PossibleRoomContent[rndIndex]));

				if (roomContentTemplate == null) {
					PossibleRoomContent.RemoveAt(rndIndex);     // no point in testing it again later on
				}
			} while (roomContentTemplate == null && PossibleRoomContent.Count > 0); // try again with a different template if this one was invalid

			// rndIndex is still valid here, because nothing is removed in the iteration that
			// succeeds.
			if (roomContentTemplate != null) {
				// store it if successful
				_SavedData.RoomContentTemplateID = PossibleRoomContent[rndIndex];
			}
		}

		// Reached when no saved or listed layout could be loaded.
		if (roomContentTemplate == null) {
			TPDebug.LogError(string.Format("Cannot find (in loaded data or PossibleRoomContent) any existing RoomContent for this Room ({0})", MapPosition), this);
		}

		if (_extendedDebug.Logs) {
			TPDebug.Log(string.Format("Template is {0}", roomContentTemplate), this);
		}

		GameObject roomContentCopy = Instantiate(roomContentTemplate);

		_roomContent = roomContentCopy.GetComponent<RoomContent>();

		TPHelpers.RemoveCloneStringFromName(_roomContent.gameObject);
		_roomContent.transform.parent = transform;
		_roomContent.transform.localPosition = Vector3.zero;

		LoadDynamicPropsContent();

		_roomContent.gameObject.SetActive(true);
	}

	public virtual void LoadDynamicPropsContent()
	{
		// Props are added only when content exists; the copy is parented under the content, so
		// FreeContent destroys it too.
		if (_roomContent == null) {
			return;
		}

		// 4 - LOAD PROPS
		if (_roomContent.PropsGO != null) {
			GameObject propsCopy = Instantiate(_roomContent.PropsGO);
			propsCopy.transform.parent = _roomContent._transform;
			propsCopy.transform.localPosition = Vector3.zero;
		}
	}

	public virtual void GenerateEntitiesContent()
	{
		if (_extendedDebug.Logs) {
			TPDebug.Log("Generating entities content", this);
		}

		if (!_HasBeenVisitedOnce) {	// first time a room is visited, generate a new set of entities
			RandomEntitiesSlots();
		}

		// Entities are rebuilt from names on every generation, since FreeContent destroyed the
		// previous objects together with the content.
		_Entities.Clear();

		for (int i = 0; i < _EntitiesAsString.Count; i++) {
			if (!string.IsNullOrEmpty(_EntitiesAsString[i])) {
				// Name i goes into the child "Slot{i+1}" under "RoomEntities". A missing slot or
				// prefab skips that name, so _Entities can hold fewer items than
				// _EntitiesAsString.
				Transform entitySlot = _roomContent.transform.FindChild("RoomEntities").FindChild(string.Format("Slot{0}", i + 1));
				if (entitySlot == null) {
					continue;
				}

				GameObject entityPrefab = Resources.Load(string.Format("Prefabs/RoomEntities/{0}", _EntitiesAsString[i])) as GameObject;
				if (entityPrefab == null) {
					TPDebug.LogWarning(string.Format("Init => loading entities: entity \"{0}\" not found in Resources. Aborting its instantiation.", _EntitiesAsString[i]), this);
					continue;
				}

				Entity newEntity = Instantiate(entityPrefab).GetComponent<Entity>();
				_Entities.Add(newEntity);
				newEntity.name = TPHelpers.RemoveFirstOccurrence(newEntity.name, "(Clone)");

				newEntity.transform.parent = entitySlot;
				newEntity.transform.localPosition = Vector3.zero;
				newEntity.transform.localScale = Vector3.one;    // for the case of the single door that's too small

				// The name label offset follows the slot's scale. Example: a slot scaled 0.5
				// halves the offset.
				if (entitySlot.localScale != Vector3.one) {
					newEntity.NameDisplayOffset.x *= entitySlot.localScale.x;
					newEntity.NameDisplayOffset.y *= entitySlot.localScale.y;
				}
				
				// The first entity that has a map icon sets the room's icon; icons of later
				// entities do not replace it.
				if (!string.IsNullOrEmpty(newEntity._CustomMapIconId) && string.IsNullOrEmpty(_CustomMapIconId)) {
					_CustomMapIconId = newEntity._CustomMapIconId;
				}
			}
		}
	}

	/// <summary>
	/// Empties and drops the shared template cache; it is rebuilt lazily when needed again.
	/// </summary>
	public static void LoadResourcesCleanup()
	{
		__roomsTemplates.Clear();
		__roomsTemplates = null;
	}

	public void RandomEntitiesSlots()
	{
		// Shuffling the names assigns entities to random slots; the new order is written to the
		// save so it stays the same later.
		TPHelpers.Shuffle(_EntitiesAsString);

		_SavedData.EntitiesNames.Clear();
		for (int i = 0; i < _EntitiesAsString.Count; i++) {
			_SavedData.EntitiesNames.Add(_EntitiesAsString[i]);
		}
	}

	public virtual void FreeContent()
	{
		// Entities were children of the content, so clearing the list after this destroy leaves no
		// live entity behind.
		Destroy(_roomContent.gameObject);
		_roomContent = null;
		_Entities.Clear();

		_generated = false;

		// Run on Logic because this room has just been deactivated by Close and could not run the
		// coroutine itself.
		Logic.Get().StartCoroutine(Logic.Get().UnloadUnusedAssetsAfterOneFrame());
	}

	public IEnumerator AutoScrollCamToScreenCoroutine(int screenIndex, float duration = -1f)
	{
		if (screenIndex < 0 || screenIndex >= _roomContent._ScreensPositions.Length) {
			TPDebug.LogError("Can't AutoScrollCamToScreenCoroutine if index is out of bounds! Aborting...", this);
			yield break;
		}

		// Scrolling to the screen already selected is ignored.
		if (_CurrentScreenIndex == screenIndex) {
			yield break;
		}

		// stop if a popup is visible or if the current room is not this room
		if (Logic.Get().IsAnyPopupVisible || Logic.Get().CurrentRoom != this) {
			yield break;
		}

		// reset camp room screen flag if needed
		if (this == Logic.Get().CampRoom) {
			// Clears the flag of the screen being left; SetCurrentScreenFromCamPos sets the flag
			// of the new one.
			GameFlag screenFlag = GameFlags.Get().GetFlag(string.Format("MISC_CampRoom_CurrentScreen_{0}", _CurrentScreenIndex));
			if (screenFlag != null) {
				screenFlag.value = false;
			}
		}

		// The index is set before scrolling, so the camp buttons update at once and the offset
		// scroll can rely on it mid-scroll.
		_CurrentScreenIndex = screenIndex;
		yield return StartCoroutine(ParallaxScrollingCam.Get().AutoScrollTo(_roomContent._ScreensPositions[screenIndex].position.x, duration));
	}

	public void AutoScrollCamToScreen(int screenIndex)
	{
		if (screenIndex < 0 || screenIndex >= _roomContent._ScreensPositions.Length) {
			TPDebug.LogError("Can't AutoScrollCamToScreen if index is out of bounds! Aborting...", this);
			return;
		}

		// Unity cannot start a coroutine on an inactive object, so the call is skipped then.
		if (!gameObject.activeInHierarchy) {
			return;
		}

		StartCoroutine(AutoScrollCamToScreenCoroutine(screenIndex));
	}
	
	public void AutoScrollCamToScreenOffset(int offset = 1)
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}

        int scrollStartingScreen;

		// if the cam is currently scrolling, start everything based on current screen
		if (ParallaxScrollingCam.Get()._IsScrolling) {
			// While scrolling, the camera position is between screens, so the target index already
			// set is used as the starting point.
			scrollStartingScreen = _CurrentScreenIndex;
        }
		// if the cam is not currently scrolling, compute the screen to start from based on the cam position
		else {
			scrollStartingScreen = ComputeScrollStartScreenAccordingToWantedDirection(offset >= 0);
		}

		// Example: starting from screen 1, an offset of -1 goes to 0, while a target past the last
		// screen does nothing.
		int wantedScreen = scrollStartingScreen + offset;
		if (wantedScreen < 0 || wantedScreen > _roomContent._ScreensPositions.Length - 1) {
			return;
		}

		StartCoroutine(AutoScrollCamToScreenCoroutine(wantedScreen));
	}

	public int ComputeScrollStartScreenAccordingToWantedDirection(bool towardsRight)
    {
        // Returns the first screen within 38.4 units of the camera's scroll position, otherwise
        // the last screen.
        float curScrollScreenPos = ParallaxScrollingCam.Get()._posScrollOffset.x;
        for (int i = 0; i < _roomContent._ScreensPositions.Length; i++)
        {
            // NOTE: using Mathf.Approx here is too precise in this case, it fails to find the right pos.
            if (TPHelpers.IsApproxEqual(_roomContent._ScreensPositions[i].position.x, curScrollScreenPos, 38.4f))
            {
                return i;
            }
        }

        return _roomContent._ScreensPositions.Length - 1;
    }

	// Used for camp room navigation
	public int _CurrentScreenIndex {
		get {
			return _currentScreenIndex;
		}
		protected set {
			// Negative values are rejected, leaving the index and the buttons unchanged.
			if (value < 0 || value > Logic.Get().ButtonsRef.CampScreenBtns.Length) {
				return;
			}

			// The buttons are only selected or deselected while the current room is the camp room.
			if (_currentScreenIndex != -1 && Logic.Get()._CurrentRoomIsCampRoom) {
				Logic.Get().ButtonsRef.CampScreenBtns[_currentScreenIndex].Selected = false;
			}
			_currentScreenIndex = value;

			if (Logic.Get()._CurrentRoomIsCampRoom) {
				Logic.Get().ButtonsRef.CampScreenBtns[_currentScreenIndex].Selected = true;
			}
		}
	}

	public void RefreshAllCampRoomScreenFlags()
	{
		// Sets one flag per camp screen button, true only for the current screen.
		for (int i = 0; i < Logic.Get().ButtonsRef.CampScreenBtns.Length; i++) {
			GameFlag screenFlag = GameFlags.Get().GetFlag(string.Format("MISC_CampRoom_CurrentScreen_{0}", i));
			if (screenFlag != null) {
				screenFlag.value = (i == _CurrentScreenIndex);
			}
		}
	}

	public void CleanCampScreenBtns()
	{
		foreach (CampScreenScrollBtn camScreenBtn in Logic.Get().ButtonsRef.CampScreenBtns) {
			camScreenBtn.Selected = false;
		}
	}

	public int _MiddleScreenIndex {
		get {
			// Example: 5 screens give 2, and 4 screens also give 2.
			return (int)(_roomContent._ScreensPositions.Length * 0.5f);
		}
	}

	public void SetCurrentScreenFromCamPos()
	{
		// Unlike RefreshAllCampRoomScreenFlags, this only sets the new screen's flag to true and
		// leaves the others as they are.
		_CurrentScreenIndex = ComputeScreenFromPos(ParallaxScrollingCam.Get()._posScrollOffset.x);

		if (this == Logic.Get().CampRoom) {
			GameFlag screenFlag = GameFlags.Get().GetFlag(string.Format("MISC_CampRoom_CurrentScreen_{0}", _CurrentScreenIndex));
			if (screenFlag != null) {
				screenFlag.value = true;
			}
		}
	}

	public int ComputeScreenFromPos(float posX)
	{
		if (posX <= _roomContent._ScreensPositions[0].position.x) {	// if pos is before the first screen's pos, force index to 0
			return 0;
		}
		if (posX >= _roomContent._ScreensPositions[_roomContent._ScreensPositions.Length - 1].position.x) {	// if pos is after the last screen's pos, force index to the last one
			return _roomContent._ScreensPositions.Length - 1;
		}

		// Expects screens sorted by increasing x. Example: screens at 0, 100 and 200 with posX
		// 140: at i=1, 140 is not less than 40; at i=2, 40 is less than 60, so 1 is returned.
		for (int i = 1; i < _roomContent._ScreensPositions.Length; i++) {
			if (Mathf.Abs(posX - _roomContent._ScreensPositions[i - 1].position.x) < Mathf.Abs(posX - _roomContent._ScreensPositions[i].position.x)) {
				return i - 1;
			}
		}

		if (_extendedDebug.Logs) {
			Debug.LogWarning("ComputeScreenFromPos() => Default to max", this);
		}
		return _roomContent._ScreensPositions.Length - 1;	// default
	}

	public void PlayAmbient(bool play = true)
	{
		// When inactive the request is only remembered, and OnEnable plays it later.
		if (gameObject.activeInHierarchy) {
			_roomContent.PlayAmbient(play);
			_playAmbientSoundsOnEnable = false;
		}
		else {
			_playAmbientSoundsOnEnable = play;
		}
	}

	protected void OnWeatherChanged(E_Weather weather)
	{
		// The new weather value is not passed on; the content is asked to refresh with null and
		// true.
		_roomContent.SetWeatherAmbient(null, true);
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
