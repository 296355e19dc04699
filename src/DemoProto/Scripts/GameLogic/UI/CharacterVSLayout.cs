/*
 * Shows a portrait and a name label, and turns the image back on at every call, so a portrait
 * hidden earlier reappears once a sprite is given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterVSLayout : MonoBehaviour
{
    [SerializeField]
    private Image _characterSprite;
    [SerializeField]
    private TMP_Text _characterName;
    public void SetInformation(Sprite sprite, string text)
    {
        _characterSprite.sprite = sprite;
        _characterSprite.enabled = true;
        _characterName.text = text;
    }
}
