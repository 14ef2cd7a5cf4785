namespace Syrevia.TaiXiuMini
{
    // Side of a Tai Xiu bet, as the server's "kieuCuoc" int (same numbering as MiniTaiXiuController.DAT_CUA).
    public enum CuocType
    {
        CHUA_DAT = 0,
        TAI = 1,
        XIU = 2
    }
}
