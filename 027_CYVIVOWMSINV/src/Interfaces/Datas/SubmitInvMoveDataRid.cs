namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 库存搬移卡板移动
    /// </summary>
    public class SubmitInvMoveDataRid: SubmitInvMoveDataBase
    {
        /// <summary>
        /// 扫描条码
        /// </summary>
        public string ScanNo { get; set; }
    }
}
