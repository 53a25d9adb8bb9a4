/*
 * Skill category asset that groups skills, lists the state IDs affecting them and holds a display
 * color. Its localized name and icon key derive from the asset name. On enable it writes itself
 * into each listed skill's category. GetStatesMultiplier sums the character's multipliers over
 * every listed state.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "New SkillCategory", menuName = "ObdeVoGames/SkillCategory", order = 1000)]

public class DataSkillCategory : ScriptableObject
{
    [SerializeField]
    protected DataSkill[] _skillsInCategory;

    [SerializeField]
    protected string[] _statesAffectingCategory;

    [SerializeField]
    protected Color _color;

    public string _Name {
        get {
            return Localization.Get("SkillCategory_" + name);
        }
    }

    public string _Icon {
        get {
            return "UI_CharacterSheet_" + name;
        }
    }

    public DataSkill[] _SkillsInCategory {
        get {
            return _skillsInCategory;
        }
    }

    public string[] _StatesAffectingCategory {
        get {
            return _statesAffectingCategory;
        }
    }

    public Color _Color {
        get {
            return _color;
        }
    }

    private void OnEnable() {
        // Null entries in the serialized array are skipped, so an unassigned slot doesn't stop the
        // other skills from getting their category.
        foreach(DataSkill skill in _skillsInCategory) {
            if(skill != null) {
                skill._Category = this;
            }
        }
    }

	public float GetStatesMultiplier(CharacterEntity character) {
        float total = 0f;

        foreach(string s in _StatesAffectingCategory) {
            // Plain sum, e.g. states returning 10 and -5 give 5; DataCharacterSkill then scales it
            // by 0.01 into a fractional bonus.
            total += character.GetStateMultiplier(s);
        }

        return total;
    }
}
