/*
 * Runs a conversation from the Dialogue System on screen by acting as its UI. StartDialogue looks
 * up the conversation, sets its background and music, and starts it. The Dialogue System then
 * calls OnConversationStart, OnConversationLine, OnConversationResponseMenu and OnConversationEnd.
 * Each line is localized and its metadata (actors, speaker name, effects, background) is parsed,
 * then shown through a coroutine chain that waits for overlay clicks before running effects and
 * continuing. Shared flags such as _preventInput, _lineDisplayIsFinished and _bgAnimationIsFinish
 * tie those coroutines to input. Hiding restores music, cleans state, and runs either a buffered
 * dialogue or the end callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

/// <summary>
/// Implements IDialogueUI, but only the OnConversation* callbacks do real work; the Show/Hide
/// members of the interface are left empty.
/// </summary>
public class DialoguePopup : FadingPopup, IDialogueUI
{
	// DEBUG TEST
	[Serializable]
	public class DialoguePopupDebug
	{
		/// <summary>
		/// Used first by the D debug key; when empty, DialogueToStartId is resolved to a title
		/// instead.
		/// </summary>
		public string DialogueToStartTitle;
		public int DialogueToStartId;
		/// <summary>
		/// Effect list executed by the StartDialogueWithEffectList context menu entry.
		/// </summary>
		public string EffectListId;
		[Tooltip("When true, the loc file will be completely ignored (i.e. only the text input directly in the Dialogue System will be used.)\nUse this when editing an existing dialogue, to be able to try it out before finalizing by editing the loc file istelf.")]
		public bool IgnoreLocFile;
		bool _hideSubtitle;
		/// <summary>
		/// Looked up through CharactersManager to supply the actor for debug starts and the debug
		/// effect list.
		/// </summary>
		public string CurrentActorId = "Eirik";

		public bool HideSubtitle
		{
			get
			{
				return _hideSubtitle;
			}
			set
			{
				_hideSubtitle = value;
			}
		}
	}

	// DIALOGUE CORE
	public event System.EventHandler<PixelCrushers.DialogueSystem.SelectedResponseEventArgs> SelectedResponseHandler; // Called from Dialogue System API

	/// <summary>
	/// Set in OnConversationLine before the line coroutine starts, and passed to every choice
	/// button so responses can read the line they answer.
	/// </summary>
	protected Subtitle _currentSubtitle;
	/// <summary>
	/// Holds the localized text of the current line. PrepareForNewLine sets it to null so nothing
	/// shows before parsing ends, and OnFinishTypewriter ignores finishes while it is empty.
	/// </summary>
	protected string _text;
	/// <summary>
	/// Set to true only by a click in OnClickOverlay once the typewriter is done;
	/// DisplayCurrentLine waits on it before running the line's effects.
	/// </summary>
	protected bool _lineDisplayIsFinished = false;

	// ACTORS
	[SerializeField, Header("Actors Portraits")]
	protected DialogueActorContainer _leftActorContainer;
	[SerializeField]
	protected DialogueActorContainer _rightActorContainer;
	/// <summary>
	/// Per-line actor data for each side. Null means that side shows no actor, and the left side
	/// wins whenever both are in the foreground.
	/// </summary>
	protected DataDialogueActorInfo _leftActorInfo;
	protected DataDialogueActorInfo _rightActorInfo;
	/// <summary>
	/// Raw value of the line's "Override Name" field; DisplaySpeakerName turns it into a
	/// localization key suffix.
	/// </summary>
	protected string _speakerNameOverride;

	// TEXT
	[SerializeField, Header("Dialogue text")]
	protected UILabel _textLbl;
	[SerializeField]
	protected TypewriterEffect _textLblTypewriter;
	[SerializeField]
	protected TPAnimatedDisplay _textContainerAnim;
	[SerializeField]
	protected Material _textContainerBgMaterial;

	// SPEAKER NAME
	[SerializeField, Header("Speaker UI")]
	protected Color _speakerNameBgDefaultColor = Color.white;
	[SerializeField]
	protected GameObject _speakerNameContainer;
	[SerializeField]
	protected UILabel _speakerNameLbl;
	[SerializeField]
	protected UI2DSprite _speakerNameBgSprt;
	[SerializeField]
	protected TPAnimatedDisplay _speakerNameAnim;

	/// <summary>
	/// Speaker id of the previous line, compared in ParseMetadata to decide whether the speaker
	/// name must be hidden and shown again.
	/// </summary>
	protected string _currentSpeakerActorId;

	// CHOICES
	[SerializeField, Header("Choices")]
	protected List<DialogueChoiceButton> _choicesBtns;
	[SerializeField]
	protected UIGrid _choicesAndBonusBtnsGrid;
	[SerializeField]
	protected TPAnimatedDisplay _responsesContainerAnim;

	/// <summary>
	/// -1 means no preset answer. A skill check sets 1 on success and 0 on failure, and
	/// OnConversationResponseMenu then picks that response index without showing the menu.
	/// </summary>
	protected int _autoSelectedResponseId = -1;
	/// <summary>
	/// Stays true while a line is being prepared; DisplayCurrentLine and the skill check path are
	/// the only places that set it to false.
	/// </summary>
	protected bool _preventInput = true; // Used with OnClickOverLay to ensure a stopped 1st click can't be bypassed by double clicking

	// DL and SKILLCHECKS
	[SerializeField, Header("Dynamic logs & skillchecks")]
	protected Transform _dlContainer;
	[SerializeField]
	protected SkillCheckDisplay _skillCheckDisplay;

	// CUSTOM BACKGROUNDS
	[SerializeField, Header("Custom backgrounds")]
	protected UI2DSprite _backgroundSpriteLineCurrent;
	[SerializeField]
	protected UI2DSprite _backgroundSpriteLineNext;
	[SerializeField]
	protected float _backgroundTransitionDuration;

	/// <summary>
	/// Path of the background currently shown or fading in. ParseBackground compares each line's
	/// background against it to skip transitions that aren't needed.
	/// </summary>
	protected string _backgroundOverridePath;
	/// <summary>
	/// Conversation-level background, used as the fallback for lines that name no background of
	/// their own.
	/// </summary>
	protected string _backgroundConvFilePath;
	protected bool _currentSpeakerHasChanged = true;
	/// <summary>
	/// False while DisplayBackground is crossfading, so the next line waits instead of starting a
	/// second fade on the same two sprites.
	/// </summary>
	protected bool _bgAnimationIsFinish = true;
	protected bool _currentBackgroundHasChanged = true;
	/// <summary>
	/// When true, the conversation background is not applied at start and only appears through the
	/// first line that falls back to it.
	/// </summary>
	protected bool _backgroundDisplayingDelayed;

	// SOUND
	[SerializeField, Header("Sound")]
	protected UIPlaySound _clickSfx;
	[SerializeField]
	protected BgMusicPicker _musicPicker;
	[SerializeField]
	protected string _musicConvFilePath;
	/// <summary>
	/// -1 means no music is saved. ChangeMusic fills it, and OnPopupHide restores music only when
	/// it is not -1.
	/// </summary>
	public int _MusicPlaylistIdBackup { get; protected set; }
	public float _MusicAttenuationBackup { get; protected set; }

	// DEBUG + MISC
	[SerializeField, Header("Misc Refs")]
	protected UILabel _clickToContinueLbl;
	/// <summary>
	/// True from OnPopupDisplay until OnConversationEndAsCoroutine has finished deaths, battle and
	/// recruit handling, which outlasts the closing animation.
	/// </summary>
	public bool _StillOpenDespiteVisuallyClosed { get; protected set; }
	protected string _effectsListId;
	protected CharacterEntity _currentActor;
	/// <summary>
	/// Holds at most one pending conversation: a StartDialogue call made while visible replaces any
	/// earlier pending one.
	/// </summary>
	protected string _bufferedDialogueTitle;
	protected CharacterEntity _bufferedDialogueActor;
	/// <summary>
	/// Runs in OnPopupHidden only when no buffered dialogue is pending, and then is cleared so it
	/// fires once.
	/// </summary>
	protected System.Action _callMeOnDialogueEnd;

	Coroutine _changeMusicCoroutine;
	Coroutine _resetMusicToBackupCoroutine;

	public DialoguePopupDebug CustomDebug;
	/// <summary>
	/// Ids of conversations started through StartDialogue; a HashSet, so starting the same
	/// conversation again adds nothing.
	/// </summary>
	public HashSet<int> _PlayedDialogues { get; set; }

	#region Core

	/// <summary>
	/// Forces each animated child container active. After this, their visibility is driven by their
	/// own display state (SetState/Display) rather than by GameObject activity.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (!_leftActorContainer.gameObject.activeSelf)
		{
			_leftActorContainer.gameObject.SetActive(true);
		}
		if (!_rightActorContainer.gameObject.activeSelf)
		{
			_rightActorContainer.gameObject.SetActive(true);
		}
		if (!_textContainerAnim.gameObject.activeSelf)
		{
			_textContainerAnim.gameObject.SetActive(true);
		}
		if (!_responsesContainerAnim.gameObject.activeSelf)
		{
			_responsesContainerAnim.gameObject.SetActive(true);
		}
		if (!_skillCheckDisplay.gameObject.activeSelf)
		{
			_skillCheckDisplay.gameObject.SetActive(true);
		}

		// -1 marks that no music backup exists yet.
		_MusicPlaylistIdBackup = -1;
		_MusicAttenuationBackup = -1f;

		_PlayedDialogues = new HashSet<int>();
	}

	/// <summary>
	/// Blocks keyboard input and saving for the whole dialogue, and routes overlay clicks to
	/// OnClickOverlay, which drives line progression.
	/// </summary>
	public override void OnPopupDisplay()
	{
		TPSingleton<Logic>.Get(false).KeyboardInputsAllowed = false;
		TPSingleton<SaveManager>.Get(false).BlockSave();

		base.OnPopupDisplay();

		if (UseOverlay)
			TPSingleton<TPOverlay>.Get(false).SetOnClickDelegate(OnClickOverlay, false);

		_StillOpenDespiteVisuallyClosed = true;
	}

	/// <summary>
	/// Begins closing: stops a running conversation and restores music. When another dialogue is
	/// buffered, base hiding runs with UseOverlay switched off so the overlay is left up for the
	/// next dialogue; the flag is restored right after.
	/// </summary>
	public override void OnPopupHide()
	{
		bool useOverlayBackup = UseOverlay;
		if (_bufferedDialogueTitle != null)
		{
			UseOverlay = false;
		}

		base.OnPopupHide();
		
		if (_bufferedDialogueTitle != null)
		{
			UseOverlay = useOverlayBackup;
		}

		if (DialogueManager.Instance.IsConversationActive)
		{
			// Set before StopConversation, which makes the Dialogue System call OnConversationEnd.
			_cancelTweening = true;
			DialogueManager.Instance.StopConversation();
		}

		if (_MusicPlaylistIdBackup != -1 && !TPSingleton<BattleLauncher>.Get(false)._BattleWaiting)
		{
			// Started on SoundManager rather than on this popup, so Clean's StopAllCoroutines in
			// OnPopupHidden doesn't interrupt the restore. Skipped while a battle is waiting.
			_resetMusicToBackupCoroutine = TPSingleton<SoundManager>.Get(false).StartCoroutine(ResetMusicToBackupAndCleanAfter());
		}
	}

	/// <summary>
	/// Runs after the close animation: cleans all display state and unloads assets. Unless deaths
	/// or a battle are pending, it then starts the buffered dialogue or calls the end callback.
	/// Keyboard input is re-enabled in every case.
	/// </summary>
	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
		
		Clean(true);

		if (
			!TPSingleton<CharactersManager>.Get(false)._NeedFinalizingDeaths &&
			!TPSingleton<CharactersManager>.Get(false)._IsFinalizingDeaths &&
			!TPSingleton<BattleLauncher>.Get(false)._BattlePending
		)
		{
			bool triggeredBufferedDialogue = false;
			if (_bufferedDialogueTitle != null)
			{
				// The buffered dialogue starts only if it has no actor or its actor is still
				// listed. For example, an actor who died during the first dialogue drops the
				// buffered one.
				if (_bufferedDialogueActor == null || TPSingleton<CharactersManager>.Get(false)._Characters.Contains(_bufferedDialogueActor))
				{
					StartDialogue(_bufferedDialogueTitle, _bufferedDialogueActor);
					triggeredBufferedDialogue = true;
				}
				else if (TPSingleton<TPOverlay>.Get(true) != null)
				{
					TPBehavior lastEnablingBehavior = TPSingleton<TPOverlay>.Get(false)._LastEnablingBehavior;
					// Disables the overlay only if no other behavior has enabled it since this
					// popup did.
					if (lastEnablingBehavior == null || lastEnablingBehavior == this)
					{
						TPSingleton<TPOverlay>.Get(false).Enable(false, this, _mainTweener.duration, -1);
					}
				}
			
				_bufferedDialogueTitle = null;
				_bufferedDialogueActor = null;
			}
			else if (_callMeOnDialogueEnd != null)
			{
				_callMeOnDialogueEnd();
				_callMeOnDialogueEnd = null;
			}

			// Quest change animations wait until no dialogue follows immediately.
			if (!triggeredBufferedDialogue)
			{
				TPSingleton<Logic>.Get(false).DisplayQuestsChangesAnim();
			}

			// Saving stays blocked if Logic isn't initialized yet; in the pending deaths or battle
			// case, OnConversationEndAsCoroutine unblocks it instead.
			if (TPSingleton<Logic>.Get(false)._IsInited)
			{
				TPSingleton<SaveManager>.Get(false).UnblockSave();
			}
		}

		TPSingleton<Logic>.Get(false).KeyboardInputsAllowed = true;
	}

	/// <summary>
	/// While the popup is visible, the request is stored and replayed by OnPopupHidden. An unknown
	/// title is logged and changes no state. Otherwise it applies the conversation's background and
	/// music settings before starting the conversation.
	/// </summary>
	public void StartDialogue(string title, CharacterEntity actor = null)
	{
		if (_Visible)
		{
			// Already in dialogue, we buffer
			_bufferedDialogueTitle = title;
			_bufferedDialogueActor = actor;
			return;
		}

		Conversation conversation = DialogueManager.MasterDatabase.GetConversation(title);
		if (conversation == null)
		{
			TPDebug.LogError(string.Format("Couldn't find a conversation with title '{0}'! Aborting...", title), this);
			return;
		}

		_currentActor = actor;

		_backgroundConvFilePath = DialogueHelpers.GetBackground(conversation);
		_backgroundDisplayingDelayed = DialogueHelpers.GetBackgroundIsDelayed(conversation);
		// A delayed background leaves _backgroundOverridePath untouched, so the fade to it happens
		// later through ParseBackground on the first line without its own background.
		if (!_backgroundDisplayingDelayed && !string.IsNullOrEmpty(_backgroundConvFilePath))
		{
			_backgroundOverridePath = _backgroundConvFilePath;
			_currentBackgroundHasChanged = true;
		}

		_musicConvFilePath = DialogueHelpers.GetMusic(conversation);
		if (!string.IsNullOrEmpty(_musicConvFilePath))
		{
			// A missing clip or missing picker leaves the current music playing.
			AudioClip music = Resources.Load<AudioClip>(_musicConvFilePath);
			if (music != null && _musicPicker != null)
			{
				_changeMusicCoroutine = StartCoroutine(ChangeMusic(music));
			}
		}

		DialogueManager.StartConversation(title);

		_PlayedDialogues.Add(conversation.id);
	}

	/// <summary>
	/// Waits for any running restore first, so the backup taken here records the restored music and
	/// not a fading one. It then gives the picker the single conversation clip, saves the current
	/// playlist and attenuation, and switches playlists with fades.
	/// </summary>
	IEnumerator ChangeMusic(AudioClip clip)
	{
		if (_resetMusicToBackupCoroutine != null)
		{
			yield return _resetMusicToBackupCoroutine;
		}
		_musicPicker.MusicClips = new AudioClip[] { clip };
		_MusicPlaylistIdBackup = TPSingleton<SoundManager>.Get(false)._CurrentMusicPlaylistIndex;
		_MusicAttenuationBackup = TPSingleton<SoundManager>.Get(false)._CurrentWantedMusicAttenuation;
		yield return StartCoroutine(TPSingleton<SoundManager>.Get(false).ChangeMusicSourcePlaylistWithFades(4, 1f, 1f, 1f));
	}

	public void SetOnDialogueEndedCallback(System.Action callback)
	{
		_callMeOnDialogueEnd = callback;
	}

	public void DisplayClickToContinueFeedback(bool display)
	{
		_clickToContinueLbl.gameObject.SetActive(display);
	}
	
	public CharacterEntity _CurrentActor
	{
		get { return _currentActor; }
	}

	/// <summary>
	/// Skill checks use the character behind the left actor slot when one is set; otherwise they
	/// fall back to the actor passed to StartDialogue, which may be null.
	/// </summary>
	public CharacterEntity _SkillCheckActor
	{
		get
		{
			if (_leftActorInfo != null)
			{
				return TPSingleton<CharactersManager>.Get(false).GetCharacter(_leftActorInfo.ActorId, true);
			}
			else
			{
				return _CurrentActor;
			}
		}
	}

	/// <summary>
	/// Hides the popup and waits only on the base closure, not on the override's extra waits for
	/// death finalization and pending battles.
	/// </summary>
	public IEnumerator OnCharacterDeath()
	{
		if (_extendedDebug.Logs)
		{
			TPDebug.Log("OnCharacterDeath() within Dialogue Popup", this);
		}
		Hide();
		yield return base.WaitForClosure();
	}

	/// <summary>
	/// After the popup closes, also waits until deaths are finalized and no battle is pending,
	/// which are the states OnPopupHidden checks before running follow-up work.
	/// </summary>
	public override IEnumerator WaitForClosure()
	{
		yield return base.WaitForClosure();
		yield return new WaitWhile(() => { return TPSingleton<CharactersManager>.Get(false)._NeedFinalizingDeaths || TPSingleton<CharactersManager>.Get(false)._IsFinalizingDeaths; });
		yield return new WaitWhile(() => { return TPSingleton<BattleLauncher>.Get(false)._BattlePending; });
	}

	#endregion

	#region Conversation Display

	/// <summary>
	/// Tints the subtitle box shine with the speaker color, with brightness raised to at least
	/// 160/255 and alpha fixed at 120/255. For example, a dark red with value 0.2 comes out as the
	/// same hue and saturation at value about 0.63.
	/// </summary>
	public void SetSubtitleBgShineColor(Color color)
	{
		if (_textContainerBgMaterial == null)
		{
			return;
		}

		float h, s, v;
		TPHelpers.RGBToHSV(color, out h, out s, out v);
		v = Mathf.Max(v, 160f / 255f);
		color = TPHelpers.HSVToRGB(h, s, v);
		color.a = 120f / 255f;
		_textContainerBgMaterial.SetColor("_ShineColor", color);
	}

	// FLOW
	void PrepareForNewLine()
	{
		_speakerNameOverride = null; // Block it's value until it's parsed

		DisplayClickToContinueFeedback(false);

		_choicesAndBonusBtnsGrid.gameObject.SetActive(false);

		_text = null; // Block text while it's parsed so it doesn't display before initialization

		_skillCheckDisplay.SetState(false);

		_lineDisplayIsFinished = false;
	}

	/// <summary>
	/// Returns the popup to its fresh state between conversations. PrepareForNewLine leaves _text
	/// null, so the label is cleared, and StopAllCoroutines ends any line, background or music
	/// coroutines running on this popup.
	/// </summary>
	void Clean(bool unloadUnusedAssets = false)
	{
		_leftActorInfo = null;
		_rightActorInfo = null;

		_currentActor = null;
		_currentSpeakerActorId = null;

		_currentSpeakerHasChanged = true;

		// Bgs
		_backgroundSpriteLineCurrent.sprite2D = null;
		_backgroundSpriteLineNext.sprite2D = null;
		_backgroundSpriteLineCurrent.alpha = 1f;
		_backgroundSpriteLineNext.alpha = 0f;
		_backgroundOverridePath = null;
		_backgroundConvFilePath = null;
		_bgAnimationIsFinish = true;
		_backgroundDisplayingDelayed = false;

		_currentSubtitle = null;

		_autoSelectedResponseId = -1;

		_preventInput = true;

		PrepareForNewLine();

		_speakerNameAnim.SetState(false);

		_textLbl.text = _text;
		_textContainerAnim.SetState(false);

		StopAllCoroutines();

		if (unloadUnusedAssets)
		{
			TPSingleton<Logic>.Get(false).StartCoroutine(TPSingleton<Logic>.Get(false).UnloadUnusedAssetsAfterOneFrame());
		}
	}

	/// <summary>
	/// Stops the music change, then restores the saved playlist and attenuation with fades.
	/// Afterwards it clears the backups and the handle, so a ChangeMusic waiting on this coroutine
	/// can proceed.
	/// </summary>
	IEnumerator ResetMusicToBackupAndCleanAfter()
	{
		if (_changeMusicCoroutine != null)
		{
			TPSingleton<SoundManager>.Get(false).StopCoroutine(_changeMusicCoroutine);
		}
		yield return TPSingleton<SoundManager>.Get(false).StartCoroutine(TPSingleton<SoundManager>.Get(false).ChangeMusicSourcePlaylistWithFades(_MusicPlaylistIdBackup, 1f, 1f, _MusicAttenuationBackup));
		CleanMusicData();
		_resetMusicToBackupCoroutine = null;
	}

	/// <summary>
	/// Resetting both backups to -1 keeps a later OnPopupHide from restoring stale music.
	/// </summary>
	public void CleanMusicData()
	{
		if (_musicPicker != null)
		{
			_musicPicker.Clear();
		}
		_MusicPlaylistIdBackup = -1;
		_MusicAttenuationBackup = -1f;
	}

	/// <summary>
	/// Shows one parsed line in a fixed order: background fade (started, not awaited), actors, text
	/// box, speaker name (not awaited), then the typewriter text. Input opens only once text is
	/// set. It then waits for the finishing click before running the line's effects.
	/// </summary>
	IEnumerator DisplayCurrentLine()
	{
		_textLbl.text = string.Empty; // Keep _textLbl content intact, but hide it while we parse what we need first

		if (_currentSpeakerHasChanged)
		{
			// The name stays up when the same speaker continues, and is animated out only on a
			// speaker change.
			_speakerNameAnim.SetState(false);
		}

		// Blocks until any previous crossfade is done, because both fades share the same two
		// sprites.
		yield return new WaitUntil(() => { return _bgAnimationIsFinish; });
		StartCoroutine(DisplayBackground());

		yield return DisplayActors();

		// Don't do anything if actor has already been using it, for example.
		if (!_textContainerAnim._IsDisplayed)
		{
			yield return _textContainerAnim.Display(true);
		}

		if (_leftActorInfo != null && _leftActorInfo.IsFg)
		{
			StartCoroutine(DisplaySpeakerName(true, _leftActorInfo.ActorId));
		}
		else if (_rightActorInfo != null && _rightActorInfo.IsFg)
		{
			StartCoroutine(DisplaySpeakerName(false, _rightActorInfo.ActorId));
		}

		_textLbl.text = _text;
		_textLblTypewriter.ResetToBeginning();

		_preventInput = false;

		yield return new WaitUntil(() => { return _lineDisplayIsFinished; });

		yield return DisplayActionEffects();
	}

	/// <summary>
	/// Crossfades between two stacked sprites. The next sprite fades in during the first half and
	/// the current one fades out during the second half; for a duration of 2, that is next 0→1 over
	/// 0–1s and current 1→0 over 1–2s. The sprites and alphas are then swapped back so Current
	/// holds the image.
	/// </summary>
	IEnumerator DisplayBackground()
	{
		if (!_currentBackgroundHasChanged)
		{
			yield break;
		}

		_bgAnimationIsFinish = false;
		
		Sequence tween = DOTween.Sequence();

		_backgroundSpriteLineNext.sprite2D = Resources.Load<Sprite>(_backgroundOverridePath);

		tween.Insert(0f, DOTween.To(() => { return _backgroundSpriteLineNext.alpha; }, (v) => { _backgroundSpriteLineNext.alpha = v; }, 1f, _backgroundTransitionDuration * .5f).SetEase(Ease.Linear));
		tween.Insert(_backgroundTransitionDuration * .5f, DOTween.To(() => { return _backgroundSpriteLineCurrent.alpha; }, (v) => { _backgroundSpriteLineCurrent.alpha = v; }, 0f, _backgroundTransitionDuration * .5f).SetEase(Ease.Linear));

		tween.Play();
		yield return tween.WaitForCompletion();
	
		_backgroundSpriteLineCurrent.sprite2D = _backgroundSpriteLineNext.sprite2D;
		_backgroundSpriteLineCurrent.MakePixelPerfect();

		_backgroundSpriteLineNext.sprite2D = null;
		_backgroundSpriteLineNext.alpha = 0f;
		_backgroundSpriteLineCurrent.alpha = 1f;

		_bgAnimationIsFinish = true;
	}

	bool _isAnyActorContainerTransitionning
	{
		get { return _leftActorContainer._IsTransitionning || _rightActorContainer._IsTransitionning; }
	}

	IEnumerator DisplayActors()
	{
		StartCoroutine(_leftActorContainer.ShowActor(_leftActorInfo));
		StartCoroutine(_rightActorContainer.ShowActor(_rightActorInfo));
		// Waits until both sides have finished their transitions before starting face animations.
		yield return new WaitWhile(() => { return _isAnyActorContainerTransitionning; });
		
		_leftActorContainer.HandleFaceAnims();
		_rightActorContainer.HandleFaceAnims();
	}

	/// <summary>
	/// Resolves the name shown above the text. An override becomes the key
	/// Dialogue_SpeakerNameOverride_&lt;value&gt; and falls back to the raw value with an error
	/// when the key is missing or the loc file is ignored. Otherwise it uses the character's name
	/// and personalized color. With no name, nothing is shown.
	/// </summary>
	IEnumerator DisplaySpeakerName(bool left, string actorId)
	{
		Color speakerColor = _speakerNameBgDefaultColor;
		CharacterEntity speakerAsCharacter = TPSingleton<CharactersManager>.Get(false).GetCharacter(actorId, false);
		string actorName = null;

		#region Actor Name determination

		if (!string.IsNullOrEmpty(_speakerNameOverride))
		{
			actorName = string.Format("Dialogue_SpeakerNameOverride_{0}", _speakerNameOverride);
			if (!CustomDebug.IgnoreLocFile && Localization.Exists(actorName))
			{
				actorName = Localization.Get(actorName);
			}
			else
			{
				// The error is also logged when IgnoreLocFile is set, even if the entry exists.
				TPDebug.LogError(string.Format("SpeakerNameOverride entry not found in loc file! Missing ID is '{0}'", actorName), this);
				actorName = _speakerNameOverride;
			}
		}
		else if (speakerAsCharacter != null)
		{
			actorName = speakerAsCharacter._Name;
			speakerColor = speakerAsCharacter._PersonalizedColor;
		}

		#endregion

		if (string.IsNullOrEmpty(actorName))
		{
			yield break;
		}

		_speakerNameBgSprt.color = speakerColor;
		SetSubtitleBgShineColor(speakerColor);
		_speakerNameLbl.text = actorName;
		// Set positions
		_speakerNameAnim.transform.localPosition = new Vector3(left ? -463 : 463, _speakerNameAnim.transform.localPosition.y, _speakerNameAnim.transform.localPosition.z);
		yield return _speakerNameAnim.Display(true);
	}

	/// <summary>
	/// Runs the line's effect list, if one exists, on the dialogue's current actor only. The
	/// dynamic log is flushed first so the display shows only this line's results, and the
	/// coroutine waits until that display ends.
	/// </summary>
	IEnumerator DisplayActionEffects()
	{
		DataUsableItemEffectList effects = DataLookup.GetEffectsList(_effectsListId);
		if (effects == null)
		{
			yield break;
		}

		TPSingleton<EffectsLog>.Get(false).FlushDynamicLog();

		effects.Execute(new List<CharacterEntity>() { _currentActor });
		yield return StartCoroutine(TPSingleton<EffectsLog>.Get(false).DisplayCurrentDynamicLog(false, -1f, true));
	}

	#endregion

	#region Responses Display

	bool _isTextBeingDisplayed
	{
		get { return _textLblTypewriter != null && _textLblTypewriter.isActive; }
	}

	public Transform _DlContainer
	{
		get { return _dlContainer; }
	}

	/// <summary>
	/// Each button is moved to the origin so the grid can lay out the buttons again. Buttons beyond
	/// the response count, or matched to null responses, are hidden.
	/// </summary>
	void PrepareChoices(Response[] responses)
	{
		CharacterEntity skillCheckActor = _SkillCheckActor;
		for (int i = 0; i < _choicesBtns.Count; ++i)
		{
			_choicesBtns[i].transform.localPosition = Vector3.zero;
			if (responses.Length <= i || responses[i] == null)
			{
				_choicesBtns[i].gameObject.SetActive(false);
			}
			else
			{
				_choicesBtns[i].SetValue(responses[i], _currentSubtitle, skillCheckActor);
			}
		}
		_choicesAndBonusBtnsGrid.gameObject.SetActive(true);
	}
	
	IEnumerator DisplayReponses()
	{
		// Repositioning before the animation starts means the grid's size includes the buttons
		// just prepared.
		_choicesAndBonusBtnsGrid.Reposition(); // Ensure size is up to date, as it's parsed after Awake()
		yield return _responsesContainerAnim.Display(true);
	}

	public void OnReponseSelected(Response response)
	{
		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("OnReponseSelected {0}", response.formattedText.text), this);
		}

		StartCoroutine(OnReponseSelectedAsCoroutine(response));
	}

	/// <summary>
	/// An auto-selected response skips the menu checks, because no menu was shown; the id is
	/// cleared so the next menu behaves normally. A manual pick is ignored while the menu is hidden
	/// or animating, which blocks double selections. Otherwise the menu animates out before the
	/// Dialogue System is told the choice.
	/// </summary>
	public IEnumerator OnReponseSelectedAsCoroutine(Response response)
	{
		if (_autoSelectedResponseId != -1)
		{
			if (_extendedDebug.Logs)
			{
				TPDebug.Log("Cleaning _autoSelectedResponseId", this);
			}
			_autoSelectedResponseId = -1;
		}
		else
		{
			if (!_responsesContainerAnim._IsDisplayed || _responsesContainerAnim._IsTransitionning) // Displaying or isn't displayed.
			{
				if (_extendedDebug.Logs)
				{
					TPDebug.LogError("OnReponseSelectedAsCoroutine cancelled because the responses are not currently displayed", this);
				}
				yield break;
			}
			yield return _responsesContainerAnim.Display(false);
		}

		SelectedResponseHandler(this, new SelectedResponseEventArgs(response));
	}

	#endregion

	#region Inputs Callbacks

	/// <summary>
	/// Each click does one thing, in priority order: skip the skill check display, finish the
	/// typewriter, or end the line. Finishing the typewriter leaves input open so the next click
	/// can end the line.
	/// </summary>
	public void OnClickOverlay()
	{
		if (_preventInput)
		{
			return;
		}

		if (!_skillCheckDisplay._IsHidden || _skillCheckDisplay._IsTransitionning)
		{
			_skillCheckDisplay.SkipDisplaying();
			if (_clickSfx != null)
			{
				_clickSfx.Play();
			}
			_preventInput = true; // Re-prevent input immediately
		}
		else if (_isTextBeingDisplayed)
		{
			_textLblTypewriter.Finish();
			if (_clickSfx != null)
			{
				_clickSfx.Play();
			}
		}
		else if (!_lineDisplayIsFinished)
		{
			_lineDisplayIsFinished = true;
			if (_clickSfx != null)
			{
				_clickSfx.Play();
			}
			_preventInput = true; // Re-prevent input immediately
		}
	}

	/// <summary>
	/// Once the full text is shown, both actors stop their talking animation and the
	/// click-to-continue hint appears.
	/// </summary>
	public void OnFinishTypewriter()
	{
		if (string.IsNullOrEmpty(_text))
		{
			return;
		}

		_leftActorContainer.SetToStaticExpression();
		_rightActorContainer.SetToStaticExpression();

		DisplayClickToContinueFeedback(true);
	}

	#endregion

	#region Metadata Parsers

	/// <summary>
	/// Parses both actor slots, then takes the speaker from the left foreground actor, else the
	/// right one, else null. For example, a line spoken by the same left actor as the previous line
	/// keeps _currentSpeakerHasChanged false, so the name stays on screen.
	/// </summary>
	void ParseMetadata(Subtitle subtitle)
	{
		ParseActor(subtitle, true);
		ParseActor(subtitle, false);

		string actorId;
		// Note: This will take the value of the left actor first, never both.
		if (_leftActorInfo != null && _leftActorInfo.IsFg)
		{
			actorId = _leftActorInfo.ActorId;
		}
		else if (_rightActorInfo != null && _rightActorInfo.IsFg)
		{
			actorId = _rightActorInfo.ActorId;
		}
		else
		{
			actorId = null;
		}

		_currentSpeakerHasChanged = _currentSpeakerActorId != actorId;
		_currentSpeakerActorId = actorId;

		_speakerNameOverride = Field.LookupValue(subtitle.dialogueEntry.fields, "Override Name");
		
		ParseEffectList(subtitle);
		ParseBackground(subtitle);
	}

	/// <summary>
	/// A line without its own background falls back to the conversation background. When the result
	/// equals what is already shown or fading in, no transition happens; for example, two lines
	/// naming the same path cause only one fade.
	/// </summary>
	void ParseBackground(Subtitle subtitle)
	{
		string background = DialogueHelpers.GetBackground(subtitle);
		if (string.IsNullOrEmpty(background))
		{
			background = _backgroundConvFilePath;
		}
		if (background == _backgroundOverridePath)
		{
			_currentBackgroundHasChanged = false;
			return;
		}

		_currentBackgroundHasChanged = true;
		
		_backgroundOverridePath = background;

		// Don't set background right away, because its display is animated later
	}

	/// <summary>
	/// A null result still overwrites that side, which clears the previous line's actor. The
	/// "_CurrentActor" placeholder is replaced by the name of the actor passed to StartDialogue.
	/// </summary>
	void ParseActor(Subtitle subtitle, bool left)
	{
		DataDialogueActorInfo actorInfo = DialogueHelpers.GetActorInfo(subtitle, left);
		if (actorInfo != null)
		{
			if (actorInfo.ActorId == "_CurrentActor")
			{
				if (_currentActor != null)
				{
					actorInfo.ActorId = _currentActor.name;
				}
				else
				{
					TPDebug.LogError(string.Format("ParseActor() => Current Actor can't be replaced for {0} actor because _currentActor is null. Shit's about to hit the fan...", (left ? "left" : "right")), this);
				}
			}

			if (actorInfo.IsFg)
			{
				string actorSpeakerAnim = Field.LookupValue(subtitle.dialogueEntry.fields, "Speaker Anim");
				if (!string.IsNullOrEmpty(actorSpeakerAnim))
				{
					// TryParse sets SpeakerAnim to false on unparsable text, and applies only to
					// the foreground actor.
					bool.TryParse(actorSpeakerAnim, out actorInfo.SpeakerAnim);
				}
			}
		}

		if (left)
		{
			_leftActorInfo = actorInfo;
		}
		else
		{
			_rightActorInfo = actorInfo;
		}
	}

	/// <summary>
	/// An explicit "Override Effects List" field wins. Otherwise it uses "DIALOGUE_&lt;complete
	/// id&gt;" if that list exists, else "ENTITY_&lt;complete id&gt;" without checking;
	/// DisplayActionEffects skips ids that resolve to nothing.
	/// </summary>
	void ParseEffectList(Subtitle subtitle)
	{
		_effectsListId = Field.LookupValue(subtitle.dialogueEntry.fields, "Override Effects List");
		if (string.IsNullOrEmpty(_effectsListId))
		{
			_effectsListId = "DIALOGUE_" + DialogueHelpers.GetCompleteId(subtitle);
			if (DataLookup.GetEffectsList(_effectsListId) == null)
			{
				_effectsListId = "ENTITY_" + DialogueHelpers.GetCompleteId(subtitle);
			}
		}
	}

	#endregion

	#region Dialogue System API

	/// <summary>
	/// Shows the popup and starts the conversation-level background fade before the first line
	/// arrives.
	/// </summary>
	public void OnConversationStart(Transform actor)
	{
		if (_extendedDebug.Logs)
		{
			TPDebug.Log("OnConversationStart", null);
		}
		Display();
		StartCoroutine(DisplayBackground());
	}

	public void OnConversationEnd(Transform actor)
	{
		if (_extendedDebug.Logs)
		{
			TPDebug.Log("OnConversationEnd", this);
		}
		// Runs on Logic rather than this popup, so the Clean call during hiding doesn't stop it
		// halfway.
		TPSingleton<Logic>.Get(false).StartCoroutine(OnConversationEndAsCoroutine());
	}

	/// <summary>
	/// Animates actors and text out and hides the popup. When deaths or a battle are pending,
	/// OnPopupHidden skipped its follow-up work, so this finalizes deaths, tries the battle, plays
	/// quest animations and unblocks saving here. A recruit popup follows if the conversation added
	/// characters.
	/// </summary>
	IEnumerator OnConversationEndAsCoroutine()
	{
		// Clean out of conversation
		StartCoroutine(_leftActorContainer.ShowActor(null));
		StartCoroutine(_rightActorContainer.ShowActor(null));
		StartCoroutine(_textContainerAnim.Display(false));

		yield return new WaitWhile(() => { return _isAnyActorContainerTransitionning || !_textContainerAnim._IsHidden; });

		Hide();

		if (TPSingleton<CharactersManager>.Get(false)._NeedFinalizingDeaths || TPSingleton<BattleLauncher>.Get(false)._BattleWaiting)
		{
			yield return base.WaitForClosure();
			yield return TPSingleton<CharactersManager>.Get(false).FinalizeAllCharactersDeath();
			yield return TPSingleton<BattleLauncher>.Get(false).TryLaunchBattle((string)null, null);
			TPSingleton<Logic>.Get(false).DisplayQuestsChangesAnim();
			TPSingleton<SaveManager>.Get(false).UnblockSave();
		}

		// Characters recruited by the conversation
		if (TPSingleton<CharactersManager>.Get(false)._NewCharacters.Count > 0)
		{
			yield return base.WaitForClosure();
			TPSingleton<Logic>.Get(false).PopupsRef.CharactersRecrutedPopup.Display();
		}

		_StillOpenDespiteVisuallyClosed = false;
	}

	public void OnConversationLine(Subtitle subtitle)
	{
		// Entries with id 0 are skipped.
		if (subtitle.dialogueEntry.id == 0)
		{
			return; // Useless lines that natively begin and end every conversation
		}

		_currentSubtitle = subtitle;
		StartCoroutine(OnConversationLineAsCoroutine(subtitle));
	}

	/// <summary>
	/// After the popup is displayed, localizes the line, falling back to the raw entry text. A line
	/// with text is parsed and displayed. A line without text may hold a skill check, whose result
	/// presets the next response. The conversation then stops if deaths need finalizing, or
	/// continues otherwise.
	/// </summary>
	IEnumerator OnConversationLineAsCoroutine(Subtitle subtitle)
	{
		yield return WaitForDisplayed();

		string textId = DialogueHelpers.GetCompleteId(subtitle);
		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Preparing to display Subtitle {0}", textId, this), null);
		}

		PrepareForNewLine();

		// Fill _text
		if (!CustomDebug.IgnoreLocFile && Localization.Exists(textId))
		{
			_text = Localization.Get(textId);
		}
		else
		{
			_text = subtitle.dialogueEntry.DialogueText;
			if (_extendedDebug.Logs)
			{
				TPDebug.LogError(string.Format("Subtitle entry not found in loc file! Missing ID is '{0}'", textId), this);
			}
		}

		// Have a _text to display
		if (!string.IsNullOrEmpty(_text))
		{
			// Parse Metadata
			ParseMetadata(subtitle);

			yield return DisplayCurrentLine();
		}
		// Dissimulated dialogue line
		else
		{
			DataSkillCheck skillcheck = DialogueHelpers.GetSkillCheck(subtitle.dialogueEntry);
			if (skillcheck != null)
			{
				CharacterEntity actor = _SkillCheckActor;
				if (actor != null)
				{
				// Skillcheck display
					bool skillCheckSuccessful = skillcheck.SkillCheck(actor);
					actor._SavedData.Statistics.SkillCheckCount++;
					if (skillCheckSuccessful)
					{
						actor._SavedData.Statistics.SkillCheckSucceededCount++;
					}
					_autoSelectedResponseId = skillCheckSuccessful ? 1 : 0;

					if (actor != null)
					{
						_skillCheckDisplay.Setup(actor, skillcheck, skillCheckSuccessful);
					}

					_preventInput = false;
					yield return _skillCheckDisplay.Display(true);
					// The pause scales with the effect speed setting; for example, a multiplier of
					// 2 gives 0.6 seconds.
					yield return new WaitForSeconds(1.2f / TPSingleton<SettingsManager>.Get(false)._DLE_SpeedMult);
				}
				else
				{
					// With no actor, the check counts as failed, which selects response 0.
					TPDebug.LogError("Trying to display a skillcheck, but there is no actor to get skills from! Skipping it, and acting as if it was FAILED.", this);
					_autoSelectedResponseId = 0;
				}
			}
		}

		if (TPSingleton<CharactersManager>.Get(false)._NeedFinalizingDeaths)
		{
			DialogueManager.Instance.StopConversation();
		}
		else
		{
			// Tells the Dialogue System to advance to the next entry or response menu.
			DialogueManager.Instance.SendMessage("OnConversationContinue");
		}
	}
	
	public void OnConversationResponseMenu(Response[] responses)
	{
		if (_extendedDebug.Logs)
		{
			TPDebug.Log("OnConversationResponseMenu " + responses.Length, null);
		}

		// The preset response is used only when its index exists. For example, an id of 1 with a
		// single response falls through to the normal menu.
		if (_autoSelectedResponseId != -1 && _autoSelectedResponseId < responses.Length)
		{
			OnReponseSelected(responses[_autoSelectedResponseId]);
		}
		else
		{
			StartCoroutine(OnConversationResponseMenuAsCoroutine(responses));
		}
	}

	IEnumerator OnConversationResponseMenuAsCoroutine(Response[] responses)
	{
		DisplayClickToContinueFeedback(false);
		PrepareChoices(responses);
		yield return DisplayReponses();
	}

	// Unused Methods callbacks
	#region UnusedMethods

	public void Open() { }

	public void Close() { }

	public void ShowSubtitle(Subtitle subtitle) { }

	public void HideSubtitle(Subtitle subtitle) { }

	public void ShowResponses(Subtitle subtitle, Response[] responses, float timeout) { }

	public void HideResponses() { }

	public void ShowQTEIndicator(int index) { }

	public void HideQTEIndicator(int index) { }

	public void ShowAlert(string message, float duration) { }

	public void HideAlert() { }

	#endregion

	#endregion

	#region Debug

	/// <summary>
	/// D without Shift starts the debug conversation (title first, else id) while hidden, and stops
	/// the running one while visible. Shift+T toggles subtitle decorations: other children of the
	/// text box are deactivated, while the two labels are only disabled.
	/// </summary>
	protected override void DebugInputs()
	{
		base.DebugInputs();

		// Toggle dialogue
		if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.D))
		{
			if (!_Visible)
			{
				if (!string.IsNullOrEmpty(CustomDebug.DialogueToStartTitle))
				{
					CharacterEntity actor = TPSingleton<CharactersManager>.Get(false).GetCharacter(CustomDebug.CurrentActorId, false);
					StartDialogue(CustomDebug.DialogueToStartTitle, actor);
				}
				else
				{
					string dialogueTitle = DialogueHelpers.GetConversationTitleFromId(CustomDebug.DialogueToStartId);
					if (!string.IsNullOrEmpty(dialogueTitle))
					{
						CharacterEntity actor = TPSingleton<CharactersManager>.Get(false).GetCharacter(CustomDebug.CurrentActorId, false);
						StartDialogue(dialogueTitle, actor);
					}
					else
					{
						TPDebug.LogError("Couldn't find a conversation for id " + CustomDebug.DialogueToStartId, this);
					}
				}
			}
			else
			{
				DialogueManager.Instance.StopConversation();
			}
		}

		// Toggles Text
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.T))
		{
			CustomDebug.HideSubtitle = !CustomDebug.HideSubtitle;
			foreach (Transform child in _textContainerAnim.transform)
			{
				if (child != _textLbl.transform && child != _clickToContinueLbl.transform)
				{
					child.gameObject.SetActive(!CustomDebug.HideSubtitle);
				}
			}
			_clickToContinueLbl.enabled = !CustomDebug.HideSubtitle;
			_textLbl.enabled = !CustomDebug.HideSubtitle;
		}
	}

	/// <summary>
	/// Only executes the debug effect list on the debug actor; it does not call StartDialogue.
	/// </summary>
	[ContextMenu("StartDialogueWithEffectList")]
	void StartDialDebug()
	{
		DataUsableItemEffectList effectList = DataLookup.GetEffectsList(CustomDebug.EffectListId);
		if (effectList == null)
		{
			TPDebug.LogError("Dialogue effect list " + CustomDebug.EffectListId + " doesn't exists", null);
			return;
		}

		CharacterEntity actor = TPSingleton<CharactersManager>.Get(false).GetCharacter(CustomDebug.CurrentActorId, false);
		effectList.Execute(new List<CharacterEntity> { actor });

		TPDebug.Log("--Debug Command-- Start Dialogue", this);
	}

	#endregion
}
