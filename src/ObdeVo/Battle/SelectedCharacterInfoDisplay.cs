/*
 * Shows one battle character's portrait, name, class and passive, skill buttons, AP, HP, init,
 * effects resist and effect icons in a panel, and keeps them current while that character is
 * shown. Assigning Character drives everything. It detaches from the previous character's events,
 * refills each section from the new one and starts a one-frame-delayed coroutine for the effect
 * icons. It then listens to the new character's AP, HP, init, effects-resist and effect events, so
 * the Update methods repaint single sections. Awake must run first, because it builds the skill
 * button list and hides the UIPanel that Character later makes visible.
 */
#pragma warning disable 0649	// Disables warnings about variables which are always null

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Hold infos about characters in a battle
/// </summary>

namespace ObdeVo.Battle
{
	public class SelectedCharacterInfoDisplay : TPBehavior
	{
		[Header("Basic info")]
		[SerializeField] protected CharacterPortrait _currentCharacterPortrait;
		[SerializeField] protected UILabel _currentCharacterName;

		[Header("Effects")]
		[SerializeField] protected UIGrid _effectsGrid;
		/// <summary>
		/// These animated displays sit in _effectsGrid and are switched on or off per effect kind;
		/// the grid is repositioned afterwards so the active ones pack together.
		/// </summary>
		[SerializeField] protected TPAnimatedDisplay _permanentBuffDisplay;
		[SerializeField] protected TPAnimatedDisplay _buffDisplay;
		[SerializeField] protected TPAnimatedDisplay _debuffDisplay;
		[SerializeField] protected TPAnimatedDisplay _guardDisplay;

		[Header("Permanent Buffs(OLD)")]
		[SerializeField] protected GameObject _buffsHolder;
		[SerializeField] protected UIGrid _buffsGrid;
		[SerializeField] protected GameObject _buffIcon;
		[SerializeField] protected GameObject _debuffIcon;

		[Header("Class")]
		[SerializeField] protected UILabel _battleTitle;
		/// <summary>
		/// Repositioned after the class, passive, separator and placeholder icons are toggled, so
		/// the active icons close any gaps.
		/// </summary>
		[SerializeField] protected UIGrid _classAndPassiveHolder;
		[SerializeField] protected UISprite _separator;
		[SerializeField] protected UISprite _noClassOrPassiveIcon;
		[SerializeField] protected UISprite _classIcon;
		[SerializeField] protected UISprite _classIconBackground;
		[SerializeField] protected UISprite _passiveIcon;
		[SerializeField] protected UISprite _passiveIconBackground;

		[Header("APs")]
		[SerializeField] protected CharacterApMultiGrid _apGrid;
		[SerializeField] protected UISprite _apBuffIconSprt;

		[Header("HPs")]
		[SerializeField] protected CharacterHpMultiGauge _hpGauge;
		[SerializeField] protected UISprite _hpBuffIconSprt;

		[Header("Init")]
		[SerializeField] protected UILabel _initLbl;
		[SerializeField] protected UISprite _initBuffIconSprt;

		[Header("Effects resist")]
		[SerializeField, FormerlySerializedAs("_debuffResLbl")] protected UILabel _effectsResLbl;
		[SerializeField] protected UISprite _effectsResBuffIconSprt;

		[Header("Skills")]
		[SerializeField] protected List<BattleSkillBtn> _classSkillBtns;
		[SerializeField] protected UIGrid _classSkillBtnsGrid;
		[SerializeField] protected BattleSkillBtn _moveSkillBtn;
		[SerializeField] protected BattleSkillBtn _stanceSkillBtn;

		[Header("Buffs")]
		[SerializeField] protected DataStringTable _buffIconsTable;

		[Header("Sound")]
		[SerializeField] protected UIPlaySound _changeSelectedCharPlaySound;

		[Header("Not current character")]
		[SerializeField] protected UIWidget _notCurrentCharacterContainer;
		[SerializeField] protected UIWidget _notCurrentCharacterSignContainer;
		[SerializeField] protected UILabel _notCurrentCharacterSignLbl;

		protected BattleCharacter _character;
		/// <summary>
		/// Built once in Awake with the class skill buttons first, then move, then stance;
		/// SelectSkillAtIndex indexes this order. With 4 class buttons, index 4 is move and 5 is
		/// stance.
		/// </summary>
		protected List<BattleSkillBtn> _skillBtns;
		private UIPanel _panel;
		/// <summary>
		/// Pending SetupEffects run, kept so that a new character assignment can stop it before
		/// starting another.
		/// </summary>
		protected Coroutine _setupEffectsCoroutine;

