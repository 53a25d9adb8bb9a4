/*
 * Runs a popup in which the player drags food from slots in a perishable grid and a non-perishable
 * grid onto characters to feed them. Awake hooks the drag events of the slots under both grids.
 * Showing the popup puts the characters into food-sharing mode, hooks their hover events and
 * refreshes both grids; hiding it undoes both steps. A drag start stores the slot and shows the
 * food's sprite. A drag end feeds the character under the pointer if it can eat, or plays a fail
 * sound, then clears the drag. `_currentlyDraggedFoodSharingSlot` is the state that links these
 * handlers.
 */
using System;
using UnityEngine;

public class ShareTheFoodPopup : FadingPopup
{
    #region classes & enum

    [Serializable]
    public class ShareTheFoodPopupDebug
    {

    }

    #endregion classes & enum

    #region fields & properties

    #region Serialized
    [SerializeField]
    protected UIScrollView _perishableFoodScrollview;
    [SerializeField]
    protected UIGrid _perishableFoodGrid;
    [SerializeField]
    protected GameObject[] _emptySlotsFillers;
    /// <summary>
    /// Perishable fillers are switched on, one by one, until enabled slots plus active fillers
    /// reach this count; e.g. with 5 enabled slots and a value of 8, three fillers turn on and the
    /// rest turn off.
    /// </summary>
    [SerializeField]
    protected int _useFillersUntilReachingNbSlots = 8;

    [SerializeField]
    protected UIGrid _nonPerishableFoodGrid;
    [SerializeField]
    protected GameObject[] _nonPerishableEmptySlotsFillers;
    #endregion Serialized

    /// <summary>
    /// Non-null only between a drag start and its drag end; it gates both hover feedback and drop
    /// handling.
    /// </summary>
    protected FoodSharingSlot _currentlyDraggedFoodSharingSlot;

    [SerializeField]
    protected UISprite _draggedFoodSprite;

    public Color CharacterHoveredTint = Color.green;

    [SerializeField]
    protected UIPlaySound _eatFoodSfxPlaySound;

    public ShareTheFoodPopupDebug CustomDebug;

    #endregion fields & properties

    #region methods

    #region unity API

    protected override void Awake()
    {
        base.Awake();

        // Passing true also finds inactive children, so slots that a refresh has hidden still get
        // their handlers; since Awake runs once, each slot is subscribed once.
        FoodSharingSlot[] perishableGridFoodSlots = _perishableFoodGrid.GetComponentsInChildren<FoodSharingSlot>(true);
        foreach (FoodSharingSlot slot in perishableGridFoodSlots)
        {
            slot.DragStarted += OnFoodSharingSlotDragStarted;
            slot.DragEnded += OnFoodSharingSlotDragEnded;
        }
        FoodSharingSlot[] nonPerishableFoods = _nonPerishableFoodGrid.GetComponentsInChildren<FoodSharingSlot>(true);
        foreach (FoodSharingSlot slot in nonPerishableFoods)
        {
            slot.DragStarted += OnFoodSharingSlotDragStarted;
            slot.DragEnded += OnFoodSharingSlotDragEnded;
        }
    }

    #endregion unity API

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
        
        CharactersManager charactersManager = TPSingleton<CharactersManager>.Get();
        // Characters enter food-sharing mode before their hover events are hooked and the grids
        // are refreshed.
        charactersManager.PrepareAllForFoodSharing(true);
        foreach (CharacterEntity character in charactersManager._Characters)
        {
            character.Hovered += OnCharacterHovered;
        }
        // The drag sprite stays hidden until a drag actually starts.
        _draggedFoodSprite.gameObject.SetActive(false);

