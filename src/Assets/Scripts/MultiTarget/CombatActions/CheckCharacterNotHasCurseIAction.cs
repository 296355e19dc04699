/// <summary>
/// Sets the shared BooleanReference to true as soon as any character on the field lacks the Cursed
/// status, and to false when all of them are cursed or none is on the field.
/// </summary>
public class CheckCharacterNotHasCurseIAction : IImmediateAction
{
    BooleanReference _result;

    public CheckCharacterNotHasCurseIAction(BooleanReference result)
    {
        _result = result;
    }

    public void Execute(CombatStats stats)
    {
        foreach (var character in stats.CharactersOnField.Values)
        {
            if (!character.ContainsStatusEffect(StatusEffectType.Cursed))
            {
                _result.value = true;
                return;
            }
        }

        _result.value = false;
    }
}
