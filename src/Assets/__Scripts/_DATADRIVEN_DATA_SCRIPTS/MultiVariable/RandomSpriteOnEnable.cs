/*
 * Each time the object is enabled, assigns its SpriteRenderer a sprite from a sprite table's
 * _RandomSprite and, on the axes that are allowed, flips it at random. Awake caches the renderer
 * that OnEnable's two calls rely on. If the renderer is missing, or the table is missing for the
 * sprite pick, the component disables itself instead of changing anything.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomSpriteOnEnable : TPBehavior
{
    [SerializeField]
    protected DataSpriteTable _potentialSpritesTable;
    [SerializeField]
    protected bool _canFlipX;
    [SerializeField]
    protected bool _canFlipY;

    // refs
    protected SpriteRenderer _targetSprt;

    // debug
    [Space(10)]
    public RandomSpriteOnEnableDebug DbgDataRandomSpriteOnEnable;

    protected override void Awake()
    {
        base.Awake();

        _targetSprt = GetComponent<SpriteRenderer>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        RandomMySprite();
        RandomMySpriteFlip();
    }

    public void RandomMySprite()
    {
        if (_targetSprt == null || _potentialSpritesTable == null)
        {
            // Disabling here also stops later OnEnable calls from reaching this code until the
            // component is re-enabled.
            enabled = false;
            return;
        }

        _targetSprt.sprite = _potentialSpritesTable._RandomSprite;
    }
    public void RandomMySpriteFlip()
    {
        if (_targetSprt == null)
        {
            enabled = false;
            return;
        }

        // randomize flip
        if (_canFlipX)
        {
            // Each allowed axis gets its own independent coin flip.
            _targetSprt.flipX = TPHelpers.RandomBool();
        }

        if (_canFlipY)
        {
            _targetSprt.flipY = TPHelpers.RandomBool();
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Debug
    [System.Serializable]
    public class RandomSpriteOnEnableDebug
    {

    }
}
