/*
 * Asset storing one Color, white by default, exposed read-only.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "NewDataColor", menuName = "TP Lib/Color", order = 0 )]
public class DataColor : ScriptableObject
{
    [SerializeField] Color _color = Color.white;

    public Color _Color { get { return _color; } }
}
