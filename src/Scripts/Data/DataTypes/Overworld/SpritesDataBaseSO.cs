using UnityEngine;

[CreateAssetMenuAttribute(fileName = "new_SpritesDB", menuName = "ScriptableObjects/OverworldBG/Sprites DB", order = 1)]
public class SpritesDataBaseSO : ScriptableObject
{
    //Props sprites

    //coins
    [SerializeField]
    private Sprite[] _coinSprites;

    public Sprite GetCoinSprite(int amount)
    {
        if (_coinSprites == null || _coinSprites.Length == 0)
        {
            return null;
        }

        //first sprite in array is for 1 coin, so clamp to arary
        amount = Mathf.Clamp(amount - 1, 0, _coinSprites.Length - 1);

        return _coinSprites[amount];
    }
}
