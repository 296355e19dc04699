using UnityEngine;

[CreateAssetMenu(fileName = "StatusEffectCheckerByHEalth_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Status Effect Checker ByHealth", order = 1)]
public class StatusEffectCheckerByHealthEffect : EffectSO
{
    [SerializeField] private bool _allTargetsHaveStatusEffect = true;
    [SerializeField] private StatusEffectType _statusEffectCheck = StatusEffectType.Cursed;
    [SerializeField] private bool _checkWeakest;
    /// <summary>
    /// Finds the living targets tied for the highest health, or the lowest when _checkWeakest is
    /// set. It then checks them for the status: either all must have it, or any one suffices.
    /// </summary>
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        System.Collections.Generic.List<TargetSlotInfo> listOfTargetsWithHealth = new System.Collections.Generic.List<TargetSlotInfo>();

        int key = -1; // since health key must start at 0, we know after the loop if it has encountered a unit to check
        foreach (var possibleHealthTarget in targets)
        {
            if (possibleHealthTarget.HasUnit && possibleHealthTarget.Unit.IsAlive)
            {
                if (key < 0) // if there is no key we set the key and set the first iteration to be the highest value of health that is checked
                {
                    listOfTargetsWithHealth.Add(possibleHealthTarget);
                    key = possibleHealthTarget.Unit.CurrentHealth;
                    continue;
                }

                if (!_checkWeakest && possibleHealthTarget.Unit.CurrentHealth > key) // this will be through when checking the highest health in the entry
                {
                    listOfTargetsWithHealth.Clear();
                    listOfTargetsWithHealth.Add(possibleHealthTarget);
                    key = possibleHealthTarget.Unit.CurrentHealth;
                    continue;
                }

                if (_checkWeakest && possibleHealthTarget.Unit.CurrentHealth < key)
                {
                    listOfTargetsWithHealth.Clear();
                    listOfTargetsWithHealth.Add(possibleHealthTarget);
                    key = possibleHealthTarget.Unit.CurrentHealth;
                    continue;
                }

                // Ties with the current extreme join the list. Healths 5, 7, 7 keep both 7s when
                // checking for the strongest.
                if (possibleHealthTarget.Unit.CurrentHealth == key)
                {
                    listOfTargetsWithHealth.Add(possibleHealthTarget);
                }
            }
        }

        if (listOfTargetsWithHealth.Count <= 0) // if list is empty return false;
        {
            return false;
        }

        // The result comes from the status check, not exitAmount, which stays 0.
        foreach (var healthCheck in listOfTargetsWithHealth)
        {
            bool hasStatusEffect = healthCheck.Unit.ContainsStatusEffect(_statusEffectCheck);
            
            if (_allTargetsHaveStatusEffect && !hasStatusEffect)
            {
                return false;
            }

            if (!_allTargetsHaveStatusEffect & hasStatusEffect)
            {
                return true;
            }
        }
        
        // Reached only when no early return fired. In all-mode, every tied unit had the status; in
        // any-mode, none did.
        return _allTargetsHaveStatusEffect;
    }
}
