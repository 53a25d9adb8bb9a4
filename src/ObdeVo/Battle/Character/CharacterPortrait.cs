/*
 * Shows a character's small portrait from two sprite names, background and foreground, and exposes
 * a highlight flag backed by the active state of an optional highlight sprite.
 */
using UnityEngine;

namespace ObdeVo.Battle
{
    public class CharacterPortrait : TPBehavior
    {
        #region Fields
        [SerializeField]
        protected UISprite _bgSprt;
        [SerializeField]
        protected UISprite _characterSprt;
        [SerializeField]
        protected UISprite _highlightSprt;

        [System.Serializable]
        public class CharacterPortraitDebug
        {
        }
        public CharacterPortraitDebug CustomDebug;

        #endregion
        #region Content Setting Methods
        public void SetContent(BattleCharacter character)
        {
            // A null character leaves the current sprites unchanged.
            if (character == null)
            {
                return;
            }
            this._bgSprt.spriteName = character._PortraitBgSmallSpriteName;
            this._characterSprt.spriteName = character._PortraitFgSmallSpriteName;
        }

        /// <summary>
        /// Reads false and ignores writes when no highlight sprite is assigned.
        /// </summary>
        public bool _Highlighted
        {
            get
            {
                return this._highlightSprt != null && this._highlightSprt.gameObject.activeSelf;
            }
            set
            {
                if (this._highlightSprt == null)
                {
                    return;
                }
                this._highlightSprt.gameObject.SetActive(value);
            }
        }
        #endregion
        #region Core Behaviour
        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
        #endregion
    }
}
