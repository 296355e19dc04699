/*
 * Loads developer gym and menu scenes by name after a clean boot and presses their buttons through
 * text commands. Each test checks what its buttons change: mana bar slots, overflow text,
 * environment props and layers, scene loads, shared combat data, dialogue variables and FMOD
 * music. Load is the common entry for every test, and some checks read private fields by name
 * through SceneKit.Get. The audio checks inspect the FMOD event instances the runtime manager has
 * created so far.
 */
using System.Linq;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DevScenesTests
{
    // Developer scenes are loaded by name.
    static string Load(string scene)
    {
        GameTest.ClearSaves();
        Program.Boot();
        SceneManager.LoadScene(scene);
        // LoadScene takes effect on a later frame, so the short wait lets the scene start before
        // its screen is returned.
        return Program.Command("wait 2");
    }

    [Fact]
    public void CombatUIGymAddsAndRemovesManaInTheBar()
    {
        Load("CombatUIGym");
        Program.Command("click addSingle");
        Program.Command("press Main Mana 2");
        Program.Command("click MainToggle3");
        Program.Command("click MainToggle4");
        Program.Command("click addVarious");
        Program.Command("press Main Various");
        // The main mana bar and its slot layouts are private, so both are read by field name.
        var bar = SceneKit.Get(Object.FindObjectOfType<CombatVisualizationController>(), "_mainManaBar");
        var slots = (ManaSlotLayout[])SceneKit.Get(bar, "_slots");
        Assert.NotNull(slots[2].CurrentMana);
        Assert.NotNull(slots[3].CurrentMana);
        // Slots 3 and 4 were toggled before adding various, and they must hold the same mana
        // object.
        Assert.Same(slots[3].CurrentMana, slots[4].CurrentMana);

        Program.Command("click addSingle");
        Program.Command("press Main Mana 2");
        // Removing at index 2 hides that slot's image while slot 3 stays shown.
        Assert.False(slots[2].SlotImage.enabled);
        Assert.True(slots[3].SlotImage.enabled);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CombatUIGymOverflowButtonsFillRemoveAndDepleteTheOverflow()
    {
        Load("CombatUIGym");
        // Each overflow pigment adds 2% to the shown self-damage: one gives 2%, two give 4%,
        // removing one goes back to 2% and depleting clears it.
        Assert.Contains("2% Self Damage!", Program.Command("press Add Overflow Red_Pigment"));
        Program.Command("click overflowJump");
        Assert.Contains("4% Self Damage!", Program.Command("press Add Overflow Blue_Pigment"));
        Assert.Contains("2% Self Damage!", Program.Command("press Remove Overflow"));
        Program.Command("press Deplete Overflow");
        Assert.DoesNotContain("Self Damage", Program.Screen(true));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CombatArtGymCyclesEnvironmentsPropsAndEnemyLayers()
    {
        Load("CombatArtGym");
        string shore = Program.Command("press Next Environment");
        Assert.Contains("Shore_CombatEnv(Clone)", shore);
        Assert.Contains("Shell(Clone)", Program.Command("press Next Prop"));
        Assert.Contains("Boat(Clone)", Program.Command("press Next Prop"));
        Assert.NotNull(Program.Find("Boat(Clone)"));
        Assert.Contains("Orpheum_CombatEnv(Clone)", Program.Command("press Next Environment"));
        // Moving on to the next environment destroys the previous environment's prop clone.
        Assert.Null(Program.Find("Boat(Clone)"));

        Program.Command("press Enemy Grids");
        // Enemy Grids hides the grid objects while the enemy sprites stay.
        Assert.Null(Program.Find("enemyGrids0"));
        Assert.NotNull(Program.Find("enemySprites0"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AudioGymSceneButtonsLoadTheirScenes()
    {
        // Each tuple pairs a button with the scene it must load; the menu is loaded again each
        // time because the press leaves it.
        foreach (var (button, scene) in new[] { ("Overworld", "MainMenu_Scene"), ("Intro", "Intro"), ("Hard Ending", "HardEnding"), ("Easy Ending", "EasyEnding") })
        {
            Load("AudioGymMenu");
            Assert.Contains($"[scene {scene}]", Program.Command("press " + button));
        }
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CinematicRecordingButtonPlaysTheEasyEndingWithoutARun()
    {
        Load("CinematicRecordingMenu");
        Assert.Contains("[scene EasyEnding]", Program.Command("press Button 9"));
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Skip"));
        // Played from this menu, the ending leaves the bad-ending flag unsaved.
        Assert.False(SaveManager.LoadBadEasyEndingExperience());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CinematicRecordingCombatAndSceneButtonsUseTheirPartyAndEnemies()
    {
        Load("CinematicRecordingMenu");
        Assert.Contains("[scene CombatScene]", Program.Command("press Button 7"));
        var shared = SceneKit.Asset<OverworldCombatSharedDataSO>();
        // Button 7 sets two template members and the Roids boss, while Button 2 sets one.
        Assert.Equal(2, shared.templateData.Length);
        Assert.Equal(BossType.Roids, shared.enemyBundle.BossType);
        Load("CinematicRecordingMenu");
        Program.Command("press Button 2");
        Assert.Single(SceneKit.Asset<OverworldCombatSharedDataSO>().templateData);
        Load("CinematicRecordingMenu");
        Assert.Contains("[scene MainMenu_Scene]", Program.Command("press Button 6"));
        Load("CinematicRecordingMenu");
        Assert.Contains("[scene Intro]", Program.Command("press Button 8"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void DialogueTestingVariableButtonsToggleTheirVariablesAndCheckLogsThem()
    {
        Load("DialogueTesting");
        Program.Command("press Change $tired");
        Program.Command("press Change $tired");
        Program.Command("press Change $brave");
        var logged = new System.Collections.Generic.List<string>();
        // The callback is attached only around Check Variables so just its log messages are
        // collected, and it is removed right after.
        Application.LogCallback log = (message, trace, type) => logged.Add(message);
        Application.logMessageReceived += log;
        Program.Command("press Check Variables");
        Application.logMessageReceived -= log;
        // $tired, toggled twice, ends false; $brave, toggled once, ends true.
        Assert.Contains(logged, l => l.StartsWith("$tired ") && l.Contains("AsBool=False"));
        Assert.Contains(logged, l => l.StartsWith("$brave ") && l.Contains("AsBool=True"));
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// Returns -1 when FMOD can't read the parameter, so a missing parameter fails the equality
    /// instead of throwing.
    /// </summary>
    static float Parameter(EventInstance i, string name) => i.getParameterByName(name, out float v) == RESULT.OK ? v : -1;

    static bool Playing(EventInstance i) { i.getPlaybackState(out var s); return s == PLAYBACK_STATE.PLAYING; }

    [Fact]
    public void AudioGymBossCombatsSwitchTheBossMusicAndLeavingStopsIt()
    {
        Load("AudioGymMenu");
        Assert.Contains("[scene CombatScene]", Program.Command("press Roids"));
        Assert.Equal(new[] { "Boyle", "Hans" }, SceneKit.Asset<OverworldCombatSharedDataSO>().templateData.Select(c => c.Character.characterName));
        // Single throws unless exactly one Roids music instance was created.
        var roids = RuntimeManager.CreatedInstances.Single(i => i.Path == "event:/Music/Bosses/Roids");
        Assert.True(Playing(roids));
        // Last takes the most recently created ambience instance, the one this combat started.
        var ambience = RuntimeManager.CreatedInstances.Last(i => i.Path == "event:/Ambience/Zones");
        // FMOD parameters are floats, so the enum value is cast before comparing.
        Assert.Equal((float)AmbienceType.Z1R, Parameter(ambience, "Zone"));

        Program.Command("load AudioGymMenu");
        // Loading the menu again must stop the same Roids instance.
        Assert.False(Playing(roids));
        Program.Command("press Hickory");
        Assert.True(Playing(RuntimeManager.CreatedInstances.Single(i => i.Path == "event:/Music/Bosses/Hickory")));
        Assert.Empty(EngineLoop.Errors);
    }
}
