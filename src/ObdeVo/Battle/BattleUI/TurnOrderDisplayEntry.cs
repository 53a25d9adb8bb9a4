/*
 * Drives one portrait in the battle turn-order bar for a BattleCharacter. Assigning Character
 * moves the death and init-change listeners from the old character to the new one, refreshes the
 * portrait and init label, and shows the entry, while assigning null hides it. Selection plays an
 * animated display and shifts child depth through an offset component, and death greys out the
 * portrait with the disabled material. The entry follows BattleManager's overall speed multiplier
 * so its animation speed matches battle feedbacks, and it unsubscribes on destroy while the
 * manager still exists. Hover and click are forwarded to the character only while it is alive.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace ObdeVo.Battle
{
	public class TurnOrderDisplayEntry : TPBehavior
	{
		[SerializeField][Header("Refs")] protected UISprite _portraitSprt;
		[SerializeField] protected UISprite _highlightSprt;
		[SerializeField] protected UISprite _deathSprt;
		[SerializeField] protected UILabel _initLbl;
		[SerializeField][FormerlySerializedAs("_highlightAnim")] protected TPAnimatedDisplay _selectedAnim;
		[SerializeField] protected Material _disabledMat;

		/// <summary>
		/// Added to the depth offset on select and subtracted on deselect, so paired calls cancel
		/// out.
		/// </summary>
		private const int __SELECTED_DEPTH_OFFSET = 10;
		private TPDebug_NGUI_OffsetChildrenDepth _depthOffset;
		protected Color _initLblNormalColor;

		private BattleCharacter _character;

		protected override void Awake()
		{
			base.Awake();

			// ExecuteOnAwake is turned off so the offset is applied only through DoOffset when
			// selection changes.
			_depthOffset = TPHelpers.AddComponentIfMissing<TPDebug_NGUI_OffsetChildrenDepth>(gameObject);
			_depthOffset.ExecuteOnAwake = false;

			if (_deathSprt != null) _deathSprt.gameObject.SetActive(false);
			if (_highlightSprt != null) _highlightSprt.gameObject.SetActive(false);
			// The inspector color is cached so UpdateInit can restore it once the init buffs are
			// gone.
			if (_initLbl != null) _initLblNormalColor = _initLbl.color;

			BattleManager.Get()._OnOverallSpeedMultChanged.AddListener(InitBattleFeedbacksSpeedDependantStuff);
			InitBattleFeedbacksSpeedDependantStuff(BattleManager.Get()._OverallSpeedMult);
		}
		protected void OnDestroy()
		{
			// Get(true) guards the removal when the manager no longer exists, for example during
			// teardown.
			if (TPSingleton<BattleManager>.Get(true) != null)
			{
				BattleManager.Get()._OnOverallSpeedMultChanged.RemoveListener(InitBattleFeedbacksSpeedDependantStuff);
			}
		}
		protected void InitBattleFeedbacksSpeedDependantStuff(float feedbacksSpeedMult)
		{
			_selectedAnim.SetSpeed(feedbacksSpeedMult);
		}

		[Serializable]
		public class TurnOrderDisplayEntryDebug { public TurnOrderDisplayEntryDebug() { } }
		[Space(10)] public TurnOrderDisplayEntryDebug DbgDataTurnOrderDisplayEntry;

		public BattleCharacter Character
		{
			get { return _character; }
			set
			{
				// Listeners are detached from the previous character first, so its death or init
				// changes no longer update this entry.
				if (_character != null)
				{
					_character._OnDeath.RemoveListener(OnCharacterDeath);
					_character._OnInitValueChanged.RemoveListener(UpdateInit);
				}

				_character = value;

				if (_character == null)
				{
					gameObject.SetActive(false);
				}
				else
				{
					_portraitSprt.spriteName = _character._PortraitTurnOrderSpriteName;
					_character._OnDeath.AddListener(OnCharacterDeath);
					_character._OnInitValueChanged.AddListener(UpdateInit);
					UpdateInit();

					// Unity cannot start a coroutine on an inactive object, so the deselect runs
					// only when the entry is already active in the hierarchy.
					if (gameObject.activeInHierarchy)
						StartCoroutine(Select(false));

					// This resets any greyed-out or death state left from a previous character.
					IsEnabled = true;
					if (_deathSprt != null) _deathSprt.gameObject.SetActive(false);
					if (!gameObject.activeSelf) gameObject.SetActive(true);
				}
			}
		}

		protected void UpdateInit()
		{
			if (_initLbl != null)
			{
				_initLbl.text = Character._InitWithOffsets.ToString();

				// A nonzero buff offset colors the label, with the color chosen by whether the
				// offset is negative; zero restores the cached color.
				int initOffset = Character.GetBuffsOffsetForStat(E_BuffEffectStat.Init);
				if (initOffset == 0) _initLbl.color = _initLblNormalColor;
				else _initLbl.color = DataLookupBattle.GetBuffColor(initOffset < 0);
			}
		}

		public bool IsEnabled
		{
			// With no disabled material assigned, the entry always reports itself as enabled.
			get { return _disabledMat == null || _portraitSprt.material != _disabledMat; }
			set { _portraitSprt.material = value ? null : _disabledMat; }
		}

		public bool _Selected
		{
			get { return _selectedAnim != null && _selectedAnim._IsDisplayed; }
			protected set
			{
				// The value is not stored, because the getter reads the animation state. Select
				// sets this before starting the animation so the comparison still sees the old
				// state, and the depth moves only on a real change.
				if (_depthOffset != null && value != _Selected)
				{
					_depthOffset.Offset = __SELECTED_DEPTH_OFFSET * (value ? 1 : -1);
					_depthOffset.DoOffset();
				}
			}
		}
		public IEnumerator Select(bool enable)
		{
			_Selected = enable;
			yield return _selectedAnim.Display(enable);
		}
		public void Highlight(bool enable)
		{
			// A missing or dead character can have its highlight removed but never shown.
			if (Character == null || Character._IsDead)
			{
				if (enable) return;
			}

			if (_highlightSprt != null) _highlightSprt.gameObject.SetActive(enable);
		}
		public bool _Highlighted { get { return _highlightSprt.gameObject.activeSelf; } }

		protected void OnCharacterDeath()
		{
			IsEnabled = false;
			if (_deathSprt != null) _deathSprt.gameObject.SetActive(true);
			Highlight(false);
		}

		public void OnHoverOver() { OnHover(true); }
		public void OnHoverOut() { OnHover(false); }
		private void OnHover(bool isOver)
		{
			if (Character == null || Character._IsDead) return;

			Character.OnForwardedHover(isOver);
		}

		public void OnClick()
		{
			if (Character == null || Character._IsDead) return;

			// Passes false only when the current touch id is -2, and true for any other id.
			Character.OnForwardedClick(!(UICamera.currentTouchID == -2));
		}

		protected override void DebugInputs()
		{
			base.DebugInputs();
		}
	}
}
