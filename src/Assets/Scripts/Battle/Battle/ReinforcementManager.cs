/*
 * Spawns reinforcements for one caller character from a table of character ids, using three
 * countdown slots. Init reads the caller's passive flags, loads the id table from Resources and
 * arms the initial delays. OnCharacterDeath arms one idle slot with the spawn delay. Execute runs
 * as a coroutine: it ticks the slots and spawns at most one character per call into the caller's
 * back row. A slot holding -1 is idle, a positive value is counting down, and 0 means ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Debug = TPDebug;

namespace ObdeVo.Battle
{
    public class ReinforcementManager
    {
        #region Members
        /// <summary>
        /// Ids still available to spawn; each spawned id is removed, so an id listed once spawns at
        /// most once.
        /// </summary>
        protected List<string> _reinforcementTable;

        protected BattleCharacter _reinforcementCaller;

        /// <summary>
        /// Value given to a slot on each death; it stays at -1 when the caller has no delay flag,
        /// and then the slot stays idle.
        /// </summary>
        protected int _spawnDelay = -1;

        protected int[] _counters = new int[]{ -1, -1, -1 };
        #endregion

        #region Getters/Setters


        /// <summary>
        /// Also serves as the liveness check: it turns false once the caller dies, and from then on
        /// Execute and OnCharacterDeath do nothing.
        /// </summary>
        public bool _Initialized
        {
            get { return _reinforcementCaller != null; }
        }
        #endregion

        public bool Init(BattleCharacter character)
        {
            if(!_Initialized && character != null && character._Passive != null && character._BattleGround != null)
            {
                // Search if character has reinforcement_table flag
                DataBattlePassive.StringFlag table = character._Passive.GetStringFlag(E_BattlePassiveFlagID.Reinforcement_Table);
                if(table != null)
                {
                    // Get the DataStringTable referenced by reinforcement_table flag
                    DataStringTable data = Resources.Load<DataStringTable>(table._Value);
                    if(data != null)
                    {
                        _reinforcementTable = new List<string>(data._Strings);

                        DataBattlePassive.NumericFlag delay = character._Passive.GetNumericFlag(E_BattlePassiveFlagID.Reinforcement_Delay);
                        if(delay != null)
                        {
                            _spawnDelay = (int)delay._Value;
                        }

                        // Get the initial delay if there is one
                        delay = character._Passive.GetNumericFlag(E_BattlePassiveFlagID.Reinforcement_InitialDelay);
                        if(delay != null)
                        {
                            // Only slots at or above the current character count get the initial
                            // delay: with one character on the ground, slots 1 and 2 start
                            // counting and slot 0 stays idle.
                            for(int i = character._BattleGround._Characters.Count; i < _counters.Length; i++)
                            {
                                _counters[i] = (int)delay._Value;
                            }
                        }

                        _reinforcementCaller = character;
                    }
                }
            }

            return false;
        }

        #region Execution
        public IEnumerator Execute()
        {
            if(_Initialized && _reinforcementTable.Count > 0)
            {
                // Decrement all counters
                for(int i = 0; i < _counters.Length; i++)
                {
                    if(_counters[i] > 0)
                    {
                        _counters[i] -= 1;
                    }
                }

                // Try to find a row available to place a character
                for(int rowId = 0; rowId < _counters.Length; rowId++)
                {
                    // The first ready slot wins and is set back to idle before the spawn. Because
                    // ticking comes first, a delay of 2 armed by a death spawns during the second
                    // Execute after that death.
                    if(_counters[rowId] == 0)
                    {
                        _counters[rowId] = -1;

                        // Select and remove a character id
                        string characterID = TPHelpers.RandomElement(_reinforcementTable);
                        _reinforcementTable.Remove(characterID);

                        // Spawn it and stop the process
                        yield return TPSingleton<BattleManager>.Get().SpawnCharacter(characterID, _reinforcementCaller._BattleGround, E_BattleRow.Back);

                        yield break;
                    }
                }
            }
        }
        #endregion



        #region Callbacks
        public void OnCharacterDeath(BattleCharacter deadCharacter)
        {
            // Remove reference to dead character
            if(deadCharacter == _reinforcementCaller)
            {
                _reinforcementCaller = null;
            }

            if(_Initialized && _reinforcementTable.Count > 0)
            {
                // Reset first counter available
                for(int i = 0; i < _counters.Length; i++)
                {
                    // Only idle slots are re-armed, so slots already counting keep their timer;
                    // with all three busy the death arms nothing. A spawn delay of 0 spawns on the
                    // next Execute, as only positive values are ticked.
                    if(_counters[i] < 0)
                    {
                        _counters[i] = _spawnDelay;

                        return;
                    }
                }
            }     
        }
        #endregion
    }
}
