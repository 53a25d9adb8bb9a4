/*
 * Turns a float into another float by walking an inspector-edited list of threshold entries from
 * the start and taking the first whose threshold is at or above the input, so the list is meant to
 * be in ascending order. The remaining methods expose the neighbouring thresholds, the matched
 * index and the last threshold.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( fileName = "DataFloatToFloatTable", menuName = "TP Lib/Float To Float Table", order = 200 )]
public class DataFloatToFloatTable : ScriptableObject
{
    [SerializeField] protected List<DataFloatToFloat> Table;

    /// <summary>
    /// With thresholds 0, 2, 4, input -1 maps to the 0 entry, 3 to the 4 entry, and 9 logs a
    /// warning and returns the last entry's float.
    /// </summary>
    public float GetFloatForValue( float val )
    {
        for( int i = 0; i < Table.Count; i++ )
        {
            if( val <= Table[ i ].ValueThreshold )
                return Table[ i ].FloatValue;
        }
        TPDebug.LogWarning( string.Format( "No entry found for value '{0}' => using the last value of the list.", val ), this );
        return Table[ Table.Count - 1 ].FloatValue;
    }

    /// <summary>
    /// Exact-match lookup: with 0, 2, 4, input 2 returns that entry's float, 1 stops at the 2 entry
    /// and returns null, and 9 returns the last float, or null when loopOnLastEntry is false.
    /// </summary>
    public float? GetFloatForStrictValue( float val, bool loopOnLastEntry = true )
    {
        for( int i = 0; i < Table.Count; i++ )
        {
            if( val == Table[ i ].ValueThreshold )
                return Table[ i ].FloatValue;
            if( val < Table[ i ].ValueThreshold )
                return null;
        }
        return loopOnLastEntry ? Table[ Table.Count - 1 ].FloatValue : ( float? ) null;
    }

    /// <summary>
    /// The lower bound is the threshold before the matched entry. For the first entry it becomes 0,
    /// or int.MinValue when that threshold is negative; with 0, 2, 4, input -1 therefore gives (0,
    /// 0) and 3 gives (2, 4).
    /// </summary>
    public Vector2 GetEncapsulatingThresholdsForValue( float val )
    {
        if( Table.Count == 0 )
        {
            TPDebug.LogError( "GetEncapsulatingThresholdsForValue() can't work because there is NO entries... Aborting!", this );
            return Vector2.zero;
        }
        for( int i = 0; i < Table.Count; i++ )
        {
            if( val <= Table[ i ].ValueThreshold )
                return new Vector2( i > 0 ? Table[ i - 1 ].ValueThreshold : Table[ 0 ].ValueThreshold >= 0 ? 0 : int.MinValue, Table[ i ].ValueThreshold );
        }
        TPDebug.LogWarning( string.Format( "No entry found for value '{0}' => using the last value of the list.", val ), this );
        return new Vector2( Table.Count - 2 >= 0 ? Table[ Table.Count - 2 ].ValueThreshold : Table[ 0 ].ValueThreshold >= 0 ? 0 : int.MinValue, Table[ Table.Count - 1 ].ValueThreshold );
    }

    public Vector2 GetEncapsulatingThresholdsForIndex( int index )
    {
        if( Table.Count == 0 )
        {
            TPDebug.LogError( "GetEncapsulatingThresholdsForIndex() can't work because there is NO entries... Aborting!", this );
            return Vector2.zero;
        }
        index = Mathf.Clamp( index, 0, Table.Count - 1 );
        return new Vector2( index > 0 ? Table[ index - 1 ].ValueThreshold : Table[ 0 ].ValueThreshold >= 0 ? 0 : int.MinValue, Table[ index ].ValueThreshold );
    }

    /// <summary>
    /// Returns -1 only for an empty list; inputs beyond the last threshold get the last index
    /// without a warning.
    /// </summary>
    public int GetThresholdIndexForValue( float val )
    {
        if( Table.Count == 0 )
        {
            TPDebug.LogError( "GetThresholdIndexForValue() can't work because there is NO entries... Aborting!", this );
            return -1;
        }
        for( int i = 0; i < Table.Count; i++ )
        {
            if( val <= Table[ i ].ValueThreshold )
                return i;
        }
        return Table.Count - 1;
    }

    public bool IsLastOfTable( float val )
    {
        return GetThresholdIndexForValue( val ) == Table.Count - 1;
    }
    public bool IsFirstOfTable( float val )
    {
        return GetThresholdIndexForValue( val ) == 0;
    }

    public float _MaxThresholdValue { get { return Table[ Table.Count - 1 ].ValueThreshold; } }
}

[System.Serializable]
public class DataFloatToFloat
{
    public float FloatValue;
    public float ValueThreshold = 1f;
}
