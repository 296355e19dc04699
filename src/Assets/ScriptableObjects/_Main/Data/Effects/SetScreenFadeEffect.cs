/*
 * Queues a UI action that fades the screen, toward black or not according to the flag, and always
 * reports success with exit 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SetScreenFadeEffect_new_Effect", menuName = "ScriptableObjects/Data/Effects/Set Screen Fade", order = 1)]
public class SetScreenFadeEffect : EffectSO
{
    [SerializeField] private bool _fadeToBlack;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        // Scales the entry by a tenth, so an entry of 5 gives a fade amount of 0.5.
        float fadeAmount = entryVariable * .1f;

        CombatManager.Instance.AddUIAction(new FadeScreenUIAction(_fadeToBlack, fadeAmount));

        return true;
    }
}