		[Space(10)]
		public SelectedCharacterInfoDisplayDebug DbgDataSelectedCharacterInfoDisplay;

		#region Behavior Functions

		// Called when the script is loaded, only once
		protected override void Awake()
		{
			base.Awake();

			// Skill btns
			_skillBtns = new List<BattleSkillBtn>(_classSkillBtns.Count + 2);
			for (int i = 0; i < _classSkillBtns.Count; ++i)
			{
				if (_classSkillBtns != null)
					_skillBtns.Add(_classSkillBtns[i]);
			}
			if (_moveSkillBtn != null)
				_skillBtns.Add(_moveSkillBtn);
			if (_stanceSkillBtn != null)
				_skillBtns.Add(_stanceSkillBtn);

			// Display as relavent or not by default
			DisplayNotCurrentCharacter(display: false);

			//Start on first frame with display disabled until we have content to show.
			_panel = GetComponent<UIPanel>();
			// The panel stays invisible until Character is first assigned, which sets alpha back
			// to 1.
			_panel.alpha = 0;
		}

		#endregion

		// The character we're showing the infos of
		public BattleCharacter Character
		{
			get { return _character; }
			set
			{
				// Reassigning the same character does nothing, so listeners are not added twice
				// and the effects coroutine is not restarted.
				if (value == _character)
					return;

				// Must run while _character still holds the old character so its listeners are
				// removed; on the first assignment _character is null and SetupEvents returns at
				// once.
				SetupEvents(false);

				_character = value;

				// Current character portrait
				if (_currentCharacterPortrait != null)
				{
					_currentCharacterPortrait.SetContent(_character);
					// The portrait is highlighted only when the shown character is BattleManager's
					// current character, the one whose turn it is.
					_currentCharacterPortrait._Highlighted = (_character == TPSingleton<BattleManager>.Get()._CurrentCharacter);
				}
				// Current character name
				if (_currentCharacterName != null)
					_currentCharacterName.text = _character._Name;
				// Current character class & passive
				SetupClassAndPassive();
				// Current character skills.
				SetupSkillBtns();
				// Current character AP
				UpdateAp();
				// Current character HP
				SetupHp();
				// Current character Init
				SetupInit();
				// Current character Effects resist
				SetupEffectsRes();
				// Setup buffs for current character
				if (_setupEffectsCoroutine != null)
					StopCoroutine(_setupEffectsCoroutine);
				_setupEffectsCoroutine = StartCoroutine(SetupEffects());

				// Listening starts only after every section is filled, so event handlers always
				// find a populated display.
				SetupEvents(true);

				// The overlay shows while viewing someone other than the acting character; its
				// sign appears only when BattleManager keeps the info displayed on hover out.
				DisplayNotCurrentCharacter(_character != TPSingleton<BattleManager>.Get()._CurrentCharacter, alsoDisplaySign: TPSingleton<BattleManager>.Get()._KeepCharacterInfoDisplayedOnHoverOut);

				// On the first assignment this reveals the panel that Awake hid.
				if (_panel.alpha == 0)
					_panel.alpha = 1;
			}
		}

		// Add OR Remove all events on a character
		protected void SetupEvents(bool isAdding)
		{
			// With no character there is nothing to attach to or detach from.
			if (_character == null)
				return;

			if (isAdding)
			{
				// Changes to both current and max AP go to UpdateAp, which redraws from both
				// values.
				_character._OnApValueChanged.AddListener(UpdateAp);
				_character._OnApMaxValueChanged.AddListener(UpdateAp);
				_character._OnHpValueChanged.AddListener(UpdateHp);
				_character._OnInitValueChanged.AddListener(UpdateInit);
				_character._OnEffectsResValueChanged.AddListener(UpdateEffectsRes);

				// EffectApplied is a C# event, so the -= below must pass the same method to detach
				// it.
				_character.EffectApplied += UpdateEffect;
			}
			else
			{
				_character._OnApValueChanged.RemoveListener(UpdateAp);
				_character._OnApMaxValueChanged.RemoveListener(UpdateAp);
				_character._OnHpValueChanged.RemoveListener(UpdateHp);
				_character._OnInitValueChanged.RemoveListener(UpdateInit);
				_character._OnEffectsResValueChanged.RemoveListener(UpdateEffectsRes);

				_character.EffectApplied -= UpdateEffect;
			}
		}

		///////////
		// BASIC //
		///////////

