/*
 * Each time it is enabled, picks a sprite name for the UISprite from a float-keyed table and
 * randomly flips it on the axes that _randomFlip allows. The sprite is chosen by drawing a float
 * between 0 and the table's _MaxThresholdValue and asking the table for the string at that value.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class RandomNguiSpriteOnEnable : TPBehavior
{
    [SerializeField]
    protected DataFloatToStringTable _potentialSpritesTable;

    [SerializeField]
    private UIBasicSprite.Flip _randomFlip;

    // refs
    protected UISprite _targetSprt;

    // debug
    public RandomNguiSpriteOnEnableDebug DbgDataRandomNguiSpriteOnEnable;

    protected override void Awake()
    {
        base.Awake();

        _targetSprt = GetComponent<UISprite>();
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
            enabled = false;
            return;
        }

        // choose sprite
        var val = Random.Range(0f, _potentialSpritesTable._MaxThresholdValue);
        // The float Random.Range includes both ends, so the draw can equal _MaxThresholdValue.
        _targetSprt.spriteName = _potentialSpritesTable.GetStringForValue(val);
    }
    public void RandomMySpriteFlip()
    {
        if (_targetSprt == null)
        {
            enabled = false;
            return;
        }

        if(_randomFlip == UIBasicSprite.Flip.Nothing)
        {
            // Nothing leaves the sprite's current flip untouched.
            return;
        }

        // randomize flip
        int xFlip = 0;
        int yFlip = 0;
        if (_randomFlip == UIBasicSprite.Flip.Horizontally || _randomFlip == UIBasicSprite.Flip.Both)
        {
            xFlip = Random.Range(0, 2);
        }

        if (_randomFlip == UIBasicSprite.Flip.Vertically || _randomFlip == UIBasicSprite.Flip.Both)
        {
            // The vertical flip is doubled so that it lands on bit value 2.
            yFlip = Random.Range(0, 2) * 2;
        }

        // This relies on Flip being Nothing 0, Horizontally 1, Vertically 2 and Both 3. For
        // example, xFlip 1 plus yFlip 2 gives 3, which is Both.
        _targetSprt.flip = (UIBasicSprite.Flip)(xFlip + yFlip);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // Debug
    [System.Serializable]
    public class RandomNguiSpriteOnEnableDebug
    {

    }
}
