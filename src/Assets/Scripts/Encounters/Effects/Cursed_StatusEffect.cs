/// <summary>
/// Blocks healing on its unit by setting the CanHeal reference to false each time that trigger
/// fires. It has no duration: merging only adds restrictors, and DisplayText shows just the
/// bracketed restrictor count. TryRemoveStatusEffect always returns false, so neither
/// DettachRestrictor nor merging removes it here.
/// </summary>
public class Cursed_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    //Contructor parameters
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => Restrictor <= 0;
    public bool IsPositive => false;
    public string DisplayText
    {
        get
        {
            string str = "";
            if (Restrictor > 0)
                str += "(" + Restrictor + ")";
            return str;
        }
    }
    public StatusEffectType EffectType { get { return StatusEffectType.Cursed; } }
    public StatusEffectInfoSO EffectInfo { get; private set; }

    //Constructor
    public Cursed_StatusEffect(int restrictors = 0)
    {
        Restrictor = restrictors;
    }
    public void SetEffectInformation(StatusEffectInfoSO effectInfo) { EffectInfo = effectInfo; }

    //Mergeable function
    public bool AddContent(IStatusEffect content)
    {
        // The incoming restrictors are added, yet the method returns false, unlike the
        // duration-based effects, which return true.
        Restrictor += content.Restrictor;
        return false;
    }
    public bool TryAddContent(int amount)
    {
        // The amount is ignored because there is no duration to extend.
        return false;
    }
    public int JustRemoveAllContent()
    {
        return 0;
    }

    //Trigger Effect Functions
    public void OnTriggerAttached(IStatusEffector caller)
    {
        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.CanHeal.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.CanHeal.ToString(), caller);
    }

    //I don't think we really need it here pfft. but might as well.
    public void OnSubActionTrigger(object sender, object args, bool stateCheck) { }

    //Action listeners
    private void OnStatusTriggered(object sender, object args)
    {
        (args as CanHealReference).value = false;
    }

    public void DettachRestrictor(IStatusEffector effector)
    {
        // This only lowers the count, and no removal check follows.
        Restrictor--;
    }
    public bool TryRemoveStatusEffect(IStatusEffector effector) { return false; }
}
