// "MainMenu_Scene": the main menu, its MainMenuController and the menus it drives (options, character selection,
// unlocked items and achievements, achievement getter, glossary, splash and black screen), with their buttons.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the main menu scene around a MainMenuController whose sub-menus are read back from its
/// fields. Each helper fetches a sub-menu with SceneKit.Get, hides it, and fills it with named
/// buttons, toggles, sliders and icon lists wired to that sub-menu's methods. Where a field already
/// holds an object, Replace stores the new one and destroys the old one, unless both live on the
/// same GameObject. Options, ExtraPanel, AchievementGetter and Glossary are internal, so the
/// overworld scenes build their options, information panels, unlock getter and glossary the same
/// way.
/// </summary>
public static class MainMenuScene
{
    [Scene("MainMenu_Scene")]
    static void Build()
    {
        var menu = SceneKit.Make<MainMenuController>("MainMenu");
        SceneKit.Set(menu, "_firstTutorialData", SceneKit.Asset<FirstTutorialDataSO>());
        // Every OverworldTutorialTriggerAction under Resources/Tutorials/Overworld is copied from
        // the loaded array into a new List for the save data handler.
        SceneKit.Set(SceneKit.Get(menu, "_saveDataHandler"), "_owTutorialActions", new System.Collections.Generic.List<OverworldTutorialTriggerAction>(Resources.LoadAll<OverworldTutorialTriggerAction>("Tutorials/Overworld")));
        // The title logo is cast to GameObject, and a Text child on it carries the title.
        SceneKit.Make<Text>("Title", ((GameObject)SceneKit.Get(menu, "_titleLogo")).transform).text = "Brutal Orchestra";
        Splash(menu);

        // The options and glossary handlers are built before the basic menu because the Options
        // and Glossary buttons below need their instances for OpenOptionsMenu and
        // OpenGlossaryMenu.
        var options = Options(menu);
        var glossary = Glossary(SceneKit.Make<GlossaryUIHandler>("Glossary", menu.transform));
        var basic = ((GameObject)SceneKit.Get(menu, "_basicMenuUI")).transform;
        SceneKit.Button("Start", basic, menu.OnStartPressed);
        // Going through Replace points _continueButton at this visible button and destroys
        // whatever object the field held before.
        Replace(menu, "_continueButton", SceneKit.Button("Continue", basic, menu.OnContinuePressed));
        SceneKit.Button("Options", basic, options.OpenOptionsMenu);
        SceneKit.Button("Items", basic, menu.OnOpenItemsMenu);
        SceneKit.Button("Achievements", basic, menu.OnOpenAchievementsMenu);
        SceneKit.Button("Glossary", basic, glossary.OpenGlossaryMenu);
        SceneKit.Button("Discord", basic, menu.OnDiscordPressed);
        SceneKit.Button("Quit", basic, menu.OnQuitPressed);
        // For testing purposes: the developer's buttons, the cheater start's character and every character to unlock
        SceneKit.Button("Delete Save", basic, menu.OnDeleteSavePressed);
        SceneKit.Button("Unlock Characters", basic, menu.OnUnlockCharactersPressed);
        SceneKit.Button("Cheater Start", basic, menu.OnCheaterStartPressed);
        SceneKit.Make<Toggle>("Make Videos", basic).onValueChanged.AddPersistentListener(menu, nameof(menu.OnMakeVideosToggled));
        SceneKit.Set(menu, "_cheaterCharacter", LoadedAssetsHandler.GetCharacter("Hans_CH"));
        SceneKit.Set(menu, "_allCharacters", Resources.LoadAll<CharacterSO>("Characters"));

        // The first tutorial screen gets its own buttons, which call the same controller and
        // options methods as the basic menu's.
        var firstTutorial = ((GameObject)SceneKit.Get(menu, "_firstTutorialUI")).transform;
        SceneKit.Button("Play Tutorial", firstTutorial, menu.OnStartGameTutorialPressed);
        SceneKit.Button("Options", firstTutorial, options.OpenOptionsMenu);
        SceneKit.Button("Quit", firstTutorial, menu.OnQuitPressed);

        // The good ending screen gets only Continue Story and Quit; both go to the controller.
        var goodEnding = ((GameObject)SceneKit.Get(menu, "_goodEasyEndingUI")).transform;
        SceneKit.Button("Continue Story", goodEnding, menu.OnGoodEndingContinuePressed);
        SceneKit.Button("Quit", goodEnding, menu.OnQuitPressed);

        // The casts assume each field holds exactly that handler type; any other value throws
        // InvalidCastException and stops the build.
        CharacterSelection(menu);
        UnlockedItems((UnlockedItemsUIHandler)SceneKit.Get(menu, "_unlockItemsMenu"));
        UnlockedAchievements((UnlockedAchievementsUIHandler)SceneKit.Get(menu, "_unlockAchievementsMenu"));
        AchievementGetter((AchievementGetterUIHandler)SceneKit.Get(menu, "_achievementGetterHandler"));
    }