		// Update display as relevant to showing the current character or not
		public void DisplayNotCurrentCharacter(bool display, bool alsoDisplaySign = false)
		{
			if (_notCurrentCharacterContainer != null)
			{
				_notCurrentCharacterContainer.alpha = display ? 1 : 0;

				if (_notCurrentCharacterSignContainer != null)
				{
					// The sign is visible only while the overlay is and the caller asks for it.
					_notCurrentCharacterSignContainer.alpha = (display && alsoDisplaySign) ? 1 : 0;

					// The sign text is set only while it is visible, formatting the localization
					// key "NotCurrentCharacterSign" with the acting character's name.
					if (_notCurrentCharacterSignContainer.alpha > 0 &&
						_notCurrentCharacterSignLbl != null)
						_notCurrentCharacterSignLbl.text = Localization.Format("NotCurrentCharacterSign", new object[] { TPSingleton<BattleManager>.Get()._CurrentCharacter._Name });
				}
			}
		}

		//////////////////////
		// CLASS AND PASSIVE //
		//////////////////////

		// Setup the _classIcon and _passiveIcon sprites
		protected void SetupClassAndPassive()
		{
			// Class
			RefreshBattleTitle();
			// Icon and background share the class sprite name and are toggled together; the
			// passive pair below follows the same rule.
			_classIcon.gameObject.SetActive(_character._Class != null);
			_classIconBackground.gameObject.SetActive(_character._Class != null);
			if (_character._Class != null)
			{
				_classIcon.spriteName = _character._Class._IconSpritename;
				_classIconBackground.spriteName = _character._Class._IconSpritename;
			}

			// Passive
			_passiveIcon.gameObject.SetActive(_character._Passive != null);
			_passiveIconBackground.gameObject.SetActive(_character._Passive != null);
			if (_character._Passive != null)
			{
				_passiveIcon.spriteName = _character._Passive._IconSpritename;
				_passiveIconBackground.spriteName = _character._Passive._IconSpritename;
			}

			// Separator
			_separator.gameObject.SetActive(_classIcon.gameObject.activeSelf && _passiveIcon.gameObject.activeSelf);

			// The separator shows only when both icons are active, and this placeholder only when
			// neither is; a character with a class but no passive gets neither.
			_noClassOrPassiveIcon.gameObject.SetActive(!_classIcon.gameObject.activeSelf && !_passiveIcon.gameObject.activeSelf);

			// Always reposition
			_classAndPassiveHolder.Reposition();
		}

		//////////////
		// EFFECTS //
		//////////////

		// Setup the effects on current character
		protected IEnumerator SetupEffects()
		{
			yield return null;	// we need to wait one frame for BattleCharacterEffect.Effect to be assigned 

			// One display covers both permanent buffs and permanent debuffs.
			SetDisplayState(_permanentBuffDisplay, _character._HasPermanentBuffs || _character._HasPermanentDebuffs);
			SetDisplayState(_buffDisplay, _character._HasBuffs);
			SetDisplayState(_debuffDisplay, _character._HasDebuffs);
			SetDisplayState(_guardDisplay, _character._Guarded);
			_effectsGrid.Reposition();

			// Cleared so the Character setter sees that no run is pending.
			_setupEffectsCoroutine = null;
		}

		// Update the content of an effect (add or remove it)
		public void UpdateEffect(E_HudEffectType effectType, bool doAdd)
		{
			// A coroutine cannot start on an inactive GameObject, so effect events that arrive
			// while the display is hidden change nothing here.
			if (gameObject.activeInHierarchy == true)
				StartCoroutine(UpdateEffect_Coroutine(effectType, doAdd));
		}
		protected IEnumerator UpdateEffect_Coroutine(E_HudEffectType effectType, bool doAdd)
		{
			TPAnimatedDisplay display = null;
			// Effect types with no case here leave display null, and the coroutine ends without
			// changes.
			switch (effectType)
			{
				case E_HudEffectType.Buff:						{ display = _buffDisplay;					break; }
				case E_HudEffectType.Debuff:					{ display = _debuffDisplay;					break; }
				case E_HudEffectType.Guard:						{ display = _guardDisplay;					break; }
				case E_HudEffectType.PermanentBuff:				{ display = _permanentBuffDisplay;			break; }
			}

			if (display == null)
				yield break;

			// On add, the display is activated and the grid repositioned before the show
			// animation, so it animates in its final slot. On remove, the hide animation plays
			// first, and only then is the display deactivated and the grid repacked.
			if (doAdd)
			{
				display.gameObject.SetActive(true);
				if (_effectsGrid != null)
					_effectsGrid.Reposition();
				yield return display.Display(true);
			}
			else
			{
				yield return display.Display(false);
				display.gameObject.SetActive(false);
				if (_effectsGrid != null)
					_effectsGrid.Reposition();
			}
		}

