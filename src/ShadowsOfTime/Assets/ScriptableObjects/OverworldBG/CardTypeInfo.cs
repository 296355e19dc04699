/*
 * Serializable entry that says how many copies of one card a deck gets.
 */
using UnityEngine;

[System.Serializable]
public class CardTypeInfo
{
    [SerializeField]
    private CardInfo _cardInfo;
    [SerializeField, Min(0)]
    private int _minimumAmount = 1;
    [SerializeField, Min(0)]
    private int _maximumAmount = 1;
    [SerializeField, Range(0, 100)]
    private int _percentage = 100;
    [SerializeField]
    private bool _usePercentage = false;

    public CardInfo CardInfo { get => _cardInfo; }

    /// <summary>
    /// Draws a count from minimum to maximum inclusive, or uses the minimum when the range is
    /// empty; if percentage is on, each copy then survives separately. Example: min 2, max 4 and
    /// 50% may draw 3 and then keep 0 to 3 copies.
    /// </summary>
    public int GetRandomAmount {
        get
        {
            int amount;
            if (_minimumAmount >= _maximumAmount)
            {
                amount = _minimumAmount;
            } else
            {
                amount = Random.Range(_minimumAmount, _maximumAmount + 1);
            }

            if (!_usePercentage)
            {
                return amount;
            }

            int result = 0;
            for (int i = 0; i < amount; i++)
            {
                if (Random.Range(0,100) < _percentage)
                {
                    result++;
                }
            }
        
            return result;
        }
    } 
}
