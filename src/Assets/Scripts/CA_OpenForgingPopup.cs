/*
 * Camp action that opens the forging popup, then runs base execution.
 */
using System.Collections.Generic;

public class CA_OpenForgingPopup : CAction
{
  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CActionEffect.OpenForging();
    base.Execute(actors);
  }
}
