/*
 * Fills a combat information panel for one selected unit: its name, portrait, health bar, worn
 * item, and three icon lists for passives, status effects and field effects.
 * SetCharacterInformation and SetEnemyInformation are the two entry points, and each pushes one
 * unit's data through the individual Update methods. Those Update methods can also be called on
 * their own to refresh a single part. Every list is given the current width of _listZoneRect, read
 * again at each call. Characters show their item and the field effects of their one slot, while
 * enemies hide the item and merge field effects from every slot passed in.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InformationZoneLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CombatInfoListLayout _passivesZone;
    [SerializeField] private CombatInfoListLayout _statusEffectsZone;
    [SerializeField] private CombatInfoListLayout _fieldEffectsZone;
    [SerializeField] private RectTransform _listZoneRect;
    [SerializeField] private TMP_Text _unitNameText;
    [SerializeField] private Image _unitPortrait;
    [SerializeField] private CombatHealthBarLayout _unitHealthBar;
    [SerializeField] private CombatItemSlotLayout _characterItem;
    

    #region External Methods
    public void SetActivation(bool enabled)
    {
        gameObject.SetActive(enabled);
    }

    public void SetCharacterInformation(CharacterCombatUIInfo character, SlotCombatUIInfo characterSlot)
    {
        UpdateUnitName(character.Name);
        UpdateUnitPortrait(character.Portrait);
        UpdateUnitHealth(character.HealthColor, character.CurrentHealth, character.MaxHealth, character.HealthBarSpriteType);
        // Passing true for usesItem means the item slot's visibility depends only on whether an
        // item is present.
        UpdateUnitItem(true, character.Item, character.ItemConsumed);
        // Passives is turned into a new array here because UpdatePassives takes an array, not the
        // collection itself.
        UpdatePassives(character.ID, character.Passives.ToArray());
        UpdateStatusEffects(character.ID, character.StatusEffectsSpriteArray, character.StatusEffectTextArray);
        UpdateFieldEffects(characterSlot.SlotID, characterSlot.FieldEffectsSpriteArray, characterSlot.FieldEffectTextArray);
    }

    public void SetEnemyInformation(EnemyCombatUIInfo enemy, SlotCombatUIInfo[] enemySlots)
    {
        UpdateUnitName(enemy.Name);
        UpdateUnitPortrait(enemy.Portrait);
        UpdateUnitHealth(enemy.HealthColor, enemy.CurrentHealth, enemy.MaxHealth, enemy.HealthBarSpriteType);
        // usesItem false hides the item slot before the item argument is looked at, so enemies
        // never show one.
        UpdateUnitItem(false, null, false);
        UpdatePassives(enemy.ID, enemy.Passives.ToArray());
        UpdateStatusEffects(enemy.ID, enemy.StatusEffectsSpriteArray, enemy.StatusEffectTextArray);
        // Enemies receive an array of slots, so this calls the merging overload rather than the
        // single-slot one used for characters.
        UpdateFieldEffects(enemySlots);
    }
    #endregion

    #region External Update Methods
    public void UpdateUnitName(string name)
    {
        _unitNameText.text = name;
    }

    public void UpdateUnitPortrait(Sprite sprite)
    {
        _unitPortrait.sprite = sprite;
    }

    /// <summary>
    /// Builds an icon array parallel to passives, index for index, so the passives list gets icons
    /// but no texts, unlike the status and field lists. An empty passives array gives an empty
    /// list, and a null element would throw on passiveIcon.
    /// </summary>
    public void UpdatePassives(int infoFromID, BasePassiveAbilitySO[] passives)
    {
        Sprite[] passiveIconArray = new Sprite[passives.Length];

        for (int iconIndex = 0; iconIndex < passiveIconArray.Length; iconIndex++)
        {
            passiveIconArray[iconIndex] = passives[iconIndex].passiveIcon;
        }

        _passivesZone.SetInformation(infoFromID, passiveIconArray, _listZoneRect.rect.width, false);
    }

    public void UpdateStatusEffects(int infoFromID, Sprite[] statusIcons, string[] statusTexts)
    {
        _statusEffectsZone.SetInformation(infoFromID, statusIcons, statusTexts, _listZoneRect.rect.width, false);
    }

    public void UpdateFieldEffects(int infoFromID, Sprite[] fieldIcons, string[] fieldTexts)
    {
        _fieldEffectsZone.SetInformation(infoFromID, fieldIcons, fieldTexts, _listZoneRect.rect.width, false);
    }

    /// <summary>
    /// Worked example: slot A has effects X and Y, and slot B has Z. Texts become "X [1]", "Y [1]",
    /// "Z [2]", info IDs become [A, A, B], and effect IDs become [0, 1, 0], each being the index
    /// inside its own slot's array. Sprites are appended with no bookkeeping, so they stay aligned
    /// with texts only when each slot supplies as many sprites as texts.
    /// </summary>
    public void UpdateFieldEffects(SlotCombatUIInfo[] enemySlots)
    {
        // Combine field effects from all enemy slots
        List<Sprite> combinedFieldSprites = new List<Sprite>();
        List<string> combinedFieldTexts = new List<string>();
        List<int> combinedFieldInfoIDs = new List<int>();
        List<int> combinedFieldEffectIDs = new List<int>();

        for (int i = 0; i < enemySlots.Length; i++)
        {
            combinedFieldSprites.AddRange(enemySlots[i].FieldEffectsSpriteArray);

            // Records where this slot's texts start, so the suffix and IDs are applied only to the
            // entries just added.
            int previousTextCount = combinedFieldTexts.Count;
            combinedFieldTexts.AddRange(enemySlots[i].FieldEffectTextArray);

            // Append [i] to distinguish from other enemies
            string enemySuffix = $" [{i + 1}]";
            for (int j = previousTextCount; j < combinedFieldTexts.Count; j++)
            {
                combinedFieldTexts[j] += enemySuffix;
                combinedFieldInfoIDs.Add(enemySlots[i].SlotID);
                combinedFieldEffectIDs.Add(j - previousTextCount);
            }
        }

        // Per-entry info IDs and effect IDs let each merged entry be traced back to its slot and
        // its index within that slot.
        _fieldEffectsZone.SetInformation(combinedFieldInfoIDs.ToArray(), combinedFieldEffectIDs.ToArray(), combinedFieldSprites.ToArray(), combinedFieldTexts.ToArray(), _listZoneRect.rect.width, false);
    }

    public void UpdateUnitHealth(ManaColorSO health, int current, int max, HealthBarType barType)
    {
        _unitHealthBar.SetInformation(health, current, max, barType);
    }

    /// <summary>
    /// The item slot is hidden when usesItem is false or there is no item, and shown with the
    /// item's image otherwise.
    /// </summary>
    public void UpdateUnitItem(bool usesItem, BaseWearableSO item, bool isConsumed)
    {
        if (!usesItem)
        {
            _characterItem.SetActivation(false);
            return;
        }

        // Equals(null) also catches an object that compares equal to null while its reference is
        // not null, as a destroyed Unity object does.
        if (item == null || item.Equals(null))
        {
            _characterItem.SetActivation(false);
            return;
        }

        // The image and consumed state are set before the slot is enabled, so it never appears
        // with stale content.
        _characterItem.SetInformation(item.wearableImage, isConsumed);
        _characterItem.SetActivation(true);
    }
    #endregion
}
