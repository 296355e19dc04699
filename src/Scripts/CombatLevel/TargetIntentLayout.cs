/*
 * One intent icon in a target's intent list: it sets its sprite and tint, shows or hides itself,
 * and can move to the end of its parent's children.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetIntentLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _intentIcon = null;

    public void SetInformation(Sprite icon, Color color)
    {
        _intentIcon.sprite = icon;
        _intentIcon.color = color;
    }

    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void MoveToLast()
    {
        transform.SetAsLastSibling();
    }
}