        RefreshContent();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        // Removes the hover handlers added on display; without this, each new display would add
        // another copy of them.
        foreach (CharacterEntity character in TPSingleton<CharactersManager>.Get()._Characters)
        {
            character.Hovered -= OnCharacterHovered;
        }
        TPSingleton<CharactersManager>.Get().PrepareAllForFoodSharing(false);
    }

    #region events

    protected void OnCharacterHovered(CharacterEntity character, bool hovered)
    {
        if (character == null)
            return;

        // Hovers matter only during a drag: hovering shows the can-eat UI, and leaving hides it.
        if (_currentlyDraggedFoodSharingSlot != null)
        {
            character.DisplayCanEatUi(hovered);
        }
    }

    protected void OnFoodSharingSlotDragStarted(FoodSharingSlot foodSlot)
    {
        _currentlyDraggedFoodSharingSlot = foodSlot;

        DataItem food = DataLookup.GetItem(_currentlyDraggedFoodSharingSlot._AssignedItem);
        if (food != null)
        {
            _draggedFoodSprite.spriteName = food._SpriteName;
        }
        else
        {
            // With no item data found, the sprite name is cleared so the previous food's sprite is
            // not shown.
            _draggedFoodSprite.spriteName = string.Empty;
        }
        _draggedFoodSprite.gameObject.SetActive(true);
    }

    protected void OnFoodSharingSlotDragEnded()
    {
        if (_currentlyDraggedFoodSharingSlot != null)
        {
            // The target is found by walking up from the UI object under the pointer, so hovering
            // any child of a character counts as that character.
            CharacterEntity hovered = UICamera.hoveredObject != null
                ? UICamera.hoveredObject.GetComponentInParent<CharacterEntity>()
                : null;
            // Feeding needs both a character under the pointer and its `_CanEat` flag; any other
            // drop plays the fail sound.
            if (hovered != null && hovered._CanEat)
            {
                if (_eatFoodSfxPlaySound != null)
                {
                    VinlandHelpers.RandomClipIfPossible(_eatFoodSfxPlaySound);
                    _eatFoodSfxPlaySound.Play();
                }
                hovered.Feed(_currentlyDraggedFoodSharingSlot._AssignedItem);
                // The slot is refreshed after `Feed` so its display matches the item's state after
                // feeding.
                _currentlyDraggedFoodSharingSlot.RefreshContent();
            }
            else
            {
                TPSingleton<SoundManager>.Get().PlayDropFailSound();
            }


            // The can-eat UI is hidden on the drop target whether or not feeding happened, because
            // the hover handler may have turned it on during the drag.
            if (hovered != null)
            {
                hovered.DisplayCanEatUi(false);
            }

            // Clearing the slot ends the drag, so a later drag end with no stored slot does
            // nothing.
            _currentlyDraggedFoodSharingSlot = null;
            _draggedFoodSprite.gameObject.SetActive(false);
        }
    }

    #endregion events

    public void RefreshContent()
    {
        RefreshPerishableDisplay();
        RefreshNonPerishableDisplay();
    }

    private void RefreshPerishableDisplay()
    {
        // Only the perishable refresh guards against a missing grid.
        if (_perishableFoodGrid == null)
            return;

        FoodSharingSlot[] foodSlots = _perishableFoodGrid.GetComponentsInChildren<FoodSharingSlot>(true);

        int nbEnabledSlots = 0;
        foreach (FoodSharingSlot foodSlot in foodSlots)
        {
            foodSlot.RefreshContent();
            // Each slot is refreshed first and then shown or hidden by its `_IsEnabled`, so the
            // count covers only slots that will be visible.
            foodSlot.gameObject.SetActive(foodSlot._IsEnabled);
            if (foodSlot._IsEnabled)
                nbEnabledSlots++;
        }

        foreach (GameObject filler in _emptySlotsFillers)
        {
            if (nbEnabledSlots < _useFillersUntilReachingNbSlots)
            {
                filler.SetActive(true);
                nbEnabledSlots++;
            }
            else
            {
                filler.SetActive(false);
            }
        }

        // Repositioning comes after every activation change so the grid is laid out with the final
        // set of children; the scroll view then resets its position.
        _perishableFoodGrid.Reposition();
        if (_perishableFoodScrollview != null)
        {
            _perishableFoodScrollview.ResetPosition();
        }
    }

    private void RefreshNonPerishableDisplay()
    {
        FoodSharingSlot[] foodSlots = _nonPerishableFoodGrid.GetComponentsInChildren<FoodSharingSlot>(true);

        int nbEnabledSlots = 0;
        foreach (FoodSharingSlot foodSlot in foodSlots)
        {
            foodSlot.RefreshContent();
            foodSlot.gameObject.SetActive(foodSlot._IsEnabled);
            if (foodSlot._IsEnabled)
                nbEnabledSlots++;
        }

        foreach (GameObject filler in _nonPerishableEmptySlotsFillers)
        {
            // The minimum is fixed at 3 here; e.g. with 1 enabled slot, two fillers turn on and
            // any others turn off.
            if (nbEnabledSlots < 3)
            {
                filler.SetActive(true);
                nbEnabledSlots++;
            }
            else
            {
                filler.SetActive(false);
            }
        }

        _nonPerishableFoodGrid.Reposition();
    }

    #region Dbg

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #endregion Dbg

    #endregion methods
}
