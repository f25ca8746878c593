/*
 * Plain data carriers for a shipping order: a header, its detail lines, and the keys used to
 * update receipt against a line. None of the classes has behavior, so every value is whatever the
 * producer set.
 */
using System;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 发运单头数据
    /// </summary>
    public class SoData
    {
        /// <summary>
        /// Like the other ids in this file, this is typed as double rather than as an integer type.
        /// </summary>
        public double ShippingOrderId { get; set; }
        public string ShippingOrderNo { get; set; }
        public string No { get; set; }
        /// <summary>单据状态（显示名）</summary>
        public string OrderState { get; set; }
        /// <summary>单据类型（显示名）</summary>
        public string OrderType { get; set; }
        public string ShippingWarehouseName { get; set; }
        /// <summary>
        /// This date is non-nullable, so an unset header date reads as DateTime.MinValue, unlike
        /// the nullable ShippingDate on detail lines.
        /// </summary>
        public DateTime ShippingDate { get; set; }
        public string CustName { get; set; }
        public string ProdDeptName { get; set; }
        public int PriorityType { get; set; }
        public string ErpNo { get; set; }
        public bool UseSplitTemplate { get; set; }
        public string TransactionCode { get; set; }
        public string TransactionName { get; set; }
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// It is carried as a string, not a DateTime, so no date parsing or format is enforced
        /// here; the same holds for UpdateDate.
        /// </summary>
        public string WorkOrderPlanBeginDate { get; set; }
        public string UpdateDate { get; set; }
        public string ResouceName { get; set; }
    }

    /// <summary>
    /// 发运单明细数据
    /// </summary>
    public class SoDetailData
    {
        public double Id { get; set; }
        public double ShippingOrderId { get; set; }
        public string ShippingOrderNo { get; set; }
        public bool IsPartShip { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// This is an int code here, whereas SoData.OrderState carries the display name as a
        /// string.
        /// </summary>
        public int OrderState { get; set; }
        public double SoDetailId { get; set; }
        public string SoDetailLineNo { get; set; }
        /// <summary>0：强制 1：标记</summary>
        public int MarkVal { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemManagerName { get; set; }
        public string ItemSpec { get; set; }
        public bool ItemEnableExtendProperty { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public string ItemUnitName { get; set; }
        /// <summary>产品类型（显示名）</summary>
        public string ProductType { get; set; }
        /// <summary>未分配数量</summary>
        public decimal ExceptQty { get; set; }
        public decimal ShippingQty { get; set; }
        public decimal PickingQty { get; set; }
        public DateTime? ShippingDate { get; set; }
        public double? PlanId { get; set; }
        public string Customer { get; set; }
        public string ProdDept { get; set; }
        public string CreateByName { get; set; }
        public DateTime CreateDate { get; set; }
        public string UpdateByName { get; set; }
        public DateTime UpdateDate { get; set; }
        public string RePackingNo { get; set; }
        /// <summary>
        /// It is nullable, so an absent repacking count (null) stays distinct from a count of zero.
        /// </summary>
        public decimal? RePackingNum { get; set; }
    }

    /// <summary>
    /// 发运单接收更新数据
    /// </summary>
    public class UpdateSoReciveData
    {
        /// <summary>
        /// These identify the line to update by order number, line number and label strings only,
        /// with no numeric ids.
        /// </summary>
        public string SoNo { get; set; }
        public string LineNo { get; set; }
        public string LabelNo { get; set; }
        public string BillNO { get; set; }
    }
}
