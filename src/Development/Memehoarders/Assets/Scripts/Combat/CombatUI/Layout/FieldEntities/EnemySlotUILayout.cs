/*
 * The screen-side part of an enemy slot. It shows the slot's field-effect list and its target
 * intents, and moves the effect list between two anchor presets depending on whether targets are
 * shown.
 */
using UnityEngine;

public class EnemySlotUILayout : MonoBehaviour
{
    [Header("Field Effects")]
    [SerializeField] private RectTransform _fieldRect;
    [SerializeField] private UnitEffectListLayout _fieldListLayout;

    [Header("Field Positioning")]
    [SerializeField] private Vector2 _fieldAnchMinNoTarget = Vector2.zero;
    [SerializeField] private Vector2 _fieldAnchMaxNoTarget = Vector2.zero;
    [SerializeField] private Vector2 _fieldAnchMinTarget = Vector2.zero;
    [SerializeField] private Vector2 _fieldAnchMaxTarget = Vector2.zero;

    [Header("Targeting")]
    [SerializeField] private TargetIntentListLayout _targetLayout;

    public void UpdateFieldListLayout(int slotID, Sprite[] icons, string[] texts)
    {
        // Passes true as the last SetInformation argument, where EnemyInfoLayout passes false for
        // a unit's status list.
        _fieldListLayout.SetInformation(slotID, icons, texts, true);
    }

    public void ShowTarget(Sprite[] icons, Color[] colors)
    {
        // Properly position the field

        _fieldRect.anchorMin = _fieldAnchMinTarget;
        _fieldRect.anchorMax = _fieldAnchMaxTarget;

        _targetLayout.AddInformation(icons, colors);

        _targetLayout.SetActivation(true);
    }

    public void HideTarget()
    {
        // Properly position the field

        _fieldRect.anchorMin = _fieldAnchMinNoTarget;
        _fieldRect.anchorMax = _fieldAnchMaxNoTarget;

        // Hiding also clears the intents that ShowTarget added.
        _targetLayout.SetActivation(false);
        _targetLayout.ClearUsedIntents();
    }
}
