/*
 * Displays a character's AP as numeric labels plus two rows of pips built from a prefab. The
 * bottom grid shows the first subdivisions of AP and the top grid the overflow beyond them. With
 * 10 subdivisions at most 20 pips can be lit, while the labels still show the full value. Awake
 * creates the pips once, and each UpdateAp call switches them and the top container on or off.
 */
using UnityEngine;

using Debug = TPDebug;

namespace ObdeVo.Battle
{
    public class CharacterApMultiGrid : TPBehavior
    {
        #region Members
        [Header("Refs")]
        [SerializeField]
        protected UILabel _apLbl;
        [SerializeField]
        protected UILabel _apMaxLbl;
        [SerializeField]
        protected UIGrid _topGrid;
        [SerializeField]
        protected UIGrid _botGrid;
        [SerializeField]
        protected UIGrid _generalGrid;
        /// <summary>
        /// Object switched off to hide the top row; it defaults to the top grid itself.
        /// </summary>
        [SerializeField]
        protected GameObject _topGridContainerToDisable;

        [Header("Prefab Refs")]
        [SerializeField]
        protected GameObject _apUnitPrefabRef;
        /// <summary>
        /// Added to the depth of every widget in each spawned pip.
        /// </summary>
        [SerializeField]
        protected int _apUnitDepthOffset;

        [Header("Params")]
        [SerializeField]
        protected int _nbSubdivisions = 10;
        [SerializeField]
        protected bool _hideTopGridWhenOnlyOneNeeded = true;

        protected GameObject[] _topIcons;
        protected GameObject[] _botIcons;

        [Space(10)]
        public CharacterApMultiGridDebug DbgDataCharacterApMultiGridDebug;

        [System.Serializable]
        public class CharacterApMultiGridDebug
        {
        }
        #endregion



        protected override void Awake()
        {
            base.Awake();

            if(_topGridContainerToDisable == null)
            {
                _topGridContainerToDisable = _topGrid.gameObject;
            }
            
            // Each grid gets exactly _nbSubdivisions pips, created once here.
            _topIcons = new GameObject[_nbSubdivisions];
            _botIcons = new GameObject[_nbSubdivisions];

            for(int i = 0; i < _nbSubdivisions; i++)
            {
                if(_botGrid != null)
                {
                    _botIcons[i] = NGUITools.AddChild(_botGrid.gameObject, _apUnitPrefabRef);

                    // Adapt depth
                    TPHelpers.NguiOffsetAllChildrenDepth(_botIcons[i], _apUnitDepthOffset);
                }

                if(_topGrid != null)
                {
                    _topIcons[i] = NGUITools.AddChild(_topGrid.gameObject, _apUnitPrefabRef);
                    
                    // Adapt depth
                    TPHelpers.NguiOffsetAllChildrenDepth(_topIcons[i], _apUnitDepthOffset);
                }
            }

            _botGrid.Reposition();
            _topGrid.Reposition();
        }

        public void UpdateAp(int maxAp, int ap)
        {
            if(_apMaxLbl != null)
            {
                _apMaxLbl.text = maxAp.ToString();
            }

            if(_apLbl != null)
            {
                _apLbl.text = ap.ToString();
            }

            if(_topGridContainerToDisable != null)
            {
                // The top row is shown only when AP overflows the bottom row, unless hiding is
                // turned off. The general grid is repositioned because the container's visibility
                // changes the layout.
                _topGridContainerToDisable.SetActive(ap > _nbSubdivisions || !_hideTopGridWhenOnlyOneNeeded);

                if(_generalGrid != null)
                {
                    _generalGrid.Reposition();
                }
            }


            if(_botIcons != null)
            {
                for(int i = 0; i < _botIcons.Length; i++)
                {
                    if(_botIcons[i] == null)
                        continue;

                    // With 10 subdivisions and 13 AP, all 10 bottom pips are lit.
                    _botIcons[i].gameObject.SetActive(i < ap);
                }
            }

            if(_topGrid.gameObject.activeSelf)
            {
                if(_topIcons != null)
                {
                    for(int i = 0; i < _topIcons.Length; i++)
                    {
                        if(_topIcons[i] == null)
                            continue;

                        // In that case top pips 0 to 2 light, since 13 - 10 = 3. When AP fits in
                        // the bottom row the bound is zero or negative, and every top pip is off.
                        _topIcons[i].gameObject.SetActive(i < ap - _nbSubdivisions);
                    }
                }
            }
        }







        #region DEBUG
        protected override void DebugInputs()
        {
            base.DebugInputs();
        }
        #endregion
    }
}
