/*
 * A popup that lists the inventory in two modes: plain inventory when no target character is set,
 * and use-item mode when one is. SetContent switches the mode, headers and mode-only objects, then
 * refilters the slots. RegenerateContent rebuilds one ItemSlot per inventory entry on display, and
 * RefreshDisplayedItems hides slots that fail ItemShouldBeDisplayed and restores or resets the
 * selection. Slots report clicks through ItemSlotSelected into the SelectedItemSlot setter. That
 * setter fills the detail panel and, in use-item mode, the character's gauges, skill, traits and
 * the OK button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryPopup : CampEntityBasicPopup
{
	#region Refs ➤ Inspector
	[SerializeField]
    [Header("Items display")]
	protected GameObject	    _itemSlotRefGO			 = null;
	[SerializeField]
    protected UIGrid		    _itemsGrid				 = null;
    [SerializeField]
    protected UIScrollView      _itemsScrollView         = null;

    [SerializeField]
    [Header("Selected item")]
    protected UILabel           _selectedItemNameLbl     = null;
    [SerializeField]
    protected UILabel           _selectedItemTypeLbl     = null;
    [SerializeField]
    protected UIScrollView      _selectedItemDescScrollView = null;
    [SerializeField]
    protected UILabel           _selectedItemDescLbl     = null;
    [SerializeField]
    protected UIScrollView      _selectedItemEffectsScrollView = null;
    [SerializeField]
    protected UILabel           _selectedItemEffectsLbl  = null;
    [SerializeField]
    protected GameObject        _selectedItemNoEffectsContainer = null;
	[SerializeField]
	protected UISprite		    _selectedItemSprite		 = null;



    [SerializeField]
    [Header("Target character info")]
    protected GameObject[]      _displayOnlyInUseItemMode = null;
    [SerializeField]
    protected GameObject[]      _displayOnlyInInventoryMode = null;
    [SerializeField]
    protected UI2DSprite        _portrait2DSprite       = null;
    [SerializeField]
    protected UILabel           _charNameLbl            = null;
    [SerializeField]
    protected UILabel           _charTitleLbl           = null;

    [SerializeField]
    protected GameObject        _characterGaugesContainerGO = null;
    [SerializeField]
    protected GameObject        _characterSkillContainerGO = null;
    [SerializeField]
    protected GameObject        _characterTraitsContainerGO = null;
    [SerializeField]
    protected GameObject        _characterTraitsEmptyContainerGO = null;
    [SerializeField]
    protected TraitDisplay      _traitDisplayPrefab   = null;

    [SerializeField]
    [Header("Trait added/removed/healed DLE")]
    protected GameObject        _characterTraitsDlesContainer = null;
    [SerializeField]
    protected TraitDisplay      _characterTraitDisplayRef = null;
    [SerializeField]
    protected HealTraitDisplay  _characterTraitHealDisplayRef = null;

    [SerializeField]
    [Header("Misc refs")]
    protected UILabel			_titleLbl				 = null;
    [SerializeField]
    protected UILabel           _subtitleLbl             = null;
	[SerializeField]
    protected UIButton          _okButton                = null;
    #endregion

    #region Members
    protected ItemSlot          _selectedItemSlot        = null;

    protected CharacterEntity   _targetCharacter         = null;

    protected CharacterStateGauge[]     _characterStateGauges          = null;
    protected CharacterSkillDisplay     _characterSkillDisplay         = null;
    protected UIScrollView              _characterTraitsScrollView     = null;
    protected UIGrid                    _characterTraitsGrid           = null;

    protected TraitDisplay      _characterTraitDisplayLatestInstance     = null;
    protected HealTraitDisplay  _characterTraitHealDisplayLatestInstance = null;

    [Space(10)]
    public UseItemPopupDebug DbgDataUseItemPopup = null;
    #endregion



    /// <summary>
    /// Lets the very first SelectedItemSlot assignment run in full, even when it assigns the slot
    /// already held.
    /// </summary>
    protected bool _firstInit = true;


    #region Awake / Show (not MonoBehaviour)
    /// <summary>
    /// Looks up the gauges, skill display, trait scroll view and trait grid under their containers
    /// once. Every later refresh uses these cached references.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (_characterGaugesContainerGO != null) { _characterStateGauges = _characterGaugesContainerGO.GetComponentsInChildren<CharacterStateGauge>(); }
        if (_characterSkillContainerGO != null) { _characterSkillDisplay = _characterSkillContainerGO.GetComponentInChildren<CharacterSkillDisplay>(); }
        if (_characterTraitsContainerGO)
        {
            _characterTraitsScrollView       = _characterTraitsContainerGO.GetComponentInChildren<UIScrollView>();
            _characterTraitsGrid             = _characterTraitsContainerGO.GetComponentInChildren<UIGrid>();
        }
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
        RegenerateContent();
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        // With the debug flag set, the slots survive hiding, and RegenerateContent then skips
        // rebuilding them on the next display.
        if (!DbgDataUseItemPopup.DontRegenerateContent)
        {
            ClearItemsContent();
        }

        CleanLoadedTextures();

        ClearTraitsDisplay();
    }

    /// <summary>
    /// Used by Journal Popup most likely.
    /// </summary>
    public void DisplayInInventoryMode()
    {
        // A null target puts the popup in plain inventory mode.
        Display(null);
    }

    public void Display(CharacterEntity targetCharacter)
    {
        // SetContent has to run before Display, so that the target, mode and headers are already
        // set when OnPopupDisplay regenerates the content.
        SetContent(targetCharacter);
        Display();
    }

    public void SetContent(CharacterEntity targetCharacter)
    {
        // The mode is read before and after the target changes. Mode-only objects and item
        // filtering then rerun only when the mode really changes, or whenever the new mode is
        // inventory.
        var oldMode     = _IsInUseItemMode;
        _targetCharacter = targetCharacter;
        var newMode     = _IsInUseItemMode;

        // Mirrors the mode into a game flag for other systems. If the flag does not exist, this
        // step is skipped.
        var useItemModeFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Inventory_UseItemMode");
        if (useItemModeFlag != null)
        {
            useItemModeFlag.value = _IsInUseItemMode;
        }

        // Unloads the texture of the portrait currently shown, before a new portrait can replace
        // it.
        CleanLoadedTextures();

        if (newMode)
        {
            _portrait2DSprite.sprite2D  = _targetCharacter._PortraitBig;
            _titleLbl.text              = Localization.Get( "UsableItemsInventory" );
            _subtitleLbl.text           = Localization.Format( "WillUseItem", _targetCharacter._Name );

            if (_charNameLbl != null)  { _charNameLbl.text  = _targetCharacter._Name; }
            if (_charTitleLbl != null) { _charTitleLbl.text = _targetCharacter._Title; }

            RefreshStateGaugesTarget();
            RefreshSkillDisplayTarget();
            RefreshTraitsDisplay();
        }
        else
        {
            _titleLbl.text      = Localization.Get( "Inventory" );
            _subtitleLbl.text   = Localization.Get( "InventoryHeaderDesc" );
        }

        // Avoid useless computations here.
        if (newMode == false || oldMode != newMode)
        {
            if (_displayOnlyInUseItemMode != null)
            {
                foreach (var go in _displayOnlyInUseItemMode)
                {
                    if (go == null)
                        continue;

                    go.SetActive(newMode);
                }
            }

            if (_displayOnlyInInventoryMode != null)
            {
                foreach (var go in _displayOnlyInInventoryMode)
                {
                    if (go == null)
                        continue;

                    go.SetActive(!newMode);
                }
            }

            // Keeps the current selection if the item still passes the new mode's filter.
            RefreshDisplayedItems( true );
        }
    }

    private void UpdateOkButton()
    {
        if (_selectedItemSlot != null)
        {
            // OK is enabled only while the inventory holds at least one of the selected item. It
            // is disabled when nothing is selected.
            _okButton.isEnabled = ( TPSingleton<Inventory>.Get(false).GetItemQuantity( _selectedItemSlot.AssignedItemId ) > 0 );
        }
        else
        {
            _okButton.isEnabled = false;
        }

        // Mirrors the OK button state into a game flag, if that flag exists.
        var canUseItemFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_CanUseItem");
        if (canUseItemFlag != null)
        {
            canUseItemFlag.value = _okButton.isEnabled;
        }
    }


    public bool _IsInUseItemMode
    {
        get { return _targetCharacter != null; }
    }

    /// <summary>
    /// Waits for this popup to close fully before opening the character sheet for the same
    /// character.
    /// </summary>
    protected IEnumerator HideAndOpenCharSheetPopup(CharacterEntity target)
    {
        Hide();

        yield return WaitForClosure();

        TPSingleton<Logic>.Get(false).PopupsRef.CharacterSheetPopup.Display(target, true);
    }

    private void CleanLoadedTextures()
    {
        if (_portrait2DSprite.sprite2D != null)
        {
            Resources.UnloadAsset(_portrait2DSprite.sprite2D.texture);
        }
    }
    
    protected void ClearItemsContent()
    {
        // The selection is cleared before the slots are destroyed, which empties the detail panel
        // and drops the reference to a slot about to go away.
        SelectedItemSlot = null;

        // The loop ends only because NGUITools.Destroy detaches each child from its parent before
        // destroying it, so childCount goes down on every pass.
        while (_itemsGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(_itemsGrid.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Builds one slot per inventory entry, in entry order, whatever its type; filtering is done
    /// later by RefreshDisplayedItems. It returns the first slot whose id equals findSlotForItemId
    /// and whose item passes the current filter, or null.
    /// </summary>
    protected ItemSlot GenerateItemsContent(string findSlotForItemId = null)
    {
        ItemSlot toSelect = null;

		// Generate items
		ItemSlot genItemSlot;
		DataInventoryEntry dataEntry;
		DataItem dataItem;
		for (int i = 0; i < TPSingleton<Inventory>.Get(false)._Entries.Count; ++i)
		{
			dataEntry = TPSingleton<Inventory>.Get(false)._Entries[i];
			dataItem = DataLookup.GetItem(dataEntry.ItemId);

			genItemSlot = NGUITools.AddChild(_itemsGrid.gameObject, _itemSlotRefGO).GetComponent<ItemSlot>();
			genItemSlot.AssignedItemId = dataEntry.ItemId;
			// Makes each slot send its ItemSlotSelected message to this popup.
			genItemSlot.OnSelectedMessageTarget = this.gameObject;

			if (toSelect == null &&
				findSlotForItemId != null &&
				genItemSlot.AssignedItemId == findSlotForItemId &&
				ItemShouldBeDisplayed(dataItem))
			{
				toSelect = genItemSlot;
			}
		}

        return toSelect;
    }


    /// <summary>
    /// To use when you want to update everything in this popup.
    /// </summary>
    public void RegenerateContent()
    {
        if (!DbgDataUseItemPopup.DontRegenerateContent)
        {
            ClearItemsContent();
            GenerateItemsContent();
        }

        // Called with no argument, so after a regeneration the first slot is always selected.
        RefreshDisplayedItems();
    }

    /// <summary>
    /// Called when we assign a new array of items to display (like after we used one, removed some, etc...).
    /// </summary>
    protected void RefreshDisplayedItems(bool keepSelectedItemIfPossible = false)
    {
        // The true argument includes inactive slots, so slots hidden under one mode can be shown
        // again under the other.
        var genItemSlots = _itemsGrid.GetComponentsInChildren<ItemSlot>(true);
        var itemBackup   = SelectedItemSlot;

        DataItem dataItem;
        for (int i = 0; i < genItemSlots.Length; ++i)
        {
            if (genItemSlots[i] == null)
                continue;

            dataItem = DataLookup.GetItem(genItemSlots[i].AssignedItemId);

            if (dataItem != null)
            {
                // A slot whose id resolves to no DataItem keeps whatever active state it already
                // had.
                genItemSlots[i].gameObject.SetActive( ItemShouldBeDisplayed(dataItem));
            }
        }

        if (keepSelectedItemIfPossible && itemBackup != null)
        {
            dataItem = DataLookup.GetItem(itemBackup.AssignedItemId);
        }
        else
        {
            dataItem = null;
        }

        // Example: in inventory mode a non-usable item is selected, and the popup switches to
        // use-item mode. The item now fails ItemShouldBeDisplayed, so the first slot is selected
        // instead. If a usable item was selected, it passes in both modes and is kept.
        if (!keepSelectedItemIfPossible || dataItem == null || !ItemShouldBeDisplayed(dataItem))
        {
            SelectFirstItem();
        }
        else if (keepSelectedItemIfPossible && itemBackup != null)
        {
            // Force refresh here.
            SelectedItemSlot = null;
            itemBackup.Select();
        }

        // The grid is repositioned before scrolling, because ScrollToItemSlot measures from the
        // slot's world position.
        _itemsGrid.Reposition();
        _itemsScrollView.ResetPosition();

        ScrollToItemSlot(SelectedItemSlot);
    }

    /// <summary>
    /// Picks the grid's first child as UIGrid returns it. When the grid is empty, the selection
    /// stays null.
    /// </summary>
    protected void SelectFirstItem()
    {
        // Refresh stuff.
        SelectedItemSlot = null;

        // Get first displayed one.
        var firstSlotTr  = _itemsGrid.GetChild(0);
        
        if (firstSlotTr != null)
        {
            firstSlotTr.GetComponent<ItemSlot>().Select();
        }
    }

    /// <summary>
    /// Scrolls horizontally just far enough to bring the slot fully inside the panel, using the
    /// panel's right corner [3] and left corner [0]. Example: the panel's right edge is at x 5, the
    /// slot centre at 5.1, and half a cell scaled to world space is 0.2. The right side is then 5.3
    /// and the overflow is -0.3, so the content moves 0.3 to the left (times the debug mult, 1 by
    /// default).
    /// </summary>
    protected void ScrollToItemSlot(ItemSlot slot)
    {
        if (slot != null)
        {
            var itemSlotWorldPos            = slot.transform.position;
            var rightSideItemSlotWorldPos   = itemSlotWorldPos.x + (_itemsGrid.transform.lossyScale.x * _itemsGrid.cellWidth * 0.5f);
            var overflow                    = _itemsScrollView.panel.worldCorners[3].x - rightSideItemSlotWorldPos;

            if (overflow < 0.0f)
            {
                _itemsScrollView.MoveAbsolute(DbgDataUseItemPopup.mult * (overflow * Vector3.right));
            }
            else
            {
                // Only when the right side fits is the left side checked. A positive overflow
                // there means the slot starts before the panel's left edge, and the content moves
                // right.
                var leftSideItemSlotWorldPos    = itemSlotWorldPos.x - (_itemsGrid.transform.lossyScale.x * _itemsGrid.cellWidth * 0.5f);
                overflow                        = _itemsScrollView.panel.worldCorners[0].x - leftSideItemSlotWorldPos;

                if (overflow > 0.0f)
                {
                    _itemsScrollView.MoveAbsolute(DbgDataUseItemPopup.mult * (overflow * Vector3.right));
                }
            }
        }
    }


    public ItemSlot SelectedItemSlot
    {
        get { return _selectedItemSlot; }
        set
        {
            // Assigning the slot already selected does nothing, except on the very first
            // assignment. A null value always goes through, which is how callers force a refresh.
            if (value != null && value == _selectedItemSlot && !_firstInit)
                return;

            // Make sure this will only happen once when the popup is being displayed
            // for the first time.
            if (_firstInit)
                _firstInit = false;

            // If the new value is null (means "force refresh" so deselect the previous
            // selectedItemSlot.
            if (value == null && _selectedItemSlot != null)
            {
                // Turns off the old slot's toggle so that no slot looks selected while nothing is.
                _selectedItemSlot.Select(false);
            }

            _selectedItemSlot = value;

            if (_selectedItemSlot == null)
            {
                _selectedItemNameLbl.text        = string.Empty;
                _selectedItemTypeLbl.text        = string.Empty;
                _selectedItemDescLbl.text        = string.Empty;
                _selectedItemEffectsLbl.text     = string.Empty;
                _selectedItemSprite.enabled      = false;

                if (_selectedItemNoEffectsContainer != null)
                {
                    _selectedItemNoEffectsContainer.SetActive(false);
                }
            }
            else
            {
                var dataItem = DataLookup.GetItem(_selectedItemSlot.AssignedItemId);

                _selectedItemNameLbl.text        = dataItem._Name;
                _selectedItemTypeLbl.text        = dataItem._DisplayType;
                _selectedItemDescLbl.text        = dataItem._Description;
                _selectedItemEffectsLbl.text     = dataItem._Effects;
                _selectedItemSprite.spriteName   = dataItem._SpriteName;
                _selectedItemSprite.enabled      = true;

                if (_selectedItemNoEffectsContainer != null)
                {
                    // The placeholder is shown only when the selected item has no effects text.
                    _selectedItemNoEffectsContainer.SetActive(string.IsNullOrEmpty(dataItem._Effects));
                }
            }
            
            // The effects view is reset once so that shouldMoveVertically reflects the new text.
            // Its content is pinned to the top when it overflows and centred otherwise, and the
            // second reset applies that pivot.
            _selectedItemDescScrollView.ResetPosition();
            _selectedItemEffectsScrollView.ResetPosition();
            _selectedItemEffectsScrollView.contentPivot = _selectedItemEffectsScrollView.shouldMoveVertically ? UIWidget.Pivot.Top : UIWidget.Pivot.Center;
            _selectedItemEffectsScrollView.ResetPosition();
            
            // Only use-item mode has a character whose gauges, skill and traits the item can
            // affect.
            if (_IsInUseItemMode)
            {
                /// Refresh effect-useItem impact related stuff (including gauges / traits / skills).
                RefreshStateGaugesImpact();
                RefreshSkillDisplayImpact();
                RefreshTraitsDisplay();

                UpdateOkButton();
            }
        }
    }

    protected bool ItemShouldBeDisplayed(DataItem item)
    {
        // Use-item mode lists only Usable items; inventory mode lists every item except those
        // typed Error.
        return _IsInUseItemMode ? item._Type == E_ItemType.Usable : item._Type != E_ItemType.Error;
    }



    /// <summary>
    /// Only points the gauges at the character; it never turns their container on.
    /// RefreshStateGaugesImpact decides that from the selected item.
    /// </summary>
    private void RefreshStateGaugesTarget()
    {
        if (_targetCharacter == null)
        {
            if (_characterGaugesContainerGO != null)
            {
                _characterGaugesContainerGO.SetActive(false);
            }

            return;
        }

        foreach (var gauge in _characterStateGauges)
        {
            if (gauge == null)
                continue;

            gauge.TargetCharacter = _targetCharacter;
        }
    }

    private void RefreshStateGaugesImpact()
    {
		// Resolves the selected item's effects list in two steps, from item id to list id to list.
		// A null selection or a missing list both lead to hiding the gauges.
		DataUsableItemEffectList effectsList = (SelectedItemSlot == null ? null :
                                               DataLookup.GetEffectsList(DataLookup.GetItemEffectsListId(SelectedItemSlot.AssignedItemId)));
        List<string> modifiedStates          = (effectsList == null ? null :
                                               effectsList.GetAssociatedModifiedStatesIds());
                                           
        if (modifiedStates == null || modifiedStates.Count == 0)
        {
            if (_characterGaugesContainerGO != null)
            {
                _characterGaugesContainerGO.SetActive(false);
            }
        }
        else
        {
            if (_characterGaugesContainerGO != null)
            {
                _characterGaugesContainerGO.SetActive(true);
            }

            foreach (var charGauge in _characterStateGauges)
            {
                if (charGauge == null)
                    continue;

                // Only two marks are used: gauges for states that the item's effects modify are
                // marked Positive, and all others are cleared to None.
                charGauge.Impact = (modifiedStates.Contains(charGauge.StateId) ? E_StateImpact.Positive : E_StateImpact.None);
            }
        }
    }

    private void RefreshSkillDisplayTarget()
    {
        if (_targetCharacter == null)
        {
            if (_characterSkillContainerGO != null)
            {
                _characterSkillContainerGO.SetActive(false);
            }

            return;
        }

        if (_characterSkillDisplay != null)
        {
            _characterSkillDisplay.TargetCharacter = _targetCharacter;
        }
    }

    private void RefreshSkillDisplayImpact()
    {
		DataUsableItemEffectList effectsList = (SelectedItemSlot == null ? null :
                                               DataLookup.GetEffectsList(DataLookup.GetItemEffectsListId(SelectedItemSlot.AssignedItemId)));
		List<string> modifiedSkills          = (effectsList == null ? null :
                                               effectsList.GetAssociatedModifiedSkillsIds());

        // The skill panel appears only when the item modifies exactly one skill. Zero skills, or
        // two or more, hide it.
        if (modifiedSkills == null || modifiedSkills.Count != 1)
        {
            // Checking activeSelf first skips SetActive calls that would not change anything.
            if (_characterSkillContainerGO != null && _characterSkillContainerGO.activeSelf)
            {
                _characterSkillContainerGO.SetActive(false);
            }
        }
        else
        {
            if (_characterSkillDisplay != null)
            {
                _characterSkillDisplay.AssociatedSkill = _targetCharacter.GetDataSkill(modifiedSkills[0]);
            }

            if (_characterSkillContainerGO != null && _characterSkillContainerGO.activeSelf == false)
            {
                _characterSkillContainerGO.SetActive(true);
            }
        }
    }

    private void RefreshTraitsDisplay()
    {
        // The old trait entries are always cleared, even when the container ends up hidden.
        ClearTraitsDisplay();

        if (_characterTraitsScrollView != null)
        {
            _characterTraitsScrollView.ResetPosition();
        }

        if (_targetCharacter == null)
        {
            if (_characterTraitsContainerGO != null)
            {
                _characterTraitsContainerGO.SetActive(false);
            }

            return;
        }

		DataUsableItemEffectList effectsList = (SelectedItemSlot == null ? null :
                                               DataLookup.GetEffectsList(DataLookup.GetItemEffectsListId(SelectedItemSlot.AssignedItemId)));
        List<E_TraitType> affectedTraitsTypes = (effectsList == null ? null :
                                                effectsList.GetAffectedTraitsTypes());

        // With no selection, or an item that affects no trait types, the whole traits section is
        // hidden.
        if (affectedTraitsTypes == null || affectedTraitsTypes.Count == 0)
        {
            if (_characterTraitsContainerGO != null)
            {
                _characterTraitsContainerGO.SetActive(false);
            }

            return;
        }
        else
        {
            if (_characterTraitsContainerGO != null)
            {
                _characterTraitsContainerGO.SetActive(true);
            }
        }

		// Generate the linked target character's traits.
		List<CharacterTrait> traits = null;
        if (affectedTraitsTypes != null && affectedTraitsTypes.Count > 0)
        {
            traits = new List<CharacterTrait>();

			List<CharacterTrait> foundTraits;
            foreach (var type in affectedTraitsTypes)
            {
                // Collects the character's traits for each affected type, in the order the types
                // are listed.
                foundTraits = _targetCharacter.GetTraitsByType( type );

                if (_targetCharacter.GetTraitsByType(type) != null)
                {
					traits.AddRange( foundTraits );
                }
            }
        }

		// The section stays visible but shows the empty placeholder when the character has none of
		// the affected traits.
		if (traits == null || traits.Count == 0)
		{
			if (_characterTraitsEmptyContainerGO != null)
			{
				_characterTraitsEmptyContainerGO.SetActive(true);
			}

			return;
		}
		else
		{
			if (_characterTraitsEmptyContainerGO != null)
			{
				_characterTraitsEmptyContainerGO.SetActive(false);
			}
		}

		TraitDisplay genTraitDisplay;
        foreach (var trait in traits)
        {
			if (trait == null)
				continue;

            // One TraitDisplay is built per non-null trait from the prefab and activated.
            genTraitDisplay = NGUITools.AddChild(_characterTraitsGrid.gameObject, _traitDisplayPrefab.gameObject).GetComponent<TraitDisplay>();
			genTraitDisplay.Trait = trait;
			genTraitDisplay.gameObject.SetActive(true);
		}

		if (_characterTraitsGrid != null)
		{
			_characterTraitsGrid.Reposition();
		}
		
		if (_characterTraitsScrollView != null)
		{
			_characterTraitsScrollView.ResetPosition();
		}
	}

	protected void ClearTraitsDisplay()
	{
		if (_characterTraitsGrid == null)
			return;

        var tr = _characterTraitsGrid.transform;
        while (tr.childCount > 0)
        {
            NGUITools.Destroy(tr.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Reports whether the traits section is currently turned on, which follows the last
    /// RefreshTraitsDisplay.
    /// </summary>
    public bool _DisplayingTraits
	{
		get { return _characterTraitsContainerGO.activeSelf; }
	}



	protected void ShowAnimTraitDisplay(CharacterTrait trait, bool traitAdded)
	{
		// Only the latest instance plays its animation. The previous one is finished at once and
		// hidden before a new instance is created in the same container.
		if (_characterTraitDisplayLatestInstance != null)
		{
			_characterTraitDisplayLatestInstance.FinishInstantly();
			_characterTraitDisplayLatestInstance.gameObject.SetActive(false);
		}

		_characterTraitDisplayLatestInstance = NGUITools.AddChild(_characterTraitsDlesContainer, _characterTraitDisplayRef.gameObject).GetComponent<TraitDisplay>();
		_characterTraitDisplayLatestInstance.Trait = trait;
		_characterTraitDisplayLatestInstance.gameObject.SetActive(true);

		StartCoroutine(_characterTraitDisplayLatestInstance.AnimateTraitDisplay(traitAdded));
	}

	protected void ShowAnimTraitHealedDisplay(CharacterTrait trait)
	{
		if (_characterTraitHealDisplayLatestInstance != null)
		{
			_characterTraitHealDisplayLatestInstance.FinishInstantly();
			_characterTraitHealDisplayLatestInstance.gameObject.SetActive(false);
		}

		_characterTraitHealDisplayLatestInstance = NGUITools.AddChild(_characterTraitsDlesContainer, _characterTraitHealDisplayRef.gameObject).GetComponent<HealTraitDisplay>();
		_characterTraitHealDisplayLatestInstance.gameObject.SetActive(true);

		StartCoroutine(_characterTraitHealDisplayLatestInstance.AnimateHealTraitDisplay(trait));
	}

	public void OnTraitAdded(CharacterTrait trait)
    {
		// The animation plays even for a null trait; the trait list is rebuilt only for a real
		// trait.
		ShowAnimTraitDisplay( trait, true );

		if (trait != null)
        {
            RefreshTraitsDisplay();
        }
    }

    public void OnTraitRemoved(CharacterTrait trait, bool isDueToHeal)
    {
        if (_extendedDebug.Logs && trait != null)
        {
            TPDebug.Log("Trait removed by an Item", this);
        }

		// A removal caused by healing plays the heal animation. Any other removal plays the normal
		// trait animation, with traitAdded false.
		if (!isDueToHeal)
		{
			ShowAnimTraitDisplay( trait, false );
		}
		else
		{
			ShowAnimTraitHealedDisplay( trait );
		}

        if (trait != null)
        {
            RefreshTraitsDisplay();
        }
    }
    #endregion




    #region UI Callbacks
    public void OnSwitchToUseItemModeBtnClicked()
    {
        // Switching to use-item mode always targets the first character in the manager's list.
        SetContent(TPSingleton<CharactersManager>.Get(false)._Characters[0]);
    }

    public void OnSwitchToInventoryModeBtnClicked()
    {
        SetContent(null);
    }

	public void ItemSlotSelected(ItemSlot slot)
	{
		SelectedItemSlot = slot;
	}
	
	public void OnClickOK()
	{
        // Uses the selected item on the target character. Then the inventory quantity is checked
        // again, so the OK button turns off once none of the item is left.
        CActionEffect.UseItem(_targetCharacter, SelectedItemSlot.AssignedItemId);

        UpdateOkButton();
    }

    public void OnPreviousCharacterButtonClicked()
    {
        var prevCharacter = TPSingleton<CharactersManager>.Get(false).GetPreviousLivingCharacter(_targetCharacter);
        // Nothing changes when no other living character is found, for example when only the
        // current one is alive.
        if (prevCharacter != null && prevCharacter != _targetCharacter)
        {
            SetContent(prevCharacter);
        }
    }

    public void OnNextCharacterButtonClicked()
    {
        var nextCharacter = TPSingleton<CharactersManager>.Get(false).GetNextLivingCharacter(_targetCharacter);
        if (nextCharacter != null && nextCharacter != _targetCharacter)
        {
            SetContent(nextCharacter);
        }
    }
	
	public void OnCharSheetBtnClicked()
	{
        StartCoroutine(HideAndOpenCharSheetPopup( _targetCharacter ));
    }
    #endregion


    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();

        // Debug key L runs the scroll-to-selection step again on the current slot.
        if (Input.GetKeyDown(KeyCode.L))
        {
            ScrollToItemSlot(SelectedItemSlot);
        }
    }

    [System.Serializable]
    public class UseItemPopupDebug
    {
        /// <summary>
        /// When true, slots are neither destroyed on hide nor rebuilt on display.
        /// </summary>
        public bool     DontRegenerateContent;
        /// <summary>
        /// Multiplies every scroll offset that ScrollToItemSlot computes; 1 moves by exactly the
        /// overflow.
        /// </summary>
        public float    mult = 1f;
    }
    #endregion
}
