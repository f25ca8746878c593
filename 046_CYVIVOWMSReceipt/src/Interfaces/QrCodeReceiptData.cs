using System;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// Marked Serializable so binary and other formatters that rely on the attribute can copy it,
    /// for example across application domains. All members are auto-properties of primitive,
    /// string, decimal or nullable DateTime types, so every field is serializable as it stands.
    /// </summary>
    [Serializable]
    public class QrCodeReceiptData
    {
        //采购单号
        public string PoNo { get; set; }
        //采购单明细Id
        public double PoDtlId { get; set; }
        //行号
        public string LineNo { get; set; }
        //应收数量
        public decimal BillQty { get; set; }
        //可送货数量
        public decimal UnDeliveredQty { get; set; }
        //物料代码
        public string ItemCode { get; set; }
        //物料名称
        public string ItemName { get; set; }
        //送货数量
        public decimal DeliveryQty { get; set; }
        //仓库Id
        public double WarehouseId { get; set; }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WarehouseName { get; set; }
        /// <summary>
        /// 送货单号
        /// </summary>
        public string DeliveryBillNo { get; set; }
        /// <summary>
        /// 出厂日期
        /// </summary>
        public DateTime? ProductDate { get; set; }
        /// <summary>
        /// 入库日期
        /// </summary>
        public DateTime? InvDate { get; set; }
        /// <summary>
        /// ERP编号
        /// </summary>
        public string ErpCode { get; set; }
        /// <summary>
        /// Supplier lot is kept as a separate string from any internal lot code. It has no
        /// defaulting or validation here, so null and empty values pass through unchanged.
        /// </summary>
        public string SupplierLot { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public string Weight { get; set; }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get; set; }
    }
}
