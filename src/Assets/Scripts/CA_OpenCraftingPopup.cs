/*
 * Camp action that opens the crafting popup, then runs base execution.
 */
using System.Collections.Generic;

public class CA_OpenCraftingPopup : CAction
{
  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CActionEffect.OpenCrafting();
    base.Execute(actors);
  }
}
