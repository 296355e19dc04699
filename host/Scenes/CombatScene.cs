// "CombatScene": CombatManager and the combat UI it drives (CombatVisualizationController with its zones, slots,
// mana bars, cost bar, attack lists, timeline), the buttons the player uses and the dialogue objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class CombatScene
{
    public const int CharacterSlots = 5, EnemySlots = 5, MainManaSlots = 10, YellowManaSlots = 5, CostSlots = 6, AttackSlots = 4;

    // Objects the scene holds once and every reference points at; any other game component a field names is its own object.
    static readonly Type[] SharedTypes = { typeof(CombatManager), typeof(CombatVisualizationController), typeof(BlackScreenHandler),
        typeof(CombatDialogueHandler), typeof(GameOverDialogueHandler), typeof(PauseUIHandler), typeof(CombatInputManager),
        typeof(TooltipLayout), typeof(CombatPointerLayout), typeof(CombatAnimationHandler), typeof(ActionInformationUI), typeof(PopUpHandler3D) };
    static readonly Dictionary<Type, Component> s_shared = new Dictionary<Type, Component>();

    [Scene("CombatScene")]
    static void Build()
    {
        s_shared.Clear();
        var camera = SceneKit.Make<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        var canvas = SceneKit.Make<Canvas>("Canvas").transform;
        DialogueParts.Build(canvas);
        s_shared[typeof(CombatDialogueHandler)] = SceneKit.One<CombatDialogueHandler>();
        s_shared[typeof(GameOverDialogueHandler)] = SceneKit.One<GameOverDialogueHandler>();

        var ui = Make<CombatVisualizationController>("CombatUI", canvas);
        var manager = Make<CombatManager>("CombatManager", null);
        SceneKit.Set(manager, "_mainMenuSceneName", "MainMenu_Scene");
        SceneKit.Set(manager, "_defaultCombatEnvPrefab", Resources.Load<CombatEnvironmentHandler>("Environments/Combat/Default_CombatEnv"));
        SceneKit.Set(manager, "_yellowManaColor", Pigment("Yellow"));
        SceneKit.Set(manager, "_redManaColor", Pigment("Red"));
        SceneKit.Set(manager, "_blueManaColor", Pigment("Blue"));
        SceneKit.Set(manager, "_purpleManaColor", Pigment("Purple"));
        SceneKit.Set(manager, "_luckyManaColor", Pigment("Blue"));
        SceneKit.Set(manager, "_statusEffects", Resources.LoadAll<StatusEffectInfoSO>("StatusEffects"));
        SceneKit.Set(manager, "_slotStatusEffects", Resources.LoadAll<SlotStatusEffectInfoSO>("StatusEffects"));

        // Party and enemy zones
        var characters = (CharacterZoneHandler)SceneKit.Get(ui, "_characterZone");
        var characterInfos = Many<CharacterInfoLayout>("CharacterInfo", CharacterSlots, characters.transform);
        SceneKit.Set(characters, "_characters", characterInfos);
        for (int i = 0; i < CharacterSlots; i++) ((Component)SceneKit.Get(characterInfos[i], "_character")).name = "Character" + i; // clicked and dragged by the player
        var characterSlots = Many<CharacterSlotLayout>("CharacterSlot", CharacterSlots, characters.transform);
        SceneKit.Set(characters, "_slots", characterSlots);
        for (int i = 0; i < CharacterSlots; i++) ((Component)SceneKit.Get(characterSlots[i], "_slotDropLayout")).name = "Position" + i; // where a dragged member is dropped
        foreach (var holders in new[] { "_slotBackHolders", "_slotFrontHolders", "_characterBackHolders", "_characterFrontHolders" })
            SceneKit.Set(characters, holders, Enumerable.Range(0, CharacterSlots).Select(i => SceneKit.Make<Transform>(holders.TrimStart('_') + i, characters.transform)).ToArray());
        var enemies = (EnemyZoneHandler)SceneKit.Get(ui, "_enemyZone");
        SceneKit.Set(enemies, "_enemies", Many<EnemyInfoLayout>("Enemy", EnemySlots, enemies.transform));
        SceneKit.Set(enemies, "_slots", Many<EnemySlotLayout>("EnemySlot", EnemySlots, enemies.transform));
        SceneKit.Set(enemies, "_uiSlots", Many<EnemySlotUILayout>("EnemySlotUI", EnemySlots, enemies.transform));

        // Mana bars, cost bar and its buttons
        var mainBar = (ManaBarLayout)SceneKit.Get(ui, "_mainManaBar");
        SceneKit.Set(mainBar, "_type", ManaBarType.Main);
        SceneKit.Set(mainBar, "_slots", Many<ManaSlotLayout>("ManaSlot", MainManaSlots, mainBar.transform));
        var yellowBar = (ManaBarLayout)SceneKit.Get(ui, "_yellowManaBar");
        SceneKit.Set(yellowBar, "_type", ManaBarType.Yellow);
        SceneKit.Set(yellowBar, "_slots", Many<ManaSlotLayout>("YellowSlot", YellowManaSlots, yellowBar.transform));
        SceneKit.Set(SceneKit.Get(ui, "_manaOverflow"), "_exposedSlots", Enumerable.Range(0, 3).Select(i => SceneKit.Make<Image>("Overflow" + i, yellowBar.transform)).ToArray());
        var cost = (AttackCostLayout)SceneKit.Get(ui, "_characterCost");
        SceneKit.Set(cost, "_costSlots", Many<ManaSlotLayout>("CostSlot", CostSlots, cost.transform));
        var perform = (Button)SceneKit.Get(cost, "_performAttackButton");
        perform.name = "PerformAbility";
        perform.onClick.AddListener(cost.OnPerformAbilityButtonPressed);
        ((Component)SceneKit.Get(cost, "_performAttackText")).transform.SetParent(perform.transform, false);
        SceneKit.Button("Fill All", cost.transform, cost.OnFillAllButtonPressed);

        // Attack lists (a title each) and the end of the turn
        foreach (var (field, title) in new[] { ("_characterAttackList", "Abilities"), ("_enemyAttackList", "Enemy Abilities") })
        {
            var list = (AttackListLayout)SceneKit.Get(ui, field);
            list.gameObject.AddComponent<Text>().text = title;
            SceneKit.Set(list, "_attackSlots", Many<AttackSlotLayout>(title.Replace(" ", ""), AttackSlots, list.transform));
        }
        var nextTurn = (NextTurnLayout)SceneKit.Get(ui, "_nextTurnLayout");
        var endTurn = (Button)SceneKit.Get(nextTurn, "_endTurnButton");
        SceneKit.Make<Text>("Label", endTurn.transform).text = "End Turn";
        endTurn.onClick.AddListener(nextTurn.EndTurnButtonPressed);
        ((Component)SceneKit.Get(manager, "_pauseHandler")).gameObject.SetActive(false);

        // The 3D pop-ups' text options (data assets of the scene)
        var popUps = (PopUpHandler3D)SceneKit.Get(ui, "_popUpHandler3D");
        foreach (var field in new[] { "_damageTextOptions", "_shieldTextOptions", "_currencyTextOptions", "_healTextOptions" })
            SceneKit.Set(popUps, field, ScriptableObject.CreateInstance<DamageTextOptions>());
        foreach (var field in new[] { "_passiveTextOptions", "_itemTextOptions", "_attackTextOptions" })
            SceneKit.Set(popUps, field, ScriptableObject.CreateInstance<AttackTextOptions>());
        SceneKit.Set(popUps, "_extraTextOptions", ScriptableObject.CreateInstance<ExtraTextOptions>());
        SceneKit.Set(popUps, "_statusTextOptions", ScriptableObject.CreateInstance<StatusTextOptions>());

        // The pop-up of an ability's or passive's name waits for its animator to be back in the hidden state
        var actionInfo = (ActionInformationUI)SceneKit.Get(ui, "_actionInformationUI");
        ((Animator)SceneKit.Get(actionInfo, "_anim")).runtimeAnimatorController = new RuntimeAnimatorController
        {
            parameters = new[] { new AnimatorControllerParameter { name = "IsShowing" } },
            states = new[] { new RuntimeAnimatorController.State { name = "ActionInformation_Hidden" }, new RuntimeAnimatorController.State { name = "ActionInformation_Shown" } },
            transitions = new[]
            {
                new RuntimeAnimatorController.Transition { from = "ActionInformation_Hidden", to = "ActionInformation_Shown", parameter = "IsShowing", value = 1 },
                new RuntimeAnimatorController.Transition { from = "ActionInformation_Shown", to = "ActionInformation_Hidden", parameter = "IsShowing", value = 0 },
            },
        };
    }

    static ManaColorSO Pigment(string name) => Resources.Load<ManaColorSO>("ManaColors/" + name + "_Pigment");

    static T[] Many<T>(string name, int count, Transform parent) where T : Component =>
        Enumerable.Range(0, count).Select(i => Make<T>(name + i, parent)).ToArray();

    static T Make<T>(string name, Transform parent) where T : Component => (T)Make(typeof(T), name, parent, 0);

    // A new object with this component; the game components its fields name are made the same way (each its own,
    // but the scene's shared ones), the rest (UI pieces, data assets, prefabs) as SceneKit does.
    static Component Make(Type type, string name, Transform parent, int depth)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = go.GetComponent(type) ?? go.AddComponent(type);
        if (SharedTypes.Contains(type)) s_shared[type] = c;
        for (var t = type; t != null && t.Assembly.GetName().Name == "Assembly-CSharp"; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ft = f.FieldType;
                if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft.Assembly.GetName().Name != "Assembly-CSharp") continue;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) as UnityEngine.Object != null) continue;
                if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                if (s_shared.TryGetValue(ft, out var known)) f.SetValue(c, known);
                else if (depth < 6)
                {
                    var made = Make(ft, f.Name.TrimStart('_'), go.transform, depth + 1);
                    // templates the code copies are kept inactive, as in the scene file
                    if (f.Name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0) made.gameObject.SetActive(false);
                    f.SetValue(c, made);
                }
            }
        SceneKit.Wire(c);
        return c;
    }
}
