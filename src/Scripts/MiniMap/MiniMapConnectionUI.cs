/*
 * UI marker for the link between two minimap rooms; the manager places it once and makes it
 * visible when discovered.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapConnectionUI : MonoBehaviour
{
    [Header("Mana UI")]
    [SerializeField] RectTransform _conTransform;
    [SerializeField] Image conImage;

    public int RoomA { get; private set; }
    public int RoomB { get; private set; }
    /// <summary>
    /// Starts hidden; DiscoverConnection is the only member that changes it, and nothing here hides
    /// it again.
    /// </summary>
    public bool IsHidden { get; private set; } = true;
    public RectTransform ConTransform => _conTransform;

    public void InitializeConnection(int roomA, int roomB, Vector2 location)
    {
        RoomA = roomA;
        RoomB = roomB;
        _conTransform.anchoredPosition = location;
    }

    public void DiscoverConnection()
    {
        IsHidden = false;
        conImage.enabled = true;
    }
}
