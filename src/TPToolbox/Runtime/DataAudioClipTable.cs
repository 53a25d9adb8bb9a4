/*
 * Asset holding an inspector-set array of audio clips, read whole, at a random position, or by
 * clamped index.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "NewDataAudioClipTable", menuName = "TP Lib/AudioClip Table", order = 100 )]
public class DataAudioClipTable : ScriptableObject
{
    [SerializeField] AudioClip[] _clips;

    public AudioClip[] _Clips { get { return _clips; } }
    public AudioClip _RandomClip
    {
        get
        {
            // A missing or empty array yields null instead of a pick.
            if( _clips == null || _clips.Length == 0 )
                return null;
            return _clips.RandomElement();
        }
    }

    /// <summary>
    /// Out-of-range indices snap to the nearest end: with 3 clips, 7 gives 2 and -1 gives 0.
    /// </summary>
    public AudioClip GetClipAt( int index )
    {
        index = Mathf.Clamp( index, 0, _clips.Length - 1 );
        return _clips[ index ];
    }
}
