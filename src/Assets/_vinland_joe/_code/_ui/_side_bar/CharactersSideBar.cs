/*
 * Runs the collapsible side bar that lists one entry per character and decides when it opens and
 * closes. Entries are added and removed at runtime, each with tutorial indicator children, and
 * _entries is re-read from the grid after each change. Display is the one coroutine that opens or
 * closes the bar, and it records the player's choice only for user input. Slot picking, time
 * advance and the character actions popup close the bar automatically, and when the pinned option
 * (kept in PlayerPrefs) is on, the bar later returns to the player's last state. Entry buttons
 * open popups or scroll the camera through small coroutine callbacks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;

using System;

public class CharactersSideBar : TPBehavior
{
        #region Inspector Data

        [SerializeField]
        protected bool _alwaysReopenIfLeftOpenByPlayer = false;

        [Header("UI Refs")]
        [SerializeField]
        protected TPAnimatedDisplay _animatedDisplay;

        [SerializeField]
        protected UIScrollView _scrollview;

        [SerializeField]
        protected UIGrid _grid;

        [SerializeField]
        protected UIButton _toggleBtn;

        [SerializeField]
        protected UISprite _autoReopenBtnIcon;

        /// <summary>
        /// Index 0 holds the pinned icon name and index 1 the unpinned one.
        /// </summary>
        [SerializeField]
        protected DataStringTable _autoReopenBtnIconSprtNames;

        [SerializeField]
        [TooltipAttribute("If true and _closeSfx is null, will copy _openSfx in _closeSfx")]
        protected bool _useOpenSfxForClose = true;

        [Header("Sound")]
        [FormerlySerializedAs("_openAndCloseSfx")]
        [SerializeField]
        protected UIPlaySound _openSfx;

        [SerializeField]
        protected UIPlaySound _closeSfx;

        [SerializeField]
        protected GameObject _entryPrefabRef;

        [Header("Tutos prefabs")]
        [SerializeField]
        protected FlaggedElement _characterIndicatorPrefab;

        [SerializeField]
        protected FlaggedElement _useItemButtonIndicatorPrefab;

        [SerializeField]
        protected FlaggedElement _openCharSheetButtonIndicatorPrefab;

        /// <summary>
        /// Starts empty rather than null and is rebuilt from the grid's children after each add or
        /// remove; GetEntryForCharacter searches it.
        /// </summary>
        private CharacterSideBarEntry[] _entries = new CharacterSideBarEntry[0];

        /// <summary>
        /// The last open state chosen through user input; automatic calls to Display never change
        /// it.
        /// </summary>
        bool _playerLeftItOpen = false;

        #endregion

        #region Debug Data

        [Serializable]
        public class CharacterSideBarDebug
        {

        }
        public CharacterSideBarDebug CustomDebug;

        #endregion

        #region Unity API

        protected override void Awake()
        {
                base.Awake();

                // NOTE : Using the open SFX doesn't work very well (like for the character sheet popup) because when I show it, I can't
                //  tell if it's because the user wants to close it (and play the close sfx) or because of an automatic close. In this 
                //  case when the player clicks while a popup for a character is shown, the character sheet appears for a single frame
                //  and I can't tell if it's because of an automatic close or because of the player's click. I'll use a manual null
                //  reference for the close sound and copy the open sfx in it as a fallback (I'm doing it like that because it's very easy
                //  but might need to refactor with an extra parameter, or two functions, one for the user input and one for internal
                //  automatic calls).
                if (_useOpenSfxForClose && _closeSfx == null && _openSfx != null)
                {
                        _closeSfx = _openSfx;
                }
        }

        protected void Start()
        {
                // These singletons must exist by the time Start runs. Slot picking and time
                // advance pass a bool: true closes the bar, false restores it.
                TPSingleton<CampEntitiesSlotsManager>.Get()._OnSlotPickingModeChanged.AddListener(OnShouldAutoCloseEventHappened);
                TPSingleton<DayManager>.Get()._OnAdvanceTime.AddListener(OnShouldAutoCloseEventHappened);

                // The actions popup closes the bar while it's shown and restores it when it's
                // hidden.
                TPSingleton<Logic>.Get().PopupsRef.CActionsPopup.Events.OnDisplay.AddListener(AutoClose);
                TPSingleton<Logic>.Get().PopupsRef.CActionsPopup.Events.OnHide.AddListener(AutoGoBackToHowPlayerLeftIt);

                // Goes through the property so the icon sprite is set and the value is written
                // back. The stored 1 or 0 overrides the inspector default, which is used only when
                // the key is absent.
                _AlwaysReopenIfLeftOpenByPlayer = PlayerPrefs.GetInt("SidebarPinned", _alwaysReopenIfLeftOpenByPlayer ? 1 : 0) == 1;
        }

        protected override void OnEnable()
        {
                base.OnEnable();
                // On first enable this runs before Start, so the pinned flag still holds the
                // inspector value at that point.
                if (TPSingleton<Logic>.Get()._IsInited)
                {
                        AutoGoBackToHowPlayerLeftIt();
                }
        }

        #endregion

        /// <summary>
        /// Instantiates the entry prefab under the grid. Every entry gets item popup and character
        /// sheet indicators, and four characters matched by name also get a drag indicator. With
        /// dontRefreshGrid true only _entries is updated, and the layout waits until RefreshGrid or
        /// RefreshContent is called.
        /// </summary>
        public void AddEntry(CharacterEntity character, bool dontRefreshGrid = false)
        {
                if (character == null)
                {
                        // A null character adds nothing.
                        return;
                }

                CharacterSideBarEntry newEntry = NGUITools.AddChild(_grid.gameObject, _entryPrefabRef).GetComponent<CharacterSideBarEntry>();
                newEntry.SetContent(character);

                GameObject gao;

                gao = NGUITools.AddChild(newEntry.gameObject, _useItemButtonIndicatorPrefab.gameObject);
                gao.GetComponent<FlaggedElement>().AddFlag("MISC_Tutorial_OpenUseItemPopup", true);

                gao = NGUITools.AddChild(newEntry.gameObject, _openCharSheetButtonIndicatorPrefab.gameObject);
                gao.GetComponent<FlaggedElement>().AddFlag("MISC_Tutorial_OpenCharacterSheet", true);

                // Matching uses exact string equality on the name; any other character gets no
                // drag indicator.
                if (character.name == "Moira")
                {
                        gao = NGUITools.AddChild(newEntry.gameObject, _characterIndicatorPrefab.gameObject);
                        gao.GetComponent<FlaggedElement>().AddFlag("MISC_Tutorial_DragMoiraToShipwreck", true);
                }
                else if (character.name == "Blodeuwedd")
                {
                        gao = NGUITools.AddChild(newEntry.gameObject, _characterIndicatorPrefab.gameObject);
                        gao.GetComponent<FlaggedElement>().AddFlag("MISC_Tutorial_DragBlodeuweddToWaterRation", true);
                }
                else if (character.name == "Eirik")
                {
                        gao = NGUITools.AddChild(newEntry.gameObject, _characterIndicatorPrefab.gameObject);
                        gao.GetComponent<FlaggedElement>().AddFlag("MISC_Tutorial_DragEirikToWorkshop", true);
                }
                else if (character.name == "Kari")
                {
                        gao = NGUITools.AddChild(newEntry.gameObject, _characterIndicatorPrefab.gameObject);
                        gao.GetComponent<FlaggedElement>().AddFlag("MISC_Tutorial_DragKariToExplorationCamp", true);
                }

                // Need to refresh grid, as well as the entries list
                if (!dontRefreshGrid)
                {
                        RefreshContent();
                }
                else
                {
                        // The new entry is already a child of the grid, so re-reading the children
                        // includes it without repositioning.
                        _entries = _grid.GetComponentsInChildren<CharacterSideBarEntry>();
                }
        }

        public void RefreshContent()
        {
                // GetComponentsInChildren skips inactive objects by default, so entries
                // deactivated in RemoveEntry are left out even before their Destroy takes effect.
                _entries = _grid.GetComponentsInChildren<CharacterSideBarEntry>();

                RefreshGrid();
        }
        public void RefreshGrid()
        {
                _grid.Reposition();
                // Runs after Reposition so the scroll view is reset against the grid's new layout.
                _scrollview.ResetPosition();
        }

        public void RemoveEntry(CharacterEntity character)
        {
                if (character != null)
                {
                        CharacterSideBarEntry entry = GetEntryForCharacter(character);
                        
                        if (entry != null)
                        {
                                // Need that for systems that might have a reference and to add or remove a character (e.g. MacroManager)
                                entry.gameObject.SetActive(false);

                                // Destroy is deferred to the end of the frame, so the deactivation
                                // above is what keeps this entry out of the _entries rebuild in
                                // RefreshContent.
                                Destroy(entry.gameObject);

                                RefreshContent();
                        }
                }
        }

        public CharacterSideBarEntry GetEntryForCharacter(CharacterEntity character)
        {
                if (_entries == null)
                {
                        return null;
                }

                // Returns null when no entry's _Character equals the given character.
                return Array.Find(_entries, (entry) => entry._Character == character);
        }

        /// <summary>
        /// Does nothing if the bar already has the requested settled state, or, for user input, if
        /// the toggle button is missing or disabled. Only user input updates _playerLeftItOpen. The
        /// sound and the game flag are set before the animation starts, and the coroutine then
        /// yields on the animated display's own Display.
        /// </summary>
        public IEnumerator Display(bool display, bool isUserInput = true)
        {
                if (display == _animatedDisplay._IsDisplayed)
                {
                        yield break;
                }

                if (isUserInput)
                {
                        // If user input, we check is sidebar is enabled
                        if (!IsEnabled)
                        {
                                yield break;
                        }

                        _playerLeftItOpen = display;
                }

                // After Awake, _closeSfx may be the same component as _openSfx.
                UIPlaySound sound = display ? _openSfx : _closeSfx;
                if (sound != null)
                {
                        sound.Play();
                }

                // Done right after the sfx and only here (not in Refresh) : otherwise when we
                //  refresh the off() that's associated to the flag's off()/on() will be called.
                GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag("MISC_CharacterSideBar_Displayed");
                if (flag != null)
                {
                        flag.value = display;
                }

                yield return _animatedDisplay.Display(display);
        }

        #region Getteres / Setters

        public bool _Displayed
        {
                get
                {
                        // Also counts the bar as shown while _IsDisplaying is set, so a toggle
                        // click at that moment requests a close.
                        return _animatedDisplay._IsDisplayed || _animatedDisplay._IsDisplaying;
                }
        }

        public bool IsEnabled
        {
                get
                {
                        // False when no toggle button is assigned, which blocks every user-input
                        // call to Display.
                        return (_toggleBtn != null) && _toggleBtn.isEnabled;
                }

                set
                {
                        if (_toggleBtn == null)
                        {
                                return;
                        }

                        _toggleBtn.isEnabled = value;
                }
        }

        public bool _AlwaysReopenIfLeftOpenByPlayer
        {
                get { return _alwaysReopenIfLeftOpenByPlayer; }

                protected set
                {
                        _alwaysReopenIfLeftOpenByPlayer = value;

                        // Each change is written at once under the key that Start reads.
                        PlayerPrefs.SetInt("SidebarPinned", _alwaysReopenIfLeftOpenByPlayer ? 1 : 0);

                        if (_autoReopenBtnIcon != null && _autoReopenBtnIconSprtNames != null)
                        {
                                _autoReopenBtnIcon.spriteName = _autoReopenBtnIconSprtNames.GetStringAt(_alwaysReopenIfLeftOpenByPlayer ? 0 : 1);
                        }
                }
        }

        #endregion

        /// <summary>
        /// Sets the flag to _Displayed without sound or animation, whereas Display sets it to the
        /// requested state.
        /// </summary>
        public void RefreshDisplayFlag()
        {
                GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag("MISC_CharacterSideBar_Displayed");
                if (flag != null)
                {
                        flag.value = _Displayed;
                }
        }

        #region Auto / btns callbacks

        /// <summary>
        /// All the work runs on the coroutine's first step, that is, inside the StartCoroutine
        /// call, and the coroutine then ends; the next two coroutines work the same way.
        /// </summary>
        public IEnumerator OpenCharSheet(CharacterEntity character)
        {
                Logic logic = TPSingleton<Logic>.Get();

                logic.PopupsRef.CharacterSheetPopup.Display(character, true);

                yield break;
        }

        public IEnumerator AutoScrollToCharacter(CharacterEntity character)
        {
                CharactersManager manager = TPSingleton<CharactersManager>.Get();

                manager.AutoScrollCamToCharacter(character, -1f);

                yield break;
        }

        public IEnumerator OpenUseItemPopup(CharacterEntity character)
        {
                Logic logic = TPSingleton<Logic>.Get();

                logic.PopupsRef.InventoryPopup.Display(character);

                yield break;
        }

        // Called by buttons

        public void OpenCharSheetBtnCallback(CharacterEntity character)
        {
                StartCoroutine(OpenCharSheet(character));
        }

        public void AutoScrollToCharacterBtnCallback(CharacterEntity character)
        {
                StartCoroutine(AutoScrollToCharacter(character));
        }

        public void OpenUseItemPopupCallback(CharacterEntity character)
        {
                StartCoroutine(OpenUseItemPopup(character));
        }

        #endregion

        #region BtnCallbacks

        public void OnToggleBtnClicked()
        {
                // StartCoroutine can't run on an inactive object, hence the activeInHierarchy
                // guard, which AutoClose and AutoGoBackToHowPlayerLeftIt also use.
                if (gameObject.activeInHierarchy)
                {
                        StartCoroutine(Display(!_Displayed));
                }
        }

        /// <summary>
        /// Example: the player opens the bar and slot picking starts, so it closes. When picking
        /// ends it reopens if pinned, and otherwise stays closed.
        /// </summary>
        public void OnShouldAutoCloseEventHappened(bool close)
        {
                if (close)
                {
                        AutoClose();
                }
                else
                {
                        AutoGoBackToHowPlayerLeftIt();
                }
        }

        public void AutoClose()
        {
                if (gameObject.activeInHierarchy)
                {
                        // isUserInput false keeps _playerLeftItOpen and skips the IsEnabled check,
                        // so the bar closes even while the toggle button is disabled.
                        StartCoroutine(Display(false, false));
                }
        }

        public void AutoGoBackToHowPlayerLeftIt()
        {
                // Reads the field directly. When the bar isn't pinned, it stays however the last
                // automatic change left it.
                if (!_alwaysReopenIfLeftOpenByPlayer)
                {
                        return;
                }

                if (gameObject.activeInHierarchy)
                {
                        StartCoroutine(Display(_playerLeftItOpen, false));
                }
        }

        public void ToggleAlwaysReopenIfLeftOpenByPlayer()
        {
                // Flipping through the property also swaps the icon and saves the new value to
                // PlayerPrefs.
                _AlwaysReopenIfLeftOpenByPlayer = !_AlwaysReopenIfLeftOpenByPlayer;
        }

        #endregion

        #region Debuging

        protected override void DebugInputs()
        {
                base.DebugInputs();
        }

        #endregion
}
