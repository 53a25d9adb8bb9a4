/*
 * Drives the HUD of one camp entity. It shows the entity's action name, skill, ammo, stock
 * thresholds, estimated results, opinion and one HUD per slot character, and keeps them current
 * through the entity's events. Assigning Target moves the listeners from the old entity to the new
 * one, binds the portrait, condition and attrition displays, and pairs the slot HUDs by index with
 * the entity's _Slots. Awake gathers child components left unassigned and subscribes to the slots
 * manager's picking-mode event. OnEnable and OnDisable keep the slot container and a shared
 * cant-execute notification list in step with visibility. Entity events feed three refresh paths
 * of growing scope: estimation only, assignment change, and everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AutoRefreshingHud_CampEntity : AutoRefreshingHud
{

    // =========================================== Members


    #region CampEntity Main

    [Header("Camp Entity")]
    [SerializeField] protected CampEntityPortrait _entityPortrait;
    /// <summary>
    /// Handed the entity in the Target setter and refreshed by RefreshContentCondition as part of
    /// RefreshEverything.
    /// </summary>
    [SerializeField] protected CampEntityConditionDisplay _conditionDisplay;
    [SerializeField] protected CampEntityAttritionDisplay _attritionDisplay;

    #endregion

    #region Camp Action

    /// <summary>
    /// Filled by RefreshContentSkill: the label shows the skill name in parentheses, and the
    /// background takes the skill category colour, or black when the action has no skill.
    /// </summary>
    [Header("Associated skill")]
    [SerializeField] protected UILabel _associatedSkillLbl;
    [SerializeField] protected UISprite _associatedSkillBgSprt;

    [Header("Camp Action")]
    [SerializeField] protected UILabel _actionNameLbl;
    /// <summary>
    /// RefreshContentAmmo shows or hides this label's parent GameObject, not the label itself.
    /// </summary>
    [SerializeField] protected UILabel _ammoLbl;
    /// <summary>
    /// Active only while the action has a non-empty _ActionARHSprite. If the sprite below is unset,
    /// Awake takes the first UISprite under this container, inactive ones included.
    /// </summary>
    [SerializeField] protected GameObject _actionFocusContainer;
    [SerializeField] protected UISprite _actionFocusSprite;

    [Tooltip("If left null, will fetch automatically the children.\nOnly fill it manually if it's a special case.")]
    [SerializeField] protected EffectEstimatedResultDisplay[] _estimatedResultDisplays;

    #endregion

    #region Misc

    [SerializeField] protected UISprite _expectedItemSprt;

    /// <summary>
    /// The opinion gauge is visible only when more than one character is assigned to the entity.
    /// </summary>
    [Header("Misc")]
    [SerializeField] protected UIProgressBar _opinionGauge;
    /// <summary>
    /// Shown while the entity does not need to execute its action. Its collider is turned off
    /// during slot picking.
    /// </summary>
    [SerializeField] protected GameObject _cantExecuteNotif;

    #endregion

    #region Slot components

    [Header("Slots")]
    [SerializeField] protected GameObject _slotsHudsContainerGO;

    /// <summary> If left null, will fetch automatically the children. </summary>
    [SerializeField] protected AutoRefreshingHud_CampEntitySlot[] _slotsHuds;

    #endregion


    // ---------------------------------------- Init


    #region CampEntity


    /// <summary> Referenced here just so we don't have to cast it everytimes we need it, it's basically the same as Target (non virtual) </summary>
    protected CampEntity _targetAsCampEntity;

    /// <summary>
    /// Gathered in Awake from all children, inactive ones included. RefreshContentStocks then sets
    /// their bad-amount thresholds from the current action's ammo.
    /// </summary>
    protected ItemStock[] _stockItems;
    protected WaterStock[] _stockWaters;
    protected FireIntensityDisplay[] _stockFires;

    #endregion
    #region Boot


    protected override void Awake()
    {
        base.Awake();
        InitSlotHuds();

        // A serialized array that has entries is kept as is. Only a null or empty one is replaced,
        // and then only by children that are active at boot, since no includeInactive flag is
        // passed.
        if (_estimatedResultDisplays == null || _estimatedResultDisplays.Length == 0)
            _estimatedResultDisplays = GetComponentsInChildren<EffectEstimatedResultDisplay>();
        // Target can be set before Awake runs, so this may already bind to the entity's action
        // here. The Target setter calls it again for each later target.
        InitContentEstimatedResults();

        _stockItems = GetComponentsInChildren<ItemStock>(true);
        _stockWaters = GetComponentsInChildren<WaterStock>(true);
        _stockFires = GetComponentsInChildren<FireIntensityDisplay>(true);

        if (_actionFocusSprite == null && _actionFocusContainer != null)
            _actionFocusSprite = _actionFocusContainer.GetComponentInChildren<UISprite>(true);

        RefreshContentStocks();

        // The listener only fires on changes, so the next line applies the current mode at once if
        // picking is already on.
        CampEntitiesSlotsManager.Get()._OnSlotPickingModeChanged.AddListener(OnSlotPickingModeChanged);
        
        if (CampEntitiesSlotsManager.Get()._SlotPickingMode)
            OnSlotPickingModeChanged(true);
    }

    protected override void Start()
    {
        base.Start();
        // The action name is only filled in here when a camp entity was assigned before Start.
        if (_targetAsCampEntity != null)
            RefreshContentName();
    }
    protected override void OnEnable()
    {
        // Without a camp entity or an initialised Logic, the HUD switches itself off and skips
        // base.OnEnable. Deactivating inside OnEnable makes Unity run OnDisable.
        if (_targetAsCampEntity == null || Logic.Get()._IsInited == false)
        {
            gameObject.SetActive(false);
            return;
        }

        if (_slotsHudsContainerGO != null)
            _slotsHudsContainerGO.SetActive(true);

        base.OnEnable();
        // With the object now active, this adds the entity to the shared notification list when it
        // cannot execute its action.
        RefreshCampEntitiesCantExecuteActionNotification();
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        // Pour perf
        if (CampEntitiesSlotsManager.Get(true) != null && !CampEntitiesSlotsManager.Get()._SlotPickingMode)
        {
            if (_slotsHudsContainerGO != null)
                _slotsHudsContainerGO.SetActive(false);
        }

        // activeInHierarchy is false at this point, so this call removes the entity from the
        // shared notification list.
        RefreshCampEntitiesCantExecuteActionNotification();
    }

    #endregion


    // ---------------------------------------- Getter


    public override Entity Target
    {
        get => base.Target;
        set
        {
            // The base field is written first, because SetFollowElementTarget and the cast below
            // both read from it.
            base.Target = value;
            SetFollowElementTarget();

            // REGISTER EVENTS ///////////

            CampEntity prev = _targetAsCampEntity;
            // The cast gives null for any Entity that is not a CampEntity, and then no listeners
            // are added.
            _targetAsCampEntity = _target as CampEntity;

            // Remove previous events
            if (prev != null)
            {
                // Listeners are removed from the previous entity before any are added to the new
                // one. Reassigning the same entity therefore never stacks duplicate listeners.
                prev._OnShouldRefreshMyHudCompletely.RemoveListener(RefreshEverything);
                prev._OnAssignedCharacterSkillChange.RemoveListener(RefreshOnlyEstimation);

                prev._OnAssignedCharacterStateChange.RemoveListener(RefreshOnlyEstimation);
                prev._OnCharacterIn.RemoveListener(RefreshOnCharacAssignChange);
                prev._OnCharacterOut.RemoveListener(RefreshOnCharacAssignChange);
            }

            // The portrait is handed the new value even when it is null.
            RefreshPortrait();

            if (_targetAsCampEntity != null)
            {
                _targetAsCampEntity._OnShouldRefreshMyHudCompletely.AddListener(RefreshEverything);

                if (_conditionDisplay != null) _conditionDisplay.CampEntity = _targetAsCampEntity;
                if (_attritionDisplay != null) _attritionDisplay.Init(_targetAsCampEntity); // pretty heavy, might be optimized by making a single instance
                _targetAsCampEntity._OnAssignedCharacterSkillChange.AddListener(RefreshOnlyEstimation);

                _targetAsCampEntity._OnAssignedCharacterStateChange.AddListener(RefreshOnlyEstimation);
                _targetAsCampEntity._OnCharacterIn.AddListener(RefreshOnCharacAssignChange);
                _targetAsCampEntity._OnCharacterOut.AddListener(RefreshOnCharacAssignChange);

                // Slot HUDs and estimated-result displays are rebuilt against the new entity's
                // slots and action.
                InitSlotHuds();
                InitContentEstimatedResults();
            }
        }
    }

    protected virtual void SetFollowElementTarget()
    {
        FollowElement followerConstraint = GetComponent<FollowElement>();
        if (followerConstraint != null)
            followerConstraint.TargetAsEntity = this.Target;
    }

    // ---------------------------------------- Init


    // Slots
    public void InitSlotHuds()
    {
        // Slot HUDs are fetched lazily, inactive children included, and only when none were
        // serialized.
        if (_slotsHuds == null || _slotsHuds.Length == 0)
        {
            if (_slotsHudsContainerGO != null)
                _slotsHuds = _slotsHudsContainerGO.GetComponentsInChildren<AutoRefreshingHud_CampEntitySlot>(true);
        }

        if (_targetAsCampEntity == null) return;

        if (_slotsHuds != null)
        {
            // Slot HUD i is paired with _Slots[i], so the entity needs at least as many slots as
            // there are slot HUDs. Null entries on either side are skipped.
            for (int i = 0; i < _slotsHuds.Length; i++)
            {
                if (_slotsHuds[i] == null || _targetAsCampEntity._Slots[i] == null) continue;

                _slotsHuds[i].IsDraggedCharInfo = false;
                _slotsHuds[i].TargetSlot = _targetAsCampEntity._Slots[i];
                RefreshSlotARH(_targetAsCampEntity._Slots[i]);
            }
        }

        RefreshContentSkill();
    }

    /// <summary>
    /// Initializes the estimated result sub-displays to know what to generate. <br/>
    /// Only <b>once (or twice, at boot)</b>, because it generates the baseElements at Camp Screen.
    /// </summary>
    protected virtual void InitContentEstimatedResults()
    {
        // Leaves the displays untouched when the entity has no action.
        if (_targetAsCampEntity._Action == null) return;

        if (_estimatedResultDisplays != null)
        {
            for (int i = 0; i < _estimatedResultDisplays.Length; i++)
            {
                if (_estimatedResultDisplays[i] == null) continue;

                _estimatedResultDisplays[i].Init(_targetAsCampEntity._Action);
            }
        }
    }

    public void ForceHUDSlotsActivation(bool active)
    {
        if (_slotsHudsContainerGO == null)
        {
            return;
        }

        // Turning the container off before turning it back on forces OnDisable and then OnEnable
        // on its active children. Passing false just leaves it off.
        _slotsHudsContainerGO.SetActive(false);
        if (active) _slotsHudsContainerGO.SetActive(true);
    }

    // When a character is dragged into a slot, it should update that slotHud to display it
    public void RefreshHudInfoOnDraggedChar(CampEntitySlot slot)
    {
        // A slot HUD is matched by reference to its TargetSlot, so only the HUD bound to the
        // dragged slot gets the character.
        for (int i = 0; i < _slotsHuds.Length; i++)
        {
            if (_slotsHuds[i] == null || _targetAsCampEntity._Slots[i] == null || _slotsHuds[i].TargetSlot != slot) continue;

            _slotsHuds[i].TargetCharacter = slot.AssignedCharacter;
        }

        RefreshOnCharacAssignChange(slot);
    }

    // ---------------------------------------- Notifications


    protected void RefreshCampEntitiesCantExecuteActionNotification()
    {
        if (_cantExecuteNotif != null)
        {
            if (Logic.Get(true))
            {
                // The list holds the entities whose HUD is active in the hierarchy and whose
                // action cannot be executed. Every other case, including a disabled HUD, removes
                // the entity.
                if (gameObject.activeInHierarchy && !_targetAsCampEntity._NeedsToExecuteAction)
                    Logic.Get().CampHudMiscRef.CampEntitiesCantExecuteNotif.Add(_targetAsCampEntity);
                else
                    Logic.Get().CampHudMiscRef.CampEntitiesCantExecuteNotif.Remove(_targetAsCampEntity);
            }
        }
    }

    // ---------------------------------------- Refresh


    public UnityEvent _OnRefresh { get { if (_onRefresh == null) _onRefresh = new UnityEvent(); return _onRefresh; } }
    /// <summary>
    /// Both events are created on first access, so Invoke never meets a null event even if none was
    /// serialized.
    /// </summary>
    protected UnityEvent _onRefresh;
    public UnityEvent _OnRefreshEverything { get { if (_onRefreshEverything == null) _onRefreshEverything = new UnityEvent(); return _onRefreshEverything; } }
    protected UnityEvent _onRefreshEverything;

    /// <summary>
    /// Listens to the assigned characters' skill and state changes. It refreshes the efficiency
    /// numbers and the action name without touching stocks, skill or portrait.
    /// </summary>
    protected void RefreshOnlyEstimation()
    {
        RefreshContentEstimatedResults();
        RefreshContentName();
        _OnRefresh.Invoke();
    }

    public void RefreshOnChange()
    {
        RefreshOnlyEstimation();
        RefreshContentAmmo();
    }

    /// <summary>
    /// The slot is optional: when it is given, only that slot's HUD has its visibility updated.
    /// </summary>
    protected void RefreshOnCharacAssignChange(CampEntitySlot slot = null)
    {
        RefreshOnlyEstimation();
        RefreshContentAmmo();
        if (slot != null) RefreshSlotARH(slot);

        RefreshContentOpinion(); // purposefully not from the above only estimation, cause it's a conflicting EffectEvaluationReason, so there would be a wrong calc there.
    }

    /// <summary>
    /// Unlike the assignment path, this one does not refresh the opinion gauge or slot visibility.
    /// </summary>
    public override void RefreshEverything()
    {
        RefreshPortrait();

        RefreshContentSkill();
        RefreshContentCondition();
        RefreshContentStocks();
        RefreshContentEstimatedResults();
        RefreshContentName();
        RefreshContentAmmo();
        _OnRefreshEverything.Invoke();
    }

    /// <summary>
    /// RefreshEverything is overridden and does not call this, so the abstract hook has an empty
    /// body here.
    /// </summary>
    public override void RefreshContent() { }

    public virtual void RefreshContentName()
    {
        if (_actionNameLbl != null && _targetAsCampEntity._Action != null)
        {
            _actionNameLbl.text = _targetAsCampEntity._ActionName;
            // A white OK colour means the entity needs to execute its action. The NOT-OK colour
            // means it cannot, and the notification object is shown then.
            _actionNameLbl.color = _targetAsCampEntity._NeedsToExecuteAction ? Constants.__REQUIRMENT_OK_WHITEBG : Constants.__REQUIRMENT_NOTOK;
            if (_cantExecuteNotif != null)
                _cantExecuteNotif.SetActive(!_targetAsCampEntity._NeedsToExecuteAction);

            RefreshCampEntitiesCantExecuteActionNotification();

            // Focus icon
            if (_actionFocusContainer == null || _actionFocusSprite == null) return;

            // The early return above happens only after the name and notification are updated, so
            // a HUD without a focus icon still gets those.
            string targetActionAHRSprite = _targetAsCampEntity._Action._ActionARHSprite;
            if (string.IsNullOrEmpty(targetActionAHRSprite))
            {
                if (_actionFocusContainer.activeSelf) _actionFocusContainer.SetActive(false);
            }
            else
            {
                if (!_actionFocusContainer.activeSelf) _actionFocusContainer.SetActive(true);

                _actionFocusSprite.spriteName = targetActionAHRSprite;
            }
        }
    }

    #region Portrait

    protected virtual void RefreshPortrait()
    {
        if (_entityPortrait != null)
            _entityPortrait.SetContent(_targetAsCampEntity);
    }

    #endregion
    #region Camp Actions

    protected virtual void RefreshContentSkill()
    {
        if (_targetAsCampEntity._Action == null) return;

        if (_associatedSkillLbl != null)
            _associatedSkillLbl.text = string.Format("({0})", (_targetAsCampEntity._Action._AssociatedSkill != null ? _targetAsCampEntity._Action._AssociatedSkill._Name : "MISSING!"));

        if (_associatedSkillBgSprt != null)
            _associatedSkillBgSprt.color = _targetAsCampEntity._Action._AssociatedSkill != null ? _targetAsCampEntity._Action._AssociatedSkill._Category._Color : Color.black;

        if (_slotsHuds != null)
        {
            for (int i = 0; i < _slotsHuds.Length; i++)
            {
                if (_slotsHuds[i] == null) continue;

                _slotsHuds[i].AssociatedSkill = _targetAsCampEntity._Action._AssociatedSkill;
            }
        }
    }

    /// <summary>
    /// Refreshes the sub estimated result displays.<br />
    /// Doesn't re-generate base elements.<br />
    /// Do not use this on the <i>world action banners</i> of manager camp pool.<i>(hud can't be inited there)</i>
    /// </summary>
    protected virtual void RefreshContentEstimatedResults()
    {
        if (_targetAsCampEntity._Action == null) return;

        if (_estimatedResultDisplays != null)
        {
            for (int i = 0; i < _estimatedResultDisplays.Length; i++)
            {
                if (_estimatedResultDisplays[i] == null) continue;

                _estimatedResultDisplays[i].RefreshEfficiency();
            }
        }
    }

    public virtual void RefreshContentAmmo()
    {
        if (_targetAsCampEntity._Action == null) return;

        // With a needed quantity of 2 and ammo name X, the label reads "- 2 X". It is coloured OK
        // or NOT-OK by _ActionHasEnoughAmmo. A quantity of zero or less hides the label's parent.
        float ammoNeededQuantity = _targetAsCampEntity._ActionAmmoNeededQuantity;

        if (ammoNeededQuantity > 0)
        {
            string ammoName = _targetAsCampEntity._ActionAmmoName;
            if (!string.IsNullOrEmpty(ammoName))
            {
                if (_ammoLbl != null)
                {
                    _ammoLbl.text = TPHelpers.NguiFormattedColoredStringDisplay(string.Format("- {0} {1}", ammoNeededQuantity, ammoName), _targetAsCampEntity._ActionHasEnoughAmmo ? Constants.__REQUIRMENT_OK : Constants.__REQUIRMENT_NOTOK);
                    if (!_ammoLbl.transform.parent.gameObject.activeSelf)
                        _ammoLbl.transform.parent.gameObject.SetActive(true);
                }
            }
            else
            {
                // When a quantity is needed but no ammo name is found, the label keeps its
                // previous text and visibility.
                TPDebug.LogError("RefreshContentAmmo() => _AmmoIndex is set but the resulting id is null! Aborting...", this);
            }
        }
        else
        {
            if (_ammoLbl != null && _ammoLbl.transform.parent.gameObject.activeSelf)
                _ammoLbl.transform.parent.gameObject.SetActive(false);
        }
    }

    protected virtual void RefreshContentCondition()
    {
        if (_conditionDisplay != null) _conditionDisplay.Refresh();

        if (_attritionDisplay != null) _attritionDisplay.Refresh();
    }

    protected virtual void RefreshContentStocks()
    {
        if (_targetAsCampEntity._Action == null) return;

        // Stocks that don't match this id are reset to 0, which clears thresholds left by a
        // previous action.
        string actionAmmoId = _targetAsCampEntity._ActionAmmoId;

        // Items
        if (_stockItems != null)
        {
            for (int i = 0; i < _stockItems.Length; i++)
            {
                if (_stockItems[i] == null) continue;

                if (_stockItems[i].AssignedItemId == actionAmmoId)
                {
                    // The float is truncated for item stocks, so 2.7 becomes 2.
                    _stockItems[i].UnderThisAmountIsBad = (int)_targetAsCampEntity._ActionAmmoNeededQuantity;
                }
                else
                {
                    _stockItems[i].UnderThisAmountIsBad = 0;
                }
            }
        }

        // Waters
        if (_stockWaters != null)
        {
            for (int i = 0; i < _stockWaters.Length; i++)
            {
                if (_stockWaters[i] == null) continue;

                // Water stocks are matched by the enum member's name against the ammo id.
                if (_stockWaters[i].WaterType.ToString() == actionAmmoId)
                {
                    _stockWaters[i].UnderThisAmountIsBad = _targetAsCampEntity._ActionAmmoNeededQuantity;
                }
                else
                {
                    _stockWaters[i].UnderThisAmountIsBad = 0;
                }
            }
        }

        // Fires
        if (_stockFires != null)
        {
            for (int i = 0; i < _stockFires.Length; i++)
            {
                if (_stockFires[i] == null) continue;

                // Fire displays match only the literal id "FireIntensity". They read the quantity
                // directly from the action instead of from the entity's wrapper.
                if ("FireIntensity" == actionAmmoId)
                {
                    _stockFires[i].UnderThisAmountIsBad = _targetAsCampEntity._Action._AmmoNeededQuantity;
                }
                else
                {
                    _stockFires[i].UnderThisAmountIsBad = 0;
                }
            }
        }
    }

    protected virtual void RefreshSlotsARHs()
    {
        // Each slot HUD is shown only while its paired slot has a character assigned.
        for (int i = 0; i < _slotsHuds.Length; i++)
        {
            if (_slotsHuds[i] == null || _targetAsCampEntity._Slots[i] == null) continue;

            _slotsHuds[i].gameObject.SetActive(_targetAsCampEntity._Slots[i].AssignedCharacter != null);
        }
    }

    protected virtual void RefreshSlotARH(CampEntitySlot slot)
    {
        // Stops at the first slot HUD bound to the given slot.
        for (int i = 0; i < _slotsHuds.Length; i++)
        {
            if (_slotsHuds[i] == null || _targetAsCampEntity._Slots[i] == null || _slotsHuds[i].TargetSlot != slot) continue;

            _slotsHuds[i].gameObject.SetActive(slot.AssignedCharacter != null);
            break;
        }
    }

    /// <summary>Shows the average opinion of the assigned characters when there is more than one.</summary>
    protected virtual void RefreshContentOpinion()
    {
        if (_opinionGauge != null)
        {
            _opinionGauge.gameObject.SetActive(_targetAsCampEntity._AssignedCharacters.Count > 1);

            // Maps an average in -100..100 onto the gauge's 0..1 as (average + 100) / 200. An
            // average of 0 gives 0.5, and -100 gives 0.
            float range = 200;
            float average = _targetAsCampEntity._AverageOpinion;
            _opinionGauge.value = (average - -(range / 2)) / range;
        }
    }

    #endregion

    #region NGUI

    public void OnNotifCantExecuteTooltip(bool show)
    {
        if (show)
        {
            // The localized text is wrapped in the NOT-OK colour, matching the action name colour
            // used when execution is impossible.
            UITooltip.Show(TPHelpers.NguiFormattedColoredStringDisplay(Localization.Get("NotifCantExecuteAction"), Constants.__REQUIRMENT_NOTOK));
        }
        else
        {
            UITooltip.Hide();
        }
    }

    public void OnFocusIconTooltip(bool show)
    {
        if (show && _targetAsCampEntity._Action != null)
        {
            // The tooltip shows the action's tooltip id as it is. Without an action, a hover just
            // hides the tooltip.
            UITooltip.Show(_targetAsCampEntity._Action._ActionArhTooltipId);
        }
        else
        {
            UITooltip.Hide();
        }
    }

    protected void OnSlotPickingModeChanged(bool slotPicking)
    {
        // Each object needs a Collider component. Turning the colliders off during slot picking
        // stops these icons from taking hover and tooltip events.
        if (_cantExecuteNotif != null)
            _cantExecuteNotif.GetComponent<Collider>().enabled = !slotPicking;

        if (_actionFocusContainer != null)
            _actionFocusContainer.GetComponent<Collider>().enabled = !slotPicking;
    }

    #endregion
}
