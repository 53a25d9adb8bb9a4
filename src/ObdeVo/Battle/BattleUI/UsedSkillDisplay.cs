/*
 * Shows a used skill's name for a short time by showing an animated display, waiting, and hiding
 * it again, as a coroutine the caller can yield on. The hold time and animation speed follow
 * BattleManager's overall speed multiplier, which the display listens to until it is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObdeVo.Battle
{
	public class UsedSkillDisplay : TPBehavior
	{
		[SerializeField] protected float _displayedDuration = 1f;
		[SerializeField] protected UILabel _skillNameLbl;
		[SerializeField] protected TPAnimatedDisplay _animatedDisplay;
		protected WaitForSeconds _displayedWait;

		protected override void Awake()
		{
			base.Awake();
			BattleManager.Get()._OnOverallSpeedMultChanged.AddListener(InitBattleFeedbacksSpeedDependantStuff);
			InitBattleFeedbacksSpeedDependantStuff(BattleManager.Get()._OverallSpeedMult);
		}
		protected void OnDestroy()
		{
			if (TPSingleton<BattleManager>.Get(true) != null)
			{
				BattleManager.Get()._OnOverallSpeedMultChanged.RemoveListener(InitBattleFeedbacksSpeedDependantStuff);
			}
		}
		protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
		{
			_animatedDisplay.SetSpeed(feedbacksSpeedMult);
			// Example: a 1s duration at a multiplier of 2 waits 0.5s. The WaitForSeconds is
			// rebuilt only when the multiplier changes and is reused by every Display call.
			_displayedWait = new WaitForSeconds(_displayedDuration / feedbacksSpeedMult);
		}

		[Serializable]
		public class UsedSkillDisplayDebug { public UsedSkillDisplayDebug() { } }
		[Space(10)] public UsedSkillDisplayDebug DbgDataUsedSkillDisplay;

		public IEnumerator Display(string name)
		{
			if (_skillNameLbl != null) _skillNameLbl.text = name;
			yield return _animatedDisplay.Display(true);
			yield return _displayedWait;
			yield return _animatedDisplay.Display(false);
		}

		protected override void DebugInputs()
		{
			base.DebugInputs();
		}
	}
}
