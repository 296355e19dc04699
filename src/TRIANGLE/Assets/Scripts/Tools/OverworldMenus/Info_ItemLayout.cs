/*
 * Panel section for an item: fills the image, name, description and subtext, then shows itself.
 * ExtraInformationUIHandler passes the item's flavour text as the subtext.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Info_ItemLayout : MonoBehaviour
{
    [Header("Item Content")]
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _name;
    [SerializeField] private TMP_Text _description;
    [SerializeField] private TMP_Text _subtext;

    public void SetInformation(Sprite itemImage, string itemName, string itemDescription, string itemSubtext)
    {
        _image.sprite = itemImage;
        _name.text = itemName;
        _description.text = itemDescription;
        _subtext.text = itemSubtext;

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }
}
