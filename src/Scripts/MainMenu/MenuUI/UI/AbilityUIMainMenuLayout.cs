/*
 * Shows an ability icon in the main menu by setting its sprite and activating its holder; hiding
 * only deactivates the holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityUIMainMenuLayout : MonoBehaviour {
    [Header("References")]
    [SerializeField] private GameObject _holder = null;
    [SerializeField] private Image _image = null;

    public void SetInformation(Sprite abilityImage) {
        _image.sprite = abilityImage;
        _holder.SetActive(true);
    }

    public void HideInformation() {
        _holder.SetActive(false);
    }
}
