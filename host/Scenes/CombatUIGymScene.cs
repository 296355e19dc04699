// "CombatUIGym" (a developer scene, loaded by name): CombatUIGym driving the combat UI's mana bars, overflow, cost
// and info through a CombatVisualizationController, with the toggles and fields its buttons read.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class CombatUIGymScene
{
    /// <summary>
    /// These counts size the bars' slot arrays and also the gym's matching toggle, input and button
    /// loops, so each bar keeps one control per slot; for example, MainSlots 10 makes ManaSlot0 to
    /// ManaSlot9, MainToggle0 to MainToggle9 and buttons "Main Mana 0" to "Main Mana 9".
    /// </summary>
    public const int MainSlots = 10, YellowSlots = 5, CostSlots = 6;

    [Scene("CombatUIGym")]
    static void Build()
    {
        var canvas = new GameObject("Canvas").transform;
        var cvc = SceneKit.Make<CombatVisualizationController>("CombatUI", canvas);
        // The main bar is whatever the controller already holds in _mainManaBar. The yellow bar,
        // by contrast, is created below and then stored into _yellowManaBar.
        var mainBar = (ManaBarLayout)SceneKit.Get(cvc, "_mainManaBar");
        SceneKit.Set(mainBar, "_type", ManaBarType.Main);
        SceneKit.Set(mainBar, "_slots", Many<ManaSlotLayout>("ManaSlot", MainSlots, mainBar.transform));
        var yellowBar = SceneKit.Make<ManaBarLayout>("yellowManaBar", cvc.transform);
        SceneKit.Set(yellowBar, "_type", ManaBarType.Yellow);
        SceneKit.Set(yellowBar, "_slots", Many<ManaSlotLayout>("YellowSlot", YellowSlots, yellowBar.transform));
        SceneKit.Set(cvc, "_yellowManaBar", yellowBar);
        // The overflow's exposed slots are three Image objects parented under the yellow bar. The
        // count is a literal here, not one of the constants.
        SceneKit.Set(SceneKit.Get(cvc, "_manaOverflow"), "_exposedSlots", Many<Image>("Overflow", 3, yellowBar.transform));
        var cost = SceneKit.Get(cvc, "_characterCost");
        // The cost object is kept untyped and cast to Component only to reach its transform for
        // parenting its CostSlots slots.
        SceneKit.Set(cost, "_costSlots", Many<ManaSlotLayout>("CostSlot", CostSlots, ((Component)cost).transform));

        var gym = SceneKit.Make<CombatUIGym>("CombatUIGym", canvas);
        // The load order (Red, Blue, Yellow, Purple) fixes the index that each "Add Overflow"
        // button passes, and the array length sets how many CostMana toggles are made.
        gym.manas = new[] { "Red", "Blue", "Yellow", "Purple" }.Select(c => Resources.Load<ManaColorSO>("ManaColors/" + c + "_Pigment")).ToArray();
        gym.attackTest = Resources.Load<AbilitySO>("Abilities/Slap_A");
        gym.characterTest = Resources.LoadAll<CharacterSO>("Characters");
        // Only the enemy list has null entries filtered out.
        gym.enemyTest = Resources.LoadAll<EnemySO>("Enemies").Where(e => e != null).ToArray();
        gym.itemTest = Resources.LoadAll<BaseWearableSO>("Wearables");
        gym.passiveTest = Resources.LoadAll<BasePassiveAbilitySO>("Passives");
        gym.statusTest = Resources.LoadAll<StatusEffectInfoSO>("StatusEffects");
        // This loads from the same folder as statusTest but by SlotStatusEffectInfoSO, so each
        // array holds only assets of its own type.
        gym.fieldTest = Resources.LoadAll<SlotStatusEffectInfoSO>("StatusEffects");
        var g = gym.transform;
        gym.mainBarToggles = Many<Toggle>("MainToggle", MainSlots, g);
        gym.yellowBarToggles = Many<Toggle>("YellowToggle", YellowSlots, g);
        gym.costInputs = Many<InputField>("CostInput", CostSlots, g);
        gym.costPossibleMana = Many<Toggle>("CostMana", gym.manas.Length, g);
        // The cost inputs start at "0", while the amount, attack time and the three info inputs
        // start at "1".
        foreach (var input in gym.costInputs) input.text = "0";
        gym.overflowAmount.text = gym.attackTimeInput.text = "1";
        gym.passiveInfoInput.text = gym.statusInfoInput.text = gym.fieldInfoInput.text = "1";

        // Each loop copies i into a fresh local before building the lambda. A lambda capturing the
        // shared for variable would see its final value (10 here) on every press.
        for (int i = 0; i < MainSlots; i++) { int slot = i; SceneKit.Button("Main Mana " + i, g, () => gym.OnMainManaPressed(slot)); }
        for (int i = 0; i < YellowSlots; i++) { int slot = i; SceneKit.Button("Yellow Mana " + i, g, () => gym.OnYellowManaPressed(slot)); }
        SceneKit.Button("Main Various", g, gym.OnMainVariousManaPressed);
        SceneKit.Button("Yellow Various", g, gym.OnYellowVariousManaPressed);
        for (int i = 0; i < gym.manas.Length; i++) { int mana = i; SceneKit.Button("Add Overflow " + gym.manas[i].name, g, () => gym.OnAddOverflowMana(mana)); }
        SceneKit.Button("Remove Overflow", g, gym.OnRemoveOverflowMana);
        SceneKit.Button("Deplete Overflow", g, gym.OnDepleteOverflowMana);
        SceneKit.Button("Set Up Cost", g, gym.OnSetUpCost);
        for (int i = 0; i < CostSlots; i++) { int slot = i; SceneKit.Button("Cost Slot " + i, g, () => gym.OnCostSlotPressed(slot)); }
        SceneKit.Button("Show Info", g, gym.OnInfoShow);
        SceneKit.Button("Hide Info", g, gym.OnInfoHide);
        SceneKit.Button("Show Attack", g, gym.OnShowAttackPressed);
        SceneKit.Button("Hide Attack", g, gym.OnHideAttackPressed);
        SceneKit.Button("Fast Test 1", g, gym.OnFastTest1Clicked);
        SceneKit.Button("Fast Test 2", g, gym.OnFastTest2Clicked);
        SceneKit.Button("Fast Test 3", g, gym.OnFastTest3Clicked);
    }

    /// <summary>
    /// Index i makes a component named name plus i under parent. For example,
    /// Many&lt;Toggle&gt;("MainToggle", 3, g) gives MainToggle0, MainToggle1 and MainToggle2 in
    /// that order, so each array index matches its name's suffix.
    /// </summary>
    static T[] Many<T>(string name, int count, Transform parent) where T : Component =>
        Enumerable.Range(0, count).Select(i => SceneKit.Make<T>(name + i, parent)).ToArray();
}
