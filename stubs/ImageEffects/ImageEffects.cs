// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects): components holding their settings; no drawing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 3f;
    }

    public class Bloom : MonoBehaviour { }
}
