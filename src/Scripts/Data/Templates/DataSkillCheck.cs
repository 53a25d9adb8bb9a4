using UnityEngine;

public class DataSkillCheck
{
	public readonly string _SkillId;
    public readonly float _Difficulty;
    public readonly Vector2 _OddsBoundaries;

    /// <summary>
    /// If this value is not -1, it will be used during skill checks instead of character's skill.
    /// Typically used for certain skill checks where we need to invert odds depending on character, through an inverted skill-value override.
    /// </summary>
    public float OverrideSkillValue = -1f;

    public DataSkillCheck(string skillId, float difficulty, Vector2 oddsBoundaries)
    {
        _SkillId = skillId;
        _Difficulty = difficulty;
        _OddsBoundaries = oddsBoundaries;
        OverrideSkillValue = -1f;
    }
    /// <summary>
    /// Default bounds of 5 to 95 keep every check between 5% and 95% likely to pass.
    /// </summary>
    public DataSkillCheck(string skillId, float difficulty)
        : this(skillId, difficulty, new Vector2(5f, 95f))
    { }
    
    public bool SkillCheck(CharacterEntity actor)
    {
        float rdm = Random.value * 100f;
        float targetInt = GetSuccessOdds(actor);

        bool succeeded = rdm <= targetInt;

		TPDebug.Log("SkillCheck: rdm " + rdm + " vs target " + targetInt + " => " + (succeeded? "Success" : "Fail"));
        return succeeded;
    }


    /// <summary>
    /// Odds in percent are round(50 + skill - difficulty), clamped to the bounds. Skill 30 and
    /// difficulty 20 give 60. Skill 80 and difficulty 10 give 120, which clamps to 95.
    /// </summary>
    public float GetSuccessOdds(CharacterEntity actor)
    {
        return Mathf.Clamp(Mathf.Round(50 + (OverrideSkillValue == -1f ? actor.GetSkillModifiedValue(_SkillId, false, true) : OverrideSkillValue) - _Difficulty), _OddsBoundaries.x, _OddsBoundaries.y);
    }
}
