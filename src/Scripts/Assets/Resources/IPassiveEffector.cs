/*
 * Holds a list of passive abilities, with default setup, adding, bulk removal, and connect and
 * disconnect calls.
 */
using System.Collections.Generic;

public interface IPassiveEffector : IEffectorChecks
{
    List<BasePassiveAbilitySO> PassiveAbilities { get; }

    bool CanPassiveTrigger { get; }
    void DefaultPassiveAbilityInitialization();

    bool AddPassiveAbility(BasePassiveAbilitySO passiveAbility);
    /// <summary>
    /// A caller that omits disconnectPassives passes true.
    /// </summary>
    bool RemoveAndDisconnectAllPassiveAbilities(bool disconnectPassives = true);

    void ConnectPassives();
    void DisconnectPassives();
}
