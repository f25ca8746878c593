namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 搬移单数据
    /// </summary>
    public class BillMoveData
    {
        /// <summary>
        /// 搬移单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 搬移类型
        /// </summary>
        public string TaskLevel { get; set; }

        /// <summary>
        /// 搬移类型值
        /// </summary>
        public string MoveType { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string AuditDate { get; set; }

        /// <summary>
        ///  累计搬移数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 累计搬移数
        /// </summary>
        public int DetailCount { get; set; }


        /// <summary>
        /// 是否是导入SN任务
        /// </summary>
        public bool IsImportSn { get; set; }
    }
}
