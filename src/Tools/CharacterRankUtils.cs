/*
 * Gives the price of ranks 1 to 3 and adds a rounded-up share of that price to a currency amount.
 * The share comes from expDeathRecoveryPercentage, a mutable static, so changing it alters every
 * later AddExpRecoveryPercentage result.
 */
namespace Tools
{
    using UnityEngine;

    public class CharacterRankUtils
    {
        private static readonly int rank1Price = 10;
        private static readonly int rank2Price = 15;
        private static readonly int rank3Price = 20;

        public static float expDeathRecoveryPercentage = 0.3f;

        /// <summary>
        /// Any rank other than 1, 2 or 3 returns -1, so the result must be checked before it is
        /// used as a price.
        /// </summary>
        public static int GetRankPrice(int rank)
        {
            switch (rank)
            {
                case 3:
                    return rank3Price;
                case 2:
                    return rank2Price;
                case 1:
                    return rank1Price;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Adds the rank price times expDeathRecoveryPercentage, rounded up, to currency. For
        /// example, rank 2 with 0.3 gives 15 × 0.3 = 4.5, which rounds up to 5, so 100 becomes 105.
        /// Any other rank returns currency unchanged.
        /// </summary>
        public static int AddExpRecoveryPercentage(int currency, int rank)
        {
            switch (rank)
            {
                case 3:
                    return currency + Mathf.CeilToInt(rank3Price * expDeathRecoveryPercentage);
                case 2:
                    return currency + Mathf.CeilToInt(rank2Price * expDeathRecoveryPercentage);
                case 1:
                    return currency + Mathf.CeilToInt(rank1Price * expDeathRecoveryPercentage);
                default:
                    return currency;
            }
        }
    }
}
