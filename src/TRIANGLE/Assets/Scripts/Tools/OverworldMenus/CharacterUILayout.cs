/*
 * Fills a character portrait, name and a max-only health bar from character data, taking the
 * health value from the ranked data at the given rank.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterUILayout : MonoBehaviour
{
    [Header("Character Image")]
    [SerializeField] private Image _image;

    [Header("Character Name")]
    [SerializeField] private TMP_Text _name;

    [Header("Character Health")]
    [SerializeField] HealthBarLayout _healthBar;    

    public void SetInformation(CharacterSO data, int rank)
    {
        _image.sprite = data.characterSprite;
        _image.gameObject.SetActive(true);

        _name.text = data.characterName;

        // rank must be a valid index into rankedData.
        int max = data.rankedData[rank].health;
        _healthBar.SetInformation(data.healthColor, max);
    }
}
