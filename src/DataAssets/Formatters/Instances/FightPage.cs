/*
 * Fills the fight page of the character sheet with one character's battle data: an illustration
 * prefab, HP, AP, initiative and effect resistance after buffs, class and passive icons, class
 * skill buttons, and grids of traits that carry battle buffs or debuffs. SetCharacter caches the
 * character's battle info, and the tooltip handlers read that cache later, so SetCharacter must
 * have run at least once before any tooltip opens. Traits are shown through pooled displays that
 * grow on demand and are hidden when unused.
 */
using System.Collections.Generic;
using ObdeVo.Battle;
using UnityEngine;

public class FightPage : TPBehavior {
    [SerializeField]
    protected DataStringTable _buffIconsTable = null; // up and down
    [SerializeField]
    [Header("Refs")]
    protected GameObject _illustrationHolder = null;
    [SerializeField]
    [Space]
    protected UILabel _battleTitle = null;
    [SerializeField]
    protected UISprite _classIcon = null;
    [SerializeField]
    protected UISprite _classIconBackground = null;
    [SerializeField]
    protected UISprite _passiveIcon = null;
    [SerializeField]
    protected UISprite _passiveIconBackground = null;

    [SerializeField]
    [Space]
    protected CharacterHpMultiGauge _hpGauge = null;
    [SerializeField]
    protected UISprite _hpBuffIconSprt = null;
    [SerializeField]
    protected CharacterApMultiGrid _apGrid = null;
    [SerializeField]
    protected UISprite _apBuffIconSprt = null;
    [SerializeField]
    protected UILabel _initLbl = null;
    [SerializeField]
    protected UISprite _initBuffIconSprt = null;
    [SerializeField]
    protected UILabel _effectsResLbl = null;
    [SerializeField]
    protected UISprite _effectsResBuffIconSprt = null;

    [SerializeField]
    [Space]
    protected List<BattleSkillBtn> _classSkillBtns = null;

    [Space]
    [SerializeField]
    protected TraitDisplay _traitDisplayPrefab = null;
    [SerializeField]
    protected UIGrid _goodTraitsHolder = null;
    [SerializeField]
    protected UIGrid _badTraitsHolder = null;
    [SerializeField]
    protected UIScrollView _traitsScrollView = null;

    /// <summary>
    /// Cached by SetCharacter for the tooltip handlers.
    /// </summary>
    protected DataBattleCharacterInfos _battleCharacterInfos;

