/*
 * Shows a popup of action buttons beside a selected entity, one button per action, each created
 * inside a fixed set of slot transforms. Display(Entity) records the target, places the popup and
 * picks a side. Display(CAction[], bool) then clears the old buttons, lays out the slots (mirrored
 * for the left side), fills them and assigns their appear sounds before the popup itself is shown.
 * The popup lifecycle overrides select the entity, switch the HUD off and on, hook the overlay
 * click to Hide, and play the show or hide animation. Calling Display(Entity) again with the same
 * entity or with null hides the popup instead.
 */
using System.Collections;
using UnityEngine;

public class CActionsPopup : ScalingPopup
{
    public Transform CActionsContainerTR;
    public GameObject CActionsButtonRightRefGO;
    public GameObject CActionsButtonLeftRefGO;
    public Transform[] CActionsSlots;

    public UISprite BgSprite;
    public Vector2 BgOffsetFromEntityName;
    public GameObject NoCActionDisplayGO;
    [SerializeField]
    protected TPAnimatedDisplay _animatorController;
    [SerializeField, Header("Sounds")]
    protected DataAudioClipTable _btnsAppearSfxClips;

    private CActionButton[] _buttons;
    private Entity _entityTarget;
    /// <summary>
    /// Slot positions captured in Awake as laid out for the right side; every layout starts again
    /// from this copy, so repeated left-side mirroring doesn't compound.
    /// </summary>
    public Vector2[] _slotsPosBackup;
    /// <summary>
    /// Count of buttons actually placed, which is also the next free slot index, since skipped
    /// actions don't use up a slot.
    /// </summary>
    private int _nbCActionsDisplayed;
    protected FollowElement _followElement;
    public CActionsPopupDebug CustomDebug;

    protected override void Awake()
    {
        base.Awake();
        // The snapshot is taken before any Display call moves the slots; a null slot records zero.
        _slotsPosBackup = new Vector2[CActionsSlots.Length];
        for (int i = 0; i < _slotsPosBackup.Length; ++i)
        {
            _slotsPosBackup[i] = CActionsSlots[i] != null ? (Vector2)CActionsSlots[i].transform.localPosition : Vector2.zero;
        }
        _followElement = GetComponent<FollowElement>();
        if (_animatorController == null)
        {
            _animatorController = GetComponent<TPAnimatedDisplay>();
        }
        _animatorController.ResetTriggers();
        NoCActionDisplayGO.SetActive(false);
    }


    public void Display(CAction[] actions, bool toTheRight)
    {
        // Destroys the previous buttons and resets the placed count to zero, so slots are refilled
        // from index 0.
        ClearCActions();
        GameObject buttonToDisplayGO = toTheRight ? CActionsButtonRightRefGO : CActionsButtonLeftRefGO;
        // Sized by the number of actions rather than by what gets placed: skipped actions leave
        // null entries at the end, which ResizeColliders passes over.
        _buttons = new CActionButton[actions.Length];
        CActionButton button;
        for (int i = 0; i < actions.Length; ++i)
        {
            // The limit is checked on the action index i, so once actions outnumber slots the
            // remaining ones are dropped with an error, even if some earlier ones were hidden.
            if (i >= CActionsSlots.Length || CActionsSlots[i] == null)
            {
                TPDebug.LogError("Too many CActions! Can't have more CActions than we have slots to display them in!", this);
                break;
            }
            // An unavailable action flagged to hide is skipped without taking a slot.
            if (actions[i]._HideIfUnavailable && !(actions[i].AreConditionsMet()))
            {
                continue;
            }

            if (toTheRight)
            {
                CActionsSlots[_nbCActionsDisplayed].transform.localPosition = _slotsPosBackup[_nbCActionsDisplayed];
            }
            else
            {
                // The left side mirrors the stored x and keeps the current z: a slot stored at
                // (120, 40) is placed at (-120, 40).
                CActionsSlots[_nbCActionsDisplayed].transform.localPosition = new Vector3(-_slotsPosBackup[_nbCActionsDisplayed].x, _slotsPosBackup[_nbCActionsDisplayed].y, CActionsSlots[_nbCActionsDisplayed].transform.localPosition.z);

            }

            // Creates the side-specific prefab as a child of the next free slot.
            button = NGUITools.AddChild(CActionsSlots[_nbCActionsDisplayed].gameObject, buttonToDisplayGO).GetComponent<CActionButton>();
            TPHelpers.RemoveCloneStringFromName(button.gameObject);
            button.CAction = actions[i];

            _buttons[_nbCActionsDisplayed] = button;

            _nbCActionsDisplayed++;
        }
        if (_btnsAppearSfxClips != null && CActionsSlots != null)
        {
            //set the sfx on the buttons - done here because we cannot predit how many buttons there will finally be before settuing up the list of actions we need to display...
            for (var i = 0; i < CActionsSlots.Length; i++)
            {
                if (CActionsSlots[i] == null)
                {
                    continue;
                }
                AudioSource audioSource = CActionsSlots[i].GetComponentInChildren<AudioSource>(true);
                if (audioSource == null)
                {
                    continue;
                }
                // Clips follow slot order: slots holding a button get clip i from the table, and
                // the rest are cleared so clips left from a longer earlier list don't play.
                if (i < _nbCActionsDisplayed)
                {
                    audioSource.clip = _btnsAppearSfxClips.GetClipAt(i);
                }
                else
                {
                    audioSource.clip = null;
                }
            }
        }
        // The parameterless overload shows the popup once the buttons are in place.
        Display();
    }

