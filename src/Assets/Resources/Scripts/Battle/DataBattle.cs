/*
 * Describes one battle setup: the characters on each side, possible loot for victory and defeat,
 * flags to set on each outcome, weather, time of day, a game-over switch and a wound damage cap.
 * Setup methods return the same instance so calls can be chained, and each player-2 character
 * added also appends that character's loot to the victory loot. After the battle, ComputeLoot
 * rolls every PossibleLoot of the chosen outcome once and merges the results by item ID.
 * PossibleLoot_Unique rolls a quantity in a range, while PossibleLoot_Or rolls one of its loots
 * picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdeVo.Battle
{
	[System.Serializable]
	public class DataBattle
	{
		/// <summary>
		/// Both rosters are capped by DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER in
		/// AddPlayerCharacter; the public getters hand out these same list instances.
		/// </summary>
		protected List<DataBattleCharacterInfos> _player1Characters = new List<DataBattleCharacterInfos>();
		protected List<DataBattleCharacterInfos> _player2Characters = new List<DataBattleCharacterInfos>();
		
		/// <summary>
		/// Rolled by ComputeLoot; the Add methods rebuild a list that is null, and ShallowCopy
		/// keeps null as null.
		/// </summary>
		protected List<PossibleLoot> _victoryLoot = new List<PossibleLoot>();
		protected List<PossibleLoot> _defeatLoot = new List<PossibleLoot>();
		
		/// <summary>
		/// Flag ID to value for each outcome; adding the same flag ID twice keeps the last value.
		/// </summary>
		protected Dictionary<string, bool> _victoryFlags = new Dictionary<string, bool>();
		protected Dictionary<string, bool> _defeatFlags = new Dictionary<string, bool>();
		
		protected E_Weather _weather;
		
		protected int _timeOfDay;
		
		protected bool _triggerGameOver;
		
		/// <summary>
		/// Stays at 10 unless SetMaxLethalDamageForWounds is called, which stores its argument
		/// without clamping.
		/// </summary>
		protected int _maxLethalDamageForWounds = 10;
		
		
		
		public List<DataBattleCharacterInfos> _Player1Characters { get { return _player1Characters; } }
		
		public List<DataBattleCharacterInfos> _Player2Characters { get { return _player2Characters; } }
		
		public Dictionary<string, bool> _VictoryFlags { get { return _victoryFlags; } }
		
		public Dictionary<string, bool> _DefeatFlags { get { return _defeatFlags; } }
		
		public E_Weather _Weather { get { return _weather; } }
		
		public int _TimeOfDay { get { return _timeOfDay; } }
		
		/// <summary>
		/// True once SetTriggerGameOver has run; nothing in this class sets it back to false.
		/// </summary>
		public bool _Final { get { return _triggerGameOver; } }
		
		public int _MaxLethalDamageForWounds { get { return _maxLethalDamageForWounds; } }
		
		
		
		/// <summary>
		/// Rolls each possible loot of the chosen outcome once and sums the quantities of entries
		/// sharing an ItemId. Example: loot A rolling 2 of an item and loot B rolling 3 of the same
		/// item yield one entry with Quantity 5. An empty loot list yields an empty result. The
		/// first entry for each item is kept and its Quantity is changed in place.
		/// </summary>
		public List<DataInventoryEntry> ComputeLoot(bool victory, int looterQuantity)
		{
			List<DataInventoryEntry> loot = new List<DataInventoryEntry>();
			
			List<PossibleLoot> possibleLoots = victory ? _victoryLoot : _defeatLoot;
			
			for (int i = 0; i < possibleLoots.Count; i++)
			{
				DataInventoryEntry entry = possibleLoots[i].Compute(looterQuantity);
				
				// j is declared outside the loop so that j equal to loot.Count afterwards means no
				// entry with this ItemId was found.
				int j = 0;
				
				for (; j < loot.Count; j++)
				{
					if (loot[j].ItemId == entry.ItemId)
					{
						loot[j].Quantity = loot[j].Quantity + entry.Quantity;
						
						break;
					}
				}
				
				if (j == loot.Count)
				{
					loot.Add(entry);
				}
			}
			
			return loot;
		}
		
		/// <summary>
		/// Player 1 defaults to rejecting a duplicate character ID, while the player 2 overloads
		/// default to allowing duplicates.
		/// </summary>
		public DataBattle AddPlayer1Character(string characterResourcePath, bool assureUnicity = true)
		{
			return AddPlayerCharacter(true, new DataBattleCharacterInfos(characterResourcePath), assureUnicity);
		}
		
		public DataBattle AddPlayer1Character(DataBattleCharacterInfos character, bool assureUnicity = true)
		{
			return AddPlayerCharacter(true, character, assureUnicity);
		}
		
		public DataBattle AddPlayer2Character(string characterResourcePath, bool assureUnicity = false)
		{
			return AddPlayerCharacter(false, new DataBattleCharacterInfos(characterResourcePath), assureUnicity);
		}
		
		public DataBattle AddPlayer2Character(DataBattleCharacterInfos character, bool assureUnicity = false)
		{
			return AddPlayerCharacter(false, character, assureUnicity);
		}
		
		/// <summary>
		/// Replaces the whole victory list with a copy of the arguments; a null array leaves it
		/// unchanged, and calling with no arguments empties it, which also drops loot added earlier
		/// by AddPlayer2Character.
		/// </summary>
		public DataBattle OverrideVictoryLoot(params PossibleLoot[] possibleLoots)
		{
			if (possibleLoots != null)
			{
				_victoryLoot = new List<PossibleLoot>(possibleLoots);
			}
			
			return this;
		}
		
		/// <summary>
		/// Appends to the existing list instead of replacing it.
		/// </summary>
		public DataBattle AddVictoryLoot(params PossibleLoot[] possibleLoots)
		{
			if (possibleLoots != null)
			{
				if (_victoryLoot == null)
				{
					_victoryLoot = new List<PossibleLoot>(possibleLoots);
				}
				else
				{
					_victoryLoot.AddRange(possibleLoots);
				}
			}
			
			return this;
		}
		
		public DataBattle OverrideDefeatLoot(params PossibleLoot[] possibleLoots)
		{
			if (possibleLoots != null)
			{
				_defeatLoot = new List<PossibleLoot>(possibleLoots);
			}
			
			return this;
		}
		
		public DataBattle AddDefeatLoot(params PossibleLoot[] possibleLoots)
		{
			if (possibleLoots != null)
			{
				if (_defeatLoot == null)
				{
					_defeatLoot = new List<PossibleLoot>(possibleLoots);
				}
				else
				{
					_defeatLoot.AddRange(possibleLoots);
				}
			}
			
			return this;
		}
		
		/// <summary>
		/// Overwrites any value already stored for flagID.
		/// </summary>
		public DataBattle AddVictoryFlag(string flagID, bool value)
		{
			_victoryFlags[flagID] = value;
			
			return this;
		}
		
		public DataBattle AddDefeatFlag(string flagID, bool value)
		{
			_defeatFlags[flagID] = value;
			
			return this;
		}
		
		public DataBattle SetTriggerGameOver()
		{
			_triggerGameOver = true;
			
			return this;
		}
		
		public DataBattle SetMaxLethalDamageForWounds(int maxLethalDamageForWounds)
		{
			_maxLethalDamageForWounds = maxLethalDamageForWounds;
			
			return this;
		}
		
		/// <summary>
		/// Unlike the other setters this returns nothing, so it cannot sit inside a call chain.
		/// </summary>
		public void SetWeatherData(E_Weather weather, int timeOfDay)
		{
			_weather = weather;
			_timeOfDay = timeOfDay;
		}
		
		/// <summary>
		/// Copies the lists and dictionaries, so adding to the copy leaves the source unchanged,
		/// but the character infos and PossibleLoot objects inside them are shared.
		/// </summary>
		public DataBattle ShallowCopy()
		{
			return new DataBattle()
			{
				_player1Characters = new List<DataBattleCharacterInfos>(_player1Characters),
				_player2Characters = new List<DataBattleCharacterInfos>(_player2Characters),
				_victoryLoot = _victoryLoot == null ? null : new List<PossibleLoot>(_victoryLoot),
				_defeatLoot = _defeatLoot == null ? null : new List<PossibleLoot>(_defeatLoot),
				_victoryFlags = new Dictionary<string, bool>(_victoryFlags),
				_defeatFlags = new Dictionary<string, bool>(_defeatFlags),
				_weather = _weather,
				_timeOfDay = _timeOfDay,
				_triggerGameOver = _triggerGameOver,
				_maxLethalDamageForWounds = _maxLethalDamageForWounds
			};
		}
		
		/// <summary>
		/// Adds the character if the roster is below the cap and, with assureUnicity, no character
		/// has the same _CharacterID; otherwise it logs an error and leaves the roster unchanged.
		/// It returns this in every case, so a chain continues after a rejected add.
		/// </summary>
		protected DataBattle AddPlayerCharacter(bool player1, DataBattleCharacterInfos character, bool assureUnicity = false)
		{
			List<DataBattleCharacterInfos> characters = player1 ? _player1Characters : _player2Characters;
			
			if (characters.Count < DataLookupBattle.__BATTLEGROUND_MAX_CHARACTER)
			{
				if (!assureUnicity || characters.FindIndex(x => x._CharacterID == character._CharacterID) == -1)
				{
					characters.Add(character);
					
					// Each enemy added contributes its own loot table to the victory loot.
					if (!player1)
					{
						AddVictoryLoot(DataBattleCharactersLoots.GetLoot(character._CharacterID));
					}
				}
				else
				{
					Debug.LogErrorFormat("player {0} battleground already countain {1}, and assureUnicity is on", player1 ? 1 : 2, character._CharacterID);
				}
			}
			else
			{
				Debug.LogErrorFormat("cannot add {0}, player {1} battleground is full", character._CharacterID, player1 ? 1 : 2);
			}
			
			return this;
		}
	}
	
	
	[System.Serializable]
	public abstract class PossibleLoot
	{
		public abstract DataInventoryEntry Compute(int looterQuantity);
	}
	
	[System.Serializable]
	public class PossibleLoot_Unique : PossibleLoot
	{
		/// <summary>
		/// x and y are the float bounds passed to Random.Range in Compute.
		/// </summary>
		[SerializeField]
		protected Vector2 _quantityRange;
		
		[SerializeField]
		protected string _itemID;
		
		/// <summary>
		/// The constructor assigns this field, and its default argument of false overrides this
		/// initializer.
		/// </summary>
		[SerializeField]
		protected bool _looterOnly = true;
		
		
		
		public PossibleLoot_Unique(string itemID, Vector2 quantityRange, bool looterOnly = false)
		{
			_itemID = itemID;
			_quantityRange = quantityRange;
			_looterOnly = looterOnly;
		}
		
		/// <summary>
		/// The quantity is Random.Range(x, y), multiplied by looterQuantity when _looterOnly is
		/// set, then rounded. Example: with range (1, 3), looterQuantity 2 and _looterOnly true the
		/// result lies from 2 to 6; with _looterOnly false it lies from 1 to 3.
		/// </summary>
		public override DataInventoryEntry Compute(int looterQuantity)
		{
			return new DataInventoryEntry(_itemID, Mathf.RoundToInt((_looterOnly ? (looterQuantity) : 1) * Random.Range(_quantityRange.x, _quantityRange.y)));
		}
	}
	
	[System.Serializable]
	public class PossibleLoot_Or : PossibleLoot
	{
		[SerializeField]
		protected PossibleLoot[] _loots;
		
		
		
		public PossibleLoot_Or(params PossibleLoot[] loots)
		{
			_loots = loots;
		}
		
		/// <summary>
		/// Only the picked loot is rolled, so the other loots contribute nothing to this result.
		/// </summary>
		public override DataInventoryEntry Compute(int looterQuantity)
		{
			return TPHelpers.RandomElement(_loots).Compute(looterQuantity);
		}
	}
}
