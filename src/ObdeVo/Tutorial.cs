/*
 * Builds the tutorial as steps chained through game flags. Each step enters when its entry
 * condition turns true, usually a single flag. It exits when its out condition is met or, if it
 * has none, when the entry condition turns false again. On exit it sets flags that open later
 * steps, until MISC_Tutorial_Finished is raised. The call order is constructor, Init, then
 * StartTuto; OnDestroy removes what Init subscribed. Separately, the class tracks which info flags
 * have been seen, restores them with Load and returns them for saving through GetSavedData.
 */
using System.Collections.Generic;

namespace ObdeVo
{
	public class Tutorial
	{
		/// <summary>
		/// Step with no entry condition that is never subscribed; StartTuto only applies its out
		/// flag changes. It is set to null whenever the tutorial must not restart.
		/// </summary>
		protected TutorialStep _initialStep;
		/// <summary>
		/// All other steps, in the order they are initialized and destroyed.
		/// </summary>
		protected List<TutorialStep> _steps;

		// Game flags
		protected GameFlag _disableNextFlag;
		/// <summary>
		/// Info flags set to true for a new game; GetSavedData records one as seen when it is found
		/// false.
		/// </summary>
		protected List<string> _infoGameFlagsIDs;
		/// <summary>
		/// Ids recorded as seen, persisted through GetSavedData and Load.
		/// </summary>
		protected List<string> _alreadySeeninfosGameFlagsIds;

