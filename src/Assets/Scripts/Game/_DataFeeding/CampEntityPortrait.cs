/*
 * Draws a camp entity's small portrait, using a not-built material when the entity isn't built. It
 * places a background sprite one depth above the portrait when built and one below it otherwise,
 * picking that sprite's name from a table keyed by 1.0 or 0.0.
 */
using UnityEngine;

public class CampEntityPortrait : TPBehavior {
    // Parameters

    // Refs
    [SerializeField]
    protected UISprite _entitySprt;
    [SerializeField]
    protected Material _notBuiltMaterial;
    [SerializeField]
    protected UISprite _bgSprt;
    [SerializeField]
    protected DataFloatToStringTable _bgSprtNamesTable;

    // Data
    [System.Serializable]
    public class CampEntityPortraitDebug {}
    public CampEntityPortraitDebug CustomDebug;

    public void SetContent(CampEntity entity) {
        // A null entity leaves the sprites as they were.
        if (entity == null) {
            return;
        }

        // This depth is only used when no portrait sprite is assigned, which puts the background
        // at 11 when built and 9 when not.
        int entitySpriteDepth = 10; // Using "10" should be safe.

        if (_entitySprt != null) {
            _entitySprt.spriteName    = entity._PortraitSmall;
            entitySpriteDepth = _entitySprt.depth;

            if (_notBuiltMaterial != null) {
                // Clearing the material lets the sprite draw with its normal material again once
                // the entity is built.
                _entitySprt.material = entity._IsBuilt ? null : _notBuiltMaterial;
            }
        }

        if (_bgSprt != null && _bgSprtNamesTable != null) {
            if (entity._IsBuilt) {
                _bgSprt.depth    = entitySpriteDepth+1;
                _bgSprt.spriteName = _bgSprtNamesTable.GetStringForValue(1.0f);
            }else {
                _bgSprt.depth    = entitySpriteDepth-1;
                _bgSprt.spriteName = _bgSprtNamesTable.GetStringForValue(0.0f);
            }
        }
    }

	protected override void DebugInputs()
	{	
		base.DebugInputs();
	}
}
