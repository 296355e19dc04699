/*
 * Keeps the add button clickable only while manaBarData has an empty slot, refreshed by
 * OnManaBarModified.
 */
using UnityEngine;
using UnityEngine.UI;

public class YellowManaButtonUI : MonoBehaviour
{
    public ManaBar manaBarData;

    [Header("UI Data")]
    public Button addYellowManaButton;

    public void OnManaBarModified()
    {
        addYellowManaButton.interactable = !manaBarData.IsManaBarFull;
    }
}
