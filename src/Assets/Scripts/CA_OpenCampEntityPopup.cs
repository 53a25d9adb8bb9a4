/*
 * Camp action that opens the popup named by the inspector-set id, then runs the base action's
 * execution.
 */
using System.Collections.Generic;
using UnityEngine;

public class CA_OpenCampEntityPopup : CAction
{
  [SerializeField]
  protected string _popupId = "FruitsHarvesting";

  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CActionEffect.OpenPopupById(_popupId);
    base.Execute(actors);
  }
}
