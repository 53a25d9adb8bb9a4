/*
 * Maps character ids to an ordered array of DataCondition objects and turns that array into an
 * ending index. GetCharacterEndingIndex walks a character's array and reports the first entry
 * whose IsConditionMet returns true, so array order is the priority order. The static constructor
 * builds the whole table once before first use.
 */
using System.Collections.Generic;

public static class DataCharactersEndingConditions
{
	private static Dictionary<string, DataCondition[]> _charactersEndingConditions = null;
	
	/// <summary>
	/// Returned for a null or empty id, an id with no entry, a null array, or when no entry is met.
	/// </summary>
	public const int __DEFAULT_INDEX = 0;
	
	/// <summary>
	/// Example for Eirik: with EIRIK-BLOD-BRIGHT-FUTURE set, the loop stops at c = 0 and returns 1;
	/// otherwise a met second entry returns 2 and a met third entry returns 3. Earlier entries win,
	/// so when the first and second both hold, the result is 1.
	/// </summary>
	public static int GetCharacterEndingIndex(string characterID)
	{
		if (_charactersEndingConditions != null)
		{
			if (!string.IsNullOrEmpty(characterID) && _charactersEndingConditions.ContainsKey(characterID))
			{
				DataCondition[] endingConditions = _charactersEndingConditions[characterID];
				if (endingConditions != null)
				{
					for (int c = 0; c < endingConditions.Length; c++)
					{
						if (endingConditions[c].IsConditionMet())
							return c + 1; // +1 because 0 is the default that is always displayed
					}
				}
			}
		}
		
		return __DEFAULT_INDEX;
	}
	
	
	/// <summary>
	/// A duplicate key makes Add throw and the type fails to initialize; the local dictionary
	/// reaches the field only at the end.
	/// </summary>
	static DataCharactersEndingConditions()
	{
		Dictionary<string, DataCondition[]> characters = new Dictionary<string, DataCondition[]>();
		
		// Eirik's third entry uses a subset of the second entry's arguments and sits after it;
		// read as all-of, moving it first would make it match whenever the second does, and index
		// 2 would never be returned.
		characters.Add("Eirik", new DataCondition[]
			{
				DataCondition.Flag("EIRIK-BLOD-BRIGHT-FUTURE"),
				DataCondition.And(DataCondition.Flag("ROMANCE-BLOD-EUSTACHE"), DataCondition.Flag("ROMANCE-EIRIK-PARVANEH"),
					DataCondition.CharExist("Eustache"), DataCondition.CharExist("Parvaneh")),
				DataCondition.And(DataCondition.Flag("ROMANCE-BLOD-EUSTACHE"), DataCondition.CharExist("Eustache"))
			}
		);
		
		characters.Add("Blodeuwedd", new DataCondition[]
			{
				DataCondition.Flag("EIRIK-BLOD-BRIGHT-FUTURE"),
				DataCondition.And(DataCondition.Flag("ROMANCE-BLOD-EUSTACHE"), DataCondition.CharExist("Eustache"))
			}
		);
		
		characters.Add("Moira", new DataCondition[]
			{
				DataCondition.Or(DataCondition.Flag("ROMANCE-MOIRA-YAGHOUB"), DataCondition.Flag("ROMANCE-MOIRA-CISSE")),
				DataCondition.Flag("MOIRA-VOLVA")
			}
		);

		characters.Add("Kari", new DataCondition[]
			{
				DataCondition.And(DataCondition.Flag("ROMANCE-KARI-SHANAW"), DataCondition.CharExist("Shanaw")),
				DataCondition.And(DataCondition.Flag("ROMANCE-KARI-ANGELICO"), DataCondition.CharExist("Angelico"))
			}
		);

		characters.Add("Yaghoub", new DataCondition[]
			{
				DataCondition.Flag("ROMANCE-MOIRA-YAGHOUB"),
				DataCondition.Flag("DIALOGUE_YAGHOUB-EIRIK-CONFESSION")
			}
		);
		
		
		characters.Add("Parvaneh", new DataCondition[]
			{
				DataCondition.Flag("ROMANCE-EIRIK-PARVANEH-FAILED"),
				DataCondition.And(DataCondition.Flag("NO-ROMANCE-BLOD-EUSTACHE"), DataCondition.Flag("ROMANCE-EIRIK-PARVANEH")),
				DataCondition.And(DataCondition.Flag("ROMANCE-BLOD-EUSTACHE"), DataCondition.Flag("ROMANCE-EIRIK-PARVANEH"), DataCondition.CharExist("Eustache"))
			}
		);
		
		characters.Add("LadyTomoe", new DataCondition[]
			{
				DataCondition.Flag("KARI-TOMOE-TRAINING") 
			}
		);
		
		characters.Add("Eustache", new DataCondition[]
			{
				DataCondition.Flag("ROMANCE-BLOD-EUSTACHE"),
				DataCondition.Flag("EUSTACHE-FORGIVEN")
			}
		);

		characters.Add("Angelico", new DataCondition[]
			{
				DataCondition.Flag("ROMANCE-KARI-ANGELICO-FAILED"),
				DataCondition.Flag("ROMANCE-KARI-ANGELICO")
			}
		);

		characters.Add("Shanaw", new DataCondition[]
			{
				DataCondition.Flag("ROMANCE-KARI-SHANAW-FAILED"),
				DataCondition.Flag("ROMANCE-KARI-SHANAW")
			}
		);

		characters.Add("Cisse", new DataCondition[]
			{
				DataCondition.Flag("ROMANCE-MOIRA-CISSE"),
				DataCondition.Flag("ROMANCE-MOIRA-CISSE-FAILED")
			}
		);

		characters.Add("Gudrun", new DataCondition[]
			{
				DataCondition.Flag("GUDRUN-SACRIFIED"),
				DataCondition.Flag("GUDRUN-SPARED")
			}
		);

		// The first entry is met by SOLVEIG-FREED or, through Not around CharExist, when Knut does
		// not exist.
		characters.Add("Solveig", new DataCondition[]
			{
				DataCondition.Or(DataCondition.Flag("SOLVEIG-FREED"), DataCondition.Not(DataCondition.CharExist("Knut"))),
				DataCondition.And(DataCondition.Flag("KNUT-FORGIVED"), DataCondition.CharExist("Knut"))
			}
		);

		characters.Add("Knut", new DataCondition[]
			{
				DataCondition.Flag("SOLVEIG-FREED"),
				DataCondition.And(DataCondition.Flag("KNUT-FORGIVED"), DataCondition.CharExist("Solveig"))
			}
		);

		_charactersEndingConditions = characters;
	}
}
