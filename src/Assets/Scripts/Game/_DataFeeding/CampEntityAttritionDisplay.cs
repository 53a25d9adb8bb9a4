/*
 * Shows one camp entity's attrition as a percentage label, two gauges whose sprites follow the
 * value, overnight and per-use change ranges, and the efficiency and state penalties the current
 * attrition causes. The target comes from Init(CampEntity) or, when only a name was set in the
 * inspector, from a lookup in OnEnable. Init subscribes to the entity's attrition event (when auto
 * refresh is on) and to its built flag, and unsubscribes from the previous entity. Refresh moves
 * Value toward the entity's attrition, either by tween or at once, and every Value write redraws
 * through SetDisplay.
 */
using UnityEngine;
using DG.Tweening;

public class CampEntityAttritionDisplay : TPBehavior {
    // Parameters
    [Tooltip("Use this string to init the target CampEntity later via string.\n Useful when you want to setup manuall the target CampEntity in the inspector because you have no instance to link to at this time.\n\n Leave empty if not needed.")]
    [SerializeField]
    protected string _campEntityInitByName;
    [SerializeField]
    protected CampEntity _campEntity;

    [Header("Refs")]
    [SerializeField]
    protected UILabel _entityNameLbl;
    [SerializeField]
    protected CampEntityPortrait _entityPortrait;
    [SerializeField]
    protected UIButton _focusEntityButton;

    [Space]
    [SerializeField]
    protected UILabel _overnightChangeDisplay;
    [SerializeField]
    protected UILabel _useChangeDisplay;
    [SerializeField]
    protected UILabel _efficiencyEffectDisplay;
    [SerializeField]
    protected UILabel _stateEffectDisplay;
    [SerializeField]
    protected UILabel _valueDisplay;
    [SerializeField]
    protected GenericTweeningGauge _treeGauge;
    [SerializeField]
    protected GenericTweeningGauge _gauge;

    [Header("Togglable containers")]
    [SerializeField]
    protected GameObject _campEntityNotBuiltContainer;
    [SerializeField]
    protected GameObject _campEntityBuiltContainer;

    [Header("Tween")]
    [SerializeField]
    protected TweenParams _tweenParams;

    // Refs

    // Data
    [SerializeField]
    protected AutoRefreshInfo _autoRefreshInfos;
    /// <summary>
    /// Stored unclamped; SetDisplay clamps its own copy to 0-100 before drawing.
    /// </summary>
    protected float _value;
    /// <summary>
    /// Value before the latest write, compared against by PlayTickSound.
    /// </summary>
    protected float _prevValue;
    protected UISprite _treeGaugeFgSprt;
    protected UISprite _gaugeFgSprt;

    /// <summary>
    /// Tween created by Refresh, reused and retargeted while it is still playing.
    /// </summary>
    protected Tweener _tweener;
    protected Tween _tween;


