/*
 * Skill definition asset. Its localized name is built from the asset name, its category is written
 * by DataSkillCategory on enable, and a float table maps a skill value to its XP threshold.
 */
using UnityEngine;

public class DataSkill : ScriptableObject
{
    private DataSkillCategory _category;

	public string _Name {
		get {
			return Localization.Get("Skill_Name_" + name);
		}
	}

	public DataSkillCategory _Category {
        get {
            return _category;
        }
        set {
            // Null is ignored, so once set the category cannot be cleared through this setter.
            if(value != null) {
                _category = value;
            }
        }
    }

    public E_SkillType _Type;

	[SerializeField]
	protected DataFloatToFloatTable _xpThresholdPerLevelTable;

	public float GetXpThresholdPerLevelForSkillValue( float skillValue ) {
		if( _xpThresholdPerLevelTable == null ) {
			TPDebug.LogError( "_xpThresholdPerLevelTable is null! Aborting...",this );

			// -1 is what callers get when the table isn't assigned.
			return -1;
		}

		return _xpThresholdPerLevelTable.GetFloatForValue( skillValue );
	}
}
