/*
 * Shows the player's abilities in a fixed set of attack slots and marks the selected one. Awake
 * gives each slot its array index as ID, and the slot reports that ID when clicked. SetInformation
 * fills one slot per ability, either with or without timeline numbers, and hides the slots left
 * over. SelectAttack moves the selection mark from the previously selected slot to the new one.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttackListLayout : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] private AttackSlotLayout[] _attackSlots;

    [Header("Sound Events")]
    [FMODUnity.EventRef]
    [SerializeField] private string _attackSelectedEvent = "";

    /// <summary>
    /// -1 means nothing has been selected yet; otherwise it is the index of the slot currently
    /// marked selected.
    /// </summary>
    private int CurrentAttackSelected = -1;

    #region Setting Information

    public void SetInformation(List<AbilitySO> attacks)
    {
        gameObject.SetActive(true);

        // Abilities past the number of slots are not displayed.
        for (int i = 0; i < _attackSlots.Length; i++)
        {
            if (i < attacks.Count)
                _attackSlots[i].SetAttackInformation(attacks[i].abilitySprite, attacks[i].abilityName);
            else
                _attackSlots[i].HideInformation();
        }
    }

    /// <summary>
    /// timelineSlots[i] must exist for every ability that gets a slot.
    /// </summary>
    public void SetInformation(List<AbilitySO> attacks, List<List<int>> timelineSlots)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < _attackSlots.Length; i++)
        {
            if (i < attacks.Count)
                _attackSlots[i].SetAttackInformation(attacks[i].abilitySprite, attacks[i].abilityName, timelineSlots[i]);
            else
                _attackSlots[i].HideInformation();
        }
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }

    public void SelectAttack(int attackID, bool playSound)
    {
        if(playSound)
            FMODUnity.RuntimeManager.PlayOneShot(_attackSelectedEvent);

        // Unmarks the old slot first, so only the latest selection made here stays marked.
        if(CurrentAttackSelected != -1)
            _attackSlots[CurrentAttackSelected].SetSelection(false);

        CurrentAttackSelected = attackID;
        _attackSlots[CurrentAttackSelected].SetSelection(true);
    }

    #endregion

    #region Unity Callbacks

    private void Awake()
    {
        for (int i = 0; i < _attackSlots.Length; i++)
        {
            _attackSlots[i].SetInnerInformation(i);
        }
    }

    #endregion
}
