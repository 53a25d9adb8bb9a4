/*
 * Passes Unity pointer enter, exit and click events from this object to the BattleCharacter found
 * in its parent hierarchy, so children that receive the events can drive the character's handlers.
 * The character is looked up in Awake, and each event looks it up again until one is found; while
 * there is none, events are silently dropped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ObdeVo.Battle
{
    public class CharacterEventsForwarder : TPBehavior, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        private BattleCharacter _character;

        [Serializable]
        public class CharacterEventsForwarderDebug
        {
        }

        [Space(10)]
        public CharacterEventsForwarderDebug DbgDataCharacterEventsForwarder;

        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();

            CheckForCharacter();
        }

        /// <summary>
        /// Stores the first character found and returns false while none exists.
        /// </summary>
        protected bool CheckForCharacter()
        {
            if (_character == null)
                _character = TPHelpers.FindInParents<BattleCharacter>(gameObject);

            return _character != null;
        }

        #region Event forwarding functions
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (CheckForCharacter())
                _character.OnPointerEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (CheckForCharacter())
                _character.OnPointerExit(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CheckForCharacter())
                _character.OnPointerClick(eventData);
        }
        #endregion

        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
    }
} // namespace ObdeVo.Battle