    /// <summary>
    /// Hides the splash screen and sets its four timings. The Skip button runs the splash's
    /// OnSplashClicked first, then the controller's OnSplashScreenPressed.
    /// </summary>
    static void Splash(MainMenuController menu)
    {
        var splash = (SplashScreenUIHandler)SceneKit.Get(menu, "_splashScreen");
        splash.gameObject.SetActive(false);
        SceneKit.Set(splash, "_fadeInTime", 0.4f);
        SceneKit.Set(splash, "_fadeOutTime", 0.3f);
        SceneKit.Set(splash, "_waitToFadeTime", 0.2f);
        SceneKit.Set(splash, "_waitToNextTime", 0.1f);
        // The first fade time belongs to the controller, not to the splash handler.
        SceneKit.Set(menu, "_firstFadeTime", 0.5f);
        SceneKit.Button("Skip", splash.transform, () => { splash.OnSplashClicked(); menu.OnSplashScreenPressed(); });
    }

    /// <summary>
    /// Runs the shared options wiring first, then adds the main menu's own extras: the hard mode
    /// toggle and a Play Tutorial button.
    /// </summary>
    static MainMenuOptionsUIHandler Options(MainMenuController menu)
    {
        var options = (MainMenuOptionsUIHandler)SceneKit.Get(menu, "_settingsMenu");
        Options(options);
        // Toggle returns the toggle so it can be moved under _hardModeHolder; SetParent with false
        // keeps its local position, rotation and scale rather than its world placement.
        Toggle("Hard Mode", options, "_hardModeToggle", nameof(options.ToggleHardMode)).transform.SetParent(((GameObject)SceneKit.Get(options, "_hardModeHolder")).transform, false);
        SceneKit.Button("Play Tutorial", ((GameObject)SceneKit.Get(options, "_playTutorialHolder")).transform, menu.OnStartGameTutorialPressed);
        return options;
    }

    // An options menu's volume sliders, toggles and "Back" (the main menu's or the pause menu's: their handlers name
    // the same methods), each wired to its handler's method as the scene wires it.
    internal static void Options(Component options)
    {
        options.gameObject.SetActive(false);
        // Handler methods are named by string, so each options handler passed in must have methods
        // with exactly these names.
        Slider("Music", options, "_musicSlider", "MusicValueChanged");
        Slider("Sound", options, "_soundSlider", "SoundValueChanged");
        Slider("Ambience", options, "_ambienceSlider", "AmbienceValueChanged");
        Toggle("Fullscreen", options, "_fullscreenToggle", "ToggleFullscreen");
        Toggle("Timer", options, "_timerToggle", "ToggleTimer");
        Toggle("Attack Animations", options, "_attackAnimationsToggle", "ToggleAttackAnimations");
        SceneKit.Button("Back", options.transform).onClick.AddPersistentListener(options, "OnBackPressed");
    }

    /// <summary>
    /// Renames the slider and makes it whole-numbered with a maximum of 100 before wiring it by
    /// method name; with whole numbers a dragged 42.6 is rounded to 43.
    /// </summary>
    static void Slider(string name, Component owner, string field, string onChanged)
    {
        var slider = (Slider)SceneKit.Get(owner, field);
        slider.name = name;
        slider.maxValue = 100;
        slider.wholeNumbers = true;
        slider.onValueChanged.AddPersistentListener(owner, onChanged);
    }

    /// <summary>
    /// Same wiring as Slider, minus the range; the toggle is returned so callers can move it.
    /// </summary>
    static Toggle Toggle(string name, Component owner, string field, string onChanged)
    {
        var toggle = (Toggle)SceneKit.Get(owner, field);
        toggle.name = name;
        toggle.onValueChanged.AddPersistentListener(owner, onChanged);
        return toggle;
    }

