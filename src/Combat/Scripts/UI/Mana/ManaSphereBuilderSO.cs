// Builds the mana spheres of the stored (overflow) mana box from a prefab.
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "new_ManaSphereBuilder", menuName = "ScriptableObjects/UI/ManaSphereBuilder", order = 1)]
public class ManaSphereBuilderSO : ScriptableObject
{
    [SerializeField] private Image _manaSpherePrefab;

    public Image GenerateManaSphere(Transform parent)
    {
        Image sphere = Instantiate(_manaSpherePrefab, parent);
        sphere.transform.SetAsLastSibling();
        sphere.gameObject.SetActive(true);
        return sphere;
    }
}
