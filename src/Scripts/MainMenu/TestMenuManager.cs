/*
 * Builds a new run from the test menu and loads the play scene. Both buttons run the same
 * coroutine with a different party choice. The coroutine initializes a fresh RunDataSO, hands it
 * to the information holder, waits on the database setup, and then loads _sceneToLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestMenuManager : MonoBehaviour {
    [Header("Information Holder")]
    [SerializeField] GameInformationHolder _informationHolder;
    [SerializeField] CharacterSO[] _basicCharacters;
    [SerializeField] CharacterSO[] _unlockedCharacters;

    [Header("Temporal Data")]
    [SerializeField] string _sceneToLoad = "OW_Scene";

    public void OnStart() {
        StartCoroutine(PrepareRunData(true));
    }

    public void OnRandomStart() {
        StartCoroutine(PrepareRunData(false));
    }

    /// <summary>
    /// With true, every basic character joins. With false, two different characters are drawn from
    /// the unlocked list, which needs at least two entries.
    /// </summary>
    IEnumerator PrepareRunData(bool startWithBasicCharacters) {
        RunDataSO runData = ScriptableObject.CreateInstance<RunDataSO>();

        //Start with default characters
        List<CharacterSO> selectedChara = new List<CharacterSO>();
        if (startWithBasicCharacters) {
            selectedChara.AddRange(_basicCharacters);
        } else {
            List<CharacterSO> temp = new List<CharacterSO>(_unlockedCharacters);
            int random = Random.Range(0, temp.Count);
            selectedChara.Add(temp[random]);
            // Removing the first pick from the copy keeps the second draw from repeating it, while
            // the serialized array stays unchanged.
            temp.RemoveAt(random);
            random = Random.Range(0, temp.Count);
            selectedChara.Add(temp[random]);
        }

        List<InitialCharacter> initialParty = new List<InitialCharacter>();
        foreach (CharacterSO chara in selectedChara) {
            // The last argument is true only for the first character added; the third argument is
            // drawn from 0 to 2.
            initialParty.Add(new InitialCharacter(chara, 0, Random.Range(0, 3), initialParty.Count == 0));
        }
        runData.InitializeRun(_informationHolder.Game, initialParty.ToArray(), _informationHolder.GetZoneDBs());
        runData.zoneLoadingType = ZoneLoadingType.ZoneStart;
        _informationHolder.PrepareGameRun(runData);
        // LoadScene runs only after this yield completes, so the scene change waits for the
        // database setup.
        yield return runData.InitializeDataBase(_informationHolder.Game, _informationHolder.ItemPoolDB);

        SceneManager.LoadScene(_sceneToLoad);
    }
}
