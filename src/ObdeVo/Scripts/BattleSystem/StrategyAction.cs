/*
 * Describes one AI option: a sequence of skill names run one after another against a single
 * target, with a base weight, targeting rules and conditional weight modifiers. It is set up with
 * chained calls that each return this, and then Init looks up the names in the skill data, adds up
 * their AP costs and, unless the targeting rules were overridden, copies them from the first
 * skill. ComputeWeight builds candidate target groups, picks one with a weighted draw, stores a
 * random member of it as the target and returns the final weight. ComputeNextSkill then walks the
 * sequence, and Reset clears that progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObdeVo.Battle
{
    public class StrategyAction
    {
        protected List<string> _skills; // skillsSequence
        protected bool _notTargetSelf = false;
        protected E_BattleRow _sourceRow = E_BattleRow.None;
        protected E_BattleGroundTargeting _targetGround;
        protected E_BattleLaneTargeting _targetLane = E_BattleLaneTargeting.All;
        protected E_BattleRowTargeting _targetRow = E_BattleRowTargeting.All;

        protected float _weight = 1f;

        protected bool _overrideSkillInfos = false;
        protected int _apCost = 0;

        /// <summary>
        /// One list per E_WeightModifierType value, indexed through TPHelpers.EnumAsIndex. A slot
        /// stays null until something is added to it, and GetWeightMultiplier treats a null list as
        /// a multiplier of 1.
        /// </summary>
        protected List<WeightModifier>[] _weightModifiers = new List<WeightModifier>[TPHelpers.HighestValueInEnumAsIndex<E_WeightModifierType>() + 1];
        protected List<WeightModifier> _weightModifiersForTargetSelection = new List<WeightModifier>();

        protected float _computedWeight = 1f;
        /// <summary>
        /// -1 means no skill has started yet; ComputeNextSkill moves it forward before each skill.
        /// </summary>
        protected int _currentSkillIndex = -1;
        protected BattleCharacter _currentTarget = null;

        [Serializable]
        public class ActionDebug
        {

        }

        [Space(10)]
        public ActionDebug DbgDataAction;

        public StrategyAction(params string[] skillsSequence)
        {
            _skills = new List<string>(skillsSequence);
        }

        public float _Weight
        {
            get
            {
                return _computedWeight;
            }
        }

        public bool _Null
        {
            get
            {
                // A total AP cost of zero also makes the action null, so Strategy.Init removes an
                // action whose skills all cost 0 AP, just as it removes one with an unknown skill.
                return _skills == null || _skills.Count <= 0 || _apCost <= 0;
            }
        }

        public string _SkillToExecute
        {
            get
            {
                return _currentSkillIndex < 0 ? null : _skills[_currentSkillIndex];
            }
        }
        public BattleCharacter _Target
        {
            get
            {
                return _currentTarget;
            }
        }

        public StrategyAction SetWeight(float weight)
        {
            _weight = weight;
            return this;
        }
        /// <summary>
        /// Once this is called, Init no longer copies targeting from the first skill and uses these
        /// values instead; it still adds up the AP cost of every skill.
        /// </summary>
        public StrategyAction OverrideSkillInfos(E_BattleRow sourceRow, E_BattleLaneTargeting targetLane, 
            E_BattleGroundTargeting targetGround, E_BattleRowTargeting targetRow, 
            bool notTargetSelf = false)
        {
            _overrideSkillInfos = true;
            _notTargetSelf = notTargetSelf;
            _sourceRow = sourceRow;
            _targetLane = targetLane;
            _targetGround = targetGround;
            _targetRow = targetRow;
            return this;
        }        
        public StrategyAction AddWeightModifier(E_WeightModifierType type, string key, TPHelpers.E_GenericComparison comparisonType, float value, float multiplierTrue, float multiplierFalse = 1f)
        {
            if (_weightModifiers[TPHelpers.EnumAsIndex(type)] == null)
                _weightModifiers[TPHelpers.EnumAsIndex(type)] = new List<WeightModifier>();

            _weightModifiers[TPHelpers.EnumAsIndex(type)].Add(new WeightModifier(key, comparisonType, value, multiplierTrue, multiplierFalse));
            return this;
        }

        /// <summary>
        /// multiplierFalse is 0, so a failed condition sets the weight to zero while a passing one
        /// leaves it unchanged.
        /// </summary>
        public StrategyAction AddConstraint(E_WeightModifierType type, string key, TPHelpers.E_GenericComparison comparisonType, float value)
        {
            return AddWeightModifier(type, key, comparisonType, value, 1f, 0f);
        }

        public StrategyAction AddWeightModifierForTargetSelection(string key, TPHelpers.E_GenericComparison comparisonType, float value, float multiplierTrue, float multiplierFalse = 1f)
        {
            if (_weightModifiersForTargetSelection == null)
                _weightModifiersForTargetSelection = new List<WeightModifier>();

            _weightModifiersForTargetSelection.Add(new WeightModifier(key, comparisonType, value, multiplierTrue, multiplierFalse));
            return this;
        }
        public StrategyAction AddConstraintForTargetSelection(string key, TPHelpers.E_GenericComparison comparisonType, float value)
        {
            return AddWeightModifierForTargetSelection(key, comparisonType, value, 1f, 0f);
        }

        public void Init(List<DataBattleSkill> skills)
        {
            // Starting from zero keeps a second Init from adding to the old total.
            _apCost = 0;

            if (_skills != null
                && _skills.Count > 0)
            {
                int skillIndex = 0;
                DataBattleSkill s = null;

                if (!_overrideSkillInfos)
                {
                    // The delegate reads skillIndex when it runs, and here that value is 0, so
                    // this lookup is for the first skill.
                    s = skills.Find(delegate (DataBattleSkill skill) { return skill.name == this._skills[skillIndex]; });
                    if (s != null)
                    {
                        _apCost = s._ApCost;
                        _notTargetSelf = s._NotTargetSelf;
                        _sourceRow = s._SourceRow;
                        _targetLane = s._TargetLane;
                        _targetGround = s._TargetGround;
                        _targetRow = s._TargetRow;
                        // The first skill is now counted, so the loop below starts from the second
                        // one. When the rules are overridden, the loop starts from index 0
                        // instead.
                        skillIndex += 1;
                    }
                    else
                    {
                        Debug.LogErrorFormat("{0}(index {1}) skill ID doesnt exist", _skills[0], 0);
                        // Clearing the list makes _Null true, and Strategy.Init then removes this
                        // action.
                        _skills = null;
                        return;
                    }
                }

                while (skillIndex < _skills.Count) {
                   
                    s = skills.Find(delegate (DataBattleSkill skill) { return skill.name == this._skills[skillIndex]; });
                    if (s != null)
                    {
                        _apCost += s._ApCost;
                    }
                    else
                    {
                        Debug.LogErrorFormat("{0}(index {1}) skill ID doesn't exist", _skills[skillIndex], skillIndex);
                        _skills = null;
                        return;
                    }

                    skillIndex += 1;
                }
            }
        }

        public float ComputeWeight(BattleCharacter actor)
        {
            // The action is only available when it is valid, the actor is in the required row (or
            // the row is All) and the actor has enough AP for the whole sequence.
            if (!_Null
                && (_sourceRow == E_BattleRow.All || actor._GameplayRow == _sourceRow)
                && actor.Ap >= _apCost)
            {
                List<List<BattleCharacter>> targetGroups = GetTargetGroups(actor);
                if (targetGroups.Count > 0)
                {
                    float multSum = 0f;
                    List<float> multList = new List<float>();

                    foreach (List<BattleCharacter> targets in targetGroups)
                    {
                        // Each group gets its own multiplier from the target-selection modifiers
                        // alone. A group whose constraint fails gets 0 and can never be drawn.
                        multList.Add(GetWeightMultiplier(_weightModifiersForTargetSelection, BattleCharacter.ComputeInfos(targets)));
                        multSum += multList[multList.Count - 1];

                        TPDebug.Log(string.Format("====> targets=[{0}], weightMult={1}", TPHelpers.PrintableCSV(targets, t => {  return t._Name; }), multList[multList.Count-1]), actor);
                    }

                    if (multSum > 0f)
                    {
                        // Example: the front row scores 2 and the back row 1, so the total is 3; a
                        // draw below 2 picks the front row and any other draw picks the back row.
                        // The equality check covers a draw equal to the total.
                        float targetTest = UnityEngine.Random.Range(0f, multSum);
                        float multSum2 = 0;

                        for (int i = 0; i < multList.Count; ++i)
                        {
                            multSum2 += multList[i];
                            if (multSum2 > targetTest || multSum2 == multSum)
                            {
                                // Within the chosen group the single target is picked evenly at
                                // random, while the weight below is based on the whole group.
                                _currentTarget = TPHelpers.RandomElement(targetGroups[i]);

                                float totalMult = GetWeightMultiplier(_weightModifiers[TPHelpers.EnumAsIndex(E_WeightModifierType.Targets)], BattleCharacter.ComputeInfos(targetGroups[i]));
                                float thisMult = GetWeightMultiplier(_weightModifiers[TPHelpers.EnumAsIndex(E_WeightModifierType.Self)], BattleCharacter.ComputeInfos(new List<BattleCharacter>() { actor }));
                                // Example: base 1 × self 0.5 × targets 2 = 1. The Targets
                                // modifiers look at the chosen group and the Self modifiers look
                                // at the actor alone.
                                _computedWeight = totalMult * thisMult * _weight;
                                TPDebug.Log(string.Format("====> CHOSEN: targets=[{0}], weight={1}(base {2} * self {3} * target {4})",
                                    TPHelpers.PrintableCSV(targetGroups[i], t => { return t._Name; }), _computedWeight, _weight, thisMult, totalMult), actor);
                                return _computedWeight;
                            }
                        }
                    }
                }
            }
            TPDebug.Log("====> Action unavailable", actor);
            _currentTarget = null;
            // Storing 0 makes _Weight read 0 for an unavailable action, so Strategy's cumulative
            // draw passes over it.
            return _computedWeight = 0f;
        }

        public bool ComputeNextSkill()
        {
            // The increment happens before the test. With two skills, the calls return true, true,
            // then false, and the false call also resets the action.
            if (++_currentSkillIndex >= _skills.Count)
            {
                Reset();
                return false;
            }
            return true;
        }

        public void Reset()
        {
            _currentSkillIndex = -1;
            _currentTarget = null;
            _computedWeight = 0f;
        }

        protected List<List<BattleCharacter>> GetTargetGroups(BattleCharacter actor)
        {
            List<List<BattleCharacter>> result = new List<List<BattleCharacter>>();
            // Self lane targeting ignores rows and ground and returns just the actor.
            if (_targetLane == E_BattleLaneTargeting.Self)
            {
                result.Add(new List<BattleCharacter>() { actor });
            }
            else
            {
                BattleGround battleGround = _targetGround == E_BattleGroundTargeting.Ally ?
                    actor._BattleGround : TPSingleton<BattleManager>.Get(false).GetEnemyBattleGround(actor._BattleGround);

                switch (_targetRow)
                {
                    case E_BattleRowTargeting.All:
                        result.Add(battleGround.GetCharactersInRow(E_BattleRow.All));
                        break;
                    case E_BattleRowTargeting.Any:
                        // Any row gives two separate groups, so the front and back rows compete in
                        // the weighted draw.
                        result.Add(battleGround.GetCharactersInRow(E_BattleRow.Front));
                        result.Add(battleGround.GetCharactersInRow(E_BattleRow.Back));
                        break;
                    case E_BattleRowTargeting.Front:
                        result.Add(battleGround.GetCharactersInRow(E_BattleRow.Front));
                        break;
                    case E_BattleRowTargeting.Back:
                        result.Add(battleGround.GetCharactersInRow(E_BattleRow.Back));
                        break;
                    case E_BattleRowTargeting.Current:
                        result.Add(battleGround.GetCharactersInRow(actor._GameplayRow, true));
                        break;
                }
                // groups are split if lane only, or removed if empty

                for (int j = result.Count - 1; j >= 0; --j)
                {
                    if (result[j] != null && result[j].Count > 0)
                    {
                        if (_notTargetSelf)
                            result[j].Remove(actor);

                        // Trace for Lane targeting with [A,B,C]: [C] and then [B] are split off
                        // and [A] stays, giving [A],[C],[B], each a separate candidate. A group
                        // that removing the actor leaves empty is dropped.
                        if (result[j].Count > 1 && _targetLane == E_BattleLaneTargeting.Lane)
                        {
                            // from 1, because we want at least 1
                            for (int i = result[j].Count - 1; i >= 1; --i)
                            {
                                result.Add(new List<BattleCharacter>() { result[j][i] });
                                result[j].RemoveAt(i);
                            }
                        }
                        else if (result[j].Count <= 0)
                            result.RemoveAt(j);
                    }
                    else
                        result.RemoveAt(j);
                }
            }

            return result;
        }

        /// <summary>
        /// A missing or non-positive "charCounts" gives 0, so an empty group never wins a draw.
        /// </summary>
        protected float GetWeightMultiplier(List<WeightModifier> modifiers, Dictionary<string, float> infos)
        {
            float count = (infos.ContainsKey("charCounts")) ? (infos["charCounts"]) : 0;

            if (count <= 0)
                return 0f;
            else
            {
                float weightMult = 1f;

                // Every info value is divided by count before the comparison, so a value of 90
                // with count 3 is compared as 30. Squaring "charCounts" first means it is still
                // compared as the plain count, and the next steps put the original back because
                // the dictionary belongs to the caller.
                infos["charCounts"] = count * count;
                if (modifiers != null)
                    foreach (WeightModifier wm in modifiers)
                    {
                        // A modifier whose key is not in infos is skipped, which is the same as a
                        // factor of 1.
                        if (infos.ContainsKey(wm._Key))
                            weightMult *= wm.GetMultiplier(infos[wm._Key] / count);
                    }
                infos["charCounts"] = count;
                return weightMult;
            }
        }
    }
} // namespace ObdeVo.Battle
