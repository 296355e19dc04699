/*
 * Panel section for glossary entries, with an image variant and a text-only variant that swap
 * between two zone holders. The name goes to a different text in each variant, while the
 * description text is shared by both.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Info_GlossaryLayout : MonoBehaviour
{
    [Header("Glossary Content")]
    [SerializeField] private GameObject _imageZoneHolder;
    [SerializeField] private GameObject _noImageZoneHolder;
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _name;
    [SerializeField] private TMP_Text _noImageName;
    [SerializeField] private TMP_Text _description;

    public void SetInformation(Sprite image, string name, string description)
    {
        _imageZoneHolder.SetActive(true);
        _noImageZoneHolder.SetActive(false);

        _image.sprite = image;
        _name.text = name;
        _description.text = description;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Used for keywords, which have no icon.
    /// </summary>
    public void SetInformation(string name, string description)
    {
        _imageZoneHolder.SetActive(false);
        _noImageZoneHolder.SetActive(true);

        _noImageName.text = name;
        _description.text = description;

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }
}
