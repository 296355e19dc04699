// The rank-up notification's data: which party character ranks up and the price paid.
public class RankUpDataNtf
{
    public int price;
    public int characterSlot;

    public RankUpDataNtf(int price, int characterSlot)
    {
        this.price = price;
        this.characterSlot = characterSlot;
    }
}
