/*
 * Shows a panel with an ability's name, description and optional mana cost icons, moved
 * horizontally to line up with an attack. SetDescriptor always clears first, so cost icons left
 * from a previous ability are hidden before the new ones are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackDescriptionPanelUI : MonoBehaviour
{
    [Header("UI Data")]
    [SerializeField]
    private RectTransform _rectTransform;
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private Image[] _miniCosts;

    public bool IsDescriptionActive { get; private set; }

    public void SetDescriptor(CombatAbility attack, float attackXPosition, bool showCost)
    {
        ClearDescriptor();
        // Only x changes; the panel keeps its vertical anchored position.
        var xPosition = _rectTransform.anchoredPosition;
        xPosition.x = attackXPosition;
        _rectTransform.anchoredPosition = xPosition;

        _title.text = attack.ability.abilityName + ":";
        _description.text = attack.ability.description;

        if (showCost && attack.cost != null)
        {
            // One icon is used per cost entry, so the cost array must be no longer than
            // _miniCosts.
            for (int i = 0; i < attack.cost.Length; i++)
            {
                _miniCosts[i].sprite = attack.cost[i].manaSprite;
                _miniCosts[i].gameObject.SetActive(true);
            }
        }

        IsDescriptionActive = true;
        base.gameObject.SetActive(true);
    }

    public void ClearDescriptor()
    {
        base.gameObject.SetActive(false);
        foreach(var i in _miniCosts)
        {
            i.gameObject.SetActive(false);
        }
        IsDescriptionActive = false;
    }
}
