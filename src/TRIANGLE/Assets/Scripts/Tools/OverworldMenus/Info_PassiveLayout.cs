/*
 * Panel section for a passive ability: fills the icon, name and description and shows itself;
 * HideInformation only deactivates it. The description comes from GetDescription, called by
 * ExtraInformationUIHandler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Info_PassiveLayout : MonoBehaviour
{
    [Header("Passive Content")]
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _name;
    [SerializeField] private TMP_Text _description;

    public void SetInformation(Sprite passiveImage, string passiveName, string passiveDescription)
    {
        _image.sprite = passiveImage;
        _name.text = passiveName;
        _description.text = passiveDescription;

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }
}
