/*
 * Shows each character's ending after a game over, one character at a time, on a bio page and a
 * stats page that slide into view. Awake collects the statistic widgets under the stats table.
 * Display stores the per-character saved data, chooses the starting page, titles and music, then
 * calls RefreshCharacter. RefreshCharacter rebuilds the portrait, the texts and every statistic
 * widget for the character at _currentCharacterIndex. NextCharacter and PreviousCharacter cycle
 * that index, MoveToPage tweens between pages, and OnPopupHide fades the music only if Display was
 * asked to manage it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CharactersEndingPopup : FadingPopup
{
	#region Variables

	protected const string __LOC_CHARACTERSENDINGPOPUP_TITLE_PREFIX = "CharactersEndingPopup_Title_";
	protected const string __LOC_CHARACTERSENDINGPOPUP_SECONDARYTITLE_PREFIX = "CharactersEndingPopup_SecondaryTitle_";

	protected const string __LOC_CHARACTERENDING__TO_FORMAT = "CharacterEnding_{0}_{1}";
	protected const string __CHARACTER_EXPRESSION = "Neutral";

	//==============================================================

	#region Scene Objects

	[Header("Global")]
	[SerializeField]
	protected UI2DSprite _titleBar;
	[SerializeField, Tooltip("the n-th sprite is for the n-th ending, see E_GameOverType for the order")]
	protected Sprite[] _titleBarSprites;
	[SerializeField]
	protected UILabel _titleDisplay;
	[SerializeField]
	protected UILabel _secondaryTitleDisplay;
	[SerializeField]
	protected GameObject _characterPortraitRoot;
	[SerializeField]
	protected Material _deadMaterial;
	[SerializeField]
	protected Color _deadColor;
	[SerializeField]
	protected Transform _pagesHolder;
	[Header("BioPage")]
	[SerializeField]
	protected UIButton _bioTab;
	[SerializeField]
	protected GameObject _bioPage;
	[SerializeField]
	protected UILabel _bioCharacterNameDisplay;
	[SerializeField]
	protected UI2DSprite _bioCharacterNameDisplayBg;
	[SerializeField]
	protected UILabel _bioText;
	[Header("StatsPage")]
	[SerializeField]
	protected UIButton _statsTab;
	[SerializeField]
	protected GameObject _statsPage;
	[SerializeField]
	protected UILabel _statsCharacterNameDisplay;
	[SerializeField]
	protected UI2DSprite _statsCharacterNameDisplayBg;
	[SerializeField]
	protected UITable _statsHolder;

	#endregion


	#region Internal

	/// <summary>
	/// Set by Display; tells OnPopupHide whether this popup owns the music fade-out.
	/// </summary>
	protected bool _manageMusic;

	/// <summary>
	/// Saved data keyed by character name; the relationship selectors also use it to find the other
	/// side of an opinion.
	/// </summary>
	protected Dictionary<string, SavedData_Character> _stats;

	/// <summary>
	/// Key order of _stats, fixed at Display so navigating by index stays stable.
	/// </summary>
	protected List<string> _characterNames;
	protected int _currentCharacterIndex;

	protected List<CharacterIntStatisticDisplay> _statisticIntDisplays = new List<CharacterIntStatisticDisplay>();
	protected List<CharacterMultipleFloatStatisticsDisplay> _statisticMultipleFloatDisplays = new List<CharacterMultipleFloatStatisticsDisplay>();

	/// <summary>
	/// Tab of the page currently shown, kept disabled so it can't be pressed again.
	/// </summary>
	protected UIButton _currentPageTab;

	/// <summary>
	/// Page-switch tween while it runs, null otherwise; lets MoveToPage retarget instead of
	/// starting a second tween.
	/// </summary>
	protected Tweener _tween;

	#endregion

	#region Debug

	[System.Serializable]
	public class CharactersEndingPopupDebug
	{
		public float SoundFadeDuration = 0.5f;
		public float pageSwitchDuration = 0.75f;
		public Ease pageSwitchEasing = Ease.OutCubic;
	}

	[Space(10)]
	public CharactersEndingPopupDebug DbgDataCharactersEndingPopup;

	#endregion
	#endregion

	#region MonoBehavior

	protected override void Awake()
	{
		base.Awake();

		//Register all CharacterStatisticsDisplay.
		CharacterIntStatisticDisplay tmpStatisticIntDisplay;
		CharacterMultipleFloatStatisticsDisplay tmpStatisticMultipleFloatDisplay;
		// Only direct children of the table are scanned, in sibling order. RefreshCharacter
		// addresses the widgets by index (int widgets 0 to 11, multi-value widgets 0 to 6), so
		// reordering the children in the scene changes which statistic each widget shows.
		for (int i = 0; i < _statsHolder.transform.childCount; i++)
		{
			tmpStatisticIntDisplay = _statsHolder.transform.GetChild(i).GetComponent<CharacterIntStatisticDisplay>();

			// A child with an int widget is not checked for a multi-value one, so each child lands
			// in at most one list.
			if (tmpStatisticIntDisplay != null)
			{
				this._statisticIntDisplays.Add(tmpStatisticIntDisplay);
				continue;
			}
			tmpStatisticMultipleFloatDisplay = _statsHolder.transform.GetChild(i).GetComponent<CharacterMultipleFloatStatisticsDisplay>();

			if (tmpStatisticMultipleFloatDisplay != null)
			{
				this._statisticMultipleFloatDisplays.Add(tmpStatisticMultipleFloatDisplay);
				continue;
			}
        }
    }
    #endregion

    public void Display(DataGameOverInfos gameOverInfos, bool manageMusic)
    {
        // With no saved characters nothing is shown and the previous state is kept.
        if (gameOverInfos.CharactersSavedData.Count>0)
	    {
            _stats = gameOverInfos.CharactersSavedData;
            _characterNames = new List<string>(_stats.Keys);
            _currentCharacterIndex = 0;

            _bioTab.gameObject.SetActive(!(gameOverInfos.GameOverType == E_GameOverType.BadEnd));
            if(gameOverInfos.GameOverType == E_GameOverType.BadEnd)
            {
                // Pages are children of the holder, so moving the holder to the negative of a
                // page's local position centers that page; a bad end hides the bio tab and opens
                // on stats.
                _pagesHolder.transform.localPosition = -_statsPage.transform.localPosition;

                SetCurrentPageTab(_statsTab);
            } else {
                _pagesHolder.transform.localPosition = -_bioPage.transform.localPosition;

                SetCurrentPageTab(_bioTab);
            }

            // The enum value indexes the sprite array, so the array order must follow
            // E_GameOverType.
            _titleBar.sprite2D = _titleBarSprites[(int)gameOverInfos.GameOverType];

            // The neutral ending reuses the good ending's title texts.
            if(gameOverInfos.GameOverType == E_GameOverType.NeutralEnd)
            {
                _titleDisplay.text = Localization.Get(__LOC_CHARACTERSENDINGPOPUP_TITLE_PREFIX + E_GameOverType.GoodEnd);
                _secondaryTitleDisplay.text = Localization.Get(__LOC_CHARACTERSENDINGPOPUP_SECONDARYTITLE_PREFIX + E_GameOverType.GoodEnd);
                
            } else {
                _titleDisplay.text = Localization.Get(__LOC_CHARACTERSENDINGPOPUP_TITLE_PREFIX + gameOverInfos.GameOverType);
                _secondaryTitleDisplay.text = Localization.Get(__LOC_CHARACTERSENDINGPOPUP_SECONDARYTITLE_PREFIX + gameOverInfos.GameOverType);
            }

            // The playlist is switched only when it isn't already the end-popup one, so a popup
            // shown after another one doesn't restart the music.
            if (TPSingleton<SoundManager>.Get(false)._CurrentMusicPlaylistIndex != (int)PlaylistMusicRandomFromAll.GameStateType.EndPopup && manageMusic)
            {
                TPSingleton<SoundManager>.Get(false).StartCoroutine(TPSingleton<SoundManager>.Get(false).ChangeMusicSourcePlaylistWithFades((int)PlaylistMusicRandomFromAll.GameStateType.EndPopup, 0.0f, DbgDataCharactersEndingPopup.SoundFadeDuration, 1.0f));
            }

            _manageMusic = manageMusic;

            // The popup is displayed first, and its content is filled in afterwards.
            base.Display();

            RefreshCharacter();
		}
    }

	public override void OnPopupHide()
	{
		base.OnPopupHide();
		if (_manageMusic)
		{
			TPSingleton<SoundManager>.Get(false).FadeMusicAttenuation(0, DbgDataCharactersEndingPopup.SoundFadeDuration);
		}
	}

	/// <summary>
	/// Rebuilds everything for _characterNames[_currentCharacterIndex], so Display must have run
	/// first to set the names and data.
	/// </summary>
	public void RefreshCharacter()
	{
		string currentCharacterName = _characterNames[_currentCharacterIndex];

		// The previous portrait is destroyed before the new one is added, so only one stays under
		// the root.
		NGUITools.DestroyChildren(_characterPortraitRoot.transform);

		// For a character "X" this loads "Prefabs/Interface/Dialogues/Faces/X/X_Neutral".
		string characterResourcePath = string.Format("{0}{1}/{1}_{2}", "Prefabs/Interface/Dialogues/Faces/", currentCharacterName, __CHARACTER_EXPRESSION);
		NGUITools.AddChild(_characterPortraitRoot, Resources.Load(characterResourcePath) as GameObject);

		DialogExpressionAnim expressionAnim = _characterPortraitRoot.GetComponentInChildren<DialogExpressionAnim>();
		expressionAnim.SetToStaticExpression();
		expressionAnim.SetPlaying(false);

		// Dead characters get every sprite of the portrait tinted with _deadColor and drawn with
		// _deadMaterial.
		if (!_stats[currentCharacterName].Alive)
		{
			UI2DSprite[] sprites = _characterPortraitRoot.GetComponentsInChildren<UI2DSprite>();
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].color = _deadColor;
				sprites[i].material = _deadMaterial;
			}
		}

		_bioCharacterNameDisplay.text = CharacterEntity.GetLocalizedName(currentCharacterName);
		_bioCharacterNameDisplayBg.color = _stats[currentCharacterName].Statistics.Color;
		// Living characters read CharacterEnding_{name}_{EndingIndex}; dead ones get the text
		// built from their death cause.
		if (_stats[currentCharacterName].Alive)
		{
			_bioText.text = Localization.Get(string.Format(__LOC_CHARACTERENDING__TO_FORMAT, currentCharacterName, _stats[currentCharacterName].Statistics.EndingIndex));
		} else
		{
			_bioText.text = DataCharacterStatistics.GetDeathDescription(CharacterEntity.GetLocalizedName(currentCharacterName), _stats[currentCharacterName]);
		}

		// The stats name comes straight from the Entity_Name_ key, while the bio name goes through
		// CharacterEntity.GetLocalizedName.
		_statsCharacterNameDisplay.text = Localization.Get("Entity_Name_" + currentCharacterName);
		_statsCharacterNameDisplayBg.color = _stats[currentCharacterName].Statistics.Color;

		// Each Init gets the category, a localized title, the saved data of all characters, the
		// current name and a selector that pulls a value out of one character's saved data; the
		// count and comparison arguments are interpreted by the widget class.
		_statisticMultipleFloatDisplays[0].Init(E_StatisticCategory.State,
												Localization.Get("Statistic_TotalStateIncreases"),
												_stats,
												currentCharacterName,
												savedData => savedData.Statistics.TotalStateIncrease,
												(int)StateType.Count,
												TPHelpers.E_GenericComparison.Error,
												TPHelpers.E_GenericComparison.More
											  );
		_statisticMultipleFloatDisplays[1].Init(E_StatisticCategory.State,
												Localization.Get("Statistic_MaxStateValues"),
												_stats,
												currentCharacterName,
												savedData => savedData.Statistics.MaxStateValue,
												(int)StateType.Count,
												TPHelpers.E_GenericComparison.Error,
												TPHelpers.E_GenericComparison.Less
											  );

		_statisticMultipleFloatDisplays[2].Init(E_StatisticCategory.Skill,
												Localization.Get("Statistic_TopSkills"),
												_stats,
												currentCharacterName,
												savedData => {
													var dict = new Dictionary<string, float>();
													// Only the x component of each skill value is used.
													foreach (var skill in savedData.Skills)
													{
														dict.Add(skill.Key, skill.Value.x);
													}

													return dict;
												},
												3,
												TPHelpers.E_GenericComparison.More,
												TPHelpers.E_GenericComparison.More
											  );

		_statisticMultipleFloatDisplays[3].Init(E_StatisticCategory.Skill,
												Localization.Get("Statistic_WorstSkills"),
												_stats,
												currentCharacterName,
												savedData => {
													var dict = new Dictionary<string, float>();
													foreach (var skill in savedData.Skills)
													{
														dict.Add(skill.Key, skill.Value.x);
													}

													return dict;
												},
												3,
												TPHelpers.E_GenericComparison.Less,
												TPHelpers.E_GenericComparison.More
											  );
		_statisticIntDisplays[0].Init(  E_StatisticCategory.Skill,
										Localization.Get("Statistic_SkillCheckSucceededRatio"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.SkillCheckCount > 0 ? 100 * savedData.Statistics.SkillCheckSucceededCount / savedData.Statistics.SkillCheckCount : 0,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[1].Init(  E_StatisticCategory.Xp,
										Localization.Get("Statistic_FinalLevel"),
										_stats,
										currentCharacterName,
										savedData => savedData.Level,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[2].Init(  E_StatisticCategory.Xp,
										Localization.Get("Statistic_TotalSkillPoints"),
										_stats,
										currentCharacterName,
										savedData => {
											// Sum of the x components, each truncated before
											// adding: 2.9 and 3.4 give 2 + 3 = 5.
											int total = 0;

											foreach (var skill in savedData.Skills)
											{
												total += (int)skill.Value.x;
											}

											return total;
										},
										TPHelpers.E_GenericComparison.More
									  );

		_statisticMultipleFloatDisplays[4].Init(E_StatisticCategory.Relation,
												Localization.Get("Statistic_BestRelationships"),
												_stats,
												currentCharacterName,
												savedData =>
												{
													var dict = new Dictionary<string, float>();
													float average = 0f;
													foreach (var opinion in savedData.Opinions)
													{
														// Opinions about characters outside this game over's
														// saved data are skipped.
														if (!_stats.ContainsKey(opinion.Key))
														{
															continue;
														}

														// The score is the mean of both directions: 40 from
														// this character and -10 back gives 15. If the other
														// character holds no opinion of this one, the value
														// is halved, as if the missing side were 0.
														if (_stats.ContainsKey(opinion.Key) && _stats[opinion.Key].Opinions.ContainsKey(currentCharacterName))
														{
															average = (float)(opinion.Value + _stats[opinion.Key].Opinions[currentCharacterName]) / 2;
														} else
														{
															average = (float)opinion.Value / 2;
														}

														// Only positive means enter the best list and only
														// negative ones the worst list below, so a mean of
														// exactly 0 appears in neither.
														if (average > 0)
														{
															dict.Add(opinion.Key, average);
														}
													}

													return dict;
												},
												3,
												TPHelpers.E_GenericComparison.More,
												TPHelpers.E_GenericComparison.Error
											  );

		_statisticMultipleFloatDisplays[5].Init(E_StatisticCategory.Relation,
												Localization.Get("Statistic_WorstRelationships"),
												_stats,
												currentCharacterName,
												savedData =>
												{
													var dict = new Dictionary<string, float>();
													float average = 0f;
													foreach (var opinion in savedData.Opinions)
													{
														if (!_stats.ContainsKey(opinion.Key))
														{
															continue;
														}

														if (_stats.ContainsKey(opinion.Key) && _stats[opinion.Key].Opinions.ContainsKey(currentCharacterName))
														{
															average = (float)(opinion.Value + _stats[opinion.Key].Opinions[currentCharacterName]) / 2;
														} else
														{
															average = (float)opinion.Value / 2;
														}

														if (average < 0)
														{
															dict.Add(opinion.Key, average);
														}
													}

													return dict;
												},
												3,
												TPHelpers.E_GenericComparison.Less,
												TPHelpers.E_GenericComparison.Error
											  );

		_statisticIntDisplays[3].Init(  E_StatisticCategory.Trait,
										Localization.Get("Statistic_TotalTraitsCount"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.TotalTraitsCount,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[4].Init(  E_StatisticCategory.Trait,
										Localization.Get("Statistic_WoundsCount"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.WoundsCount,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[5].Init(  E_StatisticCategory.Trait,
										Localization.Get("Statistic_DiseasesCount"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.DiseasesCount,
										TPHelpers.E_GenericComparison.More

									  );

		_statisticIntDisplays[6].Init(  E_StatisticCategory.Fight,
										Localization.Get("Statistic_FightCount"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.FightCount,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[7].Init(  E_StatisticCategory.Fight,
										Localization.Get("Statistic_KillCount"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.KillCount,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[8].Init(  E_StatisticCategory.Fight,
										Localization.Get("Statistic_KOCount"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.KoCount,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[9].Init(  E_StatisticCategory.Fight,
										Localization.Get("Statistic_MaxDamage"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.MaxDamage,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[10].Init( E_StatisticCategory.Fight,
										Localization.Get("Statistic_PrecisionRatio"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.HitCount > 0 ? 100 * savedData.Statistics.HitCount / (savedData.Statistics.HitCount + savedData.Statistics.MissCount) : 0,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticIntDisplays[11].Init( E_StatisticCategory.Fight,
										Localization.Get("Statistic_TotalDamageReceived"),
										_stats,
										currentCharacterName,
										savedData => savedData.Statistics.TotalDamageReceived,
										TPHelpers.E_GenericComparison.More
									  );

		_statisticMultipleFloatDisplays[6].Init(E_StatisticCategory.Camp,
												Localization.Get("Statistic_ActivitiesCount"),
												_stats,
												currentCharacterName,
												savedData =>
												{
													return savedData.Statistics.ActivitiesCount;
												},
												19,
												TPHelpers.E_GenericComparison.More,
												TPHelpers.E_GenericComparison.More
											  );

		// Re-lays out the stats table after every widget has new content.
		_statsHolder.Reposition();
	}

	public void NextCharacter()
	{
		// Wraps forward: with 4 characters, index 3 goes to 0.
		_currentCharacterIndex = (_currentCharacterIndex + 1) % _characterNames.Count;
		RefreshCharacter();
	}

	public void PreviousCharacter()
	{
		// Wraps backward: index 0 goes to the last character, index 3 of 4.
		_currentCharacterIndex = _currentCharacterIndex <= 0 ? _characterNames.Count - 1 : _currentCharacterIndex - 1;
		RefreshCharacter();
	}

	public void MoveToPage(Transform page, UIButton pageTab)
	{
		// Toggle events also fire for the tab being switched off; only the one turning on acts.
		if (UIToggle.current.value)
		{
			SetCurrentPageTab(pageTab);

			if (_tween == null)
			{
				// The first switch creates a tween that centers the page, and the field is cleared
				// when it completes.
				_tween = _pagesHolder.DOLocalMove(-page.localPosition, DbgDataCharactersEndingPopup.pageSwitchDuration)
									  .SetEase(DbgDataCharactersEndingPopup.pageSwitchEasing)
									  .OnComplete(() =>
									  {
										  this._tween = null;
									  });
				_tween.Play();
			} else
			{
				// During a running switch the same tween is retargeted to the new page, so no
				// second tween moves the holder at the same time.
				_tween.ChangeEndValue(-page.localPosition, true);
			}
		}
	}

	/// <summary>
	/// Re-enables the previous tab and disables the new one, so the shown page's tab can't be
	/// pressed again; either may be null.
	/// </summary>
	protected void SetCurrentPageTab(UIButton tab)
	{
		if (_currentPageTab != null)
		{
			_currentPageTab.isEnabled = true;
		}
		if (tab != null)
		{
			tab.isEnabled = false;
		}

		_currentPageTab = tab;
	}

	//	--------------------------------------------------------------

	#region Debug

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	#endregion

}
