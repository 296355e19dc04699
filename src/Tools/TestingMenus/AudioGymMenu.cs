/*
 * A test menu whose buttons start specific boss fights or jump to other scenes. Each fight button
 * writes the same inspector-set character templates and one enemy bundle into the shared
 * overworld-combat data asset. The bundle is fetched at boss difficulty with an empty string
 * argument. The button then loads the combat scene. The remaining buttons load the main menu,
 * intro and ending scenes by hard-coded name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioGymMenu : MonoBehaviour
{
    #region Inspector Parameters
    /// <summary>
    /// The shared asset is written directly, and as a ScriptableObject it stays in memory across
    /// scene loads, which lets the combat scene read what a button put there.
    /// </summary>
    public OverworldCombatSharedDataSO sharedData;
    /// <summary>
    /// Reused as the party for every fight button.
    /// </summary>
    public CharacterInGameDataSO[] characters;
    public SpecificEnemyBundleSO roids;
    public SpecificEnemyBundleSO hickory;
    public SpecificEnemyBundleSO triggerFingers;
    public SpecificEnemyBundleSO mobius;
    public SpecificEnemyBundleSO ouroboros;
    public SpecificEnemyBundleSO smoothskin;
    public SpecificEnemyBundleSO charcarrion;
    public SpecificEnemyBundleSO corpse;
    public SpecificEnemyBundleSO osman;
    public SpecificEnemyBundleSO heaven;
    public SpecificEnemyBundleSO bronzo;
    #endregion
    #region Buttons
    public void OnRoids()
    {
        sharedData.templateData = characters;
        // Both fields must be set before LoadCombat, because the scene change happens at the end
        // of the call.
        sharedData.enemyBundle = roids.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnHickory()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = hickory.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnTriggerFingers()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = triggerFingers.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnMobius()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = mobius.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnOuroboros()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = ouroboros.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnSmoothskin()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = smoothskin.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnCharcarrion()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = charcarrion.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnCorpse()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = corpse.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnOsman()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = osman.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnHeaven()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = heaven.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    /// <summary>
    /// Loads the main menu scene by name.
    /// </summary>
    public void OnLoadOW()
    {
        SceneManager.LoadScene("MainMenu_Scene");
    }

    public void OnLoadIntro()
    {
        SceneManager.LoadScene("Intro");
    }

    public void OnLoadHardEnding() 
    {
        SceneManager.LoadScene("HardEnding");
    }

    public void OnLoadEasyEnding()
    {
        SceneManager.LoadScene("EasyEnding");
    }

    /// <summary>
    /// The only button tied to the bronzo asset; it follows the same setup as the other fight
    /// buttons.
    /// </summary>
    public void OnAllBossAttacks()
    {
        sharedData.templateData = characters;
        sharedData.enemyBundle = bronzo.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }
    #endregion
    #region Load Scene Methods
    /// <summary>
    /// Scene names here are literal strings, so each must match a scene in the build settings or
    /// LoadScene fails at runtime.
    /// </summary>
    private void LoadCombat()
    {
        SceneManager.LoadScene("CombatScene");
    }
    #endregion
}