    /// <summary>
    /// Builds character selection from the SelectableCharactersSO asset: one layout for the main
    /// character, one for each listed character and one for Random. Every button reports an id to
    /// OnCharacterSelected: -10 for the main character, 0 to n-1 for the list, and -1 for Random.
    /// </summary>
    static void CharacterSelection(MainMenuController menu)
    {
        var selection = (CharacterSelectionHandler)SceneKit.Get(menu, "_charSelection");
        selection.gameObject.SetActive(false);
        var t = selection.transform;
        var db = SceneKit.Asset<SelectableCharactersSO>();
        Replace(selection, "_selMainCharLayout", CharacterLayout(db.MainCharacter.Character.characterName, t, () => selection.OnCharacterSelected(-10)));
        var layouts = new SelectableCharacterLayout[db.Characters.Length];
        for (int i = 0; i < layouts.Length; i++)
        {
            // id copies i so that each lambda keeps its own index; capturing i itself would give
            // every button the value left after the loop.
            int id = i;
            // Labels drop "_CH", so a CharacterName of "Hans_CH" is shown as "Hans".
            layouts[i] = CharacterLayout(db.Characters[i].CharacterName.Replace("_CH", ""), t, () => selection.OnCharacterSelected(id));
        }
        SceneKit.Set(selection, "_selCharLayout", layouts);
        Replace(selection, "_selRandomCharLayout", CharacterLayout("Random", t, () => selection.OnCharacterSelected(-1)));
        SceneKit.Make<Text>("Text", ((GameObject)SceneKit.Get(selection, "_noCharacterInformation")).transform).text = "A random party member joins you.";

        // The information panel's parts are made under the panel's own transform and stored in its
        // fields.
        var info = (SelectableCharacterInformationLayout)SceneKit.Get(selection, "_charInfo");
        SceneKit.Set(info, "_extraInfo", ExtraPanel(info.transform));
        // On pointer enter, the basic ability row reports -1 to OnAbilityEnter, the three ability
        // rows report 0 to 2, and the two passive rows report 0 and 1 to OnPassiveEnter.
        Replace(info, "_basicAbilityUILayout", ImageRow(SceneKit.Make<AbilityUIMainMenuLayout>("Basic Ability", info.transform), info, () => info.OnAbilityEnter(-1)));
        var passives = new PassiveUIMainMenuLayout[2];
        for (int i = 0; i < passives.Length; i++)
        {
            int id = i;
            passives[i] = ImageRow(SceneKit.Make<PassiveUIMainMenuLayout>("Passive " + (i + 1), info.transform), info, () => info.OnPassiveEnter(id));
        }
        SceneKit.Set(info, "_passiveUILayouts", passives);
        var abilities = new AbilityUIMainMenuLayout[3];
        var choices = new AbilityOptionUILayout[3];
        // One loop builds both ability i and its choice layout i, so the row and its leave-out
        // button share the same id.
        for (int i = 0; i < 3; i++)
        {
            int id = i;
            abilities[i] = ImageRow(SceneKit.Make<AbilityUIMainMenuLayout>("Ability " + (i + 1), info.transform), info, () => info.OnAbilityEnter(id));
            choices[i] = SceneKit.Make<AbilityOptionUILayout>("Ability Choice " + (i + 1), info.transform);
            // The button is made inside the choice's _holder, so deactivating that holder also
            // hides the button.
            SceneKit.Button("Leave out ability " + (i + 1), ((GameObject)SceneKit.Get(choices[i], "_holder")).transform, () => info.OnOptionSelected(id));
        }
        SceneKit.Set(info, "_abilityUILayouts", abilities);
        SceneKit.Set(info, "_options", choices);
        SceneKit.Button("Embark", t, menu.OnEmbarkPressed);
        SceneKit.Button("Back", t, () => selection.OnEscapePressed());
    }

    // An ability's or passive's image, shown while its holder is: a row named after the layout, with its sprite's name;
    // pointing at it shows its information (enter), leaving it hides it.
    static T ImageRow<T>(T layout, SelectableCharacterInformationLayout info, Action enter) where T : Component
    {
        // Enter runs the caller's action carrying the row's index; exit always calls
        // OnPassiveOrAbilityExit, whether the row is an ability or a passive.
        SceneKit.OnPointer(layout, EventTriggerType.PointerEnter, enter);
        SceneKit.OnPointer(layout, EventTriggerType.PointerExit, info.OnPassiveOrAbilityExit);
        layout.gameObject.AddComponent<HorizontalLayoutGroup>();
        // The label is placed under _holder, so it hides with the holder, and it follows the
        // layout's _image.
        SceneKit.Make<SpriteName>("Label", ((GameObject)SceneKit.Get(layout, "_holder")).transform).Image = (Image)SceneKit.Get(layout, "_image");
        return layout;
    }

