/*
 * Static effect helpers that action scripts call to change game state. Each method either reaches
 * a scene singleton through TPSingleton or forwards to a method on the entity it is given. Logic
 * supplies the popups, the current room, difficulty and animosity; Inventory, WaterSupplies,
 * FireIntensityManager, GameFlags, Cooking and Crafting handle the rest. The methods keep no state
 * of their own. A few log an error or return early on null or missing data.
 */
using CydaRex;
using System.Collections.Generic;
using UnityEngine;

public class CActionEffect
{
  public CActionEffect()
  {
  }

  public static void ActivateEntity(Entity target, bool activate)
  {
      target.gameObject.SetActive(activate);
  }

  /// <summary>
  /// Adds the offset as given, positive or negative, with no clamping in this method.
  /// </summary>
  public static void AddToRoomExploration(Room target, float offset)
  {
        target.ExploredValue += offset;
  }

  public static void OpenCrafting()
    {
        TPSingleton<Logic>.Get(false).PopupsRef.CraftingPopup.Display();
    }

  public static void OpenForging()
  {
    TPSingleton<Logic>.Get(false).PopupsRef.ForgePopup.Display();
  }

  public static void OpenMap()
  {
    TPSingleton<Logic>.Get(false).PopupsRef.Map.Display();
  }

  public static void OpenUseItemPopup(CharacterEntity targetCharacter)
  {
    TPSingleton<Logic>.Get(false).PopupsRef.InventoryPopup.Display(targetCharacter);
  }

  public static void OpenWaterSuppliesPopup()
  {
        TPSingleton<Logic>.Get(false).PopupsRef.WaterSuppliesPopup.Display();
  }

  /// <summary>
  /// Looks the popup up by id on Logic and displays it. When none is found, only the id "CAction"
  /// falls back to PopupsRef.CActionsPopup, since "CAction" plus "Popup" gives "CActionPopup". Any
  /// other unknown id does nothing and logs nothing.
  /// </summary>
  public static void OpenPopupById(string id)
  {
    FadingPopup fadingPopup = TPSingleton<Logic>.Get(false).GetPopupById(id);
    if ((UnityEngine.Object) fadingPopup == (UnityEngine.Object) null)
    {
      string str = id + "Popup";
      if (str == "CActionPopup")
      {
        TPSingleton<Logic>.Get(false).PopupsRef.CActionsPopup.Display();
        return;
      }
    }
    else
      fadingPopup.Display();
  }

  public static void OpenCharacterSheet(CharacterEntity character) => TPSingleton<Logic>.Get(false).PopupsRef.CharacterSheetPopup.Display(character, true);

    public static void StartDialogue(string dialTitle, CharacterEntity actor)
    {
        TPSingleton<Logic>.Get(false).PopupsRef.DialoguePopup.StartDialogue(dialTitle, actor);
    }

  /// <summary>
  /// Replaces the current action object. A null argument of either kind logs an error and leaves
  /// the state unchanged.
  /// </summary>
  public static void ChangeCampEntityCurrentCampAction(
    CampEntityChangingAction changingAction,
    CampEntityAction newAction)
  {
    if ((UnityEngine.Object) changingAction == (UnityEngine.Object) null)
      TPDebug.LogError((object) "ChangeCampEntityCurrentCampAction() => changingAction is null! Aborting...", (Object) null);
    else if ((UnityEngine.Object) newAction == (UnityEngine.Object) null)
      TPDebug.LogError((object) "ChangeCampEntityCurrentCampAction() => newAction is null! Aborting...", (Object) null);
    else
      changingAction.CurrentAction = newAction;
  }

  /// <summary>
  /// Index-based overload that selects action 0 when no index is passed. Only changingAction is
  /// null-checked; the index is passed on as given.
  /// </summary>
  public static void ChangeCampEntityCurrentCampAction(
    CampEntityChangingAction changingAction,
    int newActionIndex = 0)
  {
    if ((UnityEngine.Object) changingAction == (UnityEngine.Object) null)
      TPDebug.LogError((object) "ChangeCampEntityCurrentCampAction() => changingAction is null! Aborting...", (Object) null);
    else
      changingAction.CurrentActionIndex = newActionIndex;
  }

