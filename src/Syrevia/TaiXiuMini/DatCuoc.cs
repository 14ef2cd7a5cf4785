namespace Syrevia.TaiXiuMini
{
    /// <summary>
    /// Một lượt đặt cược của một phiên (một dòng trong xiuBetList/taiBetList của
    /// TAIXIU_HISTORY_DETAIL).
    /// </summary>
    public class DatCuoc
    {
        public CuocType kieuCuoc;
        public string thoiGian;
        public string displayName;
        public double betCash;
        public double refunCash;
    }
}
