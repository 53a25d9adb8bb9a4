/*
 * Sets one game flag to a fixed boolean through CActionEffect.SetFlag when the effect runs. The
 * base receives a zero value range and no skill multiplier, so only the optional skill-check
 * settings of the long constructor reach it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataUIE_SetFlag : DataUsableItemEffect
{
    protected readonly string _flagId;
    protected readonly bool _newVal;
    public DataUIE_SetFlag(string flagId, bool newVal,
    string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = null, bool addlnjuryIfInjured = false) : base(Vector2.zero,
    null, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addlnjuryIfInjured, false)
    {
        _flagId = flagId;
        _newVal = newVal;
    }
    /// <summary>
    /// Short form with no skill check, used by the DataUIE.SetFlag factory.
    /// </summary>
    public DataUIE_SetFlag(string flagId, bool newVal) : this(flagId, newVal, null, false) { }

    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.SetFlag(_flagId, _newVal);
        // Returns true on every execution; the result of the flag write is not checked here.
        return true;
    }
}
