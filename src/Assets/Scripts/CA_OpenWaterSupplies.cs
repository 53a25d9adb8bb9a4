/*
 * Camp action that opens the water supplies popup, then runs base execution.
 */
using System.Collections.Generic;

public class CA_OpenWaterSupplies : CAction
{
  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CActionEffect.OpenWaterSuppliesPopup();
    base.Execute(actors);
  }
}
