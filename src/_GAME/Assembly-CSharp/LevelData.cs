using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stores and manages all the data related to the game levels/world
/// </summary>
public class LevelData : TPSingleton<LevelData>
{
	/// <summary>
	/// How many rooms can actually be explored (rooms in the .txt level file without the "-" char)
	/// </summary>
	protected int _maxExplorableRooms;
	/// <summary>
	/// The room codes as they are in the level file
	/// </summary>
	private string[][] _LevelCodes = null;

	/// <summary>
	/// Rooms per severity and type - for quick lookup
	/// </summary>
	public List<Room>[,] _RoomsLookup { get; protected set; }

	/// <summary>
	/// Indexed [x, y], that is [column, row] of the level file. A cell whose code failed to parse
	/// stays null.
	/// </summary>
	public Room[,] _Rooms { get; protected set; }

	// DEBUG stuff

	[System.Serializable]
	public class LevelDataDebug
	{
		public int SeverityLookupQuery;
		public E_RoomType RoomTypeLookupQuery;
	}
	public LevelDataDebug CustomDebug;


	/// <summary>
	/// ResourcesCleanup drops this at the end of LoadLevelData, so it is null once loading
	/// finishes.
	/// </summary>
	public SavedData_Room[,] LoadedDataRooms { get; set; }



	/// <summary>
	/// Loads and creates the level
	/// </summary>
	/// <param name="file">Coded .txt file in the Levels folder</param>
	/// <returns></returns>
	public IEnumerator LoadLevelData(TextAsset file)
	{
		// Load file
		List<string> fileLines = FileLoader.Load(file, true);
		// If the file fails to load, the coroutine ends without parsing or cleanup, and _Rooms
		// keeps its previous contents.
		if (fileLines == null)
		{
			TPDebug.LogError(string.Format("Couldn't load level file \"{0}\"", file.name), this);
			yield break;
		}

		// Copy all lines and each line split to _LevelCodes
		_LevelCodes = new string[fileLines.Count][];

		// Copy level codes
		for (int i = 0, iMax = fileLines.Count; i < iMax; i++)
		{
			// Ignore full-empty lines
			if (string.IsNullOrEmpty(fileLines[i]))
				continue;

			// Split each line
			string[] splitLine = fileLines[i].Split(' ');
			// A line such as "c1 b2 f0" gives three two-character codes, one per column.
			_LevelCodes[i] = splitLine;
		}

		// Wait a frame, otherwise when calling DontDestroyOnLoad() it's still attached to the 'all data reader' or whatever
		yield return null;

		// Parse all data and create rooms
		yield return StartCoroutine(ParseLevelData());

		// Destroy resources we don't need anymore
		Room.LoadResourcesCleanup();
		// Cleanup must run after ParseLevelData has finished, because the parse still reads
		// _LevelCodes.
		Logic.Get(false).PopupsRef.Map.ResourcesCleanup();
		ResourcesCleanup();

		yield break;
	}
	/// <summary>
	/// Parses the coded string data and if needed create a "room" in the classes Room[,]/bools[,] data
	/// </summary>
	/// <returns></returns>
	IEnumerator ParseLevelData()
	{
		// The width comes from the first row only. A later row with more codes than row 0 would
		// write past the array in _Rooms[j, i].
		_Rooms = new Room[_LevelCodes[0].Length, _LevelCodes.Length];

		// nb explored but not visited rooms
		int nbExploredButNotVisitedRooms = 0;

		int iMax = _LevelCodes.Length;
		// The loading message fires at row multiples of half the height. With 10 rows modulo is 5,
		// giving one message after row 5.
		int modulo = iMax / 2;
		int exploredRoomCount = 0;
		
		// i: rows 
		for (int i = 0; i < iMax; i++)
		{
			int jMax = _LevelCodes[i].Length;
			// j: columns
			for (int j = 0; j < jMax; j++)
			{
				// Robustness
				if (_LevelCodes[i][j].Length != 2)
				{
					// Coordinates are logged as (column,row) to match the _Rooms[j, i] indexing.
					TPDebug.LogError(string.Format("Couldn't parse level data for room ({0},{1}): invalid data format => {2}", j, i, _LevelCodes[i][j]), this);
					continue;
				}

				// Debug
				if (_extendedDebug.Logs)
					TPDebug.Log(_LevelCodes[i][j]);

				// 2 precision characters
				E_RoomType roomType = ParseRoomTypeFromText(_LevelCodes[i][j][0]);
				// The first char is the room type and the second the severity, so "f3" is a Forest
				// of severity 3.
				int roomSeverity = ParseRoomSeverityFromText( _LevelCodes[i][j][1] );

				// Actual Room
				_Rooms[j, i] = Room.CreateRoom(new Vector2(j, i), roomType, roomSeverity);
				// This count feeds the map button notification set after the loop.
				if (_Rooms[j, i] != null && _Rooms[j, i]._IsExplored && !_Rooms[j, i]._HasBeenVisitedOnce)
					nbExploredButNotVisitedRooms++;

				// Map Tile (if it's NULL it's actually not really needed but there are things in Map.cs that checks for null before doing stuff, so let's do it)
				Logic.Get(false).PopupsRef.Map.CreateTile(new Vector2(j, i), roomType, roomSeverity);

				// Explorable counter
				if (_Rooms[j, i] != null)
					_maxExplorableRooms++;

				// Save game has 'visited room count' 
				if (_Rooms[j, i] != null && _Rooms[j, i]._HasBeenVisitedOnce)
					exploredRoomCount++;

				// Yielding once per room keeps the loading screen responsive. A 10x10 level takes
				// at least 110 frames: one per room plus one per row.
				yield return null;
			}

			// Loading screen: step
			if (i != 0 && i % modulo == 0)
				Logic.Get(false).DisplayNextNewGameLoadingMessage();

			yield return null;
		}

		// Update steam stats
		if (SteamStatsAndAchievements.Get(true))
			SteamStatsAndAchievements.Get(false).ExploredZonesCount = exploredRoomCount;

		// Sets tha map button notif accordingly
		Logic.Get(false).MapButtonNotif.Setup(nbExploredButNotVisitedRooms, false);
		
		Logic.Get(false).PopupsRef.Map.Init();

		// Debug
		if (_extendedDebug.Logs)
			TPDebug.Log("Level parsed.", this);

		yield break;
	}


