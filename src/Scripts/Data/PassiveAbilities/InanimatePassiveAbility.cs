/*
 * Blocks requests passed in as args by writing false into them. It handles a
 * BooleanWithTriggerReference, a CanHealReference, and a StatusEffectApplication, the last only
 * for Gutted or Ruptured. The runtime type of args picks the branch, tested in that order, and any
 * other type is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Inanimate_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Inanimate", order = 1)]
public class InanimatePassiveAbility : BasePassiveAbilitySO
{
    protected override bool IsPassiveImmediate => true;

    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;

        BooleanWithTriggerReference triggerReference = args as BooleanWithTriggerReference;

        if(triggerReference != null)
        {
            // The boolean is always set to false, but the popup is shown only when shouldTrigger
            // asks for it.
            if (triggerReference.shouldTrigger)
            {
                CombatManager.Instance.AddUIAction(new ShowPassiveInformationUIAction(unit.ID, unit.IsUnitCharacter, passiveAbilityName));
            }
            triggerReference.value = false;
            return;
        }

        CanHealReference canHeal = args as CanHealReference;

        // Healing is refused every time, always with the popup.
        if (canHeal != null)
        {
            CombatManager.Instance.AddUIAction(new ShowPassiveInformationUIAction(unit.ID, unit.IsUnitCharacter, passiveAbilityName));
            canHeal.value = false;
            return;
        }

        StatusEffectApplication statusEffect = args as StatusEffectApplication;

        if (statusEffect != null)
        {
            // Any other status effect is left untouched and shows no popup.
            if (statusEffect.statusEffectType == StatusEffectType.Gutted || statusEffect.statusEffectType == StatusEffectType.Ruptured)
            {
                CombatManager.Instance.AddUIAction(new ShowPassiveInformationUIAction(unit.ID, unit.IsUnitCharacter, passiveAbilityName));
                statusEffect.value = false;
            }
            return;
        }
    }
    public override void OnPassiveConnected(IUnit unit)
    {
        
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {

    }
}
