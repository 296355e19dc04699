/*
 * Shows one timeline marker as an image with a number. HideInformation blanks it but leaves the
 * object active, while SetActivation removes or restores it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttackTimelineSlotLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _slotImage;
    [SerializeField] private TMP_Text _slotText;

    #region Setting Information

    public void SetInformation(int number)
    {
        // The number is shown one higher, so 0 displays as "1".
        number++;

        _slotText.text = $"{number}";

        _slotText.enabled = true;
        _slotImage.enabled = true;
    }

    public void HideInformation()
    {
        _slotText.enabled = false;
        _slotImage.enabled = false;
    }

    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }

    #endregion
}
