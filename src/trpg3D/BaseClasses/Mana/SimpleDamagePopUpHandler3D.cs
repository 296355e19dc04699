// A single-text damage pop-up in the world (the good ending's dialogue deals "damage" with it): the text shows
// at the position with the damage text options of its damage type, then goes back to the idle texts.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SimpleDamagePopUpHandler3D : MonoBehaviour
{
    [Header("Text Template"), SerializeField]
    private CombatText _textTemplate;

    [Header("Text Options"), SerializeField]
    private BaseCombatTextOptions _damageTextOptions;

    private List<CombatText> _idleTextObjects = new List<CombatText>();

    public void StartDamageShowcase(Vector3 position, string text, DamageType type)
    {
        CombatText currentText = GetIdleText();

        currentText.transform.position = position;
        _damageTextOptions.PrepareTextOptions(currentText, text, (int)type).OnComplete(() =>
        {
            FinalizeTextShowcase(currentText);
        });

        currentText.gameObject.SetActive(true);
    }

    private CombatText GetIdleText()
    {
        if (_idleTextObjects.Count > 0)
        {
            CombatText idleText = _idleTextObjects[0];
            _idleTextObjects.RemoveAt(0);
            return idleText;
        }

        CombatText clone = Instantiate(_textTemplate, _textTemplate.transform.parent);
        clone.ResetTextValues();
        return clone;
    }

    private void FinalizeTextShowcase(CombatText currentText)
    {
        currentText.ResetTextValues();
        currentText.gameObject.SetActive(false);
        _idleTextObjects.Add(currentText);
    }
}
