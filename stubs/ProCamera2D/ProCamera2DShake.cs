// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the shake component holds the presets it is given; no camera moves.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ShakePreset : ScriptableObject { }

    public class ConstantShakePreset : ScriptableObject { }

    public class ProCamera2DShake : MonoBehaviour
    {
        ShakePreset _lastShake;
        ConstantShakePreset _constantShake;

        public void Shake(ShakePreset preset) { _lastShake = preset; }

        public void ConstantShake(ConstantShakePreset preset) { _constantShake = preset; }

        public void StopConstantShaking(float duration = 0.3f) { _constantShake = null; }
    }
}
