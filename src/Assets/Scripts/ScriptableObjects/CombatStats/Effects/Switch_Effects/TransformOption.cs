// One of the forms a random transformation can pick: what the caster becomes if it is a character, or if it is an enemy.
using System;

[Serializable]
public class TransformOption
{
    public CharacterSO characterTransformation;
    public EnemySO enemyTransformation;
}
