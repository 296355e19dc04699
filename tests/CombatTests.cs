/*
 * Builds combats directly, without an overworld, and checks placement, the timeline, pigment,
 * abilities, items, status and slot effects and enemy turns against live combat state. StartCombat
 * fills the shared combat data, loads the combat scene and steps until the player's first turn.
 * Tests then act either through UI commands, mostly via Use, or by calling effects and damage on
 * units directly. Results are read back through Stats, a private field of the scene's
 * CombatManager read by name. PlayerTurn is called again after End Turn so the enemy turn has
 * finished before anything is asserted.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests
{
    static GameInformationHolder Holder => SceneKit.Asset<GameInformationHolder>();
    /// <summary>
    /// Looked up on each use, so it follows whichever CombatManager the current scene holds.
    /// </summary>
    static CombatStats Stats => (CombatStats)SceneKit.Get(Object.FindObjectOfType<CombatManager>(), "_stats");
    /// <summary>
    /// First throws when no unit has the name; with duplicate names, as in the full-field test, it
    /// returns the first one found.
    /// </summary>
    static CharacterCombat Member(string name) => Stats.Characters.Values.First(c => c.Name == name);
    static EnemyCombat Foe(string name) => Stats.Enemies.Values.First(e => e.Name == name);

    /// <summary>An enemy room's combat: the shared data filled as OverworldManagerBG.HandlePreEnemyCombat fills it,
    /// then "CombatScene" until the player's first turn.</summary>
    static string StartCombat(string[] party, string[] foes, Action<CharacterInGameData> prepare = null)
    {
        // Saves are cleared and the game booted so every combat starts from the same state.
        GameTest.ClearSaves();
        Program.Boot();
        var data = Holder.CombatData;
        data.playerCurrency = 5;
        data.owSceneName = "OWBG_Scene";
        data.combatEnvironmentPrefabName = "Default_CombatEnv";
        // Each foe name is loaded as Enemies/<name>_EN with its array index as its position; for
        // example { "Mung", "Keko" } puts Keko in enemy slot 1, as the first test asserts.
        data.enemyBundle = new EnemyCombatBundle(foes.Select((n, i) => new EnemyBundleData(Resources.Load<EnemySO>("Enemies/" + n + "_EN"), i)).ToArray(),
            "", "", null, BossType.None, BundleDifficulty.Easy, "", "", SignType.None);
        data.CharactersData = party.Select((n, i) =>
        {
            // Each member is loaded as <name>_CH, and only index 0 is the main character; the test
            // items show this, since the main member gets the tonic and Burnout, listed first, is
            // healed.
            var c = new CharacterInGameData(LoadedAssetsHandler.GetCharacter(n + "_CH"), i, 0, 0, 1, i == 0);
            c.SetPartySlot(i);
            // prepare runs after the party slot is set and before the run data is set up, so any
            // items and health it sets are in place when combat starts.
            prepare?.Invoke(c);
            return c;
        }).ToArray();
        data.SetUpRunDataForCombat(true);
        SceneManager.LoadScene("CombatScene");
        // One step lets the loaded scene become active, since LoadScene only takes effect on a
        // later frame.
        EngineLoop.Step();
        return PlayerTurn();
    }

    /// <summary>Runs frames until the player can act (the screen then says so), returns the screen.</summary>
    static string PlayerTurn()
    {
        // Stops when the scene is no longer CombatScene or once a CombatManager exists with input
        // unlocked, with 3000 as the limit; && binds tighter than ||, so the manager check guards
        // the Stats read.
        EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != "CombatScene"
            || Object.FindObjectOfType<CombatManager>() != null && !Stats.PlayerInputLocked, 3000);
        return Program.Screen(true);
    }

    static string Use(string member, string ability)
    {
        // Selects the member, then the ability, fills its whole cost with Fill All and performs
        // it, returning the screen after the ability.
        Program.Command("click " + member);
        Program.Command("click " + ability);
        Program.Command("press Fill All");
        return Program.Command("press Perform Ability");
    }

    [Fact]
    public void CombatStartPlacesUnitsAndGeneratesTimelineAndManaBars()
    {
        string screen = StartCombat(new[] { "Burnout", "Nowak" }, new[] { "Mung", "Keko" });

        Assert.Contains("Turn Start", screen);
        Assert.Contains("[button End Turn]", screen);
        Assert.Equal(new[] { 0, 1 }, Stats.CharactersOnField.Values.Select(c => c.SlotID));
        Assert.Equal("Burnout", Stats.combatSlots.CharacterSlots[0].Unit.Name);
        Assert.Equal("Keko", Stats.combatSlots.EnemySlots[1].Unit.Name);
        Assert.True(Stats.timeline.Round[0].isPlayer);
        var priorities = Stats.timeline.Round.Skip(1).Select(t => t.turnUnit.GetTurnPriorityWithAbility(t.abilitySlot)).ToArray();
        // Round[0] is the player's; the remaining enemy entries must already be in descending
        // order of their ability priority.
        Assert.Equal(priorities.OrderByDescending(p => p), priorities); // then the enemies, by priority
        Assert.Equal(CombatScene.MainManaSlots, Stats.MainManaBar.ManaSlotCount);
        Assert.All(Stats.YellowManaBar.ManaBarSlots, s => Assert.Equal("Yellow_Pigment", s.ManaColor.name));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PigmentDraggedIntoTheCostPerformsTheAbility()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung" });
        Assert.Contains("Slap", Program.Command("click Character0"));
        Program.Command("click Slap");
        Assert.Contains("[button Perform Ability]", Program.Command("drag YellowSlot0 CostSlot0"));
        string screen = Program.Command("press Perform Ability");

        Assert.Contains("[button Ability Used (disabled)]", screen);
        Assert.Equal(6, Foe("Mung").CurrentHealth);
        Assert.True(Stats.YellowManaBar.ManaBarSlots[0].IsEmpty);
        // The main bar now holds a red pigment even though only a yellow one was spent.
        Assert.Equal("Red_Pigment", Stats.MainManaBar.ManaBarSlots[0].ManaColor.name); // the damaged enemy's health pigment
    }

    [Fact]
    public void MembersSwapAndHeldItemsAct()
    {
        StartCombat(new[] { "Burnout", "Nowak" }, new[] { "Mung", "Keko" }, c =>
        {
            c.SetAttachedItem(LoadedAssetsHandler.GetWearable(c.IsMainCharacter ? "HealingTonic_TW" : "BrassKnuckles_SW"), 0);
            c.SetCurrentHealth(5);
        });
        Assert.Equal(7, Member("Burnout").CurrentHealth); // the tonic heals 2 when the combat starts

        Use("Character1", "Slap");
        Assert.Equal(3, Foe("Keko").CurrentHealth); // the knuckles add 1 to the slap's 2

        Program.Command("drag Character0 Position3");
        // The unit's SlotID and the slot's Unit must both reflect the move from position 0 to 3.
        Assert.Equal(3, Member("Burnout").SlotID);
        Assert.Same(Member("Burnout"), Stats.combatSlots.CharacterSlots[3].Unit);
    }

    [Fact]
    public void EnemyTurnRunsTheTimelineAgainstTheParty()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung" });
        Program.Command("press End Turn");
        PlayerTurn();

        Assert.True(Member("Burnout").CurrentHealth < 14); // Bite or Gnaw
        // The enemy turn ends with the yellow bar refilled for the next player turn.
        Assert.All(Stats.YellowManaBar.ManaBarSlots, s => Assert.False(s.IsEmpty));
        Assert.Contains("[button End Turn]", Program.Screen(true));
    }

    [Fact]
    public void StatusAndSlotEffectsActWhenUsedAndOnTheirTriggers()
    {
        StartCombat(new[] { "Burnout", "Boyle", "Hans" }, new[] { "Mung", "Keko", "Idol" });
        Use("Character0", "Ward");
        Use("Character1", "Weaken");
        Use("Character2", "Steady");

        // The second argument picks the side: true for the party's slots, as for Ward here, false
        // for the enemies'.
        Assert.True(Stats.combatSlots.SlotContainsSlotStatusEffect(0, true, SlotStatusEffectType.Shield));
        Assert.True(Foe("Keko").ContainsStatusEffect(StatusEffectType.Frail));
        Assert.True(Member("Hans").ContainsStatusEffect(StatusEffectType.Focused));

        int burnout = Member("Burnout").CurrentHealth;
        Program.Command("press End Turn");
        PlayerTurn();
        Assert.Equal(burnout, Member("Burnout").CurrentHealth); // Mung's bite or gnaw went into the shield
    }

    [Fact]
    public void HealSwapAndFieldEffectsAct()
    {
        StartCombat(new[] { "Nowak", "Boyle" }, new[] { "Mung", "Keko" }, c => c.SetCurrentHealth(5));
        Use("Character0", "Mend"); // two yellow pigments for a blue cost hurt Nowak 2, then Mend heals it and its side 3
        // Traced from 5 health each: Nowak 5 - 2 + 3 = 6, Boyle 5 + 3 = 8.
        Assert.Equal(6, Member("Nowak").CurrentHealth);
        Assert.Equal(8, Member("Boyle").CurrentHealth);

        Use("Character1", "Shove");
        Assert.Equal(4, Foe("Keko").CurrentHealth);
        Assert.True(Stats.combatSlots.SlotContainsSlotStatusEffect(1, false, SlotStatusEffectType.Constricted));
        // Boyle, placed in slot 1 by StartCombat, ends in slot 2 after Shove.
        Assert.Equal(2, Member("Boyle").SlotID);
    }

    [Fact]
    public void SapProducesPigmentAndKekosCallSpawnsAMung()
    {
        UnityEngine.Random.InitState(1); // Keko's first turn is then its rare Call
        // The seed is set before StartCombat so the timeline built at combat start already holds
        // the Call.
        StartCombat(new[] { "Nowak" }, new[] { "Keko" });
        Use("Character0", "Sap");
        Assert.Equal(4, Foe("Keko").CurrentHealth);
        Assert.True(Stats.MainManaBar.ManaBarSlots.Count(s => !s.IsEmpty) >= 4); // Keko's 2 health pigments, Sap's 2 red or blue

        // The cast and index pick each enemy entry's ability, so the Call is found in the round
        // before the enemy turn runs.
        Assert.Contains(Stats.timeline.Round, t => !t.isPlayer && ((EnemyCombat)t.turnUnit).Abilities[t.abilitySlot].ability.abilityName == "Call");
        Program.Command("press End Turn");
        PlayerTurn();
        Assert.Contains(Stats.EnemiesOnField.Values, e => e.Name == "Mung");
    }

    [Fact]
    public void DamageIsMultipliedByFrailThenTakenByTheShield()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung" });
        var target = new[] { Stats.combatSlots.EnemySlots[0].TargetSlotInformation };
        // The effects are performed directly on Mung's slot target: Frail with amount 1, then a
        // shield with amount 3.
        Resources.Load<EffectSO>("Effects/ApplyFrail_Effect").PerformEffect(Stats, Member("Burnout"), target, false, 1, out _);
        Resources.Load<EffectSO>("Effects/ApplyShieldSlot_Effect").PerformEffect(Stats, Member("Burnout"), target, false, 3, out _);

        Foe("Mung").Damage(4, Member("Burnout"), DeathType.Basic);
        Assert.Equal(3, Foe("Mung").CurrentHealth); // 4 x 2 = 8, the shield takes 3
        // The shield, used up, is gone from enemy slot 0.
        Assert.False(Stats.combatSlots.SlotContainsSlotStatusEffect(0, false, SlotStatusEffectType.Shield));
    }

    [Fact]
    public void TheImmortalPassesDamageOnAndLethalDamageKills()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung", "Idol" });
        Foe("Idol").Damage(5, Member("Burnout"), DeathType.Basic);
        // The 5 damage aimed at the Idol leaves it at 5 while Mung drops to 3.
        Assert.Equal(5, Foe("Idol").CurrentHealth);
        Assert.Equal(3, Foe("Mung").CurrentHealth);

        Foe("Mung").Damage(20, Member("Burnout"), DeathType.Basic);
        // The wait lets Mung's death play out before IsAlive is read.
        Program.Command("wait 240");
        Assert.False(Foe("Mung").IsAlive);
        Assert.True(Foe("Idol").IsAlive);
    }

    [Fact]
    public void FocusMakesTheUnitFocusedOnceItsDamageTakenReachesItsMaximumHealth()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung" });
        // Damage taken counts even when healed back: 10 taken and 8 healed still falls short of
        // the 14 needed.
        Member("Burnout").Damage(10, Foe("Mung"), DeathType.Basic);
        Member("Burnout").Heal(8, HealType.Heal, true);
        Program.Command("wait 120");
        Assert.False(Member("Burnout").ContainsStatusEffect(StatusEffectType.Focused));

        Member("Burnout").Damage(4, Foe("Mung"), DeathType.Basic); // 14 in all, its maximum health
        Program.Command("wait 120");
        Assert.True(Member("Burnout").ContainsStatusEffect(StatusEffectType.Focused));
    }

    [Fact]
    public void ASpawnIntoAFullEnemyFieldIsRefused()
    {
        // Five foes fill the enemy field, so the spawn finds no free slot and the count stays at
        // five with no errors logged.
        StartCombat(new[] { "Burnout" }, new[] { "Mung", "Keko", "Idol", "Mung", "Keko" });
        Resources.Load<EffectSO>("Effects/SpawnMung_Effect").PerformEffect(Stats, Foe("Keko"), new TargetSlotInfo[0], false, 1, out _);
        Program.Command("wait 120");
        Assert.Equal(5, Stats.EnemiesOnField.Count);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void StatusEffectsStackAndAreRemoved()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung" });
        var target = new[] { Stats.combatSlots.EnemySlots[0].TargetSlotInformation };
        var frail = Resources.Load<EffectSO>("Effects/ApplyFrail_Effect");
        frail.PerformEffect(Stats, Member("Burnout"), target, false, 1, out _);
        frail.PerformEffect(Stats, Member("Burnout"), target, false, 2, out _);
        // Applied twice, 1 then 2, Frail stacks into a single effect showing 3.
        Assert.Equal("3", Foe("Mung").StatusEffects.Single().DisplayText);

        Resources.Load<EffectSO>("Effects/RemoveFrail_Effect").PerformEffect(Stats, Member("Burnout"), target, false, 1, out _);
        Program.Command("wait 120");
        // One removal with amount 1 clears the whole stack of 3.
        Assert.False(Foe("Mung").ContainsStatusEffect(StatusEffectType.Frail));
    }

    [Fact]
    public void AnAbilityNeedsItsWholeCostAndIsUsedOnceATurn()
    {
        StartCombat(new[] { "Burnout" }, new[] { "Mung" });
        Program.Command("click Character0");
        Program.Command("click Scorch");
        // Pressing before any pigment is placed is refused with this message.
        Assert.Contains("\"PerformAbility\" can't be pressed now.", Program.Command("press PerformAbility"));
        Program.Command("drag YellowSlot0 CostSlot0");
        Assert.Contains("[button Pigment Required (disabled)]", Program.Screen(true));
        // Scorch needs two pigments: one leaves Pigment Required, and the second enables Perform
        // Ability.
        Assert.Contains("[button Perform Ability]", Program.Command("drag YellowSlot1 CostSlot1"));
        Program.Command("press Perform Ability");
        Assert.Contains("OnFire 2 (Slot 1)", Program.Command("point OnFire_Icon")); // the enemy slot's fire

        Program.Command("click Slap");
        Program.Command("press Fill All");
        Assert.Contains("[button Ability Used (disabled)]", Program.Screen(true));
        // A second ability in the same turn stays disabled, so Mung keeps 4 health.
        Assert.Equal(4, Foe("Mung").CurrentHealth);
    }
}