	/// <summary>
	/// Parses the room/rock code from a string loaded from the .txt file
	/// </summary>
	/// <param name="roomCode">Character from level file indicating which room the player is currently in</param>
	/// <returns></returns>
	private E_RoomType ParseRoomTypeFromText(char roomCode)
	{
		// Type
		switch(roomCode)
		{
			case 'c': return E_RoomType.Camp;
			case 'b': return E_RoomType.Beach;
			case 'm': return E_RoomType.Meadow;
			case 'f': return E_RoomType.Forest;
			case 'l': return E_RoomType.Lake;
			case 'v': return E_RoomType.Volcano;
			// not reachable/used
			case '!': return E_RoomType.Unreachable;
		}

		// Any unlisted character, including uppercase letters, maps to Error.
		return E_RoomType.Error;
	}
	/// <summary>
	/// Parses the room/rock severity from a string loaded from the .txt file
	/// </summary>
	/// <returns></returns>
	private int ParseRoomSeverityFromText(char roomCode)
	{
		// Severity
		int tmpInt;
		// A single char parses to 0..9 only. Anything else, such as '-', gives -1.
		if (int.TryParse(roomCode.ToString(), out tmpInt))
		{
			return tmpInt;
		}
		// -1 = rock
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Destroy resources we don't need anymore
	/// </summary>
	void ResourcesCleanup()
	{
		if (_LevelCodes != null)
		{
			System.Array.Clear(_LevelCodes, 0, _LevelCodes.Length);
			_LevelCodes = null;
		}
		if (LoadedDataRooms != null)
		{
			System.Array.Clear(LoadedDataRooms, 0, LoadedDataRooms.Length);
			LoadedDataRooms = null;
		}
	}


	// RoomsDistribLookup stuff

	/// <summary>
	/// Sort the rooms per severity for quicker distribution lookup
	/// </summary>
	void CreateRoomsDistribLookup()
	{
		// [Row1 severity 0: [unused][camps][beaches][forestb][woods][lake][volcano], 
		//	 Row2 severity 1: [unused][camps][beaches][forestb][woods][lake][volcano],
		//	  and so forth...]
		_RoomsLookup = new List<Room>[DataLookup.__MAX_SEVERITY, TPHelpers.HighestValueInEnumAsIndex<E_RoomType>() + 1];

		for (int i = 0, j = _Rooms.GetLength(0); i < j; i++)
		{
			for (int k = 0, l = _Rooms.GetLength(1); k < l; k++)
			{
				Room curRoom = _Rooms[i, k];

				// Type index 0 and below is skipped, so column 0 of the lookup is never filled.
				if (curRoom == null || (int)curRoom.RoomType <= 0)
					continue;

				// The lookup needs _SeverityAsIndex to stay below __MAX_SEVERITY.
				int severity = curRoom._SeverityAsIndex;
				int roomType = (int)curRoom.RoomType;

				// first entry: is null
				if (_RoomsLookup[severity, roomType] == null)
					_RoomsLookup[severity, roomType] = new List<Room>();
				
				// Add the room
				_RoomsLookup[severity, roomType].Add(curRoom);
			}
		}

		if (_extendedDebug.Logs)
			TPDebug.Log("-- RoomsDistribLookup table created", this);
	}

	/// <summary>
	/// Have to distribute all the Entities across the world during a Save File creation.
	/// </summary>
	/// <returns></returns>
	public IEnumerator DistributeEntities()
	{
		if (_extendedDebug.Logs)
			TPDebug.Log("Distributing Entities throughout the world", this);

		// Create the rooms per severity lookup table
		CreateRoomsDistribLookup();

		yield return null;

		// Helper list
		List<Room> roomsMeetingRequirement = new List<Room>();

		// for the loading screen
		int index = -1, modulo = (int)(DataLookup._entitiesDistribution.Keys.Count / 4.0f);

		// Iterate each entry, get the associated DataEntityDistribution, and then find all rooms meeting requirements
		foreach (KeyValuePair<string, DataEntityDistribution> entry in DataLookup._entitiesDistribution)
		{
			// for the loading screen
			index++;
			// modulo != 0 keeps the % from dividing by zero.
			if (index != 0 && modulo != 0 && index % modulo == 0)
				Logic.Get(false).DisplayNextNewGameLoadingMessage();


			DataEntityDistribution curEntityDistrib = entry.Value;

			if (_extendedDebug.Logs)
				TPDebug.Log(string.Format("-- Distributing \"{0}\"", entry.Key), this);

			// for each severity (yes that's my girly hardcoded impl)
			for (int iSev = 0, iSevMax = DataLookup.__MAX_SEVERITY; iSev < iSevMax; iSev++)
			{
				// Candidates are rebuilt per severity from the lookup, which already lacks rooms
				// filled by earlier entries.
				roomsMeetingRequirement.Clear();

				// For each allowed type, get the rooms corresponding to the severity and have them in our helper list
				for (int k = 0, l = curEntityDistrib._AllowedRoomTypes.Count; k < l; k++)
				{
					// _AllowedRoomTypes values index the type column directly.
					List<Room> tmpListRef = _RoomsLookup[iSev, (int)curEntityDistrib._AllowedRoomTypes[k]];
					if (tmpListRef != null)
						roomsMeetingRequirement.AddRange(tmpListRef);
				}

				// _AmountPerSeverity is read for every index below __MAX_SEVERITY, so it needs
				// that many entries.
				if (_extendedDebug.Logs)
					TPDebug.Log(string.Format("---- Severity {0} --> {1} rooms available.", iSev, roomsMeetingRequirement.Count), this);


				// Take one random room to save the Entity in amount required for the current severity
				for (int k = 0, l = curEntityDistrib._AmountPerSeverity[iSev]; k < l; k++)
				{
					// no more available rooms: quit the loop
					if (roomsMeetingRequirement.Count == 0)
					{
						// This break ends only the current severity. Later severities and entities
						// still run.
						TPDebug.LogWarning(string.Format("---- No more rooms available. Consider revising the LD... Aborting the remaining of this part of the distrib.", iSev, roomsMeetingRequirement.Count), this);
						break;
					}

					// Get the random room
					int roomIndex = Random.Range(0, roomsMeetingRequirement.Count);
					Room curRoom = roomsMeetingRequirement[roomIndex];

					// Add this Entity to the room
					curRoom._EntitiesAsString.Add(entry.Key);
					// Both lists get the name so the runtime room and its saved data agree.
					curRoom._SavedData.EntitiesNames.Add(entry.Key);

					// Remove the room from the list and from the dict if the room doesn't have another free 'entity' slot
					if (!curRoom._HasFreeEntitySlot)
					{
						// A room that still has free slots stays a candidate and can receive the
						// same entity again.
						roomsMeetingRequirement.RemoveAt(roomIndex);
						// Removing a full room from the lookup keeps it out of later entities'
						// candidate lists.
						_RoomsLookup[curRoom._SeverityAsIndex, (int)curRoom.RoomType].Remove(curRoom);

						if (_extendedDebug.Logs)
							TPDebug.Log(string.Format("---- {0} has no more free slots, so it's being removed from the lookup tables.", curRoom.name), curRoom);
					}
				}

				yield return null;
			}

			yield return null;
		}

		yield break;
	}



	public int _MaxExplorableRooms
	{
		get { return _maxExplorableRooms; }
	}

	/// <summary>
	/// Convenience: get the room at the map position
	/// </summary>
	public Room GetRoomAtPos(Vector2 pos)
	{
		// pos.x is the column and pos.y the row. Fractions are truncated, and positions outside
		// the grid throw IndexOutOfRangeException.
		return _Rooms[(int)pos.x, (int)pos.y];
	}

	/// <summary>
	/// Convenience: returns if we can explore the room, ie. if the given 'room' is adjacent has at least one neighbour explored
	/// </summary>
	/// <param name="room"></param>
	/// <returns></returns>
	public bool IsExplorable(Room room)
	{
		// Only the four orthogonal neighbours count, never diagonals, and neighbours off the grid
		// edge are skipped. An already explored room is never explorable.
		int i = (int)room.MapPosition.x, j = (int)room.MapPosition.y;

		// get adjacent room pos
		int minRow = i - 1, minColumn = j - 1, maxRow = i + 1, maxColumn = j + 1;

		// does it have at least one explored neighbour
		return	(!room._IsExplored &&
				((minRow >= 0 && _Rooms[minRow, j] != null && _Rooms[minRow, j]._IsExplored) ||
				(minColumn >= 0 && _Rooms[i, minColumn] != null && _Rooms[i, minColumn]._IsExplored) ||
				(maxRow < _Rooms.GetLength(0) && _Rooms[maxRow, j] != null && _Rooms[maxRow, j]._IsExplored) ||
				(maxColumn < _Rooms.GetLength(1) && _Rooms[i, maxColumn] != null && _Rooms[i, maxColumn]._IsExplored)));
		
	}
	/// <summary>
	/// Returns all explorable rooms in an array & if onlyLowestSeverity is true will only return
	/// the explorable rooms with the lowest severity value possible
	/// </summary>
	public List<Room> GetAllExplorableRooms(bool onlyLowestSeverity)
	{
		List<Room> retVal = new List<Room>();

		// Get all explorable rooms
		if (!onlyLowestSeverity)
		{
			for (int i = 0; i < _Rooms.GetLength(0); i++)
			{
				for (int j = 0; j < _Rooms.GetLength(1); j++)
				{
					Room curRoom = _Rooms[i, j];

					if (curRoom != null && curRoom._IsExplorable)
						retVal.Add(curRoom);
				}
			}
		}
		// Get explorable rooms with lowest severity
		else
		{
			// Starting at __MAX_SEVERITY means rooms with a higher Severity are never returned in
			// this mode.
			int minSev = DataLookup.__MAX_SEVERITY;

			for (int i = 0; i < _Rooms.GetLength(0); i++)
			{
				for (int j = 0; j < _Rooms.GetLength(1); j++)
				{
					Room curRoom = _Rooms[i, j];

					if (curRoom != null && curRoom._IsExplorable)
					{
						// reset the list, this room has a new lowest severity (or our defined lowestSeverity)
						if (curRoom.Severity < minSev)
						{
							// A lower severity discards all earlier candidates. For example,
							// severities 2, 1, 1 end with the two rooms of severity 1.
							retVal.Clear();
							retVal.Add(curRoom);
							minSev = curRoom.Severity;
						}
						// add to the list, severity is the same as previously found rooms
						else if (curRoom.Severity == minSev)
						{
							retVal.Add(curRoom);
						}
					}
				}
			}
		}

		return retVal;
	}
	/// <summary>
	/// Pick one room randomly from GetAllExplorableRooms()
	/// </summary>
	/// <returns>null if there's no possible rooms to explore</returns>
	public Room GetRandomExplorableRoom(bool onlyLowestSeverity)
	{
		// An empty list returns null, so Random.Range is never asked to pick from zero rooms.
		List<Room> tmpRooms = LevelData.Get(false).GetAllExplorableRooms(onlyLowestSeverity);

		// no possible rooms to explore
		if (tmpRooms == null || tmpRooms.Count == 0)
			return null;

		// pick one randomly
		return tmpRooms[Random.Range(0, tmpRooms.Count)];
	}

	/// <summary>
	/// Get the percentage of explored rooms in the current world (not counting explorable rooms)
	/// </summary>
	/// <returns></returns>
	public int GetExploredRoomsPercentage()
	{
		int exploredCount = 0, roomCount = 0;

		for (int i = 0, iLength = _Rooms.GetLength(0) /* width */; i < iLength; i++)
		{
			for (int k = 0, kLength = _Rooms.GetLength(1) /* height */; k < kLength; k++)
			{
				Room curRoom = _Rooms[i, k];

				// Error and None rooms are left out of both counts.
				if (curRoom == null || curRoom.RoomType == E_RoomType.Error || curRoom.RoomType == E_RoomType.None)
					continue;

				// counter = total amt of room
				roomCount++;

				// count the room as "explored"
				if (curRoom._IsExplored)
					exploredCount++;
			}
		}

		// -1 means the grid has no counted rooms, which also avoids dividing by zero.
		if (roomCount == 0)
		{
			return -1;
		}
		else
		{
			// The float cast keeps integer division from giving 0. For example, 1 explored of 3
			// gives 33.33, rounded to 33.
			return Mathf.RoundToInt((float)exploredCount / roomCount * 100);
		}
	}


	/// <summary>
	/// Debug()
	/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	/// <summary>
	/// Debug
	/// </summary>
	public void UnlockAllRooms()
	{
		// Raises every countable unexplored room's ExploredValue to its _ExplorationNeededValue.
		// Error and None rooms are skipped.
		int rowLength = _Rooms.GetLength(0);
		int columnLength = _Rooms.GetLength(1);

		// 1st row
		for (int i = 0; i < rowLength; i++)
		{
			// 2nd row
			for (int k = 0; k < columnLength; k++)
			{
				Room curRoom = _Rooms[i, k];

				if (curRoom == null || curRoom.RoomType == E_RoomType.Error || curRoom.RoomType == E_RoomType.None)
					continue;

				// unlock room
				if (!curRoom._IsExplored)
					curRoom.ExploredValue = curRoom._ExplorationNeededValue;
			}
		}
	}
}
