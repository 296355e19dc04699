/*
 * Styles a sprite renderer from one prop definition. It sets the local scale, picks a random
 * sprite from possibleSprites, and sets flipX only when a flip modifier is assigned, otherwise
 * leaving the renderer's current flip.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewProp_CEP", menuName = "ScriptableObjects/Generation/CombatEnvironment/Prop", order = 1)]
public class CombatEnvironmentProp : ScriptableObject
{
    public Sprite[] possibleSprites;
    public Vector3 scale;
    public BaseFlipModifier flipX;

    public void SetUpProp(SpriteRenderer renderer)
    {
        renderer.transform.localScale = scale;

        int index = UnityEngine.Random.Range(0, possibleSprites.Length);
        renderer.sprite = possibleSprites[index];

        if(flipX != null)
        {
            renderer.flipX = flipX.WillFlip(renderer);
        }
    }
}
