/*
 * Chooses what a battle character does next by drawing one StrategyAction at random, weighted by
 * each action's computed weight, and then stepping through that action's skill sequence over later
 * Compute calls. Init must run once with the available skill data, and it drops every action that
 * Init leaves null. Each Compute either moves the current action on to its next skill or, once the
 * sequence is used up, recomputes every weight and draws again. _SkillToExecute and _Target expose
 * the result. ClearAction drops the current action and can ask for a limited recompute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObdeVo.Battle
{
    public class Strategy
    {
        protected bool _initialized = false;
        protected List<StrategyAction> _actions = new List<StrategyAction>();

        /// <summary>
        /// With a cap of 1, one cancelled action may be replaced by a fresh draw, but a second
        /// cancel in a row makes Compute give up and leave no action.
        /// </summary>
        protected const int MaxRecomputeCount = 1;
        protected int _recomputeCount = 0;
        protected bool _askForRecompute = false;

        protected StrategyAction _currentAction = null;

        #region Key/Value PredefinedConstants
        protected const string __MOVE = "Move";
        protected const string __END_TURN = "Focus";

        public const float __TRUE = 1f;
        public const float __FALSE = 0f;

        public const float __ROW_BACK = 1f;
        public const float __ROW_FRONT = 0f;

        public const float __PREF_ROW_BACK = -1f;
        public const float __PREF_ROW_NONE = 0f;
        public const float __PREF_ROW_FRONT = 1f;
        public const float __PREF_ROW_ALL = 2f;
        #endregion

        /// <summary>
        /// Keeps the last random draw from Compute so it can be inspected.
        /// </summary>
        [Serializable]
        public class StrategyDebug
        {
            [HideInInspector]
            public float randomValue;
        }
        [Space(10)]
        public StrategyDebug DbgDataStrategy = new StrategyDebug();        

        public void Init(List<DataBattleSkill> skills)
        {
            if (!_initialized)
            {
                // Runs backwards so that RemoveAt does not shift entries that have not been
                // visited yet.
                for (int i = _actions.Count - 1; i >= 0; --i)
                {
                    _actions[i].Init(skills);
                    if (_actions[i]._Null)
                    {
                        Debug.LogErrorFormat("The action {0} in {1} is null (no skills or apcost is null), removing it", i, this);
                        _actions.RemoveAt(i);
                    }
                }

                _initialized = true;
            }
            else
                Debug.LogWarning("already initialized");
        }

        public static StrategyAction CreateAction(params string[] skillsSequence)
        {
            return new StrategyAction(skillsSequence);
        }

        /// <summary>
        /// Null when no action is chosen or the chosen action has not started its sequence.
        /// </summary>
        public string _SkillToExecute
        {
            get
            {
                return (_currentAction != null) ? _currentAction._SkillToExecute : null;
            }
        }

        /// <summary>
        /// This is the target the chosen action picked in its last ComputeWeight call, and it stays
        /// the same for every skill in the sequence.
        /// </summary>
        public BattleCharacter _Target
        {
            get
            {
                return (_currentAction != null) ? _currentAction._Target : null;
            }
        }

        public bool _Initialized
        {
            get
            {
                return _initialized;
            }
        }

        public void Compute(BattleCharacter actor)
        {
            TPDebug.Log("///Start IA computation\\\\\\", actor);

            // The counter only grows across consecutive cancelled computations; any normal call
            // sets it back to 0.
            if (_askForRecompute == false)
                _recomputeCount = 0;
            else
            {
                ++_recomputeCount;
                _askForRecompute = false;

                // Trace: ClearAction(true) followed by Compute gives a count of 1 and the draw
                // goes ahead; doing it again gives 2, which exceeds the cap, so the character gets
                // no action.
                if (_recomputeCount > MaxRecomputeCount)
                {
                    Debug.LogWarning("Maximum recomputation reached", actor);
                    _currentAction = null;
                    return;
                }
            }

            // A running action keeps its target and simply moves to its next skill. A new draw
            // happens only when there is no action or its last skill has been used, and in that
            // case ComputeNextSkill has already reset it.
            if (_currentAction == null || !_currentAction.ComputeNextSkill())
            {
                _currentAction = null;
                float weightSum = 0f;

                for (int i = 0; i < _actions.Count; ++i)
                {
                    TPDebug.Log(string.Format("#> Computing action {0}'s weight", i), actor);
                    // Negative weights count as 0 in the total. ComputeWeight also stores each
                    // action's target and weight here, and the draw below reads them back through
                    // _Weight.
                    weightSum += Mathf.Max(0, _actions[i].ComputeWeight(actor));
                }

                if (weightSum > 0f)
                {
                    float val = UnityEngine.Random.Range(0f, weightSum);
                    DbgDataStrategy.randomValue = val;

                    float actionSum = 0;
                    for (int i = 0; i < _actions.Count; ++i)
                    {
                        actionSum += _actions[i]._Weight;
                        // Example: weights 2, 0 and 3 give a total of 5, and a draw of 2.5 passes
                        // over the first two (cumulative 2) and selects the third (cumulative 5).
                        // The equality test handles a draw equal to the total, which Unity's float
                        // Random.Range can return.
                        if (actionSum > val || actionSum == weightSum)
                        {
                            TPDebug.Log(string.Format("\\\\\\Action {0} selected///", i), actor);
                            _currentAction = _actions[i];
                            break;
                        }
                    }
                }
                if (_currentAction == null)
                {
                    Debug.LogWarning("No action to execute, returning null, (all action had a weight of 0, or there was a bug)", actor);
                }
                else if (!_currentAction.ComputeNextSkill())
                {
                    _currentAction = null;
                    Debug.LogError("The action has no skill to execute, THIS SHOULD NOT HAPPEN (empty action should have been removed at Init), check the code", actor);
                }
            }
        }

        /// <summary>
        /// Resets the action so its skill index, target and weight start fresh on the next draw;
        /// cancel = true counts the next Compute as a recompute.
        /// </summary>
        public void ClearAction(bool cancel = false)
        {
            if (_currentAction != null)
            {
                _currentAction.Reset();
                _currentAction = null;
            }
            if (cancel)
            {
                _askForRecompute = true;
            }
        }
    }
} // namespace ObdeVo.Battle
