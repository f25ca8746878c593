namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 收货取号的数量
    /// </summary>
    public static class GetAsn
    {
        /// <summary>盲收一次取一个新托盘号</summary>
        public const int GetLpn_BlindReceipt = 1;
    }
}
