/*
 * Shows one loot entry's sprite and name; EnableLayout and DisableLayout show or hide the whole
 * cell.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LootUILayout : MonoBehaviour
{
    [Header("Loot Image")]
    [SerializeField] private Image _image;

    [Header("Loot Text")]
    [SerializeField] private TMP_Text _text;

    public void SetInformation(CombatLootData data)
    {
        _image.sprite = data.lootSprite;
        _text.text = data.lootName;
    }

    public void EnableLayout()
    {
        gameObject.SetActive(true);
    }

    public void DisableLayout()
    {
        gameObject.SetActive(false);
    }
}
