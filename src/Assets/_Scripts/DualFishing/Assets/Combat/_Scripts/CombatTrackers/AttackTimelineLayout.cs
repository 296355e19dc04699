/*
 * Shows a row of numbered timeline markers for an attack, growing a pool of marker objects as
 * needed and never destroying them. Slots below _minimumSlots stay active even when empty, but
 * blank, so the row always keeps at least that many positions. Slots beyond that are deactivated
 * when unused.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackTimelineLayout : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] private AttackTimelineSlotLayout _slotTemplate;
    /// <summary>
    /// Positions kept in the row even with fewer numbers; slots past this count are deactivated
    /// rather than blanked.
    /// </summary>
    [SerializeField] private int _minimumSlots = 4;

    private List<AttackTimelineSlotLayout> _attTimSlots = new List<AttackTimelineSlotLayout>();

    #region Setting Information

    /// <summary>
    /// Example with _minimumSlots 4, no slots yet and numbers [0, 2]: the first loop does nothing,
    /// the second generates two slots showing "1" and "3", and the third generates two more that
    /// are activated without numbers.
    /// </summary>
    public void SetInformation(List<int> timelineSlots)
    {
         for (int i = 0; i < _attTimSlots.Count; i++)
        {
            if (i < timelineSlots.Count)
            {
                _attTimSlots[i].SetInformation(timelineSlots[i]);
                _attTimSlots[i].SetActivation(true);
            }
            else if (i < _minimumSlots)
            {
                _attTimSlots[i].HideInformation();
            }
            else
            {
                _attTimSlots[i].SetActivation(false);
            }
        }

        for (int i = _attTimSlots.Count; i < timelineSlots.Count; i++)
        {
            GenerateNewSlot();
            _attTimSlots[i].SetInformation(timelineSlots[i]);
            _attTimSlots[i].SetActivation(true);
        }

        for (int i = _attTimSlots.Count; i < _minimumSlots; i++)
        {
            GenerateNewSlot();
            _attTimSlots[i].SetActivation(true);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Blanks the first _minimumSlots slots, deactivates the rest, and then turns the whole row
    /// off.
    /// </summary>
    public void HideInformation()
    {
        for (int i = 0; i < _attTimSlots.Count; i++)
        {
            if (i < _minimumSlots)
            {
                _attTimSlots[i].HideInformation();
            }
            else
            {
                _attTimSlots[i].SetActivation(false);
            }
        }

        gameObject.SetActive(false);
    }

    #endregion

    #region Generating Slots

    private void GenerateNewSlot()
    {
        AttackTimelineSlotLayout newSlot = Instantiate(_slotTemplate, transform);

        // Each new slot becomes the first sibling, so slots created later come before earlier ones
        // in hierarchy order.
        newSlot.transform.SetAsFirstSibling();

        _attTimSlots.Add(newSlot);
    }

    #endregion
}