		// Setup skill btns
		public void SetupSkillBtns()
		{
			if (_skillBtns == null)
				return;

			// Class skills (first so they are the first ones in the grid
			List<DataBattleSkill> characterSkills = Character != null ? Character._Skills : new List<DataBattleSkill>();
			for (int i = 0; i < _classSkillBtns.Count; ++i)
			{
				if (_classSkillBtns[i] == null)
					continue;

				// If this class slot is empty (this character has no tied skill), fill with null
				_classSkillBtns[i].SetContent(i < characterSkills.Count ? characterSkills[i] : null, Character);
			}
			// Move
			if (_moveSkillBtn != null)
				_moveSkillBtn.SetContent(TPSingleton<BattleManager>.Get()._moveDataSkill, Character);

			// End Turn
			if (_stanceSkillBtn != null)
				_stanceSkillBtn.SetContent(TPSingleton<BattleManager>.Get()._endTurnDataSkill, Character);

			// Finally, re-position the grid /(VERY IMPORTANT AS WELL SINCE WE SET CONTENT DYNAMICALLY)\.
			if (_classSkillBtnsGrid != null)
				_classSkillBtnsGrid.Reposition();
		}

		// Refresh states on skill btns
		public void RefreshSkillBtnsStates()
		{
			if (_skillBtns == null)
				return;

			for (int i = 0; i < _skillBtns.Count; ++i)
			{
				if (_skillBtns[i] == null)
					continue;

				_skillBtns[i].RefreshState();
			}
		}

		// Refresh the selection state on all btns (deselect all)
		public void RefreshSkillBtnsSelection()
		{
			if (_skillBtns == null)
				return;

			for (int i = 0; i < _skillBtns.Count; ++i)
			{
				if (_skillBtns[i] == null)
					continue;

				_skillBtns[i].RefreshSelected(false);
			}
		}

		// Select / Toggle skill at index
		public void SelectSkillAtIndex(int index, bool toggle = true)
		{
			// Only an enabled button at a valid index reacts; any other index refreshes the state
			// of all buttons instead.
			if (index >= 0 && index < _skillBtns.Count && _skillBtns[index]._IsEnabled == true)
			{
				if (toggle)
					_skillBtns[index].Toggle();
				else
					_skillBtns[index].Select();
			}
			else
				RefreshSkillBtnsStates();
		}

		// AP
		public void UpdateAp()
		{
			if (_apGrid != null)
				_apGrid.UpdateAp(Character._ApMaxWithOffsets, Character.Ap);

			// Buff
			if (_apBuffIconSprt != null)
			{
				// The sign of the offset picks the icon: above 0 uses table entry 0, below 0 uses
				// entry 1, and 0 hides the icon. HP, init and effects resist repeat this rule.
				int offset = Character.GetBuffsOffsetForStat(E_BuffEffectStat.Ap);
				if (offset == 0)
					_apBuffIconSprt.gameObject.SetActive(false);
				else
				{
					// Without a table the icon is still shown, keeping whatever sprite name it
					// already had.
					if (_buffIconsTable != null)
					{
						if (offset > 0)
							_apBuffIconSprt.spriteName = _buffIconsTable._Strings[0];
						else
							_apBuffIconSprt.spriteName = _buffIconsTable._Strings[1];
					}
					_apBuffIconSprt.gameObject.SetActive(true);
				}
			}
		}

		// HP
		public void SetupHp()
		{
			if (Character == null)
				return;

			if (_hpGauge != null)
				_hpGauge.Init(Character);

			// Buff
			if (_hpBuffIconSprt != null)
			{
				int offset = Character.GetBuffsOffsetForStat(E_BuffEffectStat.Hp);
				if (offset == 0)
					_hpBuffIconSprt.gameObject.SetActive(false);
				else
				{
					if (_buffIconsTable != null)
					{
						if (offset > 0)
							_hpBuffIconSprt.spriteName = _buffIconsTable._Strings[0];
						else
							_hpBuffIconSprt.spriteName = _buffIconsTable._Strings[1];
					}
					_hpBuffIconSprt.gameObject.SetActive(true);
				}
			}
		}
		/// <summary>
		/// Listener for _OnHpValueChanged: it moves only the gauge and leaves the HP buff icon as
		/// SetupHp left it.
		/// </summary>
		public void UpdateHp()
		{
			if (_hpGauge != null)
				_hpGauge.UpdateHp(Character._Hp);
		}

