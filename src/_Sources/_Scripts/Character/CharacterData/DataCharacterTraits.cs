/*
 * Picks trait IDs from serialized pools. Starting traits are the fixed list plus up to two random
 * picks from a copy of the random pool. Level-up choices come from a working copy of the level-up
 * pool, which OnEnable rebuilds. That selection is cached until ResetSelection clears it,
 * LoadLevelUpTraitsSelection replaces it with given names, and RemoveLevelUpTraits drops chosen
 * IDs from the working copy so later draws skip them. Both draws swap each pick to the end of the
 * list so it cannot be drawn twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataCharacterTraits : ScriptableObject {

    [SerializeField]
    private List<string> _definedInitialTraits;

    [SerializeField]
    private List<string> _randomInitialTraitsPool;

    private const int RandomTraitsNumber = 2;

    [SerializeField]
    private List<string> _levelUpTraitsPool;

    private List<string> _currentLevelUpTraitsPool;

    private string[] _levelUpTraitsSelection;

    public List<string> GetStartingTraits() {
        List<string> resultList = new List<string>( _definedInitialTraits );
        List<string> copyPool = new List<string>( _randomInitialTraitsPool );

        for ( int i = 0; i < RandomTraitsNumber; i++ ) {

            // Stops early when the pool holds fewer entries than RandomTraitsNumber, so an empty
            // pool yields only the defined traits.
            if ( copyPool.Count - i <= 0 ) {
                return resultList;
            }

            // The integer Random.Range excludes its max, so only the first Count - i entries,
            // those not yet drawn, can be picked. Example: with 5 entries and i = 1 the index is 0
            // to 3, because index 4 holds the first pick.
            int rand = UnityEngine.Random.Range( 0, copyPool.Count - i );

            resultList.Add( copyPool[rand] );

            TPHelpers.Swap( copyPool, rand, copyPool.Count - (i + 1) );
        }
        return resultList;
    }

    private void OnEnable() {
        // Works on a copy, so removals during play never change the serialized pool.
        _currentLevelUpTraitsPool = new List<string>( _levelUpTraitsPool );
        _levelUpTraitsSelection = null;
    }

    public string[] GetLevelUpTraitsSelection( int traitsNumber ) {
        if ( _levelUpTraitsSelection == null ) {
            // Length is capped at the pool size. Example: with 3 entries left and traitsNumber 4
            // the array has 3 slots, and the loop breaks at i = 3 before indexing past it.
            _levelUpTraitsSelection = new string[Mathf.Min( traitsNumber, _currentLevelUpTraitsPool.Count )];

            for(int i = 0; i < traitsNumber; i++) {
                // break if not enough different traits left
                if(_currentLevelUpTraitsPool.Count - i <= 0) {
                    break;
                }

                int rand = UnityEngine.Random.Range( 0, _currentLevelUpTraitsPool.Count - i );
                _levelUpTraitsSelection[i] = _currentLevelUpTraitsPool[rand];

                // swap random string at the end of _levelUpTraits
                TPHelpers.Swap( _currentLevelUpTraitsPool, rand, _currentLevelUpTraitsPool.Count - (i + 1) );
            }
        }

        return _levelUpTraitsSelection;
    }

    public void LoadLevelUpTraitsSelection(string[] traits) {
        _levelUpTraitsSelection = traits;
    }

    public void RemoveLevelUpTraits(string[] traitsNames) {
        for(int i = 0; i < traitsNames.Length; i++) {
            _currentLevelUpTraitsPool.Remove( traitsNames[i] );
        }
    }

    public void ResetSelection() {
        _levelUpTraitsSelection = null;
    }
}
