// Stand-in for Amplify Color (AmplifyColorBase, AmplifyColorEffect) and the LutMaskGenerator under its camera:
// components holding the LUTs and blend amount the game sets; no drawing.
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
    public float BlendAmount;
    public Texture LutTexture;
    public Texture LutBlendTexture;
}

public class AmplifyColorEffect : AmplifyColorBase { }

public class LutMaskGenerator : MonoBehaviour { }
