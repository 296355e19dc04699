/*
 * Shows newly unlocked content one popup at a time while a caller runs ProcessUnlockedAchievements
 * as a coroutine: first the hard mode notice, then each fresh character, then each fresh wearable.
 * Each step activates this object, fills a panel and waits frame by frame until OnClickPressed
 * sets the shared _hasClicked flag. A step that shows anything clears its matching fresh entries
 * on the unlocks manager afterwards. The object deactivates itself when all steps are done.
 */
using DG.Tweening;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementGetterUIHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private AchievementGetPanel _treasurePanel;
    [SerializeField] private AchievementGetPanel _shopPanel;
    [SerializeField] private AchievementGetPanel _characterPanel;
    [SerializeField] private AchievementGetPanel _hardModePanel;

    [Header("Audio")]
    [EventRef, SerializeField] private string _openMenuEvent = "";
    [EventRef, SerializeField] private string _closeMenuEvent = "";
    [EventRef, SerializeField] private string _treasureSound = "";
    [EventRef, SerializeField] private string _shopSound = "";
    [EventRef, SerializeField] private string _characterGetSound = "";

    /// <summary>
    /// Shared by all three steps; it is cleared before each panel is shown so that a click on an
    /// earlier panel does not skip the next one.
    /// </summary>
    private bool _hasClicked = false;

    /// <summary>
    /// Each step is yielded, so the next starts only after the previous one finishes; when nothing
    /// is fresh, every step exits at once and the object is just deactivated.
    /// </summary>
    public IEnumerator ProcessUnlockedAchievements(UnlockablesManager unlocks)
    {
        yield return ProcessHardModeUnlock(unlocks);
        yield return ProcessCharactersUnlock(unlocks);
        yield return ProcessItemsUnlock(unlocks);

        _hasClicked = false;

        gameObject.SetActive(false);
    }

    private IEnumerator ProcessHardModeUnlock(UnlockablesManager unlocks)
    {
        if (!unlocks.FreshlyHardMode) yield break;

        RuntimeManager.PlayOneShot(_openMenuEvent);

        gameObject.SetActive(true);

        _hasClicked = false;
        _hardModePanel.ShowInformation("", null);

        while (!_hasClicked) yield return null;

        _hardModePanel.HideInformation();
        unlocks.ResetFreshHardMode();
    }

    private IEnumerator ProcessCharactersUnlock(UnlockablesManager unlocks)
    {
        HashSet<string> freshChars = unlocks.FreshlyCharacters;

        if (freshChars.Count <= 0) yield break;

        RuntimeManager.PlayOneShot(_openMenuEvent);

        gameObject.SetActive(true);

        // Copies the set into an array so it can be visited by index.
        string[] characters = new string[freshChars.Count];
        freshChars.CopyTo(characters);

        for (int i = 0; i < characters.Length; i++)
        {
            _hasClicked = false;

            CharacterSO loadedChar = LoadedAssetsHandler.GetCharacter(characters[i]);

            // Names with no loaded character are skipped without showing a panel or waiting for a
            // click.
            if (loadedChar == null || loadedChar.Equals(null)) continue;

            RuntimeManager.PlayOneShot(_characterGetSound);
            RuntimeManager.PlayOneShot(loadedChar.dxSound);
            _characterPanel.ShowInformation(loadedChar.characterName, loadedChar.characterSprite);

            while (!_hasClicked) yield return null;
        }

        // The character panel is refilled for each character and hidden only once, after the last
        // one.
        _characterPanel.HideInformation();
        unlocks.ResetFreshCharacters();
    }

    private IEnumerator ProcessItemsUnlock(UnlockablesManager unlocks)
    {
        HashSet<string> freshItems = unlocks.FreshlyItems;

        if (freshItems.Count <= 0) yield break;

        RuntimeManager.PlayOneShot(_openMenuEvent);

        gameObject.SetActive(true);

        string[] items = new string[freshItems.Count];
        freshItems.CopyTo(items);

        for (int i = 0; i < items.Length; i++)
        {
            _hasClicked = false;

            BaseWearableSO loadedWear = LoadedAssetsHandler.GetWearable(items[i]);

            if (loadedWear == null || loadedWear.Equals(null)) continue;

            // Shop items get the shop sound and panel; every other wearable gets the treasure
            // ones.
            string sound = loadedWear.isShopItem ? _shopSound : _treasureSound;
            AchievementGetPanel panel = loadedWear.isShopItem ? _shopPanel : _treasurePanel;

            RuntimeManager.PlayOneShot(sound);
            panel.ShowInformation(loadedWear.wearableName, loadedWear.wearableImage, loadedWear.usesTheOnUnlockText);

            while (!_hasClicked) yield return null;

            panel.HideInformation();
        }

        unlocks.ResetFreshItems();
    }

    /// <summary>
    /// Sets the flag that the waiting loops check once per frame.
    /// </summary>
    public void OnClickPressed()
    {
        RuntimeManager.PlayOneShot(_closeMenuEvent);
        _hasClicked = true;
    }
}
