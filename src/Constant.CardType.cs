public partial class Constant
{
    // Top-up card networks; the ints are the GetCardItem(int) button arguments (1 = first button).
    public enum CardType
    {
        MOBI = 1,
        VIETTEL = 2,
        VINA = 3,
        GATE = 4
    }
}
