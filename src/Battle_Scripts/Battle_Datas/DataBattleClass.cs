/*
 * Scriptable asset listing a battle class's skills. Its icon sprite name and its localized
 * description key are both built from the asset's own name, so renaming the asset changes which
 * sprite and which text it resolves to.
 */
using UnityEngine;

namespace ObdeVo.Battle
{
    [CreateAssetMenu(menuName = "ObdeVoGames/Battle Class", order = 1020, fileName = "New Battle Class")]
    public class DataBattleClass : ScriptableObject
    {
        [SerializeField]
        protected DataBattleSkill[] _skills;

        #region Getters
        public string _IconSpritename
        {
            get { return "UI_Combat_ClassSymbols_" + name; }
        }

        public string _Description
        {
            get { return Localization.Get("BattleClass_Description_" + name); }
        }

        public DataBattleSkill[] _Skills
        {
            get { return _skills; }
        } 
        #endregion
    }
}
