/*
 * Exposes a serialized locator transform, shows its grid object on select and hides it again on
 * deselect.
 */
using UnityEngine;

public class CharacterBackSlotLocator : MonoBehaviour
{
    [Header("Locator")]
    [SerializeField] private Transform _locator;

    [Header("Grid")]
    [SerializeField] private GameObject _grid;

    public Transform Locator => _locator;

    public void OnGridSelect()
    {
        _grid.SetActive(true);
    }

    public void OnGridDeselect()
    {
        _grid.SetActive(false);
    }
}
