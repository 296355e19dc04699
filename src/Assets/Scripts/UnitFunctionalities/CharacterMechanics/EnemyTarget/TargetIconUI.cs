using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The script instance attatched to a prefab, which serves as a target display for an effect to be applied over
/// </summary>
public class TargetIconUI : MonoBehaviour
{
    [SerializeField] private Image icon;

    public void EnableIcon(Transform parent, Sprite sprite)
    {
        // SetParent without a second argument keeps the icon's world position rather than snapping
        // it to the parent.
        transform.SetParent(parent);
        icon.sprite = sprite;
        gameObject.SetActive(true);   
    }

    /// <summary>
    /// Call to disable this icon
    /// </summary>
    public void DisableIcon()
    {
        // Deactivated rather than destroyed, so EnableIcon can reuse it.
        gameObject.SetActive(false);
    }
}
