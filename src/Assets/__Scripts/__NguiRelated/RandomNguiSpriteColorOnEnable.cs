/*
 * Each time it is enabled, recolours the UISprite cached in Awake. Depending on _useColorsAsRange,
 * the new colour is either one of two colours picked by a coin flip or a random blend between
 * them.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class RandomNguiSpriteColorOnEnable : TPBehavior
{
    [SerializeField]
    protected Color _color1 = Color.black;
    [SerializeField]
    protected Color _color2 = Color.white;

    [Tooltip("If false, will only random between the given colors.\nIf true, will random a color between _color1 and _color2")]
    [SerializeField]
    protected bool _useColorsAsRange;

    // refs
    protected UISprite _targetSprt;

    // debug
    [Space(10)]
    public RandomNguiSpriteColorOnEnableDebug DbgDataRandomNguiSpriteColorOnEnable;


    protected override void Awake()
    {
        base.Awake();

        _targetSprt = GetComponent<UISprite>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        RandomMyColor();
    }

    public void RandomMyColor()
    {
        if (_targetSprt == null)
        {
            // Without a sprite, the component disables itself and leaves the colour unchanged.
            enabled = false;
            return;
        }

        if (_useColorsAsRange)
        {
            // For example, a Random.value of 0.25 gives a colour a quarter of the way from _color1
            // to _color2.
            _targetSprt.color = Color.Lerp(_color1, _color2, Random.value);
        }
        else
        {
            // A value of 0.5 or below picks _color1, so each colour comes up about half the time.
            _targetSprt.color = Random.value <= 0.5f ? _color1 : _color2;
        }
    }
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Debug
    [System.Serializable]
    public class RandomNguiSpriteColorOnEnableDebug
    {

    }
}
