// The texts of the combat tooltips (CombatVisualizationController): headers and contents built from the data passed
// in (names, amounts, slots, passives, stored values, lucky mana chance) with the formats and lines set here.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[CreateAssetMenu(fileName = "new_TooltipTextHandler", menuName = "ScriptableObjects/UI/TooltipTextHandler", order = 1)]
public class TooltipTextHandlerSO : ScriptableObject
{
    /// <summary>
    /// Pairs a stored-value name with a format whose {0} receives the unit's amount. The order of
    /// the array below is the order the lines appear in a tooltip.
    /// </summary>
    [System.Serializable]
    public class StoredValueText
    {
        public UnitStoredValueNames valueName;
        public string format = "{0}";
    }

    [Header("Units")]
    [SerializeField] private string _canMoveText = "Can move.";
    [SerializeField] private string _cannotMoveText = "Can't move this turn.";
    [SerializeField] private string _canActText = "Can act.";
    [SerializeField] private string _cannotActText = "Can't act this turn.";
    [SerializeField] private string _passivesFormat = "Passives: {0}";
    [SerializeField] private StoredValueText[] _storedValueTexts = new StoredValueText[0];

    [Header("Effects")]
    [SerializeField] private string _statusEffectHeaderFormat = "{0} {1}";
    /// <summary>
    /// {0} is the effect name, {1} the slot number counted from 1 and {2} the amount text, so the
    /// default puts the amount after the name and the slot last.
    /// </summary>
    [SerializeField] private string _fieldEffectHeaderFormat = "{0} {2} (Slot {1})";

    [Header("Items")]
    [SerializeField] private string _consumedItemHeaderFormat = "{0} (Consumed)";

    [Header("Mana")]
    [SerializeField] private string _luckyManaHeader = "Lucky Mana";
    [SerializeField] private string _luckyManaFormat = "{0}% chance to get an extra mana at the start of the turn.";
    [SerializeField] private string _luckyManaFullBarText = "The mana bar is full.";
    [SerializeField] private string _mainManaBarHeader = "Mana Bar";
    [SerializeField, TextArea] private string _mainManaBarContent = "The mana that pays for the abilities.";
    [SerializeField] private string _yellowManaBarHeader = "Yellow Mana";
    [SerializeField, TextArea] private string _yellowManaBarContent = "Mana kept aside, to be sent to the mana bar.";

    #region Units
    /// <summary>
    /// Gives the move line, a newline, then the act line with no trailing newline. Stored values
    /// are added after it, each on its own line.
    /// </summary>
    public string GetCharacterContent(bool canSwap, bool canUseAbilities, IReadOnlyDictionary<UnitStoredValueNames, int> storedValues)
    {
        StringBuilder content = new StringBuilder();
        content.AppendLine(canSwap ? _canMoveText : _cannotMoveText);
        content.Append(canUseAbilities ? _canActText : _cannotActText);
        AppendStoredValues(content, storedValues);
        return content.ToString();
    }

    public string GetEnemyContent(List<BasePassiveAbilitySO> passives, IReadOnlyDictionary<UnitStoredValueNames, int> storedValues)
    {
        StringBuilder content = new StringBuilder();
        List<string> names = new List<string>();
        // A null passive list and null entries are skipped. With no names there is no passives
        // line, so an enemy's content may start with its first stored value.
        if (passives != null)
        {
            foreach (BasePassiveAbilitySO passive in passives)
            {
                if (passive != null) { names.Add(passive.passiveAbilityName); }
            }
        }

        // With the default format, passives named A and B give "Passives: A, B".
        if (names.Count > 0) { content.Append(string.Format(_passivesFormat, string.Join(", ", names))); }
        AppendStoredValues(content, storedValues);
        return content.ToString();
    }

    /// <summary>
    /// Goes through _storedValueTexts in array order, not dictionary order, and shows only the
    /// names the unit holds. A newline is written only when the content already has text, so there
    /// is never a leading blank line. Example: the unit holds {X: 3}, the entry for X has format
    /// "{0} stacks", and the content is "Can act." The result is "Can act.\n3 stacks".
    /// </summary>
    private void AppendStoredValues(StringBuilder content, IReadOnlyDictionary<UnitStoredValueNames, int> storedValues)
    {
        if (storedValues == null) { return; }

        foreach (StoredValueText valueText in _storedValueTexts)
        {
            // A missing name or a zero value gives no line; negative values are still shown.
            if (!storedValues.TryGetValue(valueText.valueName, out int value) || value == 0) { continue; }

            if (content.Length > 0) { content.AppendLine(); }
            content.Append(string.Format(valueText.format, value));
        }
    }

    public string GetCharacterItemHeader(string itemName, bool consumed)
    {
        return consumed ? string.Format(_consumedItemHeaderFormat, itemName) : itemName;
    }
    #endregion

    #region Effects
    public string GenerateStatusEffectHeader(string effectName, string amountText)
    {
        // A null or empty amount returns the bare name, instead of the format's name followed by a
        // space.
        if (string.IsNullOrEmpty(amountText)) { return effectName; }
        return string.Format(_statusEffectHeaderFormat, effectName, amountText);
    }

    public string GenerateFieldEffectHeader(string effectName, int slotID, string amountText)
    {
        // Slot 0 is shown as "Slot 1". A null amount becomes "", which leaves a double space in
        // the default format, and Replace collapses it. Example: "Fire", 2, null gives "Fire
        // (Slot 3)", which becomes "Fire (Slot 3)".
        return string.Format(_fieldEffectHeaderFormat, effectName, slotID + 1, amountText ?? "").Replace("  ", " ");
    }
    #endregion

    #region Mana
    public string GetLuckyManaHeader() { return _luckyManaHeader; }

    public string GetLuckyManaContent(bool isMainManaBarFull, int percentage)
    {
        // The percentage is inserted as given: 25 gives "25% chance…". When the main bar is full,
        // the full-bar line is added on a new line.
        string content = string.Format(_luckyManaFormat, percentage);
        return isMainManaBarFull ? $"{content}\n{_luckyManaFullBarText}" : content;
    }

    public string GetMainManaBarHeader() { return _mainManaBarHeader; }
    public string GetMainManaBarContent() { return _mainManaBarContent; }
    public string GetYellowManaBarHeader() { return _yellowManaBarHeader; }
    public string GetYellowManaBarContent() { return _yellowManaBarContent; }
    #endregion
}
