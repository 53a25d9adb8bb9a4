// The scenes outside the game proper: LoadingScreen, MainMenu, Intro, Credits (and the developer's TempLoadingMenu).
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static class MenuScenes
    {
        /// <summary>
        /// Length in seconds passed to the MovieTexture that Intro builds; it is read once per
        /// Intro build, so changing it later only affects the next build.
        /// </summary>
        public static float IntroMovieSeconds = 5f;
        /// <summary>
        /// Copied into the credits TimedEvent when Credits builds, so, like IntroMovieSeconds, a
        /// change only takes effect on the next Credits build.
        /// </summary>
        public static float CreditsRollSeconds = 20f;

        /// <summary>
        /// Maps each scene name to its builder. The names are lookup keys: Credits sets its
        /// _nextLevelId to "MainMenu", which must match the key given here.
        /// </summary>
        public static void Register()
        {
            EngineLoop.RegisterScene("LoadingScreen", LoadingScreen);
            EngineLoop.RegisterScene("MainMenu", MainMenu);
            EngineLoop.RegisterScene("Intro", Intro);
            EngineLoop.RegisterScene("Credits", Credits);
            EngineLoop.RegisterScene("TempLoadingMenu", TempLoadingMenu);
        }

        /// <summary>
        /// Builds the UI root and a root-level logic object, hands the logic its label, and ends
        /// with FillPlaceholders. Every builder below ends this way, once all its objects exist.
        /// </summary>
        public static void LoadingScreen()
        {
            var ui = UiRoot();
            var logic = Child<LoadingScreenLogic>(null, "LoadingScreenLogic");
            Set(logic, "_loadingLbl", Label(ui, "Loading", "Loading..."));
            FillPlaceholders(ui.scene);
        }

        public static void MainMenu()
        {
            PlatformScene.Build();   // the first scene: Steam and the build settings, kept across scenes
            var ui = UiRoot();
            var logic = Child<MenuLogic>(null, "MenuLogic");
            Child<MenuSaveManager>(null, "MenuSaveManager");
            // Uses the non-generic Child with the component type, then fetches the component. Each
            // Vector2 holds the two ends of a range in x and y: the DLE and battle-feedback pairs
            // span 0.5 to 2, and the sequence and scroll pairs span 0.1 to 1.
            var settings = Child(null, "SettingsManager", typeof(SettingsManager)).GetComponent<SettingsManager>();
            Set(settings, "_dleSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_battleFeedbacksSpeedMultRange", new Vector2(0.5f, 2f));
            Set(settings, "_sequenceSpeedMultRange", new Vector2(0.1f, 1f));
            Set(settings, "_scrollSpeedMultRange", new Vector2(0.1f, 1f));
            Child<DisplayManager>(null, "DisplayManager");
            Overlay(ui);
            // The difficulty data comes from GameAssets rather than from this scene, so the menu
            // and the game read the same asset.
            Set(logic, "_difficultySettings", GameAssets.Difficulty);

            // Title screen ("press any key") and the main panel it gives way to, with the studio and social links.
            var title = Child(ui, "TitleScreen", typeof(UIPanel));
            Label(title, "Title", "OBDEVO");
            Label(title, "PressAnyKey", "Press any key");
            var mainPanel = Animated(ui, "MainPanel");
            // The title's UIPanel becomes the inverse of the main panel's animator, which links
            // the two panels. Animated must have added the ShowHideAnimator, or GetComponent
            // returns null and this line throws.
            mainPanel.GetComponent<ShowHideAnimator>().inverse = title.GetComponent<UIPanel>();
            // The TPAnimatedDisplay is added to the same object after Animated has built it and is
            // kept by the logic as _mainPanelAnim.
            Set(logic, "_mainPanelAnim", mainPanel.AddComponent<TPAnimatedDisplay>());
            // Each Button call takes a parent, an object name, a caption, a target and a handler.
            // The handler is named by a string, so the compiler does not check it against
            // MenuLogic.
            Button(mainPanel, "Studio", "Lorvizo", logic, "OnLorvizoBtnClicked");
            Button(mainPanel, "Publisher", "Obnotra", logic, "OnObnotraBtnClicked");
            Button(mainPanel, "Facebook", "Facebook", logic, "OnFacebookBtnClicked");
            Button(mainPanel, "Discord", "Discord", logic, "OnDiscordBtnClicked");
            Button(mainPanel, "Twitter", "Twitter", logic, "OnTwitterBtnClicked");
            Button(mainPanel, "Instagram", "Instagram", logic, "OnInstagramBtnClicked");
            Button(mainPanel, "Website", "Website", logic, "OnWebsiteBtnClicked");
            // The button sits in its own holder object, and the logic keeps the holder rather than
            // the button as _buyGameHolder.
            var buy = Child(mainPanel, "BuyGame");
            Button(buy, "BuyGame", "Buy the game", logic, "OnBuyGameBtnClicked");
            Set(logic, "_buyGameHolder", buy);

            // Main page
            var main = Page<MainMenuMainPage>(ui, "MainPage");
            // Only the Continue button is stored on the page; the other four only have handlers.
            Set(main, "_continueBtn", Button(main.gameObject, "Continue", "Continue", main, "OnLoadGameButtonClicked"));
            Button(main.gameObject, "NewGame", "New game", main, "OnNewGameButtonClicked");
            Button(main.gameObject, "Options", "Options", main, "OnOptionsButtonClicked");
            Button(main.gameObject, "Credits", "Credits", main, "OnCreditsButtonClicked");
            Button(main.gameObject, "Quit", "Quit", main, "OnQuitButtonClicked");
            Set(logic, "_mainPage", main);

            // Profiles page: three profile slots (1 to 3)
            var profiles = Page<MainMenuProfilesPage>(ui, "ProfilesPage");
            Label(profiles.gameObject, "Header", "Choose a profile");
            // Builds three selectable slots numbered from 1. For example, i = 0 gives the object
            // "Slot1" with profile index 1. Being buttons, they share toggle group 1 and are wired
            // to OnValueChanged.
            var slots = new ProfileSlotBtn[3];
            for (int i = 0; i < slots.Length; i++) slots[i] = ProfileSlot(profiles.gameObject, "Slot" + (i + 1), i + 1, false);
            Set(profiles, "_profileSlotBtns", slots);
            var validate = Button(profiles.gameObject, "Validate", "Validate", profiles, "OnValidateButtonClicked");
            // Validate starts disabled when the scene is built.
            validate.isEnabled = false;
            Set(profiles, "_validateBtn", validate);
            Button(profiles.gameObject, "Back", "Back", profiles, "OnBackButtonClicked");
            Set(logic, "_profilesPage", profiles);

            // Difficulty page
            var difficulty = Page<MainMenuDifficultyPage>(ui, "DifficultyPage");
            Label(difficulty.gameObject, "Header", "Difficulty");
            var difficultyBtns = new System.Collections.Generic.List<DifficultyBtn>();
            // Builds three toggles named "Difficulty0" to "Difficulty2", all in toggle group 2.
            // Toggle gets no caption, target or handler here; instead each toggle's onChange is
            // wired by hand to the DifficultyBtn added on top of it, which carries the index d and
            // an empty name label.
            for (int d = 0; d < 3; d++)
            {
                var t = Toggle(difficulty.gameObject, "Difficulty" + d, null, null, null, 2);
                var btn = t.gameObject.AddComponent<DifficultyBtn>();
                Set(btn, "_difficultyIndex", d);
                Set(btn, "_nameLbl", Label(t.gameObject, "Name", ""));
                Wire(t.onChange, btn, "OnValueChanged");
                difficultyBtns.Add(btn);
            }
            Set(difficulty, "_difficultyBtns", difficultyBtns);
            Set(difficulty, "_ironManToggle", Toggle(difficulty.gameObject, "IronMan", "Iron Man", difficulty, "OnIronManValueChanged"));
            Set(difficulty, "_tutoToggle", Toggle(difficulty.gameObject, "Tutorial", "Tutorial", difficulty, "OnSkipTutoValueChanged"));
            Set(difficulty, "_skipIntroToggle", Toggle(difficulty.gameObject, "SkipIntro", "Skip intro", difficulty, "OnSkipIntroValueChanged"));
            Button(difficulty.gameObject, "Validate", "Start", difficulty, "OnValidateButtonClicked");
            Button(difficulty.gameObject, "Back", "Back", difficulty, "OnBackButtonClicked");
            Set(logic, "_difficultyPage", difficulty);

            // Save files page: the profile, its current save, and its checkpoints listed in a grid from a prefab
            var saves = Page<MainMenuSaveFilesPage>(ui, "SaveFilesPage");
            // Index 0 with notAButton true gives a display-only slot: toggle group 0 and no
            // onChange wiring. _currentSaveBtnb is the page's field name as spelled.
            Set(saves, "_profileBtn", ProfileSlot(saves.gameObject, "Profile", 0, true));
            Set(saves, "_currentSaveBtnb", SaveSlot(saves.gameObject, "CurrentSave", false));
            // The checkpoint list is a UIPanel with a UIScrollView; its UIGrid child stacks the
            // entries vertically.
            var scroll = Child(saves.gameObject, "Checkpoints", typeof(UIPanel), typeof(UIScrollView));
            Set(saves, "_checkpointsBtnsScrollView", scroll.GetComponent<UIScrollView>());
            var grid = Child<UIGrid>(scroll, "Grid");
            grid.arrangement = UIGrid.Arrangement.Vertical;
            Set(saves, "_checkpointsBtnsGrid", grid);
            // The checkpoint template comes from EngineLoop.CreateAsset rather than from the page,
            // so it uses the GameObject overload of SaveSlot. It is selectable (toggle group 3,
            // wired), and the page gets its GameObject as _saveFileBtnPrefab.
            var checkpoint = SaveSlot(EngineLoop.CreateAsset("Checkpoint"), false);
            Set(saves, "_saveFileBtnPrefab", checkpoint.gameObject);
            Set(saves, "_validateBtn", Button(saves.gameObject, "Validate", "Load", saves, "OnValidateButtonClicked"));
            Button(saves.gameObject, "Back", "Back", saves, "OnBackButtonClicked");
            Set(logic, "_saveFilesPage", saves);

            // Popups
            var name = Popup<NameYourProfilePopup>(ui, "NameYourProfilePopup");
            Label(name.gameObject, "Text", "Name your profile");
            // The input field is given the popup as its target, with two handlers:
            // ValidateInputField and the same OnValidateButtonClicked that the Validate button
            // calls.
            var input = Input(name.gameObject, "Name", name, "ValidateInputField", "OnValidateButtonClicked");
            Set(name, "_inputField", input);
            // The input's GameObject is the popup's SelectedUiComponent.
            name.SelectedUiComponent = input.gameObject;
            Set(name, "_validateButton", Button(name.gameObject, "Validate", "Validate", name, "OnValidateButtonClicked"));
            // Each popup's Cancel button calls the popup's own Hide.
            Button(name.gameObject, "Cancel", "Cancel", name, "Hide");
            Set(logic, "_nameYourProfilePopup", name);

            var overwrite = Popup<OverwriteProfilePopup>(ui, "OverwriteProfilePopup");
            Label(overwrite.gameObject, "Text", "Overwrite this profile? Its saves will be deleted.");
            // A display-only profile slot (index 0, group 0, not wired) inside the popup.
            Set(overwrite, "_slotBtn", ProfileSlot(overwrite.gameObject, "Profile", 0, true));
            Button(overwrite.gameObject, "Validate", "Overwrite", overwrite, "OnValidateButtonClicked");
            Button(overwrite.gameObject, "Cancel", "Cancel", overwrite, "Hide");
            Set(logic, "_overwriteProfilePopup", overwrite);

            var deleteSaves = Popup<DeleteSubsequentSavesPopup>(ui, "DeleteSubsequentSavesPopup");
            Label(deleteSaves.gameObject, "Text", "Load this checkpoint? The later saves will be deleted.");
            Set(deleteSaves, "_slotBtn", SaveSlot(deleteSaves.gameObject, "Checkpoint", true));
            Button(deleteSaves.gameObject, "Validate", "Load", deleteSaves, "OnValidateButtonClicked");
            Button(deleteSaves.gameObject, "Cancel", "Cancel", deleteSaves, "Hide");
            Set(logic, "_deleteSubsequentSavesPopup", deleteSaves);

            var quit = Popup<QuitPopup>(ui, "QuitPopup");
            Label(quit.gameObject, "Text", "Quit the game?");
            Button(quit.gameObject, "Validate", "Quit", quit, "OnValidateButtonClicked");
            Button(quit.gameObject, "Cancel", "Cancel", quit, "Hide");
            Set(logic, "_quitPopup", quit);

            // gameLogic is left at its null default here, so the popup's Main menu button gets a
            // null target in this scene.
            Set(logic, "_optionsPopup", OptionsPopup(ui));

            // As in the Game scene: the debug panel with the version label (MenuLogic shows it, the version red, in debug
            // mode: Pause) and the console (F2 in debug mode).
            logic.CustomDebug.DebugPanelGo = WorldScene.DebugPanel(ui);
            // The debug panel starts inactive once built.
            logic.CustomDebug.DebugPanelGo.SetActive(false);
            // Runs last, after the debug panel and every page and popup exist.
            FillPlaceholders(ui.scene);
        }

        // The options popup, the same in the menu and in the game.
        public static OptionsPopup OptionsPopup(GameObject ui, MonoBehaviour gameLogic = null)
        {
            // Shared by both scenes: gameLogic is the target of the Main menu button only, and
            // defaults to null as in MainMenu.
            var p = Popup<OptionsPopup>(ui, "OptionsPopup");
            var go = p.gameObject;
            Label(go, "Header", "Options");
            // The default tab is a toggle in group 4 with no caption, target or handler.
            Set(p, "_defaultTab", Toggle(go, "GeneralTab", "General", null, null, 4));
            Set(p, "_resumeBtn", Button(go, "Resume", "Resume", p, "Hide"));
            Set(p, "_quitBtn", Button(go, "MainMenu", "Main menu", gameLogic, "OnMainMenuBtnClicked"));
            Set(p, "_validateBtn", Button(go, "Close", "Close", p, "Hide"));
            // Derives names from each key. For example, "master" gives n = "Master", the fields
            // "_masterSlider" and "_masterValLbl", and the objects "MasterVolume" and
            // "MasterVolumeValue". key[0] requires each key to be non-empty.
            foreach (var (key, handler) in new[] { ("master", "OnMasterVolumeChanged"), ("music", "OnMusicVolumeChanged"), ("ambient", "OnAmbientVolumeChanged"), ("ui", "OnUiVolumeChanged") })
            {
                string n = char.ToUpper(key[0]) + key.Substring(1);
                Set(p, "_" + key + "Slider", Slider(go, n + "Volume", p, handler));
                Set(p, "_" + key + "ValLbl", Label(go, n + "VolumeValue", ""));
            }
            Set(p, "_displayModeLbl", Label(go, "DisplayMode", ""));
            Button(go, "DisplayModeLeft", "<", p, "OnDisplayModeLeftBtnClicked");
            Button(go, "DisplayModeRight", ">", p, "OnDisplayModeRightBtnClicked");
            Set(p, "_resolutionsLbl", Label(go, "Resolution", ""));
            Set(p, "_resolutionsLeftBtn", Button(go, "ResolutionLeft", "<", p, "OnResolutionLeftBtnClicked"));
            Set(p, "_resolutionsRightBtn", Button(go, "ResolutionRight", ">", p, "OnResolutionRightBtnClicked"));
            Set(p, "_languageLbl", Label(go, "Language", ""));
            Button(go, "LanguageLeft", "<", p, "OnLanguageLeftBtnClicked");
            Button(go, "LanguageRight", ">", p, "OnLanguageRightBtnClicked");
            // Here the field prefix and object name are listed separately, because they differ in
            // case. For example, "_dleSpeed" with "DleSpeed" gives "_dleSpeedSlider",
            // "_dleSpeedValLbl", and the objects "DleSpeed" and "DleSpeedValue".
            foreach (var (field, n, handler) in new[] { ("_dleSpeed", "DleSpeed", "OnDleSpeedChanged"), ("_camScrollSpeed", "CamScrollSpeed", "OnCamScrollSpeedChanged"),
                                                        ("_camSequenceSpeed", "CamSequenceSpeed", "OnCamSequenceSpeedChanged"), ("_battleFeedbacksSpeed", "BattleFeedbacksSpeed", "OnBattleFeedbacksSpeedChanged") })
            {
                Set(p, field + "Slider", Slider(go, n, p, handler));
                Set(p, field + "ValLbl", Label(go, n + "Value", ""));
            }
            Set(p, "_camParallaxToggle", Toggle(go, "Parallax", "Camera parallax", p, "OnCamParallaxChanged"));
            Set(p, "_battleCamHandheldToggle", Toggle(go, "Handheld", "Handheld battle camera", p, "OnBattleCamHandheldChanged"));
            Set(p, "_battleStickyCharInfoToggle", Toggle(go, "StickyCharInfo", "Sticky character info", p, "OnBattleStickyCharInfoChanged"));
            NGUITools.SetActiveChildren(go, false);   // hidden, its content asleep until shown: its sliders start on the settings
            return p;
        }

        // A profile slot: toggle (in group 1) and button, with its info label; "not a button" slots only display a profile.
        static ProfileSlotBtn ProfileSlot(GameObject parent, string name, int index, bool notAButton)
        {
            // No UIToggle is added here, so one must already be on the object after Child, or the
            // GetComponent on the next line returns null.
            var slot = Child(parent, name, typeof(BoxCollider), typeof(ProfileSlotBtn)).GetComponent<ProfileSlotBtn>();
            // NGUI toggles in the same non-zero group are mutually exclusive, so selectable slots
            // share group 1. Display-only slots use group 0 and stay independent.
            slot.GetComponent<UIToggle>().group = notAButton ? 0 : 1;
            Set(slot, "_profileIndex", index);
            Set(slot, "_notAButton", notAButton);
            Set(slot, "_gameInfoLbl", Label(slot.gameObject, "Info", ""));
            // Only selectable slots report changes; display slots are filled in but never react.
            if (!notAButton) Wire(slot.GetComponent<UIToggle>().onChange, slot, "OnValueChanged");
            return slot;
        }

        /// <summary>
        /// Creates a new child under parent and then builds the slot on it.
        /// </summary>
        static SaveSlotBtn SaveSlot(GameObject parent, string name, bool notAButton) => SaveSlot(Child(parent, name), notAButton);

        /// <summary>
        /// Builds a save slot on an existing object by adding a BoxCollider and a SaveSlotBtn, then
        /// setting the UIToggle's group: 3 for selectable saves, 0 for displays. As with
        /// ProfileSlot, the UIToggle must already be present.
        /// </summary>
        static SaveSlotBtn SaveSlot(GameObject go, bool notAButton)
        {
            go.AddComponent<BoxCollider>();
            var slot = go.AddComponent<SaveSlotBtn>();
            slot.GetComponent<UIToggle>().group = notAButton ? 0 : 3;
            Set(slot, "_notAButton", notAButton);
            Set(slot, "_infoLbl", Label(slot.gameObject, "Info", ""));
            Set(slot, "_timeStampLbl", Label(slot.gameObject, "Timestamp", ""));
            if (!notAButton) Wire(slot.GetComponent<UIToggle>().onChange, slot, "OnValueChanged");
            return slot;
        }

        public static void Intro()
        {
            var ui = UiRoot();
            var logic = Child<IntroLogic>(null, "IntroLogic");
            var holder = Child(ui, "Movie", typeof(UITexture), typeof(AudioSource));
            // The movie length comes from IntroMovieSeconds; the UITexture holder shares its
            // object with an AudioSource.
            holder.GetComponent<UITexture>().mainTexture = new MovieTexture(IntroMovieSeconds) { name = "IntroMovie" };
            var player = Child<MovieTexturePlayer>(ui, "MoviePlayer");
            Set(player, "_movieTextureHolder", holder.GetComponent<UITexture>());
            // The player is set not to play on start and to stop on Escape.
            Set(player, "_playOnStart", false);
            Set(player, "_stopOnEscapeKey", true);
            var subtitles = Child<SubtitlesPlayer>(ui, "Subtitles");
            Set(subtitles, "_subtitlesDisplay", Label(subtitles.gameObject, "Line", ""));
            // The subtitles player shows its lines through an empty label and is handed to the
            // movie player.
            Set(player, "_subtitlesPlayer", subtitles);
            Set(logic, "_moviePlayer", player);
            // After the intro, the next level id is "Game".
            Set(logic, "_nextLevelId", "Game");
            FillPlaceholders(ui.scene);
        }

        public static void Credits()
        {
            var ui = UiRoot();
            var logic = Child<CreditsLogic>(null, "CreditsLogic");
            var roll = Child(ui, "CreditsRoll", typeof(UIPanel));
            Label(roll, "Title", "OBDEVO - Credits");
            Label(roll, "Studio", "A game by Lorvizo, published by Obnotra");
            Label(roll, "Thanks", "Thank you for playing");
            var upgraded = Label(roll, "Upgraded", "(credits of the upgraded edition)");
            // A one-element array holding the upgraded-edition label's object.
            Set(logic, "_toDisableIfNotFinished", new[] { upgraded.gameObject });
            Set(logic, "_escapeToSkipLbl", Label(ui, "EscapeToSkip", "Press Escape to skip"));
            // "MainMenu" matches the key registered for the menu.
            Set(logic, "_nextLevelId", "MainMenu");
            // After CreditsRollSeconds, the TimedEvent calls Finish on the credits logic. The
            // method is given as a string, so renaming Finish breaks the link without a compile
            // error.
            var end = roll.AddComponent<TimedEvent>();
            end.seconds = CreditsRollSeconds;
            end.target = logic;
            end.method = "Finish";
            FillPlaceholders(ui.scene);
        }

        // The developer's quick loader (launched from the editor): an OnGUI box over a rotating background.
        public static void TempLoadingMenu()
        {
            // Has no UI root: the menu object is created at the root.
            var menu = Child<TempLoadingMenu>(null, "TempLoadingMenu");
            // A single 1 by 1 texture named Background is the only rotating texture.
            Set(menu, "_rotatingTextures", new Texture[] { new Texture2D(1, 1) { name = "Background" } });
            // The scene is taken from the menu's object because this builder has no UI root.
            FillPlaceholders(menu.gameObject.scene);
        }
    }
}
