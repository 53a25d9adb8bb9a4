/*
 * Asset holding an inspector-set array of sprites, read whole, at random, or by index clamped into
 * range.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "NewDataSpriteTable", menuName = "TP Lib/Sprite Table", order = 100 )]
public class DataSpriteTable : ScriptableObject
{
    [SerializeField] Sprite[] _sprites;

    public Sprite[] _Sprites { get { return _sprites; } }
    public Sprite _RandomSprite
    {
        get
        {
            // A missing or empty array yields null instead of a pick.
            if( _sprites == null || _sprites.Length == 0 )
                return null;
            return _sprites.RandomElement();
        }
    }

    /// <summary>
    /// With 4 sprites, index 9 reads the last and -2 the first.
    /// </summary>
    public Sprite GetSpriteAt( int index )
    {
        index = Mathf.Clamp( index, 0, _sprites.Length - 1 );
        return _sprites[ index ];
    }
}
