/*
 * Shows a passive's icon in a main-menu slot by setting the image sprite and activating its
 * holder; hiding deactivates the holder again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassiveUIMainMenuLayout : MonoBehaviour
{
    [Header("Passive Image")]
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _holder;

    public void SetInformation(Sprite passiveImage)
    {
        _image.sprite = passiveImage;

        _holder.SetActive(true);
    }


    public void HideInformation()
    {
        _holder.SetActive(false);
    }
}