    private IEnumerator AppearButtons()
    {
        yield return _animatorController.Display(true);
        yield break;
    }
    private void ResizeColliders()
    {
        foreach (CActionButton cAction in _buttons)
        {
            if (cAction != null)
            {
                cAction.ResizeCollider();
            }
        }
    }

    private IEnumerator HideButtons(System.Action callback)
    {
        // The hide animation is started but not waited on; the callback, which is base.Hide when
        // called from Hide, runs in the same frame.
        StartCoroutine(_animatorController.Display(false));
        callback();
        yield break;
    }

    public void Display(Entity entity)
    {
        // A null entity, one without actions, or the entity already targeted clears the target and
        // hides the popup, so a second click on the same entity closes it.
        if (entity == null || _entityTarget == entity || entity.GetActions() == null)
        {
            _entityTarget = null;
            Hide();
            return;
        }

        _entityTarget = entity;
        if (_followElement != null)
        {
            _followElement.TargetAsEntity = entity;
        }
        else
        {
            // Without a FollowElement, the popup is placed once, at the entity name background
            // position.
            transform.localPosition = GetBgCenterPos(entity);
        }


        // A popup at or left of its parent's origin (x <= 0) opens its buttons to the right, and
        // otherwise to the left.
        Display(_entityTarget.GetActions(), transform.localPosition.x <= 0f);

    }

    private void ClearCActions()
    {
        _nbCActionsDisplayed = 0;
        CActionButton cActionButton;
        for (int i = 0; i < CActionsSlots.Length; ++i)
        {
            if (CActionsSlots[i] != null && CActionsSlots[i].childCount > 0)
            {
                cActionButton = CActionsSlots[i].GetComponentInChildren<CActionButton>();
                if (cActionButton != null)
                {
                    // Only the first CActionButton under each slot is destroyed; Unity removes it
                    // at the end of the frame.
                    Destroy(cActionButton.gameObject);
                }
            }

        }
    }

    private bool NoCActionAvailable()
    {
        return _nbCActionsDisplayed == 0;
    }

    public Vector2 GetBgCenterPos(Entity entity)
    {
        // The entity argument isn't used. The position is the highlighter's name label plus
        // BgOffsetFromEntityName; for example, a label at (50, 100) with offset (0, -30) gives
        // (50, 70).
        return (Vector2)(TPSingleton<EntityHighligther>.Get().EntityNameLbl.transform.localPosition) + BgOffsetFromEntityName;
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();
        _entityTarget = null;
        // Clears the highlight and restores the HUD that OnPopupDisplay switched off.
        TPSingleton<EntityHighligther>.Get().Select(null);
        TPSingleton<HudDisplayManager>.Get().EnableHUD(true);
    }

    public override void Hide()
    {
        StartCoroutine(HideButtons(base.Hide));
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();
    }

    public override void OnPopupDisplayed()
    {
        base.OnPopupDisplayed();
        // Buttons animate in, and their colliders are resized, only after the popup has finished
        // displaying.
        StartCoroutine(AppearButtons());
        ResizeColliders();
    }

    public override void OnPopupDisplay()
    {
        // The target is highlighted before the base display runs.
        TPSingleton<EntityHighligther>.Get().Select(_entityTarget);
        base.OnPopupDisplay();
        if (UseOverlay)
        {
            // Clicking the overlay closes the popup through Hide.
            TPSingleton<TPOverlay>.Get().SetOnClickDelegate(Hide, true);
        }

        TPSingleton<HudDisplayManager>.Get().EnableHUD(false);
    }

    [System.Serializable]
    public class CActionsPopupDebug
    {

    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
