// UI icon of a glossary list (passive, status or field effect icon, or a keyword's text): tells the glossary
// when the pointer enters or leaves it.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI Icon layout for the glossary
/// </summary>
public class GlossaryIconUILayout : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _text;
    [SerializeField] private GameObject _holder;

    private IGlossaryCalls _calls;
    private int _id = -1;

    /// <summary>
    /// Sets the information of the glossary icon: its sprite, or its text when it has no sprite
    /// </summary>
    /// <param name="calls">Calls made back to the UI Handler</param>
    /// <param name="id">ID of the icon</param>
    /// <param name="sprite">Sprite to show</param>
    /// <param name="text">Text to show</param>
    public void SetInformation(IGlossaryCalls calls, int id, Sprite sprite, string text)
    {
        _calls = calls;
        _id = id;

        _image.sprite = sprite;
        _image.enabled = sprite != null;

        if (_text != null)
        {
            _text.text = text;
            _text.enabled = text != "";
        }

        _holder.SetActive(true);
    }

    /// <summary>
    /// Hides the icon information
    /// </summary>
    public void Hide()
    {
        _holder.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _calls?.OnIconEnter(_id);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _calls?.OnIconExit();
    }
}
