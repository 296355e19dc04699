/*
 * Serializable snapshot of a whole run, built from a RunDataSO. Each zone is converted to
 * ZoneDeckSaveData, the player and in-game data are converted to their save forms, and the run
 * sets are copied. The current zone, card ID and timer are recorded so the run can resume at the
 * same card.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RunSaveData
{
    public ZoneDeckSaveData[] zoneDeckData;
    public PlayerSaveData playerSaveData;
    public RunInGameSaveData inGameData;

    public HashSet<EntityIDs> entitiesInRun;
    public HashSet<string> prizesInRun;
    public HashSet<string> shopItemsInRun;

    // Current
    public int currentZoneID;
    public int currentCardID;
    public float timer;

    public RunSaveData() { }

    public RunSaveData(RunDataSO run)
    {
        zoneDeckData = new ZoneDeckSaveData[run.zoneData.Length];
        for (int i = 0; i < zoneDeckData.Length; i++)
        {
            zoneDeckData[i] = new ZoneDeckSaveData(run.zoneData[i]);
        }        
        playerSaveData = new PlayerSaveData(run.playerData);
        inGameData = new RunInGameSaveData(run.inGameData);

        entitiesInRun = new HashSet<EntityIDs>(run.entitiesInRun);
        prizesInRun = new HashSet<string>(run.PrizesInRun);
        shopItemsInRun = new HashSet<string>(run.ShopItemsInRun);

        currentZoneID = run.CurrentZoneID;
        currentCardID = run.CurrentCardID;
        timer = run.Timer;
    }
}