		/// <summary>
		/// Builds the step graph only; nothing is subscribed until Init. A single-flag step without
		/// an out condition finishes when that flag is cleared elsewhere. For example, the initial
		/// step sets MISC_Tutorial_LightFire, which enters the first list step, and when that flag
		/// turns false again the step's exit sets MISC_Tutorial_BoilWater. A step with an out
		/// condition leaves as soon as that condition holds, even at entry. The two compound steps
		/// around MISC_Tutorial_ClickOnNext are exact opposites, so next stays disabled until all
		/// five placement flags are set and is enabled once they are.
		/// </summary>
		public Tutorial()
		{
			// Steps init

			// Tuto start
			_initialStep = Step((DataCondition)null).AddOutFlagChange("MISC_Tutorial_DisableNext")
				.AddOutFlagChange("MISC_BlockCampEntitiesConditionPopup", true)
				.AddOutFlagChange("MISC_Tutorial_LightFire", true)
				.AddOutFlagChange("MISC_Tutorial_DisplayCharacterSheetTuto", true)
				.AddOutFlagChange("MISC_Tutorial_ConditionPopup", false)
				.AddOutFlagChange("MISC_Tutorial_MorningDayOne", true)
				.AddOutFlagChange("MISC_Tutorial_Introduction", true);

			// Light fire
			_steps = new List<TutorialStep>
			{
				Step("MISC_Tutorial_LightFire").AddOutFlagChange("MISC_Tutorial_BoilWater", true),
				Step("MISC_Tutorial_BoilWater").AddOutFlagChange("MISC_Tutorial_OpenWaterFirePopup", false).AddOutFlagChange("MISC_Tutorial_CloseWaterFirePopup", true),
				Step("MISC_Tutorial_CloseWaterFirePopup").AddOutFlagChange("MISC_Tutorial_WaterFirePopupTutoFinished", true),

				// Introduction
				Step("MISC_Tutorial_Introduction").SetOutCondition(DataCondition.Item("Wood", 6, TPHelpers.E_GenericComparison.LessEqual))
					.AddOutFlagChange("MISC_Tutorial_BlockWaterFirePopupAndConditionPopup", true),
				// Block water fire popup and elements condition popup
				Step("MISC_Tutorial_BlockWaterFirePopupAndConditionPopup")
					.SetOutCondition(DataCondition.Not(DataCondition.Flag("MISC_Tutorial_MorningDayOne")))
					.AddOutFlagChange("MISC_Tutorial_BlockWaterFirePopupAndConditionPopup", false),

				// Open elements condition popup
				Step("MISC_Tutorial_Introduction").AddOutFlagChange("MISC_Tutorial_WaterFire", true),
				// Open fire pot popup
				Step("MISC_Tutorial_WaterFire").AddOutFlagChange("MISC_Tutorial_OpenWaterFirePopup", true),
				Step("MISC_Tutorial_OpenWaterFirePopup")
					.SetOutCondition(DataCondition.Flag("MISC_Tutorial_WaterFirePopupTutoFinished"))
					.AddOutFlagChange("MISC_Tutorial_OpenWaterFirePopup", false)
					.AddOutFlagChange("MISC_Tutorial_GoToShipwreck", true),
				// Click on expand sidebar
				Step("MISC_Tutorial_GoToShipwreck").AddInFlagChange("MISC_Tutorial_ExpandSideBar", true),
				Step("MISC_Tutorial_ExpandSideBar")
					.SetOutCondition(DataCondition.And(DataCondition.Flag("MISC_CampRoom_CurrentScreen_0"), DataCondition.Flag("MISC_CharacterSideBar_Displayed")))
					.AddOutFlagChange("MISC_Tutorial_ExpandSideBar", false)
					.AddOutFlagChange("MISC_Tutorial_DragMoiraToShipwreck", true),
				// Drag Moira to shipwreck
				Step("MISC_Tutorial_DragMoiraToShipwreck")
					.SetOutCondition(DataCondition.Flag("MISC_Tutorial_MoiraInShipwreck"))
					.AddOutFlagChange("MISC_Tutorial_DragMoiraToShipwreck", false)
					.AddOutFlagChange("MISC_Tutorial_GoToShipwreck", false)
					.AddOutFlagChange("MISC_Tutorial_GoToWaterRation", true),
				// Water ration
				Step("MISC_Tutorial_GoToWaterRation").AddInFlagChange("MISC_Tutorial_DragBlodeuweddToWaterRation", true),
				Step("MISC_Tutorial_DragBlodeuweddToWaterRation")
					.SetOutCondition(DataCondition.Flag("MISC_Tutorial_BlodeuweddInWaterRation"))
					.AddOutFlagChange("MISC_Tutorial_DragBlodeuweddToWaterRation", false)
					.AddOutFlagChange("MISC_Tutorial_GoToWaterRation", false)
					.AddOutFlagChange("MISC_Tutorial_GoToWorkshop", true),
				// Workshop
				Step("MISC_Tutorial_GoToWorkshop").AddInFlagChange("MISC_Tutorial_DragEirikToWorkshop", true),
				Step("MISC_Tutorial_DragEirikToWorkshop")
					.SetOutCondition(DataCondition.Flag("MISC_Tutorial_EirikInWorkshop"))
					.AddOutFlagChange("MISC_Tutorial_DragEirikToWorkshop", false)
					.AddOutFlagChange("MISC_Tutorial_OpenCraftPopup", true),
				// Sawmill
				Step("MISC_Tutorial_OpenCraftPopup")
					.SetOutCondition(DataCondition.Flag("MISC_SawmillSelected"))
					.AddOutFlagChange("MISC_Tutorial_OpenCraftPopup", false)
					.AddOutFlagChange("MISC_Tutorial_GoToWorkshop", false)
					.AddOutFlagChange("MISC_BlockCampEntitiesConditionPopup", false)
					.AddOutFlagChange("MISC_Tutorial_OpenCampConditionPopup", true),
				// Close camp elements condition popup
				Step("MISC_Tutorial_OpenCampConditionPopup").AddInFlagChange("MISC_Tutorial_ConditionPopup", true).AddOutFlagChange("MISC_Tutorial_CloseCampConditionPopup", true),
				Step("MISC_Tutorial_CloseCampConditionPopup").AddOutFlagChange("MISC_Tutorial_GoToExplorationCamp", true),
				// Exploration camp
				Step("MISC_Tutorial_GoToExplorationCamp").AddInFlagChange("MISC_Tutorial_DragKariToExplorationCamp", true),
				Step("MISC_Tutorial_DragKariToExplorationCamp")
					.SetOutCondition(DataCondition.Flag("MISC_Tutorial_KariInExplorationCamp"))
					.AddOutFlagChange("MISC_Tutorial_DragKariToExplorationCamp", false)
					.AddOutFlagChange("MISC_Tutorial_GoToExplorationCamp", false)
					.AddOutFlagChange("MISC_Tutorial_ClickOnNext", true),
				// Disable next button
				Step(DataCondition.And(
					DataCondition.Flag("MISC_Tutorial_ClickOnNext"),
					DataCondition.Not(DataCondition.And(				// If one of the flags not enable we must block the next button
						DataCondition.Flag("MISC_Tutorial_MoiraInShipwreck"),
						DataCondition.Flag("MISC_Tutorial_BlodeuweddInWaterRation"),
						DataCondition.Flag("MISC_Tutorial_EirikInWorkshop"),
						DataCondition.Flag("MISC_Tutorial_KariInExplorationCamp"),
						DataCondition.Flag("MISC_SawmillSelected")))))
					.AddInFlagChange("MISC_Tutorial_DisableNext", true),
				// Enable next button
				Step(DataCondition.And(
					DataCondition.Flag("MISC_Tutorial_ClickOnNext"),
					DataCondition.And(				// If all flags are enabled we can enable the next button
						DataCondition.Flag("MISC_Tutorial_MoiraInShipwreck"),
						DataCondition.Flag("MISC_Tutorial_BlodeuweddInWaterRation"),
						DataCondition.Flag("MISC_Tutorial_EirikInWorkshop"),
						DataCondition.Flag("MISC_Tutorial_KariInExplorationCamp"),
						DataCondition.Flag("MISC_SawmillSelected"))))
					.AddInFlagChange("MISC_Tutorial_DisableNext", false),
				// Advance time
				Step("MISC_Tutorial_ClickOnNext").AddOutFlagChange("MISC_EnableOneRoundExploration", true).AddOutFlagChange("MISC_Tutorial_WaitTransitionEnd", true),
				Step("MISC_Tutorial_WaitTransitionEnd")
					.AddOutFlagChange("MISC_Tutorial_MorningDayOne", false)
					.AddOutFlagChange("MISC_EnableOneRoundExploration", false)
					.AddOutFlagChange("MISC_Tutorial_DisableNext", true)
					.AddOutFlagChange("MISC_Tutorial_UseItem", true)
					.AddOutFlagChange("MISC_Tutorial_OpenMap", true),
				// Subway
				Step("MISC_Tutorial_OpenMap").AddInFlagChange("MISC_Tutorial_VisitRoom", true),
				Step("MISC_Tutorial_VisitRoom").AddOutFlagChange("MISC_Tutorial_OpenMap", false).AddOutFlagChange("MISC_Tutorial_DisplayRoomTuto", true).AddOutFlagChange("MISC_Tutorial_GoBackToCamp", true),
				// Use Item
				Step("MISC_Tutorial_GoBackToCamp").AddOutFlagChange("MISC_Tutorial_DisplayRoomTuto", false).AddOutFlagChange("MISC_Tutorial_OpenUseItemPopup", true),
				Step("MISC_Tutorial_OpenUseItemPopup")
					.SetOutCondition(DataCondition.Not(DataCondition.Flag("MISC_Tutorial_UseItem")))
					.AddOutFlagChange("MISC_Tutorial_OpenUseItemPopup", false).AddOutFlagChange("MISC_Tutorial_WaitForUseItemTutoFinished", true),
				Step("MISC_Tutorial_WaitForUseItemTutoFinished").SetOutCondition(DataCondition.Flag("MISC_Tutorial_UseItemTutoFinished")).AddOutFlagChange("MISC_Tutorial_WaitForUseItemTutoFinished", false).AddOutFlagChange("MISC_Tutorial_OpenCharacterSheet", true),
				Step("MISC_Tutorial_UseItem").AddOutFlagChange("MISC_Tutorial_CloseUseItemPopup", true),
				Step("MISC_Tutorial_CloseUseItemPopup").AddOutFlagChange("MISC_Tutorial_UseItemTutoFinished", true),
				// Character sheet
				Step("MISC_Tutorial_OpenCharacterSheet").SetOutCondition(DataCondition.Not(DataCondition.Flag("MISC_Tutorial_DisplayCharacterSheetTuto"))).AddOutFlagChange("MISC_Tutorial_OpenCharacterSheet", false).AddOutFlagChange("MISC_Tutorial_PartOneEnd", true),
				Step("MISC_Tutorial_PartOneEnd").AddOutFlagChange("MISC_Tutorial_ClickOnNext2", true),
				// Next day
				Step("MISC_Tutorial_ClickOnNext2").AddInFlagChange("MISC_Tutorial_DisableNext", false).AddOutFlagChange("MISC_Tutorial_DisableNext", true).AddOutFlagChange("MISC_Tutorial_WaitForEndOfDay", true),
				Step("MISC_Tutorial_WaitForEndOfDay").AddOutFlagChange("MISC_Tutorial_DisplayDayEndTuto", true),
				Step("MISC_Tutorial_DisplayDayEndTuto").AddOutFlagChange("MISC_Tutorial_EndDay", true),
				// Fight tuto
				Step("MISC_Tutorial_EndDay").AddInFlagChange("MISC_Tutorial_DisableNext", false).AddOutFlagChange("MISC_Tutorial_WaitForShareTheWaterPopup", true),
				Step("MISC_Tutorial_WaitForShareTheWaterPopup").AddOutFlagChange("MISC_Tutorial_DisplayShareTheWaterTuto", true),
				Step("MISC_Tutorial_DisplayShareTheWaterTuto").AddOutFlagChange("MISC_Tutorial_WaitForShareTheFoodPopup", true),
				Step("MISC_Tutorial_WaitForShareTheFoodPopup").AddOutFlagChange("MISC_Tutorial_DisplayShareTheFoodTuto", true),
				Step("MISC_Tutorial_DisplayShareTheFoodTuto").AddOutFlagChange("MISC_Tutorial_WaitingForFight", true),
				Step("MISC_Tutorial_WaitingForFight").AddOutFlagChange("MISC_Tutorial_DisplayFightTuto1", true),
				Step("MISC_Tutorial_DisplayFightTuto1").AddOutFlagChange("MISC_Tutorial_DisplayFightTuto2", true),
				Step("MISC_Tutorial_DisplayFightTuto2").AddOutFlagChange("MISC_Tutorial_FightTutoFinished", true).AddOutFlagChange("MISC_Tutorial_Finished", true)
			};

			// Infos game flags
			_infoGameFlagsIDs = new List<string>
			{
				"MISC_Info_CharacterSheetStates",
				"MISC_Info_CharacterSheetSkills",
				"MISC_Info_CharacterSheetSkillsCategory",
				"MISC_Info_ConditionPopup",
				"MISC_Info_AttritionPopup",
				"MISC_Info_Garden",
				"MISC_Info_Garden_Evolution",
				"MISC_Info_Pens",
				"MISC_Info_Pens_Evolution"
			};
			// Starts empty; Load replaces it with the saved list.
			_alreadySeeninfosGameFlagsIds = new List<string>();
		}