    public void SetCharacter(CharacterEntity character) {
        _battleCharacterInfos = character.GetDataBattleCharacterInfos();
        // Sum of all buffs. Each stat below adds its offset from this sum to the base value before
        // clamping.
        DataBattleBuff totalBuffs = _battleCharacterInfos.GetBuffsCombination();
        // The previous illustration's texture is unloaded before its instance is destroyed.
        CleanLoadedTextures();
        // The illustration prefab is found by the entity's object name. With no matching resource,
        // the holder is left empty.
        GameObject illustrationHolder = Resources.Load<GameObject>("Prefabs/Interface/CharSheetFightPageIllus/FightIllustration_" + character.name);
        TPHelpers.DestroyChildren(_illustrationHolder.transform);
        if (illustrationHolder != null) {
            NGUITools.AddChild(_illustrationHolder, illustrationHolder);
        }
        // The stat plus its buff offset is clamped to the permanent HP range. The gauge shows it
        // full, using that value as both current and maximum.
        int hp = (int)TPHelpers.Clamp(_battleCharacterInfos._HP + totalBuffs.GetOffsetForStat(E_BuffEffectStat.Hp), DataLookupBattle.__BATTLESTAT_PERMANENT_HP_RANGE);
        _hpGauge.SetupHp(hp, hp);
        _hpGauge.SetupTopGaugeAssets(true);
        // The buff icon follows the raw offset, not the clamped result, so a buff still shows its
        // arrow when clamping cancels its effect.
        SetBuffSprite(_hpBuffIconSprt, totalBuffs.GetOffsetForStat(E_BuffEffectStat.Hp));

        int ap = (int)TPHelpers.Clamp(_battleCharacterInfos._AP + totalBuffs.GetOffsetForStat(E_BuffEffectStat.Ap), DataLookupBattle.__BATTLESTAT_PERMANENT_AP_RANGE);
        _apGrid.UpdateAp(ap, ap);
        SetBuffSprite(_apBuffIconSprt, totalBuffs.GetOffsetForStat(E_BuffEffectStat.Ap));

        // Initiative and effect resistance are shown as plain text; resistance gets a percent
        // sign.
        _initLbl.text = TPHelpers.Clamp(_battleCharacterInfos._Init + totalBuffs.GetOffsetForStat(E_BuffEffectStat.Init), DataLookupBattle.__BATTLESTAT_PERMANENT_INIT_RANGE) + "";
        SetBuffSprite(_initBuffIconSprt, totalBuffs.GetOffsetForStat(E_BuffEffectStat.Init));

        _effectsResLbl.text = TPHelpers.Clamp(_battleCharacterInfos._EffectRes + totalBuffs.GetOffsetForStat(E_BuffEffectStat.EffectsResist), DataLookupBattle.__BATTLESTAT_PERMANENT_EFFECTRES_RANGE) + "%";
        SetBuffSprite(_effectsResBuffIconSprt, totalBuffs.GetOffsetForStat(E_BuffEffectStat.EffectsResist));

        _battleTitle.text = _battleCharacterInfos._BattleTitle;
        _classIcon.spriteName = _battleCharacterInfos._Class._IconSpritename;
        _classIconBackground.spriteName = _battleCharacterInfos._Class._IconSpritename;
        _passiveIcon.spriteName = _battleCharacterInfos._Passive._IconSpritename;
        _passiveIconBackground.spriteName = _battleCharacterInfos._Passive._IconSpritename;
        // Buttons beyond the class skill count are cleared with null content; for example, four
        // buttons and three skills leave the fourth button empty.
        for (int i = 0; i < _classSkillBtns.Count; i++) {
            if (i < _battleCharacterInfos._Class._Skills.Length) {
                _classSkillBtns[i].SetContent(_battleCharacterInfos._Class._Skills[i], null, character.name);
            }
            else {
                _classSkillBtns[i].SetContent(null, null, null);
            }
        }

        // Only traits that carry battle buffs are passed, so these grids differ from those on the
        // traits page.
        SetTraitDisplayList(_goodTraitsHolder, _badTraitsHolder, character._TraitsManager.GetTraitsWithBattleBuffs());
        _traitsScrollView.ResetPosition();
    }
    /// <summary>
    /// Unloads the texture of the first UI2DSprite under the illustration holder and clears it. The
    /// character sheet also calls this when it hides.
    /// </summary>
    public void CleanLoadedTextures() {
        if (_illustrationHolder != null) {
            UI2DSprite ui2dSprite = _illustrationHolder.GetComponentInChildren<UI2DSprite>();
            if (ui2dSprite != null && ui2dSprite.sprite2D != null) {
                Resources.UnloadAsset(ui2dSprite.sprite2D.texture);
                ui2dSprite.sprite2D = null;
            }
        }
    }
    /// <summary>
    /// Each stat tooltip asks the cached battle info for that stat's buff text. A null text hides
    /// the tooltip instead.
    /// </summary>
    protected void OnHpBuffTooltip(bool show) {
        string text = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.Hp);
        if (show && text != null) {
            UITooltip.Show(text);
        } else {
            UITooltip.Hide();
        }
    }
    protected void OnApBuffTooltip(bool show) {
        string text = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.Ap);
        if (show && text != null) {
            UITooltip.Show(text);
        } else {
            UITooltip.Hide();
        }
    }
    protected void OnInitBuffTooltip(bool show) {
        string text = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.Init);
        if (show && text != null) {
            UITooltip.Show(text);
        } else {
            UITooltip.Hide();
        }
    }
    protected void OnEffectsResistBuffTooltip(bool show) {
        string text = _battleCharacterInfos.GetStatBuffTooltipText(E_BuffEffectStat.EffectsResist);
        if (show && text != null) {
            UITooltip.Show(text);
        } else {
            UITooltip.Hide();
        }
    }
    /// <summary>
    /// The class and passive tooltips show the descriptions straight from the cached battle info.
    /// </summary>
    protected void OnBattleClassTooltip(bool show) {
        if (show) {
            UITooltip.Show(_battleCharacterInfos._Class._Description);
        } else {
            UITooltip.Hide();
        }
    }
    protected void OnBattlePassiveTooltip(bool show) {
        if (show) {
            UITooltip.Show(_battleCharacterInfos._Passive._Description);
        } else {
            UITooltip.Hide();
        }
    }
    /// <summary>
    /// Hidden when the offset is zero. Table entry 0 is used for positive offsets and entry 1 for
    /// negative ones, so +2 picks entry 0 and -1 picks entry 1.
    /// </summary>
    protected void SetBuffSprite(UISprite sprite, int value) {
        sprite.gameObject.SetActive(value != 0);
        sprite.spriteName = _buffIconsTable._Strings[value >= 0 ? 0 : 1];
    }

    /// <summary>
    /// A trait with both a buff and a debuff appears in both grids. The pools collect the displays
    /// currently active under each grid.
    /// </summary>
    protected void SetTraitDisplayList(UIGrid goodTraitDisplaysHolder, UIGrid badTraitDisplaysHolder, List<CharacterTrait> traits) {
        List<TraitDisplay> goodTraitDisplaysPool = new List<TraitDisplay>(goodTraitDisplaysHolder.GetComponentsInChildren<TraitDisplay>());
        List<TraitDisplay> badTraitDisplaysPool = new List<TraitDisplay>(badTraitDisplaysHolder.GetComponentsInChildren<TraitDisplay>());
        int goodTraitsIndex = 0;
        int badTraitsIndex = 0;
        for (int i = 0; i < traits.Count; ++i) {
            if (traits[i].GetBattleBuff() != null) {
                AddToTraitDisplaysList(traits[i], goodTraitDisplaysPool, goodTraitDisplaysHolder, ref goodTraitsIndex);
            }
            if (traits[i].GetBattleDebuff() != null) {
                AddToTraitDisplaysList(traits[i], badTraitDisplaysPool, badTraitDisplaysHolder, ref badTraitsIndex);
            }
        }
        // Leftover displays are hidden and the grids repositioned, so only used entries take
        // space.
        for (; goodTraitsIndex < goodTraitDisplaysPool.Count; ++goodTraitsIndex) {
            goodTraitDisplaysPool[goodTraitsIndex].gameObject.SetActive(false);
        }
        for (; badTraitsIndex < badTraitDisplaysPool.Count; ++badTraitsIndex) {
            badTraitDisplaysPool[badTraitsIndex].gameObject.SetActive(false);
        }
        goodTraitDisplaysHolder.Reposition();
        badTraitDisplaysHolder.Reposition();
    }

    /// <summary>
    /// Adds at most one display per call. The index rises by one on each call, so it reaches the
    /// pool size at most and one new display is enough.
    /// </summary>
    protected void AddToTraitDisplaysList(CharacterTrait trait, List<TraitDisplay> traitDisplaysList,
        UIGrid traitDisplaysHolder, ref int index) {
        if (traitDisplaysList.Count == index) {
            GameObject newTraitDisplay = NGUITools.AddChild(traitDisplaysHolder.gameObject, _traitDisplayPrefab.gameObject);
            traitDisplaysList.Add(newTraitDisplay.GetComponent<TraitDisplay>());
        }
        traitDisplaysList[index].Trait = trait;
        traitDisplaysList[index].gameObject.SetActive(true);
        index++;
    }
}
