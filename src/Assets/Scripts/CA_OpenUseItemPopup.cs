/*
 * Camp action that opens the inventory popup for its owner cast to CharacterEntity, which is null
 * for other owners.
 */
using System.Collections.Generic;

public class CA_OpenUseItemPopup : CAction
{
  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CActionEffect.OpenUseItemPopup(this._OwnerEntity as CharacterEntity);
    base.Execute(actors);
  }
}
