/*
 * Shows the results screen after combat and keeps it up until the player presses continue.
 * PresentCombatLoot is a coroutine: it fills the casualty, loot and currency views, activates the
 * object and then, on each frame, moves the player's money one unit toward the final total while a
 * gain sound plays. OnContinuePressed sets the shared _continuedPressed flag, which ends the loop;
 * the sound parameter is then reset and the object is hidden.
 */
using System.Collections;
using UnityEngine;

public class OverworldLootUIHandler : MonoBehaviour
{
    [Header("Holders")]
    [SerializeField] private GameObject _noLootHolder;
    [SerializeField] private GameObject _withLootHolder;

    [Header("Handlers")]
    [SerializeField] private CombatInformationListUIHandler _casualtiesHandler;
    [SerializeField] private CombatInformationListUIHandler _lootHandler;

    /// <summary>
    /// One currency pair sits under each holder, and hasLoot decides which pair is filled and
    /// updated.
    /// </summary>
    [SerializeField] private PriceUILayout _gainedCurrencyLayout;
    [SerializeField] private PriceUILayout _playerCurrencyLayout;

    [SerializeField] private PriceUILayout _withLootGainedCurrencyLayout;
    [SerializeField] private PriceUILayout _withLootPlayerCurrencyLayout;

    [Header("Money Gain Timer")]
    [SerializeField] private float _moneyPerSecond = 8f;

    [Header("Sounds")]
    [FMODUnity.EventRef]
    [SerializeField] private string _continuePressedEvent = "";
    [FMODUnity.EventRef]
    [SerializeField] private string _gainMoney = "";

    /// <summary>
    /// Set by OnContinuePressed and polled by the coroutine each frame; it is cleared at the start
    /// of every presentation.
    /// </summary>
    private bool _continuedPressed;

    public IEnumerator PresentCombatLoot(CombatLootData[] casualties, int gained, int player, CombatLootData[] loot)
    {
        _casualtiesHandler.SetInformation(casualties);
        // Only a null loot array picks the no-loot holder; an empty array still counts as loot.
        var hasLoot = loot != null;
        _withLootHolder.SetActive(hasLoot);
        _noLootHolder.SetActive(!hasLoot);
        if (hasLoot)
        {
            _lootHandler.SetInformation(loot);
            _withLootGainedCurrencyLayout.SetInformation(gained);
            _withLootPlayerCurrencyLayout.SetInformation(player);
        }
        else
        {
            _gainedCurrencyLayout.SetInformation(gained);
            _playerCurrencyLayout.SetInformation(player);
        }

        _continuedPressed = false;
        gameObject.SetActive(true);

        // A gain of zero skips the count-up and the gain sound entirely.
        var movingMoney = gained != 0;

        var moneyTimer = 1f / _moneyPerSecond;
        // The counter starts at zero, so the first unit moves on the first frame after the screen
        // appears.
        var counter = 0f;

        // The instance is always created but only started when money moves; MoneyExp_Count is 1
        // while counting and 0 once done.
        FMOD.Studio.EventInstance gainMoneyEvent = FMODUnity.RuntimeManager.CreateInstance(_gainMoney);
        if (movingMoney)
        {
            gainMoneyEvent.setParameterByName("MoneyExp_Count", 1);
            gainMoneyEvent.start();
        }

        while (!_continuedPressed)
        {
            yield return null;

            if (!movingMoney)
                continue;
            // At most one unit moves per frame, so frames longer than moneyTimer count more slowly
            // than _moneyPerSecond. With gained 3 and player 10, three ticks 0.125 s apart show
            // 11, 12, 13, and then the parameter goes to 0.
            counter -= Time.deltaTime;
            if (counter < 0)
            {
                if (gained > 0)
                {
                    gained--;
                    player++;
                }
                else if(gained < 0) 
                {
                    // A negative gain counts the player's total down one unit at a time.
                    gained++;
                    player--;
                }

                if(gained == 0)
                {
                    gainMoneyEvent.setParameterByName("MoneyExp_Count", 0);
                    movingMoney = false;
                }
                    
                (hasLoot ? _withLootPlayerCurrencyLayout : _playerCurrencyLayout).SetInformation(player);
                counter = moneyTimer;
            }
        }

        // Pressing continue while money is still moving leaves the displayed total partway and
        // sets the sound parameter to 0 here.
        if (movingMoney)
        {
            gainMoneyEvent.setParameterByName("MoneyExp_Count", 0);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// The coroutine sees the flag on its next frame, leaves the loop and hides the screen.
    /// </summary>
    public void OnContinuePressed()
    {
        _continuedPressed = true;
        FMODUnity.RuntimeManager.PlayOneShot(_continuePressedEvent);
    }
}