		/// <summary>
		/// Init tutorial
		/// </summary>
		/// <param name="skipTuto">Is tutorial skipped</param>
		/// <param name="loaded">Is the game launched from new game, or was loaded?</param>
		public void Init(bool skipTuto, bool loaded)
		{
			// Skip tuto
			if (skipTuto && !loaded)
			{
				// Skipping on a new game: StartTuto now does nothing, and the steps are never
				// initialized or subscribed.
				_initialStep = null;

				// A missing flag is skipped.
				GameFlag destroyAllFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_DestroyAll");
				if (destroyAllFlag != null)
				{
					destroyAllFlag.value = true;
				}
			}
			else
			{
				// Init steps
				for (int i = 0, countI = _steps.Count; i < countI; i++)
				{
					// Subscribes each step to its conditions. A step whose entry condition already
					// holds, as after loading, is marked inside without reapplying its entry
					// flags.
					_steps[i].Init();
				}

				// Events
				_disableNextFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_DisableNext");
				if (_disableNextFlag != null)
				{
					_disableNextFlag.ValueChanged += OnDisableNextFlagChanged;

					// Applied once right away so the buttons match the current, possibly loaded,
					// value.
					OnDisableNextFlagChanged(_disableNextFlag.value);
				}

				// Loaded tutorial
				if (loaded)
				{
					// A loaded game resumes from its saved flags, so the initial step must not
					// replay its flag changes.
					_initialStep = null;

					// Destroy all not seen tutorial elements
					GameFlag tutoFinishedFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_Finished");
					// DestroyAll is raised only when the saved tutorial had already finished.
					if (tutoFinishedFlag != null && tutoFinishedFlag.value)
					{
						GameFlag destroyAllFlag = TPSingleton<GameFlags>.Get(false).GetFlag("MISC_Tutorial_DestroyAll");
						if (destroyAllFlag != null)
						{
							destroyAllFlag.value = true;
						}
					}
				}
				else
				{
					// Init game flags
					for (int i = 0, countI = _infoGameFlagsIDs.Count; i < countI; i++)
					{
						// New game only; a loaded game keeps its saved values for these flags.
						GameFlag gameFlag = TPSingleton<GameFlags>.Get(false).GetFlag(_infoGameFlagsIDs[i]);
						if (gameFlag != null)
						{
							gameFlag.value = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Launches tutorial
		/// </summary>
		public void StartTuto()
		{
			// Launch tuto
			if (_initialStep != null)
			{
				// Applies the initial step's out flags once. These flags enter the first steps,
				// which only react if Init has already subscribed them.
				_initialStep.StepOutside();
			}
		}

		/// <summary>
		/// Loaded tutorial game flags
		/// </summary>
		/// <param name="alreadySeeninfosGameFlagsIds">Already seen infos</param>
		public void Load(List<string> alreadySeeninfosGameFlagsIds)
		{
			// Keeps the caller's list, so later GetSavedData calls add to that same list.
			_alreadySeeninfosGameFlagsIds = alreadySeeninfosGameFlagsIds;

			// Add missing flags
			for (int i = 0, countI = _alreadySeeninfosGameFlagsIds.Count; i < countI; i++)
			{
				// Each seen id missing from the loaded flag values is added as false, the value
				// GetSavedData counts as seen. Ids already present keep their loaded value.
				if (!TPSingleton<GameFlags>.Get(false).LoadedFlagValues.ContainsKey(_alreadySeeninfosGameFlagsIds[i]))
				{
					TPSingleton<GameFlags>.Get(false).LoadedFlagValues.Add(_alreadySeeninfosGameFlagsIds[i], false);
				}
			}
		}

		/// <summary>
		/// Returns already seen infoGameFlags
		/// </summary>
		/// <returns>Returns already seen infoGameFlags</returns>
		public List<string> GetSavedData()
		{
			// Adds each info flag that is now false and not yet listed. If MISC_Info_Garden is
			// false, it is added once and stays listed even if the flag later turns true.
			for (int i = 0, countI = _infoGameFlagsIDs.Count; i < countI; i++)
			{
				GameFlag game = TPSingleton<GameFlags>.Get(false).GetFlag(_infoGameFlagsIDs[i]);
				if (game != null && !game.value && !_alreadySeeninfosGameFlagsIds.Contains(_infoGameFlagsIDs[i]))
				{
					_alreadySeeninfosGameFlagsIds.Add(_infoGameFlagsIDs[i]);
				}
			}

			// Returns the live list, not a copy.
			return _alreadySeeninfosGameFlagsIds;
		}
		#region Getter / Setters
		public bool _DisableNext
		{
			// False when Init found no flag, as on the skip path.
			get { return _disableNextFlag == null ? false : _disableNextFlag.value; }
		}
		#endregion

		/// <summary>
		/// Data destruction
		/// </summary>
		public void OnDestroy()
		{
			// Undoes the Init subscriptions. Removing a handler that was never added has no
			// effect, which covers the skip path.
			if (_disableNextFlag != null)
			{
				_disableNextFlag.ValueChanged -= OnDisableNextFlagChanged;
			}
			
			for (int i = 0, countI = _steps.Count; i < countI; i++)
			{
				_steps[i].OnDestroy();
			}
		}

		#region Events
		/// <summary>
		/// Disable next button event
		/// </summary>
		/// <param name="value">Disable next button</param>
		public void OnDisableNextFlagChanged(bool value)
		{
			// Both buttons take the inverse of the flag, so disabling next also disables end day.
			TPSingleton<Logic>.Get(false).ButtonsRef.AdvanceTimeBtn.isEnabled = !value;
			TPSingleton<Logic>.Get(false).ButtonsRef.EndDayBtn.isEnabled = !value;
		}
		#endregion

		/// <summary>
		/// Create a step with a flag
		/// </summary>
		/// <param name="flagID">Flag ID</param>
		public static TutorialStep Step(string flagID)
		{
			// Shorthand for a step entered when the given flag turns true.
			return new TutorialStep(DataCondition.Flag(flagID));
		}

		/// <summary>
		/// Create a step with a condition
		/// </summary>
		/// <param name="condition">Condition</param>
		public static TutorialStep Step(DataCondition condition)
		{
			// The initial step calls this with a cast null, because a bare null would match both
			// overloads.
			return new TutorialStep(condition);
		}
	}
}
