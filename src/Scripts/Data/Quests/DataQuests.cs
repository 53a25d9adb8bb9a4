/*
 * Holds the game's fixed quest catalogue as a static list of categories. Each category groups
 * quests that carry a display condition list and a validation condition list built from named
 * flags. The static constructor fills the list before any member is first used, so Init can walk
 * it straight away. Init initialises each category and hooks its QuestChanged event, and Clear
 * undoes both. In between, every category change is relayed through one static QuestChanged event
 * whose arguments already name the category, so listeners subscribe once here rather than once per
 * category.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


namespace ObdeVo
{
    /// <summary>
    /// Static, so the catalogue, its categories and the QuestChanged subscribers are shared by the
    /// whole game.
    /// </summary>
    public static class DataQuests
    {
        #region Events

        /// <summary>
        /// Payload sent to QuestChanged listeners, bundling the category, a category validation
        /// flag, the quest and the quest's own change arguments so one handler sees all four.
        /// </summary>
        [System.Serializable]
        public class QuestChangedEventArgs
        {
            /// <summary>
            /// All four fields are readonly and set only by the constructor, so no listener can
            /// reassign them while the payload passes along.
            /// </summary>
            public readonly DataQuestCategory QuestCategory;
            public readonly bool CategoryValidated;
            public readonly DataQuest Quest;
            /// <summary>
            /// Nested arguments from DataQuest, passed through unchanged so listeners can inspect
            /// what changed on the quest itself.
            /// </summary>
            public readonly DataQuest.ChangedEventArgs ChangedEventArgs;

            public QuestChangedEventArgs(DataQuestCategory questCategory, bool categoryValidated, DataQuest quest, DataQuest.ChangedEventArgs changedEventArgs)
            {
                this.QuestCategory = questCategory;
                this.CategoryValidated = categoryValidated;
                this.Quest = quest;
                this.ChangedEventArgs = changedEventArgs;
            }
        }
        /// <summary>
        /// One aggregate event for every category; it stays null until something subscribes, which
        /// is why OnQuestChanged checks it before raising.
        /// </summary>
        public static event UnityAction<QuestChangedEventArgs> QuestChanged;

        #endregion

        #region Public & Accessors

        /// <summary>
        /// Returns the shared list itself, not a copy, so adding or removing entries through it
        /// changes what Init and Clear walk.
        /// </summary>
        public static List<DataQuestCategory> _QuestCategories { get { return _questCategories; } }

        /// <summary>
        /// Each call adds one more subscription per category, so a second call without an
        /// intervening Clear relays every change twice.
        /// </summary>
        public static void Init()
        {
            for (int i = 0; i < _QuestCategories.Count; i++)
            {
                // The category is initialised before the handler is attached, so a change it
                // raises during its own Init is not relayed to QuestChanged.
                _QuestCategories[i].Init();
                _QuestCategories[i].QuestChanged += OnQuestChanged;
            }
        }
        /// <summary>
        /// Reverses Init in the opposite order: the handler is detached first, so nothing a
        /// category raises while clearing is relayed; detaching a handler that was never attached
        /// has no effect in C#.
        /// </summary>
        public static void Clear()
        {
            for (int i = 0; i < _QuestCategories.Count; i++)
            {
                _QuestCategories[i].QuestChanged -= OnQuestChanged;
                _QuestCategories[i].Clear();
            }
        }


        #endregion

        #region Protected & Private

        /// <summary>
        /// Assigned once by the static constructor; if that constructor throws, any later use of
        /// the type fails with a TypeInitializationException.
        /// </summary>
        private static List<DataQuestCategory> _questCategories;

        /// <summary>
        /// The sender is dropped because the args already carry the category; with no listeners
        /// nothing is raised.
        /// </summary>
        private static void OnQuestChanged(DataQuestCategory sender, QuestChangedEventArgs args)
        {
            if(QuestChanged != null) QuestChanged(args);
        }

        /// <summary>
        /// Shorthand used only by the table below; the params array keeps quests in exactly the
        /// order they are written.
        /// </summary>
        private static DataQuestCategory Category(string id, string spritename, string bgSpritename, params DataQuest[] quests)
        {
            return new DataQuestCategory(id, spritename, bgSpritename, quests);
        }
        /// <summary>
        /// The analytics flag defaults to false, though every entry in the table passes it
        /// explicitly.
        /// </summary>
        private static DataQuest Quest(string id, DataConditionList displaycondition, DataConditionList validateCondition, bool sendUnityAnalyticsEventIfValidated = false)
        {
            return new DataQuest(id, displaycondition, validateCondition, sendUnityAnalyticsEventIfValidated);
        }

        #endregion

        #region Quests Constructor

        /// <summary>
        /// Quests within a category commonly chain, with one quest's validation flag serving as the
        /// next quest's display flag. For example, General1 is validated by QUEST_GENERAL-CAMP-2,
        /// which is exactly the flag that displays General2.
        /// </summary>
        static DataQuests()
        {
	        // Built in a local list and published only at the end, so _QuestCategories never
	        // exposes a half-filled catalogue.
	        List<DataQuestCategory> tempquestsList = new List<DataQuestCategory>();
            // General holds 21 quests. General1 to General14 form one chain over the CAMP flags,
            // ending at QUEST_GENERAL-CAMP-COMPLETE. General15 to General21 use the STEP flags:
            // General18 and General19 share a display flag, and General16 and General21 are both
            // validated by BJORN-DEAD. Only General21 asks for the analytics event.
            tempquestsList.Add(Category("General", "UI_CharacterPortrait_Small_Quest_Front", "UI_CharacterPortrait_Small_Eirik_Back",
				Quest("General1", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-1")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-2")), false),
				Quest("General2", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-2")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-3")), false),
				Quest("General3", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-3")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-4")), false),
				Quest("General4", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-4")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-5")), false),
				Quest("General5", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-5")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-6")), false),
				Quest("General6", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-6")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-7")), false),
				Quest("General7", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-7")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-8")), false),
				Quest("General8", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-8")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-9")), false),
				Quest("General9", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-9")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-10")), false),
				Quest("General10", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-10")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-11")), false),
				Quest("General11", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-11")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-12")), false),
				Quest("General12", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-12")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-13")), false),
				Quest("General13", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-13")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-14")), false),
				Quest("General14", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-14")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-CAMP-COMPLETE")), false),
				Quest("General15", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-1")), new DataConditionList(DataCondition.Flag("CAMP_ENTITY_ACTION_ShipWreckScavengeEmpty")), false),
				Quest("General16", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-2")), new DataConditionList(DataCondition.Flag("BJORN-DEAD")), false),
				Quest("General17", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-3")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-5")), false),
				Quest("General18", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-4")), new DataConditionList(DataCondition.Flag("FREYJA-MET")),false),
				Quest("General19", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-4")), new DataConditionList(DataCondition.Flag("MISC_FirstRecruit")),false),
				Quest("General20", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-5")), new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-6")),false),
				Quest("General21", new DataConditionList(DataCondition.Flag("QUEST_GENERAL-STEP-5")), new DataConditionList(DataCondition.Flag("BJORN-DEAD")),true)
			));
            // Gwendolen holds 9 quests. Gwendolen2, 3 and 4 share one display flag, and each is
            // validated by its own objective flag. Gwendolen5 is displayed from a list of those
            // same three objective flags. Gwendolen1 and Gwendolen8 both validate on
            // QUEST_GWENDOLEN-STEP-6, and only Gwendolen1 sends the analytics event.
            tempquestsList.Add(Category("Gwendolen", "UI_CharacterPortrait_Small_Gwendolen_Front", "UI_CharacterPortrait_Small_Bosses_Back",
				Quest("Gwendolen1", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-6")), true),
				Quest("Gwendolen2", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-2")), new DataConditionList(DataCondition.Flag("GWENDOLEN-OBJ-1")), false),
				Quest("Gwendolen3", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-2")), new DataConditionList(DataCondition.Flag("GWENDOLEN-OBJ-2")), false),
				Quest("Gwendolen4", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-2")), new DataConditionList(DataCondition.Flag("GWENDOLEN-OBJ-3")), false),
				Quest("Gwendolen5", new DataConditionList(DataCondition.Flag("GWENDOLEN-OBJ-1"), DataCondition.Flag("GWENDOLEN-OBJ-2"), DataCondition.Flag("GWENDOLEN-OBJ-3")), new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-3")), false),
				Quest("Gwendolen6", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-3")), new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-4")), false),
				Quest("Gwendolen7", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-4")), new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-5")), false),
				Quest("Gwendolen8", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-5")), new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-6")), false),
				Quest("Gwendolen9", new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-7")), new DataConditionList(DataCondition.Flag("QUEST_GWENDOLEN-STEP-1")), false)
			));
            // Egill holds 5 quests. Egill3 and Egill4 share the EGILL-WITCH-TALK display flag.
            // Egill2 and Egill5 both validate on QUEST_EGILL-STEP-3, and only Egill2 sends the
            // analytics event.
            tempquestsList.Add(Category("Egill", "UI_CharacterPortrait_Small_Egill_Front", "UI_CharacterPortrait_Small_Bosses_Back",
                Quest("Egill1", new DataConditionList(DataCondition.Flag("EGILL-MET")), new DataConditionList(DataCondition.Flag("QUEST_EGILL-STEP-1")), false),
				Quest("Egill2", new DataConditionList(DataCondition.Flag("QUEST_EGILL-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_EGILL-STEP-3")), true),
				Quest("Egill3", new DataConditionList(DataCondition.Flag("EGILL-WITCH-TALK")), new DataConditionList(DataCondition.Flag("EGILL-OBJ-1")), false),
				Quest("Egill4", new DataConditionList(DataCondition.Flag("EGILL-WITCH-TALK")), new DataConditionList(DataCondition.Flag("EGILL-OBJ-2")), false),
				Quest("Egill5", new DataConditionList(DataCondition.Flag("QUEST_EGILL-STEP-2")), new DataConditionList(DataCondition.Flag("QUEST_EGILL-STEP-3")), false)
			));
            // Njall holds 10 quests. Njall5 to Njall9 all display on QUEST_NJALL-STEP-3, and each
            // is validated by a different insult flag. Njall1 and Njall4 both validate on
            // QUEST_NJALL-STEP-4, and Njall1 alone sends the analytics event.
            tempquestsList.Add(Category("Njall", "UI_CharacterPortrait_Small_Njall_Front", "UI_CharacterPortrait_Small_Bosses_Back",
				Quest("Njall1", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-4")), true),
				Quest("Njall2", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-2")),false),
				Quest("Njall3", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-2")), new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), false),
				Quest("Njall4", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-4")), false),
				Quest("Njall5", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), new DataConditionList(DataCondition.Flag("NJALL-INSULT-1")), false),
				Quest("Njall6", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), new DataConditionList(DataCondition.Flag("NJALL-INSULT-2")), false),
				Quest("Njall7", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), new DataConditionList(DataCondition.Flag("NJALL-INSULT-3")), false),
				Quest("Njall8", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), new DataConditionList(DataCondition.Flag("NJALL-INSULT-4")), false),
				Quest("Njall9", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-3")), new DataConditionList(DataCondition.Flag("NJALL-INSULT-5")), false),
				Quest("Njall10", new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-5")), new DataConditionList(DataCondition.Flag("QUEST_NJALL-STEP-1")), false)
			));
            // Grim holds 7 quests. Grim4 and Grim5 share a display flag; Grim4 validates on
            // QUEST_GRIM-STEP-6 directly, while Grim5 and Grim6 reach that flag over two steps.
            // Grim4 alone sends the analytics event.
            tempquestsList.Add(Category("Grim", "UI_CharacterPortrait_Small_Grim_Front", "UI_CharacterPortrait_Small_Bosses_Back",
                Quest("Grim1", new DataConditionList(DataCondition.Flag("GRIM-MET")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-1")), false),
				Quest("Grim2", new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-2")), false),
				Quest("Grim3", new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-3")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-4")), false),
				Quest("Grim4", new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-4")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-6")), true),
				Quest("Grim5", new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-4")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-5")), false),
				Quest("Grim6", new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-5")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-6")), false),
				Quest("Grim7", new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-7")), new DataConditionList(DataCondition.Flag("QUEST_GRIM-STEP-3")), false)
			));
            // Elof holds 8 quests and none sends the analytics event. Elof1 validates on a list of
            // four flags named after the Egill, Njall, Grim and Gwendolen categories. Elof8 is
            // validated by ELOF-PLAN, the same flag that displays Elof1. Elof7 shares the
            // BJORN-DEAD validation flag with General16 and General21.
            tempquestsList.Add(Category("Elof", "UI_CharacterPortrait_Small_Elof_Front", "UI_CharacterPortrait_Small_Elof_Back",
                Quest("Elof1", new DataConditionList(DataCondition.Flag("ELOF-PLAN")), new DataConditionList(DataCondition.Flag("EGILL-QUEST-COMPLETE"), DataCondition.Flag("NJALL-QUEST-COMPLETE"), DataCondition.Flag("GRIM-QUEST-COMPLETE"), DataCondition.Flag("GWENDOLEN-QUEST-COMPLETE")), false),
				Quest("Elof2", new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-4")), false),
				Quest("Elof3", new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-2")), new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-3")), false),
				Quest("Elof4", new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-3")), new DataConditionList(DataCondition.Flag("ELOF-BLACKMAIL")), false),
				Quest("Elof5", new DataConditionList(DataCondition.Flag("ELOF-BLACKMAIL")), new DataConditionList(DataCondition.Flag("ELOF-QUEST-6")), false),
				Quest("Elof6", new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-4")), new DataConditionList(DataCondition.Flag("BJORN-POISON")),false),
				Quest("Elof7", new DataConditionList(DataCondition.Flag("SKULL-KEY")), new DataConditionList(DataCondition.Flag("BJORN-DEAD")), false),
				Quest("Elof8", new DataConditionList(DataCondition.Flag("QUEST_ELOF-STEP-5")), new DataConditionList(DataCondition.Flag("ELOF-PLAN")), false)
			));
            // Freyja holds 12 quests. Freyja12 sits between Freyja5 and Freyja6, so its place in
            // the params array does not follow its numeric suffix. Freyja12 validates on
            // QUEST_FREYJA-STEP-3, like Freyja5. Eight entries send the analytics event: Freyja3,
            // Freyja12 and Freyja6 to Freyja11.
            tempquestsList.Add(Category("Freyja", "UI_CharacterPortrait_Small_Freyja_Front", "UI_CharacterPortrait_Small_Freyja_Back",
                Quest("Freyja1", new DataConditionList(DataCondition.Flag("FREYJA-MET")), new DataConditionList(DataCondition.Flag("MISC_FreyjaTabletGet")), false),
				Quest("Freyja2", new DataConditionList(DataCondition.Flag("MISC_FreyjaTabletGet")), new DataConditionList(DataCondition.Flag("FreyjaTabletRead")), false),
				Quest("Freyja3", new DataConditionList(DataCondition.Flag("FreyjaTabletRead")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-1")), true),
				Quest("Freyja4", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-1")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-2")), false),
				Quest("Freyja5", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-2")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-3")), false),
				Quest("Freyja12", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-9")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-3")), true),
				Quest("Freyja6", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-3")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-4")), true),
				Quest("Freyja7", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-4")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-5")), true),
				Quest("Freyja8", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-5")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-6")), true),
				Quest("Freyja9", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-6")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-7")), true),
				Quest("Freyja10", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-7")), new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-8")), true),
				Quest("Freyja11", new DataConditionList(DataCondition.Flag("QUEST_FREYJA-STEP-8")), new DataConditionList(DataCondition.Flag("VOLCANO-DEAD")), true)
			));
            // Assigned last, so the field is set only after every category above was built without
            // throwing.
            _questCategories = tempquestsList;
        }

        #endregion
    }
}
