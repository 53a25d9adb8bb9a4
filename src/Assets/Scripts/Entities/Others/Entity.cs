/*
 * Base behaviour for objects the player can act on. Awake finds the child containers by name, then
 * Start runs Init, which fills display defaults, hooks the NGUI trigger on the Colliders child to
 * the input handlers, finds the owning Room and prepares the CAction components of the CActions
 * child. CAction use counts are restored from the room's saved data and written back to it.
 * Removing the last relevant CAction kills the entity. Kill removes the entity from its room at
 * once, or only flags it as pending while the dialogue popup is visible.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The base class for every objects the player and NPCs can interact with in the game.
/// </summary>
public class Entity : TPBehavior
{
  /// <summary>
  /// Serializable struct that contains every field we need to debug this class.
  /// All the debug fields of the class are under it in the inspector.
  /// </summary>
  [System.Serializable]
  public class EntityDebug
  {
  }

  /// <summary>Renderer of the entity, used by other methods/classes to get the sprite or other attributes.</summary>
  public SpriteRenderer OptionalRefSpriteRenderer = null;
  /// <summary>
  /// Sprite to use for the background of the RESULT of each action of the entity.
  /// Optional; if not provided, OptionalRefSpriteRenderer's sprite will be used instead.
  /// </summary>
public Sprite OptionalActionResultPopupSprite = null;
  /// <summary>
  /// Offset between the entity name (usually at the top of the entity) and where it's displayed.
  /// </summary>
  public Vector2 NameDisplayOffset = new Vector2(0.0f, 10.0f);
  /// <summary>
  /// Use this to have a custom map icon for the room (once explored) containing this entity.<br/>
  /// Leave empty to use the default one.
  /// </summary>
  [SerializeField, Tooltip("Use this to have a custom map icon for the room (once explored) containing this entity.\n Leave empty to use the default one.")]
  protected string _customMapIconId = null;

  public SpriteRenderer _SpriteRenderer { get; protected set; }
  /// <summary>
  /// Nearest Room among the parents, resolved in Init. RemoveCAction,
  /// LoadPotentialSavedCActionsInfo and Kill all dereference it.
  /// </summary>
  public Room _OwnerRoom { get; protected set; }
  /// <summary>
  /// Set by Kill instead of removing the entity while the dialogue popup is visible; Init clears
  /// it.
  /// </summary>
  public bool _PendingKill { get; protected set; }

  private const string __CACTION_CONTAINER_NAME = "CActions";
  protected Transform _cActionsContainerTR;

  private const string __COLLIDERS_CONTAINER_NAME = "Colliders";
  protected Transform _collidersContainerTR;

  private const string __SPRITE_RENDERER_NAME = "Visual";

  /// <summary>
  /// Current alpha, going from 1 to 0. FadeOutAndDestroy writes it and SetAlphaToCurrentPercentage
  /// applies it to each sprite.
  /// </summary>
  protected float _fadePercentage01;
  protected const float __FADE_DURATION = 0.5f;

  protected AudioSource _additionalAmbientSource;

  protected override void Awake()
  {
    base.Awake();

    // These lookups run in Awake so they are ready before Start calls Init; a subclass overriding
    // Awake must call this base version.
    _cActionsContainerTR = TPHelpers.RecursiveFind(transform, __CACTION_CONTAINER_NAME);
    _collidersContainerTR = TPHelpers.RecursiveFind(transform, __COLLIDERS_CONTAINER_NAME);
    _SpriteRenderer = TPHelpers.RecursiveFind(transform, __SPRITE_RENDERER_NAME).GetComponent<SpriteRenderer>();

    _additionalAmbientSource = GetComponent<AudioSource>();
  }

  protected virtual void Start()
  {
    Init();
  }

  public override void Init()
  {
    // Init is public and may run more than once; the trigger registration checks for existing
    // delegates so a repeat adds no duplicates.
    _PendingKill = false;
    InitGraphs();
    SetupEventsTriggers();
    // The owner room must be known before LoadPotentialSavedCActionsInfo reads its saved data, and
    // CAction indexes are set before saved counts are applied.
    _OwnerRoom = TPHelpers.FindInParents<Room>(gameObject);

    InitCActions();
    LoadPotentialSavedCActionsInfo();
  }

  protected virtual void SetupEventsTriggers()
  {
    // Entities without a Colliders child, or without a trigger on it, get no mouse input.
    if (_collidersContainerTR == null)
      return;

    UIEventTrigger trigger = _collidersContainerTR.GetComponent<UIEventTrigger>();
    if (trigger == null)
      return;

    // Register Click event.
    EventDelegate onClickDelegate = new EventDelegate(OnClick);
    // Contains keeps a repeated Init from adding the same handler again, which would fire it twice
    // per event.
    if (!trigger.onClick.Contains(onClickDelegate))
      trigger.onClick.Add(onClickDelegate);

    // Register OnHover events.
    EventDelegate onHoverOverDelegate = new EventDelegate(OnHoverOver);
    if (!trigger.onHoverOver.Contains(onHoverOverDelegate))
      trigger.onHoverOver.Add(onHoverOverDelegate);

    EventDelegate onHoverOutDelegate = new EventDelegate(OnHoverOut);
    if (!trigger.onHoverOut.Contains(onHoverOutDelegate))
      trigger.onHoverOut.Add(onHoverOutDelegate);

    EventDelegate onDragOutDelegate = new EventDelegate(OnDragOut);
    if (!trigger.onDragOut.Contains(onDragOutDelegate))
      trigger.onDragOut.Add(onDragOutDelegate);

    EventDelegate onDragOverDelegate = new EventDelegate(OnDragOver);
    if (!trigger.onDragOver.Contains(onDragOverDelegate))
      trigger.onDragOver.Add(onDragOverDelegate);
  }

  protected virtual void InitGraphs()
  {
    // The reference renderer falls back to the Visual child's renderer, and the popup sprite falls
    // back to that renderer's current sprite. An entity with neither field set therefore uses its
    // own visual.
    if (OptionalRefSpriteRenderer == null)
    {
      OptionalRefSpriteRenderer = _SpriteRenderer;
    }
    if (OptionalActionResultPopupSprite == null)
    {
      OptionalActionResultPopupSprite = OptionalRefSpriteRenderer.sprite;
    }
  }

  public virtual Transform _DleTarget { get { return _transform; } }
  public string _CustomMapIconId { get { return _customMapIconId; } }
  /// <summary>
  /// The localization key comes from the GameObject name: an object named "Barrel" looks up
  /// "Entity_Name_Barrel".
  /// </summary>
  public virtual string _Name { get { return Localization.Get("Entity_Name_" + name); } }

  #region CActions management.

  /// <summary>
  /// Returns the CAction components on the CActions child in component order; InitCActions turns
  /// that order into indexes.
  /// </summary>
  public CAction[] GetActions()
  {
    return _cActionsContainerTR.GetComponents<CAction>();
  }

  public void RemoveCAction(CAction action)
  {
    if (_extendedDebug.Logs)
      TPDebug.Log(string.Format("Removing CAction \"{0}\" (type {1})", action._Name, action.GetType()), this);

    // The save id is read before Destroy, while the component is still live.
    string id = SavedData_Room.GetEntityCActionId(action);
    Destroy(action);

    // Object.Destroy takes effect at the end of the frame, so this array still contains the action
    // just removed, and the checks compare against it. The entity dies when nothing else is left.
    // It also dies when the only other action, at index 0, is flagged IfLastOneDestroyEntity.
    CAction[] actions = GetActions();
    if (actions == null ||
        actions.Length == 0 ||
        (actions.Length == 1 && actions[0] == action) ||
        (actions.Length == 2 && actions[1] == action && actions[0].IfLastOneDestroyEntity))
    {
      if (_extendedDebug.Logs)
        TPDebug.Log("No more CAction for me, so I became useless! Bye bye cruel world...", this);
      Kill();
    }
    else
    {
      // Storing 0 uses makes LoadPotentialSavedCActionsInfo destroy this action again when the
      // room is reloaded.
      _OwnerRoom._SavedData.UpdateEntityCActionNbUses(id, 0);
    }
  }

  public void RemoveAllCActions()
  {
    CAction[] actions = GetActions();
    for (int i = 0; i < actions.Length; i++)
    {
      RemoveCAction(actions[i]);
    }
    Kill();
  }

  //CActions are player actions available towards an Entity.
  public virtual void InitCActions()
  {
    CAction[] actions = GetActions();
    //We init the unique indexes of every CActions.
    for (int i = 0; i < actions.Length; i++)
    {
      if (actions[i] == null)
        continue;
      actions[i].Index = i;
    }
  }

  public virtual void LoadPotentialSavedCActionsInfo()
  {
    CAction[] actions = GetActions();
    string actionId;
    int nbUses;
    foreach (CAction action in actions)
    {
      actionId = SavedData_Room.GetEntityCActionId(action);
      // Only actions with a saved count are touched. A count of 0 means the action was removed, so
      // it is destroyed again; any other count replaces NbUses. Actions missing from the save keep
      // their defaults.
      if (_OwnerRoom._SavedData.EntitiesCActionsNbUses.TryGetValue(actionId, out nbUses))
      {
        if (nbUses == 0)
          Destroy(action);
        else
          action.NbUses = nbUses;
      }
    }
  }

  #endregion

  public virtual void Kill()
  {
    // While the dialogue popup is visible, the entity stays in its room flagged _PendingKill
    // instead of being removed.
    if (!TPSingleton<Logic>.Get(false).PopupsRef.DialoguePopup._Visible)
    {
      if (_extendedDebug.Logs)
        TPDebug.Log("Being killed instantly, as the dialogue popup isn't open.", this);
      _OwnerRoom.RemoveEntity(this);
    }
    else
    {
      if (_extendedDebug.Logs)
        TPDebug.Log("Dialogue popup is open, so setting myself as _PendingKill.", this);
      _PendingKill = true;
    }

    // Colliders are disabled in both branches, so a dying entity no longer receives clicks or
    // hovers.
    if (_collidersContainerTR != null)
      _collidersContainerTR.gameObject.SetActive(false);
  }

  /// <summary>
  /// Coroutine; run it with StartCoroutine. It sets every child sprite opaque, then lowers alpha
  /// linearly each frame. At 60 fps, t grows by about 0.0167 per frame, so alpha reaches 0 after
  /// about 30 frames (0.5 s), and then the GameObject is destroyed.
  /// </summary>
  public virtual System.Collections.IEnumerator FadeOutAndDestroy()
  {
    float t = 0.0f;
    _fadePercentage01 = 1.0f;
    this.RegisterSubComponents<SpriteRenderer>(false);
    this.DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);

    TPSingleton<SoundManager>.Get(false).PlayEntityKilledSound();

    while (t < __FADE_DURATION)
    {
      t += Time.deltaTime;
      _fadePercentage01 = Mathf.Clamp01(1.0f - t / __FADE_DURATION);
      this.DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);

      yield return null;
    }

    Destroy(this.gameObject);
    yield break;
  }

  private void SetAlphaToCurrentPercentage(SpriteRenderer r)
  {
    r.color = new Color(r.color.r, r.color.g, r.color.b, _fadePercentage01);
  }

  #region EntityManager interactions.

  /// <summary>
  /// Viewport position of the sprite's vertical middle: the offset is half of the sprite height
  /// above the pivot. For example, height 2 with pivot y 0 gives 2 × (1 − 0) × 0.5 = 1.
  /// </summary>
  public virtual Vector2 GetCenter()
  {
    return Camera.main.WorldToViewportPoint(OptionalRefSpriteRenderer.transform.position +
                                            new Vector3(0.0f,
                                                        OptionalRefSpriteRenderer.bounds.size.y *
                                                        (1.0f - TPHelpers.GetSpritePivot(OptionalRefSpriteRenderer.sprite).y) *
                                                        0.5f));
  }

  public virtual Vector2 GetTop(bool nguiSpace = false, bool addDisplayOffset = false)
  {
    // Adds the full height above the pivot to reach the sprite's top edge, then converts to
    // viewport space (0 to 1 across the screen).
    Vector2 p = Camera.main.WorldToViewportPoint(OptionalRefSpriteRenderer.transform.position +
                                                 new Vector3(0.0f,
                                                             OptionalRefSpriteRenderer.bounds.size.y *
                                                             (1.0f - TPHelpers.GetSpritePivot(OptionalRefSpriteRenderer.sprite).y)));
    if (nguiSpace)
      p = TPSingleton<WorldToUiSpaceConverter>.Get(false).ViewportToNGUISpace(p);
    // The offset is added after any conversion, so it is in NGUI units when nguiSpace is true and
    // in viewport units otherwise.
    if (addDisplayOffset)
      p += NameDisplayOffset;
    return p;
  }

  #endregion
  #region User inputs.

  /// <summary>
  /// Called when the user clicks on the Collider in the "Colliders" child (which must have a NGUI EventTrigger).
  /// Displays the Actions Popup, unless time is advancing.
  /// </summary>
  public virtual void OnClick()
  {
    if (TPSingleton<DayManager>.Get(false)._AdvancingTime)
      return;

    TPSingleton<Logic>.Get(false).PopupsRef.CActionsPopup.Display(this);
  }

  public virtual void OnDragOut()
  {
    OnHoverOut();
  }

  public virtual void OnDragOver()
  {
    OnHoverOver();
  }

  public virtual void OnHoverOver()
  {
    OnHover(true);
  }

  public virtual void OnHoverOut()
  {
    OnHover(false);
  }

  public virtual void OnHover(bool isOver)
  {
    if (TPSingleton<DayManager>.Get(false)._AdvancingTime)
      return;

    if (isOver)
    {
      TPSingleton<SoundManager>.Get(false).PlayEntityHoverSound();
      // Hover-over plays the hover sound and highlights this entity; hover-out passes null to
      // clear the highlight.
      TPSingleton<EntityHighligther>.Get(false).Hover(this, false);
    }
    else
    {
      TPSingleton<EntityHighligther>.Get(false).Hover(null, false);
    }
  }

  public virtual void OnEntityFlagValueChanged(bool flagVal)
  {

  }

  #endregion

  #region Debug

  protected override void DebugInputs()
  {
    base.DebugInputs();
  }

  #endregion
}
