/*
 * Keeps the run's roster of character entities: it builds it from saved data or from starting ids,
 * spawns the prefabs, places late arrivals in the camp and finalizes deaths one at a time. Awake
 * seeds _loadedCharacters with the starting ids mapped to null unless Load already supplied a
 * dictionary. InitCharacters then walks that dictionary and instantiates each entry through
 * AddCharacter. AddCharacter writes fresh saved data back into the same dictionary, so
 * GetCharactersSavedData returns the live table. Dead characters are queued and finalized in turn,
 * with _finalizingDeathsCoroutine acting as the single busy flag that serializes every
 * finalization path.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

using TP = TPHelpers;


public class CharactersManager : TPSingleton<CharactersManager>
{
	
	/// <summary>
	/// Used only when no save was loaded. Each id must also name a prefab at
	/// Resources/Prefabs/Characters/&lt;id&gt;/&lt;id&gt;. The array is set to null once
	/// InitCharacters finishes.
	/// </summary>
	[SerializeField] private string[] _startingCharactersIds = null;
	/// <summary>
	/// Queried with the shelter tier, from 0.0 (no shelter) up to 3.0 (more room), to get the
	/// roster capacity.
	/// </summary>
	[SerializeField] private DataFloatToIntTable _MaxNbCharactersTable = null;

	
	/// <summary>
	/// Keyed by character id. A null value means the character is spawned fresh and its new saved
	/// data is stored here by AddCharacter.
	/// </summary>
	private Dictionary<string, SavedData_Character> _loadedCharacters = null;

	private List<CharacterEntity> _characters = new List<CharacterEntity>();
	/// <summary>
	/// Receives only characters added with register:true; nothing in this class clears it.
	/// </summary>
	private List<CharacterEntity> _newCharacters = new List<CharacterEntity>();
	/// <summary>
	/// Non-null while a finalization is running. Every finalization path waits on
	/// _IsFinalizingDeaths, so only one runs at a time.
	/// </summary>
	private Coroutine _finalizingDeathsCoroutine = null;
	/// <summary>
	/// Deaths waiting for their death coroutine. They are processed from the front by
	/// FinalizeDeathsCoroutine or picked out individually by TryFinalizeCharacterDeath.
	/// </summary>
	private List<CharacterEntity> _unfinalizedDeadCharacters = new List<CharacterEntity>();

	/// <summary>
	/// Created lazily, so listeners can subscribe at any time without a null check.
	/// </summary>
	public CharacterEntityEvent _OnCharacterDeath { get { if(_onCharacterDeath == null) { _onCharacterDeath = new CharacterEntityEvent(); } return _onCharacterDeath; } }
	private CharacterEntityEvent _onCharacterDeath = null;

	public CharacterEntityEvent _OnCharacterAdd { get { if(_onCharacterAdd == null) { _onCharacterAdd = new CharacterEntityEvent(); } return _onCharacterAdd; } }
	private CharacterEntityEvent _onCharacterAdd = null;



	// debug
	[System.Serializable] public class CharactersManagerDebug
	{
		public  CharacterEntity[]  CharactersToCopyAsStartingOnes ;
		public  string  TargetChar = "Eirik" ;
		public  string  DeathCause = "Unknown" ;
	}
		public  CharactersManagerDebug  CustomDebug ;




	#region Characters instantiation

	protected override void Awake()
		{
		base.Awake();

		// if savedata is empty but we want starter characters
		if(_loadedCharacters == null)
			{
			// Runs only if Load was not called before Awake. A duplicate starting id would make
			// Add throw.
			_loadedCharacters = new Dictionary<string, SavedData_Character>();
			foreach(string id in _startingCharactersIds)
				_loadedCharacters.Add(id, null);
			}
		}
	
	public Dictionary<string, SavedData_Character> GetCharactersSavedData()
		{
		return _loadedCharacters;
		}

	public  void  Load(Dictionary<string, SavedData_Character> charactersSavedData)
		{
		_loadedCharacters = charactersSavedData;
		}

	public void ComputeCharactersEndings()
		{
		var characters = _Characters;

		for(int i=0; i < characters.Count; i++)
			{
			// Looks the ending up by the GameObject name, which AddCharacter sets to the character
			// id.
			characters[i]._SavedData.Statistics.EndingIndex = DataCharactersEndingConditions.GetCharacterEndingIndex(characters[i].name);
			}
		}


	
	public IEnumerator  InitCharacters()
		{
		if(_loadedCharacters == null || _loadedCharacters.Count == 0)
			{
			TPDebug.LogError("LoadCharacters() => Input is null! Aborting... Everything will be broken!", this);
			yield break;
			}
		
		// Copies the keys so the loop does not enumerate the dictionary while AddCharacter writes
		// entries back into it.
		var ids = new List<string>(_loadedCharacters.Keys);
		for(int i=0; i < ids.Count; i++)
			{
			var charData  =  _loadedCharacters[ids[i]];
			// Dead characters are not spawned, but their saved entries remain in the dictionary.
			if(charData == null || charData.Alive)
				{
				AddCharacter(ids[i], charData, register:false);
				// Spawns one character per frame.
				yield return null;
				}
			}

		// free the startingIds
		_startingCharactersIds = null;
		}
	
	public void  AddCharacter(string id, SavedData_Character savedData, bool register = false)
		{
		// instantiate
		var characPrefab  =  Resources.Load<CharacterEntity>("Prefabs/Characters/" + id + "/" + id);
		var charac = UnityEngine.Object.Instantiate(characPrefab) as CharacterEntity;
		
		// add & setup
		if(charac != null)
			{
			// Read before the Add so the new character is not counted. With an empty roster this
			// is -1, so the new character receives -2 levels. If the lowest level is 5, it
			// receives 4.
			var lowestLevel = _LowestLevelAmongCharacters;
			_characters.Add(charac);
			charac.name = id;

			// if we are loading at startup
			if(savedData != null)
				{
				charac.Load(savedData);
				}
			else
				{
				// A freshly created character's saved data joins the table, so later saves include
				// it.
				_loadedCharacters[id] = charac._SavedData;
				}
			

			StartCoroutine(WaitForCharacterToBeInitedBeforePlacingInCamp(charac, lowestLevel-1));
			
			// remember that we added this character for the day
			if(register)
				_newCharacters.Add(charac);
			}
		}

	private IEnumerator  WaitForCharacterToBeInitedBeforePlacingInCamp(CharacterEntity character, int nbLevelsToGive = 0)
		{
		if(character == null)
			yield break;

		// During startup loading Logic is not yet inited, so the character is neither placed in
		// camp nor levelled here; the add event still fires.
		if(Logic.Get()._IsInited)
			{
			yield return new WaitUntil( () => character._IsFullyInitialized );
				
			// if we started, it means first init is done, add to camp and level up
			Logic.Get().CampRoom.PlaceCharacterInFirstDefaultSlotAvailable(character);
			character.LevelUp(nbLevelsToGive);
			}

		_OnCharacterAdd.Invoke(character);
		}

	/// <summary>
	/// Also fires the death event, even when called from debug removal. The entry in
	/// _loadedCharacters is left untouched.
	/// </summary>
	public void  RemoveCharacter(CharacterEntity character)
		{
		if(character == null)
			return;
		
		_characters.Remove(character);
		_OnCharacterDeath.Invoke(character);
		UnityEngine.Object.Destroy(character.gameObject);
		}
	
	#endregion //Character instantiation


	#region Accessors ----
	
	public List<CharacterEntity> _Characters {  get { return _characters; } }
	public List<CharacterEntity> _NewCharacters {  get { return _newCharacters; } }

	/// <summary>
	/// Flags are checked from the highest shelter tier down, and the first one set decides the
	/// capacity.
	/// </summary>
	public int _MaxNbCharacters
		{
		get
			{
			// moar room!
			if(GameFlags.Get().GetFlag("CAMP_ENTITY_Shelter_MoreRoomSpace").value)
				{
				return _MaxNbCharactersTable.GetIntForValue(3.0f);
				}
			// shelter3
			else if(GameFlags.Get().GetFlag("CAMP_ENTITY_Shelter_Shelter3").value)
				{
				return _MaxNbCharactersTable.GetIntForValue(2.0f);
				}
			// shelter2
			else if(GameFlags.Get().GetFlag("CAMP_ENTITY_Shelter_Shelter2").value)
				{
				return _MaxNbCharactersTable.GetIntForValue(1.0f);
				}
			// no shelter
			else
				{
				 return _MaxNbCharactersTable.GetIntForValue(0.0f);
				}
			}
		}
	public int _NbCharacters  {  get { return _characters.Count; } }
	public bool _CanAddNewCharacter {  get { return _NbCharacters < _MaxNbCharacters; } }
	
	/// <summary>
	/// Characters not fully initialized are ignored. If none are initialized, the result is
	/// __CHARACTER_MAX_LEVEL rather than -1.
	/// </summary>
	protected int _LowestLevelAmongCharacters
		{
		get
			{
			if(_Characters == null || _Characters.Count == 0)
				return -1;
			
			int result = DataLookup.__CHARACTER_MAX_LEVEL;
			foreach(var character in _Characters)
				{
				if(!character._IsFullyInitialized)
					continue;
				result = Mathf.Min(result, character._Level);
				}
			
			return result;
			}
		}
	
	public CharacterEntity  GetCharacter(string id, bool onlyIfAlive = false)
		{
		if(_characters == null)
			return null;

		var c =  _characters.Find(character => character.name == id) ;
		return  onlyIfAlive ?  (c == null || c._IsDead ? null : c)  :  c;
		}

	public CharacterEntity  GetPreviousLivingCharacter(CharacterEntity current)
		{
		if(_characters == null)
			return null;

		if(_NbCharactersAlive == 0)
			return null;

		// If current is absent, FindIndex gives -1, and the first decrement wraps to the last
		// slot. The do/while always ends because at least one character is alive. If current is
		// the only living character, it is returned. Example: with three characters, current at 0
		// and index 2 dead, the search visits 2 and then returns index 1.
		var currentIndex = _characters.FindIndex(character => current == character);
		CharacterEntity result;
		do
			{
			// loop
			if(--currentIndex < 0)
				currentIndex = _characters.Count-1;

			result = _characters[currentIndex];
			}
		while(result._IsDead);

		return result;
		}
	
	public CharacterEntity  GetNextLivingCharacter(CharacterEntity current)
		{
		if(_characters == null)
			return null;
		
		if(_NbCharactersAlive == 0)
			return null;
		
		// If current is absent, the -1 index increments to 0, so the search starts at the front.
		// As above, a living character guarantees the loop ends.
		var currentIndex = _characters.FindIndex(character => current == character);
		CharacterEntity result;
		do
			{
			if(++currentIndex > _characters.Count-1)
				currentIndex = 0;
			
			result = _characters[currentIndex];
			}
		while(result._IsDead);

		return result;
		}

	public void  AutoScrollCamToCharacter(CharacterEntity character, float duration = -1.0f)
		{
		if(character == null)
			{
			TPDebug.LogError("Can't AutoScrollCamToCharacter if target is null! Aborting...", null);
			return;
			}

		// Inactive characters are skipped without logging.
		if(!character.gameObject.activeInHierarchy)
			return;

		StartCoroutine(character.AutoScrollCamTo(duration));
		}
	
	public void  AutoScrollCamToCharacter(int index, float duration = -1.0f)
		{
		if(index < 0 || index >= _characters.Count)
			{
			TPDebug.LogError("Can't AutoScrollCamToCharacter if index is out of bounds! Aborting...", null);
			return;
			}

		AutoScrollCamToCharacter(_characters[index], duration);
		}

	public void  FocusCharacter(int index)
		{
		if(index < 0 || index >= _characters.Count)
			{
			TPDebug.LogError("Can't FocusCharacter if index is out of bounds! Aborting...", null);
			return;
			}
		
		if(_characters[index] == null || _characters[index]._IsDead) return;

		// An open character sheet takes precedence over the inventory. The camera scrolls only
		// when neither popup is visible.
		if(Logic.Get().PopupsRef.CharacterSheetPopup._Visible)
			Logic.Get().PopupsRef.CharacterSheetPopup.SetCharacter(_characters[index]);
		else if(Logic.Get().PopupsRef.InventoryPopup._Visible)
			Logic.Get().PopupsRef.InventoryPopup.SetContent(_characters[index]);
		else
			AutoScrollCamToCharacter(index);
		}

	public int  _NbCharactersAlive
		{
		get
			{
			int result = 0;
			for(int i=0; i < _characters.Count; i++)
				{
				if(!_characters[i]._IsDead)
					result++;
				}

			return result;
			}
		}

	public bool  _NeedFinalizingDeaths {  get { return _unfinalizedDeadCharacters.Count > 0; } }
	public bool  _IsFinalizingDeaths {  get { return _finalizingDeathsCoroutine != null; } }
	public void AddToUnfinalizedDeadCharacters(CharacterEntity character)
		{
		// Duplicates are ignored, so each death is finalized once.
		if(character == null || _unfinalizedDeadCharacters.Contains(character))
			return;

		if(_extendedDebug.Logs) UnityEngine.Debug.Log("Now waiting for death", character);
		_unfinalizedDeadCharacters.Add(character);
		}
	
	public Coroutine  FinalizeAllCharactersDeath()
		{
		return StartCoroutine(FinalizeAllCharactersDeathCoroutine());
		}
	
	protected IEnumerator  FinalizeAllCharactersDeathCoroutine()
		{
		// Waits for any running finalization, whether started here or by
		// TryFinalizeCharacterDeath.
		yield return new WaitWhile( () => _IsFinalizingDeaths );
		
		// While a dialogue is visible nothing is finalized, and the deaths stay queued for a later
		// call.
		if(_unfinalizedDeadCharacters.Count > 0 && !TPSingleton<Logic>.Get().PopupsRef.DialoguePopup._Visible)
			{
			_finalizingDeathsCoroutine = StartCoroutine(FinalizeDeathsCoroutine());
			yield return _finalizingDeathsCoroutine;

			_finalizingDeathsCoroutine = null;
			}
		}
	
	public IEnumerator  TryFinalizeCharacterDeath(CharacterEntity character)
		{
		if(character != null && !TPSingleton<Logic>.Get().PopupsRef.DialoguePopup._Visible)
			{
			if(_finalizingDeathsCoroutine != null)
				{
				Debug.Log("FinalizeCharacterDeathIfNeeded() => Already one being handled. Waiting for my turn..", character);
				}

			yield return new WaitWhile(() => _IsFinalizingDeaths);
			// The index is looked up after waiting, because the queue may have shrunk meanwhile.
			var i = _unfinalizedDeadCharacters.FindIndex(c => c == character);
			if(i >= 0)
				{
				if(_extendedDebug.Logs) TPDebug.Log("FinalizeCharacterDeathIfNeeded() => It's my turn! ", character);

				_finalizingDeathsCoroutine = StartCoroutine(FinalizeDeathCoroutine(i));
				yield return _finalizingDeathsCoroutine;
				
				_finalizingDeathsCoroutine = null;
				}
			else
				Debug.Log("not waiting for death!", character);
			}
		}

	
	private IEnumerator  FinalizeDeathsCoroutine()
		{
		while(_unfinalizedDeadCharacters.Count > 0)
			{
			// Always uses index 0. Every in-range branch of FinalizeDeathCoroutine removes that
			// entry, so the queue shrinks on each pass.
			yield return FinalizeDeathCoroutine(0);
			}
		}

	private IEnumerator  FinalizeDeathCoroutine(int index)
		{
		// index is wrong?
		if(index < 0 || index >= _unfinalizedDeadCharacters.Count)
			{
			UnityEngine.Debug.LogError("index out of _charactersWaitingForDeath bounds - SHOULD NOT HAPPEN - CHECK THE CODE", this);
			}
		// null ref
		else if(_unfinalizedDeadCharacters[index] == null)
			{
			UnityEngine.Debug.LogErrorFormat(this, "null reference at index {0} of _charactersWaitingForDeath - SHOULD NOT HAPPEN - CHECK THE CODE", index);
			_unfinalizedDeadCharacters.RemoveAt(index);
			}
		// character is already done?
		else if(_unfinalizedDeadCharacters[index]._IsDeathFinalized)
			{
			UnityEngine.Debug.LogErrorFormat(this, "{0} death is already finalized, but it is still in _charactersWaitingForDeath - SHOULD NOT HAPPEN - CHECK THE CODE", _unfinalizedDeadCharacters[index]);
			_unfinalizedDeadCharacters.RemoveAt(index);
			}
		else
			{
			if(_extendedDebug.Logs) TPDebug.Log("FinalizeDeathCoroutine", _unfinalizedDeadCharacters[index]);
			
			// should trigger gameover ?
			CharacterEntity character = _unfinalizedDeadCharacters[index];
			// Removed before the death coroutine runs, so the gameover check below sees the
			// remaining count.
			_unfinalizedDeadCharacters.RemoveAt(index);
			// Only sets the gameover info; the actual GameOver call waits until the queue is
			// empty.
			if(character._MainCharacter && Logic.Get().CustomDebug.GameOverWhenMainCharacterDie)
				{
				Logic.Get().GameOverInfos = DataGameOverInfos.CreateMainCharacterDeadGameOverInfos(DayManager.Get()._DayNumber, character.name);
				}
			
			// fire event
			yield return character.OnDeathCoroutine();

			// and check for gameover if needed
			if(_unfinalizedDeadCharacters.Count == 0 && Logic.Get()._GameIsOver)
				Logic.Get().GameOver(1.0f);
			}
		}

	
	
	// swap all slots to 'FireCamp', in case I need to save them for later/putting back
	public void BackupAllSlotsAndGoToFireCamp(bool restore)
		{
		// Is null if the entity is not a NightFireCampEntity.
		var fireCamp = Logic.Get().CampRoom.GetCampEntity("NightFireCamp") as NightFireCampEntity;

		// Works on a copy so the shuffle does not reorder the roster that the index-based
		// accessors use.
		var characters = new List<CharacterEntity>(_characters);
		if(!restore)
			TP.Shuffle(characters);

		// swap
		for(int i=0; i < characters.Count; i++)
			{
			if(characters[i]._IsDead)
				continue;
			
			if(restore)
				{
				characters[i].BackupCampEntitySlot(restore:true);
				}
			else
				{
				characters[i].BackupCampEntitySlot(restore:false);
				fireCamp.PlaceCharacterInFirstSlotAvailable(characters[i]);
				}
			}
		}
	
	public void  PrepareAllForFoodSharing(bool start)
		{
		for(int i=0; i < _characters.Count; i++)
			{
			_characters[i].PrepareForFoodSharing(start);
			}
		}
	
	public float GetStateAverageValueFromId(string id)
		{
		// Returns -1 when nobody is alive, without logging.
		if(_NbCharactersAlive == 0)
			return -1.0f;

		float result = 0.0f;
		for(int i=0; i < _characters.Count; i++)
			{
			if(!_characters[i]._IsDead)
				result += _characters[i].GetStateValueFromId(id);
			}
		
		// Averaged over living characters only. If every living character returns -1 for an
		// unknown id, the average is exactly -1 and gets logged. Example: three living characters
		// each return -1, giving -3 / 3 = -1.
		result /= _NbCharactersAlive;

		if(result == -1.0f)
			{
			TPDebug.LogError(string.Format("GetStateAverageValueFromId() => id \"{0}\" not found!", id), null);
			}

		return result;
		}

	#endregion //Accessors



	#region debug
	
	protected override void DebugInputs()
		{
		base.DebugInputs();
		}
	
	
	[ContextMenu("Give Random Characters")]
	public void DBG_RandomCharacters()
		{
		var charactersOrder = new List<string> {"Angelico", "Cisse", "Eustache", "Gudrun", "Knut", "LadyTomoe", "Parvaneh", "Shanaw", "Solveig", "Yaghoub"};

		foreach(var id in charactersOrder)
			{
			// Absent or dead ids yield null, which RemoveCharacter ignores.
			RemoveCharacter(GetCharacter(id, true));
			}
		// Refills up to the capacity at the table's highest threshold. Each id is removed after
		// use, so no character is added twice.
		while(_NbCharactersAlive < _MaxNbCharactersTable.GetIntForValue(_MaxNbCharactersTable._MaxThresholdValue))
			{
			var id = TP.RandomElement(charactersOrder);
			AddCharacter(id, null);
			charactersOrder.Remove(id);
			}
		}

	public void DBG_AddToAllSkillsValuesForAllCharacters(float offset)
		{
		foreach(var c in _characters)
			{
			if(c == null) continue;
			
			c.DBG_AddToAllSkillsValues(offset);
			}
		}
	
	#endregion //debug
}
