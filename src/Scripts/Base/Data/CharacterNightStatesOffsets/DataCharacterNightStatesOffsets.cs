/*
 * Reads one row from each of three float-to-Vector2 tables to give the ranges for night hunger,
 * fatigue and depression changes. Fatigue and depression pick row 2, 1 or 0 from shelter camp
 * flags in the GameFlags singleton, checking the higher tier first, so if both tiers are set the
 * higher row wins.
 */
using UnityEngine;

public class DataCharacterNightStatesOffsets : ScriptableObject {

    [SerializeField] private DataFloatToVec2Table _hungerIncreaseRangeTable;
    [SerializeField] private DataFloatToVec2Table _fatigueDecreaseRangeTable;
    [SerializeField] private DataFloatToVec2Table _depressionDecreaseRangeTable;

    public Vector2 _HungerIncreaseRange {
        get {
            // Hunger has no flag-based tier: the table is always queried with 0, whatever camp
            // entities exist.
            return _hungerIncreaseRangeTable.GetVec2ForValue( 0 );
        }
    }

    public Vector2 _FatigueDecreaseRange {
        get {
            GameFlags gameFlags = TPSingleton<GameFlags>.Get();

            // Example: with both pillow flags set this returns row 2; with only the first tier
            // set, row 1; with neither, row 0.
            if ( gameFlags.GetFlag( "CAMP_ENTITY_Shelter_Pillows2" ).value ) {
                return _fatigueDecreaseRangeTable.GetVec2ForValue( 2 );
            }
            else if ( gameFlags.GetFlag( "CAMP_ENTITY_Shelter_Pillows1" ).value ) {
                return _fatigueDecreaseRangeTable.GetVec2ForValue( 1 );
            }

            return _fatigueDecreaseRangeTable.GetVec2ForValue( 0 );
        }
    }

    public Vector2 _DepressionDecreaseRange {
        get {
            GameFlags gameFlags = TPSingleton<GameFlags>.Get();

            if ( gameFlags.GetFlag( "CAMP_ENTITY_Shelter_ReligiousIdol2" ).value ) {
                return _depressionDecreaseRangeTable.GetVec2ForValue( 2 );
            }
            else if ( gameFlags.GetFlag( "CAMP_ENTITY_Shelter_ReligiousIdol1" ).value ) {
                return _depressionDecreaseRangeTable.GetVec2ForValue( 1 );
            }

            return _depressionDecreaseRangeTable.GetVec2ForValue( 0 );
        }
    }

}
