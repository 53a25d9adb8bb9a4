/*
 * Adds or removes survivors through CharactersManager.Get(). Adding is refused when the roster is
 * full or the character is already present. Removal kills a named or random living character, then
 * starts the manager's coroutine to finalize the death. Each effect logs and returns false when
 * nothing was done and returns true otherwise, and none of them read the targets passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_AddCharacter : DataUsableItemEffect
{
    private readonly string _characterToAddID;
    public DataUIE_AddCharacter(string characterToAddID) : base(new Vector2(0, 0))
    {
        _characterToAddID = characterToAddID;
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CharactersManager charManger = CharactersManager.Get();
        // Capacity is checked before duplicates; both guards log and return false, so callers see
        // the effect as failed rather than silently skipped.
        if (charManger._CanAddNewCharacter == false)
        {
            Debug.Log("Cannot add character (max capacity reached)");
            return false;
        }
        if (charManger.GetCharacter(_characterToAddID, false) != null)
        {
            Debug.Log("Cannot add character (character already recruted)");
            return false;
        }
        charManger.AddCharacter(_characterToAddID, null, true);
        return true;
    }
}


public class DataUIE_RemoveCharacter : DataUsableItemEffect
{
    private readonly string _characterToRemoveID;
    private readonly string _cause;

    public DataUIE_RemoveCharacter(string characterToRemoveID, string cause) : base(new Vector2(0, 0))
    {
        _characterToRemoveID = characterToRemoveID;
        _cause = cause;
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Looks the character up by ID; a null result means there is nothing to kill and the
        // effect reports failure.
        CharacterEntity character = CharactersManager.Get().GetCharacter(_characterToRemoveID, true);
        if (character == null)
        {
            Debug.Log("Cannot find character to remove");
            return false;
        }
        character.Kill(_cause);
        // Kill runs first, then finalization starts as a coroutine on the manager, so it may go on
        // over later frames after this method returns.
        CharactersManager.Get().StartCoroutine(CharactersManager.Get().TryFinalizeCharacterDeath(character));
        return true;
    }
}

public class DataUIE_RemoveRandomCharacter : DataUsableItemEffect
{
    private readonly List<string> _protectedCharactersIDs;
    private readonly string _cause;
    public DataUIE_RemoveRandomCharacter(string cause, params string[] protectedCharactersIDs) : base(new Vector2(0, 0))
    {
        _protectedCharactersIDs = new List<string>(protectedCharactersIDs);
        _cause = cause;
    }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        List<CharacterEntity> list = new List<CharacterEntity>();
        for (int i = 0; i < CharactersManager.Get()._Characters.Count; i++)
        {
            CharacterEntity c = CharactersManager.Get()._Characters[i];
            // Candidates must be non-null, alive and not protected; protection compares each
            // stored ID with the character's name, so IDs must match names exactly.
            if (c != null && c._IsDead == false && _protectedCharactersIDs.FindIndex((string x) => { return x == c.name; }) < 0)
            {
                list.Add(c);
            }
        }
        if (list.Count > 0)
        {
            // The victim is picked with TPHelpers.RandomElement, and then goes through the same
            // kill-then-finalize sequence as DataUIE_RemoveCharacter.
            CharacterEntity c = TPHelpers.RandomElement(list);
            c.Kill(_cause);
            CharactersManager.Get().StartCoroutine(CharactersManager.Get().TryFinalizeCharacterDeath(c));
            return true;
        }
        Debug.Log("No character to remove");
        return false;
    }
}
