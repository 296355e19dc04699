/*
 * A Unity asset maps special scene types to scene names by scanning its serialized list, returning
 * an empty string for None or any unlisted type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialScenesController", menuName = "ScriptableObjects/Game/Special Scenes Controller", order = 1)]
public class SpecialScenesControllerSO : ScriptableObject
{
    [SerializeField] private SceneGroup[] _sceneData;

    public string GetSceneName(SpecialSceneType type)
    {
        if(type == SpecialSceneType.None) { return ""; }
        
        // With duplicate types, the earliest array entry wins.
        foreach (var sG in _sceneData) {
            if (type == sG.type) { return sG.sceneName; }
        }
        return "";
    }
}

[System.Serializable]
public class SceneGroup
{
    public string sceneName;
    public SpecialSceneType type;
}