    protected override void Awake() {
        base.Awake();
        if (_focusEntityButton != null) {
            EventDelegate.Set(_focusEntityButton.onClick, OnFocusEntityButtonClicked);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        // If the name lookup returns null while no entity is set, Init(null) sees two nulls and
        // does nothing, so the object is not hidden.
        if (_campEntity == null && !string.IsNullOrEmpty(_campEntityInitByName)) {
            CampEntity entity = TPSingleton<Logic>.Get().GetCampEntity(_campEntityInitByName);

            Init(entity);
            //If Init didn't fail.
            if (entity != null) {
                _campEntityInitByName = null;
            }
        }
    }

    public override void Init() {
        base.Init();

        // The cached foreground sprite doubles as an already-initialised flag, so each gauge is
        // set up once even though Init(CampEntity) calls this on every target change.
        if (_gauge != null && _gaugeFgSprt == null) {
            _gauge.Init(string.Empty, 100f, 100f, 0f);
            _gaugeFgSprt = _gauge._ForegroundWidget as UISprite;
        }

        if (_treeGauge != null && _treeGaugeFgSprt == null) {
            _treeGauge.Init(string.Empty, 100f, 100f, 0f);
            _treeGaugeFgSprt = _treeGauge._ForegroundWidget as UISprite;
        }
    }

    public void Init(CampEntity campEntity) {
        // Passing the current entity again is a no-op, so nothing is subscribed twice.
        if (_campEntity != campEntity) {
            Init();

            /// Remove listeners from previous actor referece.
            if (_campEntity != null) {
                // Removal runs even when auto refresh was off; removing a listener that was never
                // added leaves a UnityEvent unchanged.
                _campEntity._OnAttritionChanged.RemoveListener(OnTargetCampEntityAttritionChanged);

                // The built flag is found by the entity object's name with CAMP_ENTITY_ in front,
                // for example CAMP_ENTITY_Tavern for an object named Tavern.
                var oldEntityBuiltFlag = TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_" + _campEntity.name);
                oldEntityBuiltFlag.ValueChanged -= OnCampEntityBuiltFlagValueChanged;
            }

            _campEntity = campEntity;

            if (_campEntity != null) {
                /// Setup view.
                ToggleCampEntityBuilt(_campEntity._IsBuilt);
                // Track display toggle.
                var entityBuiltFlag = TPSingleton<GameFlags>.Get().GetFlag("CAMP_ENTITY_" + _campEntity.name);
                entityBuiltFlag.ValueChanged += OnCampEntityBuiltFlagValueChanged;

                /// Add listener to new actor reference.
                if (_autoRefreshInfos.AutoRefresh) {
                    _campEntity._OnAttritionChanged.AddListener(OnTargetCampEntityAttritionChanged);
                }

                if (_entityPortrait != null) {
                    _entityPortrait.SetContent(_campEntity);
                }
                if (_entityNameLbl != null) {
                    _entityNameLbl.text = _campEntity._Name;
                }
                // Entities that don't use the attrition system are shown as full, at 100.
                Value = _campEntity.UsesAttritionSystem ? _campEntity.Attrition : 100f;
            }else {
                //1st of all, do not display anything
                gameObject.SetActive(false);
                Debug.LogError("The AttritionDisplay will not work correctly since it has no target CampEntity!", this);
            }
            
        }
    }

    /// <summary>
    /// Number value from 0 to 100.
    /// </summary>
    public float Value {
        get { return _value; }

        // Writes are ignored while there is no target, so a tween started earlier cannot draw
        // against a null entity.
        set {
            if (_campEntity != null) {
                _prevValue = _value;
                _value = value;

                //Only play the roll sounds while the tween is running.
                if (_tween != null && _tween.IsPlaying()) {
                    PlayTickSound();
                }

                SetDisplay(_value);
            }
        }
    }

    public float ValueAsPercentage {
        get { return TPHelpers.GetValueAsPercentage(Value, 100f, 0f); }
    }

    public void Refresh() {
            // Does nothing for a null entity or one without the attrition system, leaving the
            // display as it was.
            if (_campEntity != null && _campEntity.UsesAttritionSystem) {
            gameObject.SetActive(true);
            if (_autoRefreshInfos.TweenOnRefresh && base.gameObject.activeInHierarchy) {
                // A new tween starts from the current Value; a tween that is already playing gets
                // the new end value and, with snapStartValue, continues from where it is, so
                // repeated changes don't stack tweens.
                if (_tweener == null || !_tweener.IsPlaying()) {
                    _tweener = DOTween.To(() => Value, f => Value = f, _campEntity.Attrition, _tweenParams.Duration)
                                      .SetEase(_tweenParams.Easing);
                }else {
                    _tweener.ChangeEndValue(_campEntity.Attrition, snapStartValue: true);
                }
            }else {
                // Reached when tweening on refresh is off or the object is inactive in the
                // hierarchy; the value is then set in one step.
                Value = _campEntity.Attrition;
            }
        }
    }

    public void FinishInstantly() {
        if (_tweener != null) {
            // Complete jumps the tween to its end, writing the final attrition through the Value
            // setter.
            _tweener.Complete();
        }
    }

    protected void SetDisplay(float attrition) {
        // Clamping keeps the gauges and the multiplier lookups in range; Value itself is not
        // changed.
        attrition = Mathf.Clamp(attrition, 0f, 100f);

        if (_overnightChangeDisplay != null) {
            string attritionChangeDisplay = TPHelpers.NguiFormattedSignedAndColoredVector2Display(_campEntity._AttritionNightChangeRange,
                                                                                                   Localization.Get("Vector2_Format_x_To_y"),
                                                                                                   "[b]{0}[/b]",
                                                                                                   false,false,true);
            _overnightChangeDisplay.text = Localization.Format("CampEntityAttrition_OvernightChange",attritionChangeDisplay);
        }

        if (_useChangeDisplay != null) {
            string attritionUseChangeDisplay = TPHelpers.NguiFormattedSignedAndColoredVector2Display(TPHelpers.EnsureVectorIsMinMax(_campEntity._AttritionUseChangeRange),
                                                                                                     Localization.Get("Vector2_Format_x_To_y"),
                                                                                                     "[b]{0}[/b]",
                                                                                                     false,false,true);
            _useChangeDisplay.text = Localization.Format("CampEntityAttrition_UseChange",attritionUseChangeDisplay);
        }

        if (_efficiencyEffectDisplay != null) {
            // The custom format prints a literal minus and then a percentage, so a multiplier of
            // 0.8 gives 1 - 0.8 = 0.2 and the text -20%.
            string effString   = string.Format("{0:-0%}",(1.0f - TPSingleton<Logic>.Get()._DataCampEntityCondition.GetMultForAttritionValue(attrition)));
            string effDisplay  = TPHelpers.NguiFormattedColoredStringDisplay(effString,TPSingleton<Logic>.Get()._DataCampEntityCondition.GetColorForValue(attrition));
            _efficiencyEffectDisplay.text = string.Format("{0} [b]{1}[/b]",_campEntity._Action._ActionPowerText,effDisplay);
        }
        if (_stateEffectDisplay != null) {
            string stateName = null;
            // Only the first state with a negative impact is shown; when there is none, the
            // label's parent is hidden.
            for (int i=0; i < _campEntity._Action._ImpactOnStates.Length;i++) {
                if (_campEntity._Action._ImpactOnStates[i].Impact == E_StateImpact.Negative) {
                    stateName = _campEntity._Action._ImpactOnStates[i].Name;
                    break;
                }
            }
            if(!string.IsNullOrEmpty(stateName))
            {
                // Same pattern with a plus sign: an inverted multiplier of 1.15 gives 0.15 and the
                // text +15%.
                string stateString  = string.Format("{0:+0%}",(TPSingleton<Logic>.Get()._DataCampEntityCondition.GetInvertedMultForAttritionValue(attrition) - 1.0f));
                string stateDisplay = TPHelpers.NguiFormattedColoredStringDisplay(stateString,TPSingleton<Logic>.Get()._DataCampEntityCondition.GetColorForValue(attrition));
                _stateEffectDisplay.text = Localization.Format("CampEntityAttrition_StateEffectChange",DataLookup.GetStateName(stateName),stateDisplay);
                _stateEffectDisplay.transform.parent.gameObject.SetActive(true);
            }
            else {
                _stateEffectDisplay.text = string.Empty;
                _stateEffectDisplay.transform.parent.gameObject.SetActive(false);
            }
        }

        if (_valueDisplay != null) {
            // Rounded up, so 42.3 shows as 43%.
            _valueDisplay.text = string.Format("{0}%",Mathf.Ceil(ValueAsPercentage));
        }

        if (_gauge != null) {
            _gauge.Value = attrition;
            if (_gaugeFgSprt != null) {
                _gaugeFgSprt.spriteName = TPSingleton<Logic>.Get()._DataCampEntityCondition.GetGaugeSpriteNameForValue(attrition);
            }
        }
        if (_treeGauge != null) {
            _treeGauge     .Value = attrition;
            if (_treeGaugeFgSprt != null) {
                _treeGaugeFgSprt.spriteName = TPSingleton<Logic>.Get()._DataCampEntityCondition.GetTreeGaugeSpriteNameForValue(attrition);
            }
        }
    }

    /// <summary>
    /// Called from Init and whenever the built flag changes; the portrait is redrawn too because
    /// its material depends on the built state.
    /// </summary>
    private void ToggleCampEntityBuilt(bool built) {
        if (_entityPortrait != null) {
            _entityPortrait.SetContent(_campEntity);
        }
        if (_campEntityNotBuiltContainer != null) {
            _campEntityNotBuiltContainer.SetActive(!built);
        }
        if (_campEntityBuiltContainer != null) {
            _campEntityBuiltContainer.SetActive(built);
        }
    }

    protected void PlayTickSound() {
        //Only play the roll sounds while the rounded value changes.
        if (Mathf.FloorToInt(ValueAsPercentage) != Mathf.FloorToInt(TPHelpers.GetValueAsPercentage(_prevValue, 100f, 0f))) {
            TPSingleton<SoundManager>.Get().PlayGaugeTickSound();
        }
    }

    private void OnCampEntityBuiltFlagValueChanged(bool newValue) {
        ToggleCampEntityBuilt(newValue);
    }

    private void OnTargetCampEntityAttritionChanged(float newVal){
        Refresh();
    }

    /// <summary>
    /// Receives NGUI's OnLocalize message when the language changes, and redraws the name and every
    /// localized text for the current value.
    /// </summary>
    protected void OnLocalize() {
        if (_campEntity != null) {
            if (_entityNameLbl != null) {
                _entityNameLbl.text = _campEntity._Name;
            }
            SetDisplay(Value);
        }
    }

    private void OnFocusEntityButtonClicked() {
        if (_campEntity != null) {
            // The coroutine runs on the Logic singleton, so it doesn't depend on this display
            // staying active.
            TPSingleton<Logic>.Get().StartCoroutine(TPSingleton<Logic>.Get().PopupsRef.CampEntitiesAttritionPopup.HideAndAutoScrollToCampEntity(_campEntity));
        }
    }
}
