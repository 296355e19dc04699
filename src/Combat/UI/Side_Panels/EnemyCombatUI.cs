// An enemy's health bar and status effect icons in EnemySideUI: the same display as the characters' (CharacterCombatUI),
// fed with the enemy's numbers.
using UnityEngine;

public class EnemyCombatUI : CharacterCombatUI
{
    public void InitializeData(int currentHealth, int maxHealth, Color healthColor)
    {
        uiRootLocation.SetActive(true);
        UpdateData(healthColor, currentHealth, maxHealth);
    }

    public void UpdateData(int currentHealth, int maxHealth, Color healthColor)
    {
        UpdateData(healthColor, currentHealth, maxHealth);
    }

    public void OnAllStatusEffectsRemoved(int[] removedIDs, int[] updatedIDs, string[] updatedTexts)
    {
        OnAllStatusEffectsRemovedAndUpdated(removedIDs, updatedIDs, updatedTexts);
    }
}
