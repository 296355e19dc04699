// Builds the target icons shown over the enemy slots from a prefab.
using UnityEngine;

[CreateAssetMenu(fileName = "new_TargetIconBuilder", menuName = "ScriptableObjects/UI/TargetIconBuilder", order = 1)]
public class TargetIconBuilderSO : ScriptableObject
{
    [SerializeField] private TargetIconUI _targetIconPrefab;

    public TargetIconUI GenerateTargetIcon(Transform parent, Sprite sprite)
    {
        TargetIconUI icon = Instantiate(_targetIconPrefab, parent);
        icon.EnableIcon(parent, sprite);
        return icon;
    }
}
