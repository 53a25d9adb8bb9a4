/*
 * Asset holding an inspector-set string array, read whole, as a random element, or by clamped
 * index.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "NewDataStringTable", menuName = "TP Lib/String Table", order = 100 )]
public class DataStringTable : ScriptableObject
{
    [SerializeField] string[] _strings;

    public string[] _Strings { get { return _strings; } }
    public string _RandomString
    {
        get
        {
            // Returns null for a missing or empty array instead of picking.
            if( _strings == null || _strings.Length == 0 )
                return null;
            return _strings.RandomElement();
        }
    }

    /// <summary>
    /// With 2 strings, index 5 reads the second and -1 the first.
    /// </summary>
    public string GetStringAt( int index )
    {
        index = Mathf.Clamp( index, 0, _strings.Length - 1 );
        return _strings[ index ];
    }
}
