/*
 * Writes a fixed game-over record to the game-over save on Awake. The record is a neutral ending
 * on day 25 with bad-ending cause "BjornFight", plus statistics for thirteen named characters,
 * each with ending index 1 and a color. Three of them also get death cause "Fatigue". The record
 * and a save-version number are written with ES2 under the game-over save prefix.
 */
using UnityEngine;

public class GameOverInfosCreator : TPBehavior
{

	// Use this for initialization
	protected override void Awake ()
  {
    // Unity calls Awake even on a disabled component, so this check is what lets an unchecked
    // component skip writing the save. base.Awake is skipped too in that case.
    if (enabled)
    {
      base.Awake();

      DataGameOverInfos gameOverInfos = new DataGameOverInfos();

      gameOverInfos.GameOverType = E_GameOverType.NeutralEnd;
      gameOverInfos.DaySurvived = 25;
      gameOverInfos.BadEndingCause = "BjornFight";

      // Keys are character names. Each entry is added first and then edited through the indexer,
      // so every name must be unique or Add throws.
      gameOverInfos.CharactersSavedData = new System.Collections.Generic.Dictionary<string, SavedData_Character>();

      gameOverInfos.CharactersSavedData.Add("Eirik", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Eirik"].Statistics.EndingIndex = 1;
      // Colors repeat across characters: Eirik, Knut, Parvaneh, Shanaw, Solveig and Yaghoub are
      // all red.
      gameOverInfos.CharactersSavedData["Eirik"].Statistics.Color = Color.red;
      // Only Eirik, Kari and Moira get a DeathCause; the other entries keep whatever default
      // SavedData_Character gives.
      gameOverInfos.CharactersSavedData["Eirik"].Statistics.DeathCause = "Fatigue";

      gameOverInfos.CharactersSavedData.Add("Blodeuwedd", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Blodeuwedd"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Blodeuwedd"].Statistics.Color = Color.blue;

      gameOverInfos.CharactersSavedData.Add("Kari", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Kari"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Kari"].Statistics.Color = Color.green;
      gameOverInfos.CharactersSavedData["Kari"].Statistics.DeathCause = "Fatigue";

      gameOverInfos.CharactersSavedData.Add("Moira", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Moira"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Moira"].Statistics.Color = Color.black;
      gameOverInfos.CharactersSavedData["Moira"].Statistics.DeathCause = "Fatigue";

      gameOverInfos.CharactersSavedData.Add("Angelico", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Angelico"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Angelico"].Statistics.Color = Color.yellow;

      gameOverInfos.CharactersSavedData.Add("Cisse", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Cisse"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Cisse"].Statistics.Color = Color.white;

      gameOverInfos.CharactersSavedData.Add("Eustache", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Eustache"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Eustache"].Statistics.Color = Color.gray;

      gameOverInfos.CharactersSavedData.Add("Gudrun", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Gudrun"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Gudrun"].Statistics.Color = Color.magenta;

      gameOverInfos.CharactersSavedData.Add("Knut", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Knut"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Knut"].Statistics.Color = Color.red;

      gameOverInfos.CharactersSavedData.Add("Parvaneh", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Parvaneh"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Parvaneh"].Statistics.Color = Color.red;

      gameOverInfos.CharactersSavedData.Add("Shanaw", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Shanaw"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Shanaw"].Statistics.Color = Color.red;

      gameOverInfos.CharactersSavedData.Add("Solveig", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Solveig"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Solveig"].Statistics.Color = Color.red;

      gameOverInfos.CharactersSavedData.Add("Yaghoub", new SavedData_Character());
      gameOverInfos.CharactersSavedData["Yaghoub"].Statistics.EndingIndex = 1;
      gameOverInfos.CharactersSavedData["Yaghoub"].Statistics.Color = Color.red;

      // Both values use the same prefix and differ only by the ES2 tag, so they are stored as
      // separate tagged entries of one save. The version, 0.5, is written first.
      ES2.Save(0.5f, SaveManager.GetGameOverSavePrefix() + "?tag=SaveVersion");
      ES2.Save(gameOverInfos, SaveManager.GetGameOverSavePrefix() + "?tag=GameOverInfos");
    }
}
}