		// Init
		public void SetupInit()
		{
			// Setting up init is the same work as updating it; SetupEffectsRes does the same for
			// effects resist.
			UpdateInit();
		}
		public void UpdateInit()
		{
			if (_initLbl != null)
				_initLbl.text = Character._InitWithOffsets.ToString();

			// Buff
			if (_initBuffIconSprt != null)
			{
				int offset = Character.GetBuffsOffsetForStat(E_BuffEffectStat.Init);
				if (offset == 0)
					_initBuffIconSprt.gameObject.SetActive(false);
				else
				{
					if (_buffIconsTable != null)
					{
						if (offset > 0)
							_initBuffIconSprt.spriteName = _buffIconsTable._Strings[0];
						else
							_initBuffIconSprt.spriteName = _buffIconsTable._Strings[1];
					}
					_initBuffIconSprt.gameObject.SetActive(true);
				}
			}
		}

		// Effects resist
		public void SetupEffectsRes()
		{
			UpdateEffectsRes();
		}
		public void UpdateEffectsRes()
		{
			if (_effectsResLbl != null)
				_effectsResLbl.text = string.Format("{0}%", Character._EffectsResWithOffsets.ToString());

			// Buff
			if (_effectsResBuffIconSprt != null)
			{
				int offset = Character.GetBuffsOffsetForStat(E_BuffEffectStat.EffectsResist);
				if (offset == 0)
					_effectsResBuffIconSprt.gameObject.SetActive(false);
				else
				{
					if (_buffIconsTable != null)
					{
						if (offset > 0)
							_effectsResBuffIconSprt.spriteName = _buffIconsTable._Strings[0];
						else
							_effectsResBuffIconSprt.spriteName = _buffIconsTable._Strings[1];
					}
					_effectsResBuffIconSprt.gameObject.SetActive(true);
				}
			}
		}

		///////////////////
		// ON BUTTON HOVER
		///////////////////

		protected void OnHPBuffTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetStatBuffTooltip(E_BuffEffectStat.Hp));
			else
				UITooltip.Hide();
		}
		protected void OnAPBuffTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetStatBuffTooltip(E_BuffEffectStat.Ap));
			else
				UITooltip.Hide();
		}
		protected void OnInitBuffTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetStatBuffTooltip(E_BuffEffectStat.Init));
			else
				UITooltip.Hide();
		}
		protected void OnEffectsResBuffTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetStatBuffTooltip(E_BuffEffectStat.EffectsResist));
			else
				UITooltip.Hide();
		}

		public void OnPermanentBuffTooltip(bool show)
		{
			if (show && _character !=  null)
				UITooltip.Show(_character.GetPermanentBuffTooltip());
			else
				UITooltip.Hide();
		}
		public void OnDebuffTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetTemporaryBuffTooltip(debuff: true));
			else
				UITooltip.Hide();
		}
		public void OnBuffTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetTemporaryBuffTooltip(debuff: false));
			else
				UITooltip.Hide();
		}

		public void OnGuardTooltip(bool show)
		{
			if (show && _character != null)
				UITooltip.Show(_character.GetGuardTooltip());
			else
				UITooltip.Hide();
		}

		protected void OnBattleClassTooltip(bool show)
		{
			if (show && _character._Class != null)
				UITooltip.Show(_character._Class._Description);
			else
				UITooltip.Hide();
		}
		protected void OnBattlePassiveTooltip(bool show)
		{
			if (show && _character._Passive != null)
				UITooltip.Show(_character._Passive._Description);
			else
				UITooltip.Hide();
		}

		protected void OnLocalize()
		{
			RefreshBattleTitle();
		}

		/// <summary>
		/// Called from SetupClassAndPassive and OnLocalize; it reads _character without a null
		/// check.
		/// </summary>
		protected void RefreshBattleTitle()
        {
			if (_battleTitle != null)
            {
				_battleTitle.text = _character._BattleTitle;
				// The label is disabled when the title is null or empty, so no blank title is
				// drawn.
				_battleTitle.enabled = !string.IsNullOrEmpty(_battleTitle.text);
			}
        }

		// Easier way to set display state on an animated display
		protected void SetDisplayState(TPAnimatedDisplay animatedDisplay, bool display)
		{
			// The object is activated before SetState when showing and deactivated after it when
			// hiding, so SetState always runs on an active object.
			if (display)
				animatedDisplay.gameObject.SetActive(true);

			animatedDisplay.SetState(display);

			if (!display)
				animatedDisplay.gameObject.SetActive(false);
		}

		protected override void DebugInputs()
		{
			base.DebugInputs();
		}

		#region Debug

		[System.Serializable]
		public class SelectedCharacterInfoDisplayDebug
		{
			public SelectedCharacterInfoDisplayDebug() { }
		}

		#endregion
	}
}
