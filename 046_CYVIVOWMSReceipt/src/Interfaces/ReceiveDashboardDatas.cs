using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 仓库每日收料数据
    /// </summary>
    [Serializable]
    public class ReceiveDashboardData
    {
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 序列号数
        /// </summary>
        public decimal SnQty { get; set; }

        /// <summary>
        /// 单据数
        /// </summary>
        public decimal BillQty { get; set; }
    }

    /// <summary>
    /// 人员收货数量
    /// </summary>
    [Serializable]
    public class EmployeeReceiveQty
    {
        /// <summary>
        /// 收货人
        /// </summary>
        public string EmployeeName { get; set; }

        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// 待收货明细
    /// </summary>
    [Serializable]
    public class NotReceiveDetailData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PoNo { get; set; }

        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal PoQty { get; set; }

        /// <summary>
        /// 待收货数量
        /// </summary>
        public decimal ToReceiveQty { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 仓管员
        /// </summary>
        public string WarehouseKeeper { get; set; }

        /// <summary>
        /// 预计收货日期
        /// </summary>
        public DateTime? PreCollectDate { get; set; }

        /// <summary>
        /// 是否紧急物料
        /// </summary>
        public bool IsUrgentItem { get; set; }
    }
}