  /// <summary>
  /// A negative quantity removes items, as UseItem and TransformItems do; dontLog goes straight to
  /// Inventory.AddItem.
  /// </summary>
  public static void GiveItem(string itemId, int quantity, bool dontLog = false) => TPSingleton<Inventory>.Get(false).AddItem(itemId, quantity, dontLog);

  /// <summary>
  /// Removes up to quantity items from the source ids in list order and adds the same total of the
  /// target item. Example: quantity 5, with 3 of the first source and 10 of the second, takes 3,
  /// then 2, and adds 5 of the target. If the sources hold fewer in total, only that many are
  /// converted.
  /// </summary>
  public static void TransformItems(List<string> sourceItemIds, string targetItemId, int quantity)
  {
    int transformedQuantity = 0;
    for (int index = 0; index < sourceItemIds.Count && transformedQuantity < quantity; ++index)
    {
      // Takes what is still needed, but no more than this source's stock and not below zero. The
      // stock is re-read on each pass, so a repeated id only yields what the earlier pass left.
      int takenQuantity = Mathf.Clamp(quantity - transformedQuantity, 0, TPSingleton<Inventory>.Get(false).GetItemQuantity(sourceItemIds[index]));
      if (takenQuantity != 0)
      {
        TPSingleton<Inventory>.Get(false).AddItem(sourceItemIds[index], -takenQuantity);
        transformedQuantity += takenQuantity;
      }
    }
    // If nothing was taken, or the quantity is zero or less, no target item is added.
    if (transformedQuantity <= 0)
      return;
    TPSingleton<Inventory>.Get(false).AddItem(targetItemId, transformedQuantity);
  }

  public static void GiveWaterSupplies(E_WaterType waterType, float quantity) => TPSingleton<WaterSupplies>.Get(false).AddToSupplies(waterType, quantity);

  /// <summary>
  /// Unless canIgniteFire is true, the offset is dropped while _IsFireLit is false. With it true,
  /// the offset is applied whatever the fire state.
  /// </summary>
  public static void AddToFireIntensity(float offset, bool canIgniteFire = false)
  {
    if (!canIgniteFire && !TPSingleton<FireIntensityManager>.Get(false)._IsFireLit)
      return;
    TPSingleton<FireIntensityManager>.Get(false).Value += offset;
  }

  /// <summary>
  /// An id that GameFlags cannot resolve is ignored without a log entry.
  /// </summary>
  public static void SetFlag(string flagId, bool val)
  {
    GameFlag flag = TPSingleton<GameFlags>.Get(false).GetFlag(flagId);
    if (flag == null)
      return;
    flag.value = val;
  }

  public static void Cook(List<CharacterEntity> actors) => TPSingleton<Cooking>.Get(false).Cook(actors);

    public static void AddToCraft(DataCraftingRecipe recipe, float offset)
    {
        TPSingleton<Crafting>.Get(false).AddToRecipeValue(recipe, offset);
    }

  public static void AddToCharacterState(
    CharacterEntity target,
    string characterStateId,
    float valueOffset,
    bool dontWriteInLog = false)
  {
        target.AddToStateValueFromId(characterStateId, valueOffset, dontWriteInLog);
  }

  public static void AddToCharacterSkill(
    CharacterEntity target,
    string characterSkillId,
    float valueOffset)
  {
        target.AddToSkillValue(characterSkillId, valueOffset);
  }

  public static void AddToCharacterOpinion(
    CharacterEntity target,
    string otherCharacterId,
    float valueOffset)
  {
    target.AddToOpinionValue(otherCharacterId, valueOffset);
  }

  public static void CommonSkillCheckWithEffects(
    List<CharacterEntity> targets,
    string characterSkillId,
    Constants.CharacterTargetsDelegate onSuccess,
    Constants.CharacterTargetsDelegate onFail)
  {
    CharacterEntity.CommonSkillCheckWithEffects(targets, characterSkillId, onSuccess, onFail);
  }

  public static void AddToEntityCondition(CampEntity entity, float conditionOffset) => entity.AddToCondition(conditionOffset);

  public static void AddToEntityAttrition(CampEntity entity, float attritionOffset) => entity.AddToAttrition(attritionOffset);