    /// <summary>
    /// Makes a layout named after its label and replaces its _characterButton with a new button of
    /// the same label that runs onClick; the button it held before is destroyed.
    /// </summary>
    static SelectableCharacterLayout CharacterLayout(string label, Transform parent, Action onClick)
    {
        var layout = SceneKit.Make<SelectableCharacterLayout>(label, parent);
        Replace(layout, "_characterButton", SceneKit.Button(label, layout.transform, onClick));
        return layout;
    }

    /// <summary>
    /// Hides the menu, then gives the shop list and the treasure list three icons each. The list
    /// previously in _shopList is destroyed by Replace, while _treasureList is simply set.
    /// </summary>
    static void UnlockedItems(UnlockedItemsUIHandler items)
    {
        items.gameObject.SetActive(false);
        Replace(items, "_shopList", UnlockList("Shop Item", items.transform, 3));
        SceneKit.Set(items, "_treasureList", UnlockList("Treasure Item", items.transform, 3));
        SceneKit.Set(items, "_extraPanel", ExtraPanel(items.transform));
        SceneKit.Button("Close", items.transform, items.OnClosePressed);
    }

    static void UnlockedAchievements(UnlockedAchievementsUIHandler achievements)
    {
        achievements.gameObject.SetActive(false);
        var t = achievements.transform;
        // The Brutal Orchestra list gets two icons; the nine category lists below get three each.
        Replace(achievements, "_brutalOrchestra", UnlockList("Brutal Orchestra", t, 2));
        // Each pair is a field name and the list's display name; for example, _bosses gets a list
        // named "Bosses" with icons "Bosses 1" to "Bosses 3".
        foreach (var (field, name) in new[] { ("_narrative", "Narrative"), ("_partyMembers", "Party Members"), ("_bosses", "Bosses"),
                     ("_theWitness", "The Witness"), ("_theDivine", "The Divine"), ("_strangers", "Strangers"), ("_areas", "Areas"),
                     ("_comedies", "Comedies"), ("_tragedies", "Tragedies") })
            SceneKit.Set(achievements, field, UnlockList(name, t, 3));
        SceneKit.Set(achievements, "_extraPanel", ExtraPanel(t));
        SceneKit.Button("Close", t, achievements.OnClosePressed);
    }

    // A list of icons named "<name> 1", "<name> 2"...: each shows itself when the list sets it.
    static UnlockListUIPanel UnlockList(string name, Transform parent, int count)
    {
        // Name and count give names such as "Narrative 1" to "Narrative 3" for count 3; a count of
        // 0 yields an empty icon array.
        var list = SceneKit.Make<UnlockListUIPanel>(name, parent);
        var icons = new UnlockIconUILayout[count];
        for (int i = 0; i < count; i++)
        {
            icons[i] = SceneKit.Make<UnlockIconUILayout>($"{name} {i + 1}", list.transform);
            // Each icon's _holder is its own GameObject, so hiding the holder hides the whole
            // icon; nothing is destroyed, because old and new are the same object.
            Replace(icons[i], "_holder", icons[i].gameObject);
            icons[i].gameObject.SetActive(false);
        }
        SceneKit.Set(list, "_icons", icons);
        return list;
    }

    // The information panel a menu shows for the icon the pointer is on, with its own layouts.
    internal static ExtraInformationUIHandler ExtraPanel(Transform parent)
    {
        // Each menu that calls this gets its own panel, with five layouts, one for each kind of
        // entry.
        var panel = SceneKit.Make<ExtraInformationUIHandler>("Information", parent);
        SceneKit.Set(panel, "_attackLayout", SceneKit.Make<Info_AttackLayout>("Attack", panel.transform));
        SceneKit.Set(panel, "_itemLayout", SceneKit.Make<Info_ItemLayout>("Item", panel.transform));
        SceneKit.Set(panel, "_passiveLayout", SceneKit.Make<Info_PassiveLayout>("Passive", panel.transform));
        SceneKit.Set(panel, "_glossaryLayout", SceneKit.Make<Info_GlossaryLayout>("Glossary Entry", panel.transform));
        SceneKit.Set(panel, "_achievementLayout", SceneKit.Make<Info_AchievementLayout>("Achievement", panel.transform));
        // Iterating a Transform visits its direct children, so the five layouts just made, plus
        // any children the panel already had, all start hidden.
        foreach (Transform layout in panel.transform) layout.gameObject.SetActive(false);
        return panel;
    }

