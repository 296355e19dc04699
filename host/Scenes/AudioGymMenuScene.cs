// "AudioGymMenu" (a developer scene, loaded by name): AudioGymMenu's buttons, each starting a boss combat with the
// menu's party or loading a cinematic or the main menu.
using UnityEngine;

public static class AudioGymMenuScene
{
    /// <summary>
    /// Scenes finds this private static method by its attribute, and "load AudioGymMenu" or
    /// SceneManager.LoadScene reaches it by this name.
    /// </summary>
    [Scene("AudioGymMenu")]
    static void Build()
    {
        var menu = SceneKit.Make<AudioGymMenu>("AudioGymMenu");
        // DevParty returns two character templates, Boyle's then Hans's, and the menu starts its
        // combats with them.
        menu.characters = DevParty.Load();
        var boss = Resources.Load<SpecificEnemyBundleSO>("EnemyBundles/Bundle_IdolBoss");
        var bundle = Resources.Load<SpecificEnemyBundleSO>("EnemyBundles/Bundle_MungKeko");
        menu.roids = boss;
        menu.hickory = Resources.Load<SpecificEnemyBundleSO>("EnemyBundles/Bundle_KekoBoss");
        // Chained assignment gives every one of these fields the same Mung Keko bundle; only roids
        // and hickory get boss bundles of their own.
        menu.triggerFingers = menu.mobius = menu.ouroboros = menu.smoothskin = bundle;
        menu.charcarrion = menu.corpse = menu.osman = menu.heaven = menu.bronzo = bundle;

        // Each button becomes a child of the menu's object, named and labelled with its text
        // (which "press" matches, ignoring case), and its onClick calls the menu handler passed
        // with it.
        var t = menu.transform;
        SceneKit.Button("Roids", t, menu.OnRoids);
        SceneKit.Button("Hickory", t, menu.OnHickory);
        SceneKit.Button("Trigger Fingers", t, menu.OnTriggerFingers);
        SceneKit.Button("Mobius", t, menu.OnMobius);
        SceneKit.Button("Ouroboros", t, menu.OnOuroboros);
        SceneKit.Button("Smoothskin", t, menu.OnSmoothskin);
        SceneKit.Button("Charcarrion", t, menu.OnCharcarrion);
        SceneKit.Button("Corpse", t, menu.OnCorpse);
        SceneKit.Button("Osman", t, menu.OnOsman);
        SceneKit.Button("Heaven", t, menu.OnHeaven);
        SceneKit.Button("All Boss Attacks", t, menu.OnAllBossAttacks);
        SceneKit.Button("Overworld", t, menu.OnLoadOW);
        SceneKit.Button("Intro", t, menu.OnLoadIntro);
        SceneKit.Button("Hard Ending", t, menu.OnLoadHardEnding);
        SceneKit.Button("Easy Ending", t, menu.OnLoadEasyEnding);
    }
}

/// <summary>The party the developer menus start their combats with.</summary>
public static class DevParty
{
    /// <summary>
    /// Resources.Load returns null when no asset is at the path, so either entry of this array can
    /// be null.
    /// </summary>
    public static CharacterInGameDataSO[] Load() => new[]
    {
        Resources.Load<CharacterInGameDataSO>("DevScenes/Boyle_Template"),
        Resources.Load<CharacterInGameDataSO>("DevScenes/Hans_Template"),
    };
}
