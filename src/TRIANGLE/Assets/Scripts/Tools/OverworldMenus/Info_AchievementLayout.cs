/*
 * Panel section that fills an achievement image, name and description and shows itself;
 * HideInformation only deactivates it. It is one of the five child layouts switched by
 * ExtraInformationUIHandler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Info_AchievementLayout : MonoBehaviour
{
    [Header("Achievement Content")]
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _name;
    [SerializeField] private TMP_Text _description;

    public void SetInformation(Sprite image, string name, string description)
    {
        _image.sprite = image;
        _name.text = name;
        _description.text = description;

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }
}
