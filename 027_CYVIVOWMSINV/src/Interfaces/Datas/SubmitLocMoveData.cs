namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 储位搬移
    /// </summary>
    public class SubmitLocMoveData
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 源仓位编码
        /// </summary>
        public string SourceLocCode { get; set; }
        /// <summary>
        /// 目标储位编码
        /// </summary>
        public string TargetLocCode { get; set; }
    }
}
