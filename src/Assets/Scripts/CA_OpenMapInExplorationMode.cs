/*
 * Camp action that opens the map popup, then runs base execution.
 */
using System.Collections.Generic;

public class CA_OpenMapInExplorationMode : CAction
{
  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CActionEffect.OpenMap();
    base.Execute(actors);
  }
}
