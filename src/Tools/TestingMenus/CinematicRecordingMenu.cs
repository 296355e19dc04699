/*
 * A test menu for recording cinematics. Numbered buttons pair a party template array with an enemy
 * bundle, write both into the shared overworld-combat data asset, and load the combat scene. Other
 * buttons load the main menu, intro and easy-ending scenes by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Yarn.Unity;

public class CinematicRecordingMenu : MonoBehaviour
{
    #region Inspector Parameters
    public OverworldCombatSharedDataSO sharedData;

    public CharacterInGameDataSO[] combat1;
    public CharacterInGameDataSO[] combat2;
    public CharacterInGameDataSO[] combat3;
    public CharacterInGameDataSO[] combat4;
    public CharacterInGameDataSO[] combat5;

    public SpecificEnemyBundleSO enemy1;
    public SpecificEnemyBundleSO enemy2;
    public SpecificEnemyBundleSO enemy3;
    public SpecificEnemyBundleSO enemy4;
    public SpecificEnemyBundleSO enemy5;
    public SpecificEnemyBundleSO enemy6;
    #endregion
    #region Buttons
    /// <summary>
    /// Buttons 1 to 5 pair party set N with enemy set N, and each bundle is requested at boss
    /// difficulty with an empty string argument.
    /// </summary>
    public void OnButton1() 
    {
        sharedData.templateData = combat1;
        sharedData.enemyBundle = enemy1.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }
    
    public void OnButton2()
    {
        sharedData.templateData = combat2;
        sharedData.enemyBundle = enemy2.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnButton3()
    {
        sharedData.templateData = combat3;
        sharedData.enemyBundle = enemy3.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnButton4()
    {
        sharedData.templateData = combat4;
        sharedData.enemyBundle = enemy4.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnButton5()
    {
        sharedData.templateData = combat5;
        sharedData.enemyBundle = enemy5.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    /// <summary>
    /// Loads the main menu through LoadOWMain; no fight data is written.
    /// </summary>
    public void OnButton6()
    {
        LoadOWMain();
    }

    public void OnButton7()
    {
        // The only fight that reuses a party: combat1 faces enemy6.
        sharedData.templateData = combat1;
        sharedData.enemyBundle = enemy6.GetEnemyBundle(BundleDifficulty.Boss, "");

        LoadCombat();
    }

    public void OnButton8()
    {
        SceneManager.LoadScene("Intro");
    }

    public void OnButton9()
    {
        SceneManager.LoadScene("EasyEnding");
    }
    #endregion
    #region Load Scene Methods
    /// <summary>
    /// Combat reads its party and enemies from sharedData, so both fields must be set before this
    /// call, as each fight button does.
    /// </summary>
    private void LoadCombat()
    {
        SceneManager.LoadScene("CombatScene");
    }

    private void LoadOWMain() 
    {
        SceneManager.LoadScene("MainMenu_Scene");
    }
    #endregion
}