    // Newly unlocked content, one panel a kind, shown until "OK" (the overworld's too).
    internal static void AchievementGetter(AchievementGetterUIHandler getter)
    {
        // The getter starts hidden; its four panels are made fresh and replace the objects its
        // fields held.
        getter.gameObject.SetActive(false);
        foreach (var (field, title) in new[] { ("_treasurePanel", "New treasure item unlocked"), ("_shopPanel", "New shop item unlocked"),
                     ("_characterPanel", "New party member unlocked"), ("_hardModePanel", "Hard mode unlocked") })
        {
            // Each panel's object name and its Title text are the same string.
            var panel = SceneKit.Make<AchievementGetPanel>(title, getter.transform);
            SceneKit.Make<Text>("Title", panel.transform).text = title;
            panel.gameObject.SetActive(false);
            Replace(getter, field, panel);
        }
        SceneKit.Button("OK", getter.transform, getter.OnClickPressed);
    }

    // The glossary's main panel (a button a list), its sub panel with the lists, and its information panel (the pause menu's too).
    internal static GlossaryUIHandler Glossary(GlossaryUIHandler glossary)
    {
        // The glossary object starts hidden but its main panel is active, so the main panel is
        // what appears whenever the glossary object is shown.
        glossary.gameObject.SetActive(false);
        var main = (GameObject)SceneKit.Get(glossary, "_mainPanel");
        main.SetActive(true);
        SceneKit.Button("Passives", main.transform, glossary.OnPassiveShow);
        SceneKit.Button("Status and Field Effects", main.transform, glossary.OnStatusFieldShow);
        SceneKit.Button("Keywords", main.transform, glossary.OnKeywordsShow);
        SceneKit.Button("Close", main.transform, glossary.OnClosePressed);
        var sub = ((GameObject)SceneKit.Get(glossary, "_subPanel")).transform;
        SceneKit.Button("Back", sub, glossary.OnBackPressed);
        // The passive, status-and-field and keyword panels are moved under the sub panel; the
        // status-and-field panel holds two lists.
        Replace(glossary, "_passiveList", GlossaryList("Passive", Panel(glossary, "_passivePanel", sub)));
        var statusField = Panel(glossary, "_statusFieldPanel", sub);
        SceneKit.Set(glossary, "_statusList", GlossaryList("Status", statusField));
        SceneKit.Set(glossary, "_fieldList", GlossaryList("Field", statusField));
        SceneKit.Set(glossary, "_keywordList", GlossaryList("Keyword", Panel(glossary, "_keywordsPanel", sub)));
        SceneKit.Set(glossary, "_extraPanel", ExtraPanel(glossary.transform));
        return glossary;
    }

    /// <summary>
    /// Reads a GameObject field, moves it under parent while keeping its local layout, and returns
    /// its transform; the cast throws if the field holds anything else.
    /// </summary>
    static Transform Panel(Component owner, string field, Transform parent)
    {
        var panel = ((GameObject)SceneKit.Get(owner, field)).transform;
        panel.SetParent(parent, false);
        return panel;
    }

    static GlossaryListUIPanel GlossaryList(string name, Transform parent)
    {
        // The list is named with a trailing "s", so "Passive" gives a list "Passives" with icons
        // "Passive 1" to "Passive 3".
        var list = SceneKit.Make<GlossaryListUIPanel>(name + "s", parent);
        var icons = new GlossaryIconUILayout[3];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = SceneKit.Make<GlossaryIconUILayout>($"{name} {i + 1}", list.transform);
            Replace(icons[i], "_holder", icons[i].gameObject);
            icons[i].gameObject.SetActive(false);
        }
        SceneKit.Set(list, "_icons", icons);
        return list;
    }

    // Sets a field the generic wiring had filled, and removes the object it had made for it.
    static void Replace(object target, string field, Object value)
    {
        // old is the field's current value as a Unity Object, reduced to its GameObject whether it
        // was a GameObject or a Component. It is destroyed at once, and not at the end of the
        // frame, only when it exists and is not the GameObject of the new value, so later Get
        // calls in the same build never reach it.
        var old = SceneKit.Get(target, field) as Object;
        SceneKit.Set(target, field, value);
        var oldObject = old as GameObject ?? (old as Component)?.gameObject;
        if (oldObject != null && oldObject != (value as GameObject ?? (value as Component)?.gameObject)) Object.DestroyImmediate(oldObject);
    }
}