  /// <summary>
  /// Logs and returns false when the list id is unknown; otherwise returns whatever the list's
  /// Execute reports for the targets.
  /// </summary>
  public static bool ApplyEffectsList(List<CharacterEntity> targets, string effectsListId)
  {
    DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(effectsListId);
    if (effectsList == null)
    {
      TPDebug.LogError((object) string.Format("No effects found for effectsList with id \"{0}\". Aborting...", (object) effectsListId), (Object) null);
      return false;
    }
    return effectsList.Execute(targets);
  }

  /// <summary>
  /// Applies the item's effects list to one target. A null target, or an item without effects, logs
  /// an error and leaves the inventory untouched.
  /// </summary>
  public static void UseItem(CharacterEntity target, string itemId)
  {
    if ((Object) target == (Object) null)
    {
      TPDebug.LogError((object) string.Format("Target is null. Aborting..."), (Object) null);
      return;
    }
    DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(DataLookup.GetItemEffectsListId(itemId));
    if (effectsList == null)
    {
      TPDebug.LogError((object) string.Format("No effects found for item {0}. Aborting...", (object) itemId), (Object) null);
    }
    else
    {
      // One unit is removed with logging suppressed before the effects run; the stock is not
      // checked here.
      GiveItem(itemId, -1, true);
      effectsList.Execute(new List<CharacterEntity>()
      {
        target
      });
    }
  }

  /// <summary>
  /// An entity that is not found in the current room is ignored; only a found entity is killed.
  /// </summary>
  public static void KillEntityInCurrentRoom(string entityId)
  {
    Entity entity = TPSingleton<Logic>.Get(false).CurrentRoom.GetEntity(entityId);
    if (!((Object) entity != (Object) null))
      return;
    entity.Kill();
  }

  public static void BeDrunk(float duration, bool dontWait = false) => TPSingleton<ParallaxScrollingCam>.Get().BeDrunk(duration, dontWait);

  public static void SendCharacterToCampEntity(CharacterEntity character, string targetEntityId)
  {
    if ((Object) character == (Object) null)
      return;
    character.SendToCampEntity(targetEntityId);
  }

    /// <summary>
    /// toRemove chooses between adding and removing the trait; a null character does nothing.
    /// </summary>
    public static void AddTraitToCharacter(CharacterEntity charac, string traitID, bool toRemove)
    {
        if ((Object)charac == (Object)null)
            return;

        if (!toRemove)
            charac.AddTrait(traitID);
        else
            charac.RemoveTrait(traitID);
    }

    public static void HealRandomTrait(CharacterEntity charac, E_TraitType traitType, float additionalOffset = 0)
    {
        charac.RemoveRandomTrait(traitType, additionalOffset);
    }

  public static void TendToGarden(float bonus) => TPSingleton<Logic>.Get(false).PopupsRef.GardenPopup.ExecuteAction(bonus);

  public static void CareForTheSheeps(float bonus) => TPSingleton<Logic>.Get(false).PopupsRef.PensPopup.ExecuteAction(bonus);

  public static void NextTribute()
  {
        TPSingleton<DayManager>.Get(false)._TributeManager.NextTribute();
  }

    public static void DiscoverCharacterName(CharacterEntity target)
    {
        if ((Object)target == (Object)null)
            return;

        target.IsNameUnknown = false;
    }

    /// <summary>
    /// Positive gains are scaled by the difficulty's animosity gain multiplier, while reductions
    /// are applied unscaled. Example: +10 with a multiplier of 1.5 adds 15, while -5 subtracts 5.
    /// </summary>
    public static void AddToAnimosity(float valueToAdd)
    {
        if (valueToAdd > 0)
        {
            // Starts at 1 and is passed by ref, so if GetSettingValue leaves it unchanged the gain
            // stays unscaled.
            float multiplier = 1;
            TPSingleton<Logic>.Get()._DifficultySettings.GetSettingValue(E_DifficultyModifierID.AnimosityGainMultiplier, ref multiplier);
            valueToAdd *= multiplier;
        }

        TPSingleton<Logic>.Get()._Animosity.Value += valueToAdd;
    }
}
