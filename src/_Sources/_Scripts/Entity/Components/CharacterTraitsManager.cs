/*
 * Tracks a character's active traits grouped by trait type and keeps its saved data in step.
 * AddTrait and LoadTrait both go through DoAddTrait, which looks up the trait data and refuses a
 * second copy of a non-stackable trait. While UpdateTraits runs, DoAddTrait queues new traits in a
 * delayed list that is merged after the daily pass, during which durations count down and expired
 * traits end. The getters fold every trait into one value: skill modifiers and night offsets are
 * summed, while XP, state and opinion multipliers are multiplied starting from 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterTraitsManager {

    /// <summary>
    /// Owning character, set by Init; adding, loading, removing and updating traits all dereference
    /// it, so Init must come first.
    /// </summary>
    protected CharacterEntity _character;

    protected Dictionary<E_TraitType, List<CharacterTrait>> _traits = new Dictionary<E_TraitType, List<CharacterTrait>>();
    protected List<CharacterTrait> _delayedTraits = new List<CharacterTrait>(); // traits added during day cycle are delayed
    /// <summary>
    /// True only while UpdateTraits enumerates the dictionary. DoAddTrait checks it and neither
    /// creates type lists nor appends to them then, since adding a dictionary key during a foreach
    /// would throw.
    /// </summary>
    protected bool _updating;
    /// <summary>
    /// Net count of bad traits added minus bad traits removed, tracked only while the Steam stats
    /// singleton exists; starts at 0 for every new manager.
    /// </summary>
    protected int _negativeTraitsCount;

    public Dictionary<E_TraitType, List<CharacterTrait>> _Traits {
        get {
            return _traits;
        }
    }

    public bool _Updating {
        get {
            return _updating;
        }
    }

    public void Init( CharacterEntity character ) {
        _character = character;
    }

    /// <summary>
    /// Adds a newly gained trait and, on success, records it in saved data with its duration and
    /// updates statistics. Returns null if the ID is unknown or a non-stackable copy is already
    /// present.
    /// </summary>
    public CharacterTrait AddTrait( string traitID ) {
        CharacterTrait newTrait = DoAddTrait( traitID, false );

        // update saved data and statistics if addition was successful
        if ( newTrait != null ) {
            _character._SavedData.AddTrait( newTrait._Data._ID, newTrait.DurationLeft );
            // Dehydration is left out of the total count, while diseases and wounds also raise
            // their own counters.
            if ( newTrait._Data._Type != E_TraitType.Dehydration ) {
                _character._SavedData.Statistics.TotalTraitsCount++;
            }
            if ( newTrait._Data._Type == E_TraitType.Diseases ) {
                _character._SavedData.Statistics.DiseasesCount++;
            }
            else if ( newTrait._Data._Type == E_TraitType.Wounds ) {
                _character._SavedData.Statistics.WoundsCount++;
            }
        }

        return newTrait;
    }

    /// <summary>
    /// Restores a saved trait: nothing is written back to saved data or statistics. Its duration is
    /// overwritten with the saved value, and it is marked as already seen.
    /// </summary>
    public CharacterTrait LoadTrait( string traitID, int duration ) {
        CharacterTrait newTrait = DoAddTrait( traitID, true );

        // simply update duration left and mark already seen
        if ( newTrait != null ) {
            newTrait.DurationLeft = duration;
            newTrait.AlreadySeen = true;
        }

        return newTrait;
    }

    /// <summary>
    /// Removes the first trait with this ID found across the type lists; for a stacked trait only
    /// one copy goes. Returns the removed trait, or null with a warning if none matches.
    /// </summary>
    public CharacterTrait RemoveTrait( string traitID, bool dontChain = false ) {
        // find the trait
        foreach ( var traitsOfType in _traits ) {
            int index = traitsOfType.Value.FindIndex( trait => trait._Data._ID == traitID );
            if ( index >= 0 ) {
                if ( !dontChain ) {
                    // Chain is called while the trait is still in its list, before RemoveTraitAt
                    // destroys it.
                    traitsOfType.Value[index].Chain( E_TraitEvent.Removed );
                }
                TPDebug.Log( string.Format( "Trait \"{0}\" removed (chain? {1}).", traitID, !dontChain ), _character );
                return RemoveTraitAt( traitsOfType.Key, index );
            }
        }

        TPDebug.LogWarning( string.Format( "TraitsManager.RemoveTrait() => Trait \"{0}\" not found on {1}", traitID, this._character.name ), this._character );
        return null;
    }

    /// <summary>
    /// Returns the first match in dictionary enumeration order; with stacked copies only one of
    /// them is returned.
    /// </summary>
    public CharacterTrait GetTrait( string traitID ) {
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                if ( trait._Data._ID == traitID )
                    return trait;
            }
        }

        return null;
    }

    public bool HasAtLeastOneTraitOfType( E_TraitType type ) {
        return _traits.ContainsKey( type ) && _traits[type] != null && _traits[type].Count >= 1;
    }

    /// <summary>
    /// Daily pass. Returns true if any trait expired, or if any remaining trait's DayFinished chain
    /// returned true. Traits queued in the delayed list during the pass are merged at the end.
    /// </summary>
    public bool UpdateTraits() {
        _updating = true;
        bool traitEnded = false;

        foreach ( var traitsOfType in _traits ) {
            // since we need to remove traits, start from traits count - 1, and go to 0
            for ( int i = traitsOfType.Value.Count - 1; i >= 0; i-- ) {
                // A negative DurationLeft is never counted down and so never reaches 0 here; such
                // a trait lasts until removed explicitly. Example: 1 becomes 0 and the trait ends
                // this pass, 3 becomes 2 and it stays. Saved data receives both the old and the
                // new duration.
                if ( traitsOfType.Value[i].DurationLeft >= 0 ) {
                    traitsOfType.Value[i].DurationLeft--;

                    _character._SavedData.UpdateTrait( traitsOfType.Value[i]._Data._ID, traitsOfType.Value[i].DurationLeft + 1, traitsOfType.Value[i].DurationLeft );
                }

                // An expiring trait is logged, chained with TraitEnd, then removed. The backward
                // loop keeps the remaining indices valid after RemoveAt.
                if ( traitsOfType.Value[i].DurationLeft == 0 ) {
                    TPSingleton<EffectsLog>.Get().AddDynamicLogEntry( new DLE_AddTrait( traitsOfType.Value[i], false ) );
                    traitsOfType.Value[i].Chain( E_TraitEvent.TraitEnd );
                    RemoveTraitAt( traitsOfType.Key, i );
                    traitEnded = true;
                }
                else {
                    // OR-ing keeps traitEnded true once any chain has reported true.
                    traitEnded |= traitsOfType.Value[i].Chain( E_TraitEvent.DayFinished ); // chain that day has finished
                }
            }
        }

        // Cleared before the merge so that later additions go straight into the lists again.
        _updating = false;

        // add delayed traits
        for ( int i = 0; i < _delayedTraits.Count; i++ ) {
            // Delayed traits skipped this pass's countdown; a type list is created here if the
            // trait's type had none, since DoAddTrait doesn't create one during an update.
            if ( !_traits.ContainsKey( _delayedTraits[i]._Data._Type ) || _traits[_delayedTraits[i]._Data._Type] == null ) {
                _traits[_delayedTraits[i]._Data._Type] = new List<CharacterTrait>();
            }
            _traits[_delayedTraits[i]._Data._Type].Add( _delayedTraits[i] );
        }
        _delayedTraits.Clear();

        return traitEnded;
    }

    //--------------------------
    // Data getters
    //--------------------------

    /// <summary>
    /// Gives cumulated skill modifications aggregated from all traits
    /// </summary>
    /// <param name="skillID">Skill ID</param>
    /// <returns></returns>
    public int GetSkillModifier( string skillID ) {
        // Plain sum over all traits, e.g. +5 and -3 give +2; 0 when there are no traits.
        int result = 0;

        // aggregate skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result += trait.GetSkillModifier( skillID );
            }
        }

        return result;
    }

    /// <summary>
    /// Same sum, also collecting the traits whose modifier is nonzero; zero modifiers don't change
    /// the sum, so the result matches the overload above.
    /// </summary>
    public int GetSkillModifier( string skillID, out List<CharacterTrait> concernedTraits ) {
        concernedTraits = new List<CharacterTrait>();
        int result = 0;

        // aggregate skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                int newModifier = trait.GetSkillModifier( skillID );
                if ( newModifier != 0 ) {
                    result += newModifier;
                    concernedTraits.Add( trait );
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Gives cumulated XP gain multiplication aggregated from all traits
    /// </summary>
    /// <param name="skillID">Skill ID</param>
    /// <returns></returns>
    public float GetXPGainMultiplier( string skillID = "" ) {
        // Product over all traits starting at 1, e.g. 1.5 and 0.5 give 0.75; with no traits the
        // result is 1. The skill ID, empty by default, is passed to every trait unchanged.
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result *= trait.GetXPGainMultiplier( skillID );
            }
        }

        return result;
    }


    /// <summary>
    /// Same product, collecting only traits whose factor is not exactly 1, since a factor of 1
    /// leaves the product unchanged.
    /// </summary>
    public float GetXPGainMultiplier( out List<CharacterTrait> concernedTraits, string skillID = "" ) {
        concernedTraits = new List<CharacterTrait>();
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                float newModifier = trait.GetXPGainMultiplier( skillID );
                if ( newModifier != 1f ) {
                    result *= newModifier;
                    concernedTraits.Add( trait );
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Category-level counterpart: each trait's category XP factor is multiplied in, and factors
    /// other than 1 are collected.
    /// </summary>
    public float GetSkillCategoryXPGainMultiplier( out List<CharacterTrait> concernedTraits, string skillCategoryID = "" ) {
        concernedTraits = new List<CharacterTrait>();
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                float newModifier = trait.GetSkillCategoryXPGainMultiplier( skillCategoryID );
                if ( newModifier != 1f ) {
                    result *= newModifier;
                    concernedTraits.Add( trait );
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gives cumulated state gain multiplication aggregated from all traits
    /// </summary>
    /// <param name="stateID">State ID</param>
    /// <returns></returns>
    public float GetStateGainMultiplier( string stateID ) {
        // Product of every trait's gain factor for this state, 1 when there are no traits.
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result *= trait.GetStateGainMultiplier( stateID );
            }
        }

        return result;
    }


    /// <summary>
    /// Same product as above, collecting the traits whose factor differs from 1.
    /// </summary>
    public float GetStateGainMultiplier( string stateID, out List<CharacterTrait> concernedTraits ) {
        concernedTraits = new List<CharacterTrait>();

        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                float newModifier = trait.GetStateGainMultiplier( stateID );
                if ( newModifier != 1f ) {
                    result *= newModifier;
                    concernedTraits.Add( trait );
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Gives cumulated state loss multiplication aggregated from all traits
    /// </summary>
    /// <param name="stateID">State ID</param>
    /// <returns></returns>
    public float GetStateLossMultiplier( string stateID ) {
        // Product of every trait's loss factor for this state, e.g. 0.8 and 0.5 give 0.4.
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result *= trait.GetStateLossMultiplier( stateID );
            }
        }

        return result;
    }

    /// <summary>
    /// Same product as above, collecting the traits whose factor differs from 1.
    /// </summary>
    public float GetStateLossMultiplier( string stateID, out List<CharacterTrait> concernedTraits ) {
        concernedTraits = new List<CharacterTrait>();

        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                float newModifier = trait.GetStateLossMultiplier( stateID );
                if ( newModifier != 1f ) {
                    result *= newModifier;
                    concernedTraits.Add( trait );
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Sums the offsets component-wise, e.g. (1, 2) and (-1, 3) give (0, 5); Vector2.zero when no
    /// trait applies.
    /// </summary>
    public Vector2 GetNightStateChange( string stateID ) {
        Vector2 result = Vector2.zero;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result += trait.GetNightStateChangeOffset( stateID );
            }
        }

        return result;
    }

    /// <summary>
    /// Same sum, collecting only traits with a nonzero offset. Vector2 inequality is approximate,
    /// so a tiny offset may not be collected, but it is still not added.
    /// </summary>
    public Vector2 GetNightStateChange( string stateID, out List<CharacterTrait> concernedTraits ) {
        concernedTraits = new List<CharacterTrait>();
        Vector2 result = Vector2.zero;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                Vector2 newModifier = trait.GetNightStateChangeOffset( stateID );
                if ( newModifier != Vector2.zero ) {
                    result += newModifier;
                    concernedTraits.Add( trait );
                }
            }
        }

        return result;
    }

    public float GetOpinionGainMultiplier() {
        // Product of every trait's opinion gain factor, 1 with no traits.
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result *= trait.GetOpinionGainMultiplier();
            }
        }

        return result;
    }

    public float GetOpinionLossMultiplier() {
        // Product of every trait's opinion loss factor, 1 with no traits.
        float result = 1f;

        // multiply skill modifications from all traits
        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                result *= trait.GetOpinionLossMultiplier();
            }
        }

        return result;
    }

    public List<CharacterTrait> GetTraitsWithBattleBuffs() {
        // New list of traits with a battle buff, a battle debuff or both; each trait is added at
        // most once.
        List<CharacterTrait> resultTraits = new List<CharacterTrait>();

        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                if ( trait.GetBattleBuff() != null || trait.GetBattleDebuff() != null ) {
                    resultTraits.Add( trait );
                }
            }
        }

        return resultTraits;
    }

    /// <summary>
    /// Same filter, returning trait data instead; stacked copies of one trait add its data once per
    /// copy.
    /// </summary>
    public List<DataTrait> GetTraitsWithBattleBuffsData() {
        List<DataTrait> resultTraits = new List<DataTrait>();

        foreach ( var traitsOfType in _traits ) {
            foreach ( var trait in traitsOfType.Value ) {
                if ( trait.GetBattleBuff() != null || trait.GetBattleDebuff() != null ) {
                    resultTraits.Add( trait._Data );
                }
            }
        }

        return resultTraits;
    }

    public int GetNumberOfTraitsByType( E_TraitType type ) {
        // A missing key and a null list both count as zero traits.
        if ( !_traits.ContainsKey( type ) || _traits[type] == null ) {
            return 0;
        }

        return _traits[type].Count;
    }

    public List<CharacterTrait> GetTraitsByType( E_TraitType type ) {
        // Returns the manager's own list rather than a copy, so changes to it affect the
        // character; null when the type has none.
        if ( _traits.ContainsKey( type ) && _traits[type] != null ) {
            return _traits[type];
        }
        return null;
    }

    public void MarkAllTraitsAsAlreadySeen() {
        foreach ( var pair in _traits ) {
            for ( int i = pair.Value.Count - 1; i >= 0; i-- ) {
                pair.Value[i].AlreadySeen = true;
            }
        }
    }

    //--------------------------
    // Helpers
    //--------------------------

    protected CharacterTrait DoAddTrait( string traitID, bool loading ) {
        // Shared by AddTrait and LoadTrait; the loading flag is only forwarded to the
        // CharacterTrait constructor. Returns null for an unknown ID or a refused duplicate, and
        // callers then skip their saved data updates.
        DataTrait dataTrait = DataLookup.GetTrait( traitID );
        if ( dataTrait != null ) {

            CharacterTrait newTrait = new CharacterTrait( _character, dataTrait, loading );

            // if first one of this type being created, create dict entry
            if ( !_traits.ContainsKey( dataTrait._Type ) || _traits[dataTrait._Type] == null ) {
                // During an update no list is created, keeping the dictionary unchanged while
                // UpdateTraits enumerates it; the delayed merge creates the list instead.
                if ( !_updating )
                    _traits[dataTrait._Type] = new List<CharacterTrait>();
            }
            else {
                // make sure trait isn't set already (maybe it's stackable!)
                int index = _traits[dataTrait._Type].FindIndex( t => t._Data._ID == traitID );
                // A duplicate ID is refused unless the existing copy's data is stackable; the
                // check only covers traits already in the lists, not ones queued in the delayed
                // list.
                if ( index >= 0 && !_traits[dataTrait._Type][index]._Data._Stackable ) {
                    Debug.LogWarningFormat( _character, "TraitsManager - {0} - error in adding trait \"{1}\", trait already set", _character.name, traitID );
                    return null;
                }
            }

            // During an update the trait waits in the delayed list and joins its type list after
            // the countdown, so it doesn't lose a day on the pass in which it was added.
            if ( !_updating ) {
                _traits[dataTrait._Type].Add( newTrait );
            }
            else {
                // delayed
                _delayedTraits.Add( newTrait );
            }

            // Bad traits count toward the achievement only when the Steam stats singleton exists.
            // Reaching 10 net bad traits unlocks it, and each later bad addition at 10 or more
            // calls the unlock again.
            if ( TPSingleton<SteamStatsAndAchievements>.Get( true ) != null && newTrait._Data._Bad ) {
                _negativeTraitsCount++;
                if ( _negativeTraitsCount >= 10 ) {
                    TPSingleton<SteamStatsAndAchievements>.Get().UnlockAchievement( "Fails_02" );
                }
            }

            return newTrait;
        }

        // Unknown ID: logs an error and returns null.
        Debug.LogErrorFormat( _character, "TraitsManager - {0} - error in adding trait \"{1}\", traitID doesn't exist", _character.name, traitID );

        return null;
    }

    /// <summary>
    /// Removes a trait
    /// </summary>
    /// <param name="type">Trait type</param>
    /// <param name="index">Index in traits array</param>
    /// <returns>Destroyed trait</returns>
    protected CharacterTrait RemoveTraitAt( E_TraitType type, int index ) {
        CharacterTrait destroyedTrait = null;
        // A missing type, null list or out-of-range index returns null without touching saved data
        // or the bad-trait count.
        if ( _traits.ContainsKey( type ) && _traits[type] != null && index >= 0 && index < _traits[type].Count ) {
            destroyedTrait = _traits[type][index];
            // Destroy runs before the trait leaves the list and saved data; the reference kept
            // above is still returned to the caller.
            _traits[type][index].Destroy();
            _traits[type].RemoveAt( index );
            _character._SavedData.RemoveTrait( destroyedTrait._Data._ID, destroyedTrait.DurationLeft );

            // Mirrors the increment in DoAddTrait, which has the same singleton condition.
            if ( TPSingleton<SteamStatsAndAchievements>.Get( true ) != null && destroyedTrait._Data._Bad ) {
                _negativeTraitsCount--;
            }
        }

        return destroyedTrait;
    }
}
