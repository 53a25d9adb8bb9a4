/*
 * Asset wrapping one AnimationCurve, which defaults to a straight line from (0, 0) to (1, 1);
 * Evaluate passes t straight to that curve.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "NewDataAnimationCurve", menuName = "TP Lib/Animation Curve", order = 0 )]
public class DataAnimationCurve : ScriptableObject
{
    [SerializeField] AnimationCurve _curve = new AnimationCurve(
            new Keyframe(0.0f, 0), new Keyframe(1.0f, 1.0f)
        );

    public AnimationCurve Curve { get { return _curve; } }

    public float Evaluate( float t )
    {
        return _curve.Evaluate( t );
    }
}
