/*
 * Camp action that opens the character sheet of the entity that owns it, then runs base execution.
 * When the owner is not a CharacterEntity, it logs an error and skips base execution.
 */
using System.Collections.Generic;
using UnityEngine;

public class CA_OpenCharacterSheet : CAction
{
  protected override void Awake()
  {
    base.Awake();
    this._ShowActorChoicePopup = false;
  }

  public override void Execute(List<CharacterEntity> actors)
  {
    CharacterEntity characterEntity = this._OwnerEntity as CharacterEntity;
    if ((Object) characterEntity == (Object) null)
    {
      TPDebug.LogError((object) string.Format("This action is supposed to be used on CharacterEntities only, but owner ({0}) isn't one! Aborting...", (object) this._OwnerEntity), (Object) this);
    }
    else
    {
      CActionEffect.OpenCharacterSheet(characterEntity);
      base.Execute(actors);
    }
  }
}
