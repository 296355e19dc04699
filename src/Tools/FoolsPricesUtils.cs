/*
 * Maps a rank to a price, where ranks 0 to 3 cost 7, 15, 20 and 25.
 */
namespace Tools
{
    public class FoolsPricesUtils
    {
        public static readonly int rank0Price = 7;
        public static readonly int rank1Price = 15;
        public static readonly int rank2Price = 20;
        public static readonly int rank3Price = 25;

        public static int GetPriceByRank(int rank)
        {
            switch (rank)
            {
                case 3:
                    return rank3Price;
                case 2:
                    return rank2Price;
                case 1:
                    return rank1Price;
                case 0:
                    return rank0Price;
                // Negative ranks and ranks above 3 fall back to the rank 0 price of 7, unlike
                // CharacterRankUtils.GetRankPrice, which returns -1.
                default:
                    return rank0Price;
            }
        }
    }
}
