/*
 * Shows one inventory item's sprite, name and current quantity, and animates changes to that
 * quantity. Assigning AssignedItemId, including the replay of the serialized id in Awake,
 * re-applies the auto-refresh settings to the Inventory change listener and then redraws sprite,
 * name and quantity. While auto-refresh is on, a change to the assigned item either starts the
 * TweenTo coroutine, when tweening is enabled and the object is active, or redraws the quantity
 * directly. TweenTo builds one DOTween sequence for the added-amount label and the quantity
 * bounce, swaps in the new quantity partway through, then optionally plays a disappear animation
 * and destroys the object.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using DG.Tweening;

public class ItemStock : TPBehavior
{
    #region Callbacks

    protected override void Awake()
    {
        base.Awake();
        // Only a non-empty serialized id goes through the setter, so an unset stock registers no
        // listener and logs no item-not-found error.
        if (!string.IsNullOrEmpty(_assignedItemId))
        {
            AssignedItemId = _assignedItemId;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // With auto-refresh off there is no listener, so the quantity is read again each time the
        // object is enabled; with it on, OnInventoryChanged keeps the label current.
        if (!_autoRefreshInfo.AutoRefresh)
        {
            RefreshContent();
        }
    }

    protected void OnDestroy()
    {
        // Undoes the registration that SetAutoRefreshSettings makes while auto-refresh is on; the
        // Get(true) result is tested before Get() is used to remove the listener.
        if (_autoRefreshInfo.AutoRefresh && TPSingleton<Inventory>.Get(true))
        {
            TPSingleton<Inventory>.Get()._OnInventoryChanged.RemoveListener(OnInventoryChanged);
        }
    }

    #endregion
    #region Init

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// The setter runs first and redraws using the current inventory quantity; _oldQuantity is
    /// stored afterwards and only matters to a later TweenTo, which shows it until the sequence's
    /// mid-point callback.
    /// </summary>
    public void Init(string itemId, int oldQuantity)
    {
        AssignedItemId = itemId;
        _oldQuantity = oldQuantity;
    }

    #endregion
    #region Data

    public virtual void RefreshContent()
    {
        RefreshQuantityContent();
    }

    public virtual void RefreshAssignedItemContent()
    {
        // An unknown id gets the "placeholder" sprite and an error log, and leaves the name and
        // quantity labels untouched; a known item with an empty sprite name also gets
        // "placeholder".
        DataItem item = DataLookup.GetItem(_assignedItemId);
        if (item == null)
        {
            _itemSprite.spriteName = "placeholder";
            TPDebug.LogError(string.Format("RefreshAssignedItemContent() => ITEM {0} NOT FOUND", _assignedItemId), this);
            return;
        }
        if (string.IsNullOrEmpty(item._SpriteName))
        {
            _itemSprite.spriteName = "placeholder";
        }
        else
        {
            _itemSprite.spriteName = item._SpriteName;
        }

        if (_itemNameLbl)
        {
            _itemNameLbl.text = item._Name;
        }

        RefreshQuantityContent();
    }

    public virtual void RefreshQuantityContent()
    {
        // The item lookup only acts as a guard, so an unknown id leaves the label as it was; the
        // number itself comes from the Inventory.
        DataItem item = DataLookup.GetItem(_assignedItemId);
        if (item == null)
        {
            return;
        }
        int itemQuantity = TPSingleton<Inventory>.Get().GetItemQuantity(_assignedItemId);

        if (_quantityLbl != null)
        {
            // The colour code goes before the number through the {1}{0} order: with a threshold of
            // 3, a quantity of 2 becomes "[FF0000]2" and a quantity of 3 stays "3".
            _quantityLbl.text = string.Format("{1}{0}", itemQuantity.ToString(), itemQuantity < _underThisAmountIsBad ? "[FF0000]" : string.Empty);
        }
    }

    #endregion
    #region Getter / Setter

    public virtual string AssignedItemId
    {
        get
        {
            return _assignedItemId;
        }
        set
        {
            _assignedItemId = value;

            // Passing the current flags back in removes and then re-adds the listener, so changing
            // the item does not change the auto-refresh mode.
            SetAutoRefreshSettings(_autoRefreshInfo.AutoRefresh, _autoRefreshInfo.TweenOnRefresh);

            RefreshAssignedItemContent();
        }
    }

    /// <summary>
    /// Items that got a quantity under this amount will have those quantities displayed in red
    /// </summary>
    public virtual int UnderThisAmountIsBad
    {
        get
        {
            return _underThisAmountIsBad;
        }
        set
        {
            _underThisAmountIsBad = value;
            // Redraws at once so the new threshold shows without waiting for an inventory change.
            RefreshContent();
        }
    }

    public virtual void SetAutoRefreshSettings(bool autoRefresh, bool tweenOnRefresh)
    {
        // Removal uses the old flag and adding uses the new one, so going from on to off
        // unregisters and going from off to on registers. Inventory.Get() is called without a
        // check here, so the Inventory must exist whenever auto-refresh is on.
        if (_autoRefreshInfo.AutoRefresh)
        {
            TPSingleton<Inventory>.Get()._OnInventoryChanged.RemoveListener(OnInventoryChanged);
        }
        _autoRefreshInfo.AutoRefresh = autoRefresh;
        _autoRefreshInfo.TweenOnRefresh = tweenOnRefresh;
        if (_autoRefreshInfo.AutoRefresh)
        {
            TPSingleton<Inventory>.Get()._OnInventoryChanged.AddListener(OnInventoryChanged);
        }
    }

    #endregion
    #region Life cycle

    /// <summary>
    /// A duration or waitDuration of -1 means the matching value from _tweenParams is used; every
    /// other value, 0 included, is taken as given.
    /// </summary>
    public IEnumerator TweenTo(int quantityToAdd, float duration = -1, float waitDuration = -1)
    {
        Tween tweenToPrepend = null;
        // The appear tween is built first but is only prepended at the end, so it plays before
        // everything inserted at time 0 and delays all of it.
        if (_appearAnimType != TweenType.None)
        {
            tweenToPrepend = TPSingleton<EffectsLog>.Get().TweenForType(gameObject, _appearAnimType, true, 0, 1f, _overrideAppearDuration != -1f ? _overrideAppearDuration : TPSingleton<EffectsLog>.Get()._DLE_AppearDuration);
        }

        if (_tween != null && _tween.IsPlaying())
        {
            // Kill(true) completes the running sequence before killing it, so its quantity-refresh
            // callback still fires before the new sequence starts.
            _tween.Kill(true);
        }

        // Zero counts as a removal: red text with no plus sign, the 0.8 shrink and the removed
        // sound.
        var isPositive = quantityToAdd > 0;

        if (duration == -1)
        {
            duration = _tweenParams.Duration;
        }
        if (waitDuration == -1)
        {
            waitDuration = _tweenParams.PostTweenWaitDuration;
        }
        PlayTweenSfx(isPositive);
        var tweener = DOTween.Sequence();
        _tween = tweener;

        float currentTweenDuration = 0f;
        float startTweenTime = 0f;
        if (_addedQuantityLbl != null)
        {
            // For 5 the text is "[119000]+5[-]"; for -3 it is "[FF0000]-3[-]", the minus coming
            // from ToString. "[-]" closes the colour in NGUI markup.
            _addedQuantityLbl.text = string.Format("{0}{1}{2}[-]", isPositive ? "[119000]" : "[FF0000]", isPositive ? "+" : string.Empty, quantityToAdd.ToString());

            if (_lblsContainer == null)
            {
                _lblsContainer = _addedQuantityLbl.gameObject;
            }
            if (_lblsContainer)
            {
                // The labels start at scale zero and grow to 1 over the first quarter of the
                // duration with OutBack, while moving by _posYOffsetAnim over the whole duration:
                // up for a gain, down otherwise.
                _lblsContainer.transform.localScale = Vector3.zero;
                tweener.Insert(0f, _lblsContainer.transform.DOLocalMoveY(isPositive ? _posYOffsetAnim : -_posYOffsetAnim, duration, false).SetRelative().SetEase(_animationCurveLblMove.Curve));
                tweener.Insert(0, _lblsContainer.transform.DOScale(1f, duration * 0.25f).SetEase(Ease.OutBack));
            }

            if (_quantityLbl != null)
            {
                _quantityLbl.text = _oldQuantity.ToString();
            }
            // With a duration of 1, the bounce starts at 0.5 and each leg lasts (1 - 0.8) * 0.5 =
            // 0.1, so the quantity swaps at 0.6, the peak. Without the added label, both legs last
            // 0.5 from time 0 and the swap happens at 0.5.
            currentTweenDuration = duration * 0.8f;
            startTweenTime = duration * 0.5f;
        }

        if (_quantityLbl != null)
        {
            var tweenDurationTotal = (duration - currentTweenDuration) * 0.5f;
            var scaleTarget = quantityToAdd > 0 ? 1.2f : 0.8f;
            // Two Yoyo loops scale to 1.2 (gain) or 0.8 (loss) and back to the starting scale.
            tweener.Insert(startTweenTime, _quantityLbl.transform.DOScale(scaleTarget, tweenDurationTotal).SetLoops(2, LoopType.Yoyo).SetEase(_tweenParams.Easing).SetSpeedBased(_tweenParams.SpeedBased));
            // The callback sits at the end of the first bounce leg, so the old quantity is
            // replaced by the inventory value at the label's largest or smallest scale.
            tweener.InsertCallback(tweenDurationTotal + startTweenTime, delegate { RefreshQuantityContent(); }).OnComplete(OnTweenFinished);
        }

        if (tweenToPrepend != null)
        {
            tweener.Prepend(tweenToPrepend);
        }
        yield return _tween.WaitForCompletion();
        yield return new WaitForSeconds(waitDuration);
        // The disappear duration uses the override unless it is -1, otherwise the EffectsLog
        // default; when EffectsLog returns no tween, nothing is awaited.
        if (_disappearAnimType != TweenType.None)
        {
            Tween tween = TPSingleton<EffectsLog>.Get().TweenForType(gameObject, _disappearAnimType, false, 1f, 0f,  _overrideDisappearDuration != -1f ? _overrideDisappearDuration :  TPSingleton<EffectsLog>.Get()._DLE_DisappearDuration);
            if (tween != null)
            {
                yield return tween.WaitForCompletion();
            }
        }
        yield return OnTweenIsCompletelyFinished();
        yield break;
    }

    public IEnumerator TweeningRefresh(int offset)
    {
        // Without a quantity label nothing is animated: no sound plays, no label moves and no
        // refresh happens here.
        if (_quantityLbl == null)
        {
            yield break;
        }
        yield return TweenTo(offset);
    }

    public void OnLoop()
    {
        // Refreshes the quantity once the current sequence reports exactly one completed loop.
        if (_tween != null && _tween.CompletedLoops() == 1)
        {
            RefreshQuantityContent();
        }
    }
    public void OnTweenFinished()
    {
    }

    protected IEnumerator OnTweenIsCompletelyFinished()
    {
        if (_tweenParams.DestroyOnTweenEnd)
        {
            Destroy(gameObject);
        }
        yield break;
    }

    public void FinishInstantly()
    {
        // Complete(true) jumps to the end and fires pending callbacks, so the quantity refresh
        // still runs; a TweenTo must have run first, or _tween is null.
        _tween.Complete(true);
    }

    #endregion
    #region Utils

    protected void PlayTweenSfx(bool isPositive)
    {
        // A zero change plays the removed sound, matching TweenTo's treatment of zero.
        if (isPositive && _itemAddedSfx != null)
        {
            _itemAddedSfx.Play();
        }
        else if (!isPositive && _itemRemovedSfx!=null)
        {
            _itemRemovedSfx.Play();
        }
    }

    #endregion
    #region CallBacks

    protected virtual void OnInventoryChanged(DataInventoryEntry inventoryEntry, int offset)
    {
        // The offset is passed on as quantityToAdd. The tween path also needs the object active in
        // the hierarchy because StartCoroutine cannot run on an inactive object; otherwise the
        // label is simply redrawn.
        if (inventoryEntry.ItemId == AssignedItemId) {
            if (_autoRefreshInfo.TweenOnRefresh && gameObject.activeInHierarchy)
            {
                StartCoroutine(TweeningRefresh(offset));
            }
            else
            {
                RefreshQuantityContent();
            }
        }
    }

    protected virtual void OnTooltip(bool show)
    {
        // The tooltip text is built from the current inventory quantity; for an unknown item a
        // show request does nothing, while a hide request always hides.
        if (show)
        {
            DataItem item = DataLookup.GetItem(_assignedItemId);
            if (item != null)
            {
                UITooltip.Show(item.GetTooltipText(TPSingleton<Inventory>.Get().GetItemQuantity(_assignedItemId)));
            }
        }
        else
        {
            UITooltip.Hide();
        }
    }

    #endregion
    #region Debug

    #endregion
    #region Vars
    #region Inspector vars

    [SerializeField]
    protected string _assignedItemId;

    /// <summary>
    /// Holds the AutoRefresh and TweenOnRefresh flags that SetAutoRefreshSettings changes and that
    /// OnEnable, OnDestroy and OnInventoryChanged read.
    /// </summary>
    [SerializeField]
    protected AutoRefreshInfo _autoRefreshInfo;

    [SerializeField]
    protected int _underThisAmountIsBad;




    /// <summary>
    /// Supplies TweenTo's default duration and post-tween wait, its easing, the speed-based flag
    /// and whether the object is destroyed at the end.
    /// </summary>
    [SerializeField]
    protected TweenParams _tweenParams;

    /// <summary>
    /// The y offset of the tween of the addedQuantity Lbl
    /// </summary>
    [SerializeField]
    protected float _posYOffsetAnim;




    [SerializeField]
    protected UISprite _itemSprite;
    [SerializeField]
    protected UILabel _quantityLbl;
    [SerializeField]
    protected UILabel _addedQuantityLbl;
    [SerializeField]
    protected UILabel _itemNameLbl;

    /// <summary>
    /// Target for movement and scaling: Pos Y and Scale
    /// </summary>
    [SerializeField]
    protected GameObject _lblsContainer;

    /// <summary>
    /// Easing curve for the vertical move of the added-quantity labels.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("_animationCurve")]
    protected DataAnimationCurve _animationCurveLblMove;




    [SerializeField]
    protected AudioSource _itemAddedSfx;
    [SerializeField]
    protected AudioSource _itemRemovedSfx;




    [TooltipAttribute ("Animation type when this DLE appears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [SerializeField]
    [Header("Appear Anim")]
    protected TweenType _appearAnimType;

    [TooltipAttribute("Animation type when this DLE disappears : \nError will use the default type defined by the EffectsLog and None will set the animation to none")]
    [SerializeField]
    protected TweenType _disappearAnimType;


    [TooltipAttribute("If set, will use this duration; else, will use the default one from EffectsLog (also taking skipMode into account)")]
    [SerializeField]
    protected float _overrideAppearDuration = -1f;

    [TooltipAttribute("If set, will use this duration; else, will use the default one from EffectsLog (also taking skipMode into account)")]
    [SerializeField]
    protected float _overrideDisappearDuration = -1f;




    #endregion
    #region Hidden vars
    /// <summary>
    /// The sequence from the latest TweenTo; a new call completes and kills it if it is still
    /// playing.
    /// </summary>
    protected Tween _tween;

    /// <summary>
    /// Set only by Init(string, int), and shown by TweenTo before the updated quantity replaces it.
    /// </summary>
    protected int _oldQuantity;



    #endregion
    #endregion
}
