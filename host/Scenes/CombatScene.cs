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
        // A member is one row (its sprite, health and status effects) that moves to its slot's holder and goes by its slot
        var members = new CharacterInFieldLayout[CharacterSlots];
        for (int i = 0; i < CharacterSlots; i++)
        {
            var member = members[i] = (CharacterInFieldLayout)SceneKit.Get(characterInfos[i], "_character");
            member.name = "Character" + i;
            SceneKit.Set(member, "_rootTransform", member.gameObject.AddComponent<RectTransform>());
            Row(member, (Image)SceneKit.Get(member, "_renderer"));
            Under(member, characterInfos[i], "_health", "_statusListLayout");
            member.gameObject.SetActive(false);
        }
        // A slot is a row of its field effects, and where a dragged member is dropped
        var characterSlots = Many<CharacterSlotLayout>("Position", CharacterSlots, characters.transform);
        SceneKit.Set(characters, "_slots", characterSlots);
        foreach (var slot in characterSlots)
        {
            ((Component)SceneKit.Get(slot, "_slotDropLayout")).gameObject.SetActive(false);
            SceneKit.Set(slot, "_slotDropLayout", slot.gameObject.AddComponent<SlotZoneDetectorLayout>());
            Row(slot, null);
            Under(slot, slot, "_swapLayout", "_fieldListLayout");
        }
        foreach (var holders in new[] { "_slotBackHolders", "_slotFrontHolders", "_characterBackHolders", "_characterFrontHolders" })
            SceneKit.Set(characters, holders, Enumerable.Range(0, CharacterSlots).Select(i => SceneKit.Make<Transform>(holders.TrimStart('_') + i, characters.transform)).ToArray());
        var enemies = (EnemyZoneHandler)SceneKit.Get(ui, "_enemyZone");
        // An enemy's UI is one row (its sprite, health and status effects) shown while it is on the field
        var enemyInfos = Many<EnemyInfoLayout>("EnemyInfo", EnemySlots, enemies.transform);
        SceneKit.Set(enemies, "_enemies", enemyInfos);
        foreach (var info in enemyInfos)
        {
            var holder = (Component)SceneKit.Get(info, "_uiHolder");
            holder.name = "Enemy";
            Row(holder, null);
            SceneKit.Make<SpriteName>("Label", holder.transform);
            Under(holder, info, "_health", "_statusListLayout");
            var turn = SceneKit.Make<Text>("Turn", holder.transform); // the outline an enemy has on its turn
            turn.text = "(its turn)";
            turn.gameObject.SetActive(false);
            holder.gameObject.SetActive(false);
        }
        var enemySlots = Many<EnemySlotLayout>("EnemySlot", EnemySlots, enemies.transform);
        SceneKit.Set(enemies, "_slots", enemySlots);
        for (int i = 0; i < EnemySlots; i++) ((GameObject)SceneKit.Get(enemySlots[i], "_gridObject")).transform.position = new Vector3(i, 0, 0); // the slots stand in a line
        var enemySlotUIs = Many<EnemySlotUILayout>("EnemyPosition", EnemySlots, enemies.transform);
        SceneKit.Set(enemies, "_uiSlots", enemySlotUIs);
        foreach (var slot in enemySlotUIs) { Row(slot, null); Under(slot, slot, "_fieldListLayout"); }

        // Mana bars, cost bar and its buttons
        var mainBar = (ManaBarLayout)SceneKit.Get(ui, "_mainManaBar");
        SceneKit.Set(mainBar, "_type", ManaBarType.Main);
        SceneKit.Set(mainBar, "_slots", Pigments("ManaSlot", MainManaSlots, mainBar.transform));
        var yellowBar = (ManaBarLayout)SceneKit.Get(ui, "_yellowManaBar");
        SceneKit.Set(yellowBar, "_type", ManaBarType.Yellow);
        SceneKit.Set(yellowBar, "_slots", Pigments("YellowSlot", YellowManaSlots, yellowBar.transform));
        SceneKit.Set(SceneKit.Get(ui, "_manaOverflow"), "_exposedSlots", Enumerable.Range(0, 3).Select(i => SceneKit.Make<Image>("Overflow" + i, yellowBar.transform)).ToArray());
        var cost = (AttackCostLayout)SceneKit.Get(ui, "_characterCost");
        var costSlots = Pigments("CostSlot", CostSlots, SceneKit.Make<HorizontalLayoutGroup>("Cost", cost.transform).transform);
        foreach (var slot in costSlots) Label(slot, (Image)SceneKit.Get(slot, "_manaSlotImage"), true).transform.SetAsFirstSibling(); // the cost's pigment colour
        SceneKit.Set(cost, "_costSlots", costSlots);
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
            var slots = Many<AttackSlotLayout>(title.Replace(" ", ""), AttackSlots, list.transform);
            foreach (var slot in slots) Label(slot, (Image)SceneKit.Get(slot, "_attackImage"), false); // an ability shows its image, not its name
            SceneKit.Set(list, "_attackSlots", slots);
        }
        var nextTurn = (NextTurnLayout)SceneKit.Get(ui, "_nextTurnLayout");
        var endTurn = (Button)SceneKit.Get(nextTurn, "_endTurnButton");
        SceneKit.Make<Text>("Label", endTurn.transform).text = "End Turn";
        endTurn.onClick.AddListener(nextTurn.EndTurnButtonPressed);
        ((Component)SceneKit.Get(manager, "_pauseHandler")).gameObject.SetActive(false);

        // The timeline: a row of the enemies' turns, each showing its enemy's sprite
        var timeline = (TimelineZoneLayout)SceneKit.Get(ui, "_timeline");
        var turns = (Component)SceneKit.Get(timeline, "_contentRect");
        turns.name = "Timeline";
        turns.gameObject.AddComponent<HorizontalLayoutGroup>();
        var turnTemplate = (TimelineSlotLayout)SceneKit.Get(timeline, "_slotTemplate");
        Label(turnTemplate, (Image)SceneKit.Get(turnTemplate, "_enemyIcon"), true);

        // The unit shown in the information zone
        var infoZone = (InformationZoneLayout)SceneKit.Get(ui, "_infoZone");
        infoZone.name = "Info";
        Row(infoZone, null);
        Health(infoZone, "_unitHealthBar");
        ((Component)SceneKit.Get(infoZone, "_unitNameText")).transform.SetAsFirstSibling();
        infoZone.gameObject.SetActive(false);
        SceneKit.Make<CombatPlaces>("Places").Set(members, enemyInfos, turns.transform);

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

    // Nothing is drawn: a row lists what its children show; the image's sprite is named by a label.
    static void Row(Component row, Image image)
    {
        row.gameObject.AddComponent<HorizontalLayoutGroup>();
        if (image != null) Label(row, image, false);
    }

    static SpriteName Label(Component parent, Image image, bool withPlace)
    {
        var label = SceneKit.Make<SpriteName>("Label", parent.transform);
        label.Image = image;
        label.WithPlace = withPlace;
        return label;
    }

    // The owner's parts (a health bar, an effect list, a text) laid out in the row; health reads "current / max",
    // effect lists get their icons (each showing its sprite, then its text).
    static void Under(Component row, object owner, params string[] fields)
    {
        foreach (var field in fields)
        {
            var part = (Component)SceneKit.Get(owner, field);
            part.transform.SetParent(row.transform, false);
            if (part is CombatHealthBarLayout) Health(owner, field);
            if (part is UnitEffectListLayout list)
            {
                var icons = Many<CombatInfoIconLayout>("Effect", 5, list.transform);
                foreach (var icon in icons)
                {
                    Label(icon, (Image)SceneKit.Get(icon, "_iconImage"), false);
                    ((Component)SceneKit.Get(icon, "_iconText")).transform.SetAsLastSibling();
                }
                SceneKit.Set(list, "_slotList", icons);
                SceneKit.Set(list, "_tooltipType", (owner is EnemyInfoLayout || owner is EnemySlotUILayout ? "En" : "Ch") + (field == "_fieldListLayout" ? "Field" : "Status"));
            }
        }
    }

    static void Health(object owner, string field)
    {
        var bar = (Component)SceneKit.Get(owner, field);
        bar.name = "Health";
        SceneKit.Make<Text>("Slash", bar.transform).text = "/";
        ((Component)SceneKit.Get(bar, "_unitMaxHealthText")).transform.SetAsLastSibling();
    }

    // A bar's pigment slots, each labelled with its place and the pigment it holds.
    static ManaSlotLayout[] Pigments(string name, int count, Transform bar)
    {
        if (bar.GetComponent<HorizontalLayoutGroup>() == null) bar.gameObject.AddComponent<HorizontalLayoutGroup>();
        var slots = Many<ManaSlotLayout>(name, count, bar);
        foreach (var slot in slots) Label(slot, (Image)SceneKit.Get(slot, "_manaImage"), true);
        return slots;
    }

    // Names what the game places at run time by where it stands, as the scene's objects go by their slots: a member
    // by its slot, an enemy (and its UI) by the slot under it, a timeline entry by its turn; an enemy's UI shows its
    // sprite and, on its turn, its outline.
    class CombatPlaces : MonoBehaviour
    {
        CharacterInFieldLayout[] _members;
        EnemyInfoLayout[] _enemies;
        Transform _turns;

        public void Set(CharacterInFieldLayout[] members, EnemyInfoLayout[] enemies, Transform turns) { _members = members; _enemies = enemies; _turns = turns; }

        void Awake() => LateUpdate();

        void LateUpdate()
        {
            foreach (var member in _members) member.name = "Character" + member.SlotID;
            foreach (var info in _enemies)
            {
                var enemy = info.FieldEntity;
                var holder = (Component)SceneKit.Get(info, "_uiHolder");
                if (enemy == null || !holder.gameObject.activeSelf) continue;
                enemy.name = holder.name = "Enemy" + Mathf.FloorToInt(enemy.Position.x + 0.01f);
                holder.GetComponentInChildren<SpriteName>().Renderer = (SpriteRenderer)SceneKit.Get(enemy, "_renderer");
                holder.transform.Find("Turn").gameObject.SetActive(enemy.TurnSelected);
            }
            for (int i = 0; i < _turns.childCount; i++)
                if (_turns.GetChild(i).GetComponent<TimelineSlotLayout>() is TimelineSlotLayout turn) turn.name = "Turn" + (turn.TimelineSlotID + 1);
        }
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
