using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 盘点单据数据(扫C码录盘点数)
    /// </summary>
    public class InvCountData
    {
        /// <summary>
        /// 单据Id
        /// </summary>
        public double BillId { get; set; }
        /// <summary>
        /// 单据明细id
        /// </summary>
        public double BillDtlId { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderType { get; set; }
        /// <summary>
        /// 盘点日期
        /// </summary>
        public string CountAuditDate { get; set; }
        /// <summary>
        /// 盘点维度
        /// </summary>
        public CYVIVO.WMS.INV.Count.CountDimension CountDimensionValue { get; set; }
        /// <summary>
        /// 盘点维度
        /// </summary>
        public string CountDimension { get; set; }
    }
}
