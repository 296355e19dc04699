/*
 * Mirrors the shared slot state onto the UI. Every frame it relabels and enables each character
 * slot's swap button from the swap mode, forwards button presses to the swap logic, and rebuilds
 * one slot's status effect list when told it changed. Button and text arrays are indexed by slot
 * ID, so each needs at least as many entries as its slot array.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotsCombatUI : MonoBehaviour
{
    public SlotsCombat slotsData;

    [Header("UI Data")]
    public Button[] swapButtons;
    public Text[] buttonTexts;

    public Text[] characterSlotsStatusEffects;
    public Text[] enemySlotsStatusEffects;

    private void Update()
    {
        // Runs every frame, so button states follow swap mode and slot changes without a
        // notification.
        OnCharacterSlotsModified();
    }

    public void OnCharacterSlotsModified()
    {
        for (int i = 0; i < slotsData.CharacterSlots.Length; i++)
        {
            buttonTexts[i].text = slotsData.InSwapMode && (i == slotsData.FirstSwapSlot) ? "Cancel Swap" : "Swap";
            // In swap mode a button is enabled only where the slot can receive the picked unit;
            // otherwise only where its unit can start a swap.
            swapButtons[i].interactable = slotsData.InSwapMode ? slotsData.CharacterSlots[i].CanBeSwapped : slotsData.CharacterSlots[i].CanSwap;
        }
    }

    public void OnSwapButtonPressed(int slotID)
    {
        // This press starts, completes or cancels a swap, and does nothing while player input is
        // locked.
        slotsData.TrySwapCharacter(slotID);
    }

    public void OnCharacterStatusEffectChanged(int slotID)
    {
        string names = "";
        bool first = true;

        foreach (ISlotStatusEffect type in slotsData.CharacterSlots[slotID].StatusEffects)
        {
            // The separator goes before every name but the first, so two effects read "A, B" and
            // none leaves the text empty.
            if (first)
                first = false;
            else
                names += ", ";

            names += type.EffectType;
        }

        characterSlotsStatusEffects[slotID].text = names;
    }

    public void OnEnemyStatusEffectChanged(int slotID)
    {
        string names = "";
        bool first = true;

        foreach (ISlotStatusEffect type in slotsData.EnemySlots[slotID].StatusEffects)
        {
            if (first)
                first = false;
            else
                names += ", ";

            names += type.EffectType;
        }

        enemySlotsStatusEffects[slotID].text = names;
    }
}
