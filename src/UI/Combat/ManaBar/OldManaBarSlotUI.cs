/*
 * Wraps the first child of a slot object, which is expected to carry a CanvasGroup and an Image.
 * IsEnabled shows or hides the image, and IsUsed fades the whole group.
 */
using UnityEngine;
using UnityEngine.UI;

public class OldManaBarSlotUI
{
    /// <summary>
    /// Used slots show at half opacity and unused slots at full opacity.
    /// </summary>
    private const float TransparencyOnItemUsed = .5f;
    private const float TransparencyOnItemUnused = 1f;
    private CanvasGroup _canvasGroup;

    private Image _slotImage;

    public OldManaBarSlotUI(GameObject slot)
    {
        var myslot = slot.transform.GetChild(0);

        _canvasGroup = myslot.GetComponent<CanvasGroup>();

        _slotImage = myslot.GetComponent<Image>();
    }

    public void IsEnabled(bool enabled)
    {
        _slotImage.enabled = enabled;
    }

    public void IsUsed(bool used)
    {
        _canvasGroup.alpha = used ? TransparencyOnItemUsed : TransparencyOnItemUnused;
    }

    public void SetItem(Sprite sprite)
    {
        _slotImage.sprite = sprite;
    }
}
