/*
 * Input for generating a shipping order. SoParam carries header-level values and grouping flags,
 * and holds a list of SoRequireDtlParam lines. Each line is a requirement for one item, with a
 * decimal quantity, source order keys, ERP references and optional retail or gift details. Both
 * list properties start as empty lists, so a newly built SoParam has them non-null until a caller
 * assigns otherwise.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 生成发运单参数（按合并创单规则分组）
    /// </summary>
    public class SoParam
    {
        /// <summary>单据类型</summary>
        public int OrderType { get; set; }
        /// <summary>0：强制 1：标记</summary>
        public int? MarkVal { get; set; }
        /// <summary>业务类型</summary>
        public double? TransactionId { get; set; }
        /// <summary>
        /// WarehouseId is non-nullable, while the customer, supplier and enterprise ids are
        /// nullable, so any of those three can be absent on a given order.
        /// </summary>
        public double WarehouseId { get; set; }
        public string StorerCode { get; set; }
        public double? CustomerId { get; set; }
        public double? SupplierId { get; set; }
        public double? EnterpriseId { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string SaleOrderNo { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// These boolean flags sit alongside value fields such as DeliveryDate, OrderNo, WorkNo,
        /// ItemManagerName and ErpWhId, and a false flag is indistinguishable from an unset one.
        /// </summary>
        public bool IsSameDeliveryDate { get; set; }
        public bool IsSameOrderNo { get; set; }
        public bool IsSameNo { get; set; }
        public bool IsSameWorkNo { get; set; }
        public bool IsSameItemManager { get; set; }
        public bool IsSameErpWh { get; set; }
        public double? ErpWhId { get; set; }
        public double? WorkOrderId { get; set; }
        public string WorkNo { get; set; }
        public string ItemManagerName { get; set; }
        public double? ResourceId { get; set; }
        public string SalesDepartment { get; set; }
        public string Remark { get; set; }
        public string BlRemark { get; set; }
        public string Address { get; set; }
        public string CollectCompany { get; set; }
        public string ContactNumber { get; set; }
        public string Connecter { get; set; }
        public string PickUpNumber { get; set; }
        public string PickUpRemark { get; set; }
        public string ErpKey { get; set; }
        /// <summary>指定批次</summary>
        public string SpecifiedBatch { get; set; }
        public string PackingRequireBillNo { get; set; }
        /// <summary>发运单来源</summary>
        public int? SourceType { get; set; }
        /// <summary>部分发运</summary>
        public bool IsPartShipping { get; set; }
        /// <summary>委外发料单</summary>
        public double? OutSourceItemBillId { get; set; }
        public string OutSourceItemBillNo { get; set; }
        /// <summary>
        /// It is initialized to an empty list so callers can Add without a null check; assigning
        /// null through the setter removes that guarantee.
        /// </summary>
        public List<double> ShippingPlanIds { get; set; } = new List<double>();
        public List<SoRequireDtlParam> SoRequireDtlParams { get; set; } = new List<SoRequireDtlParam>();
    }

    /// <summary>
    /// 发运需求明细参数
    /// </summary>
    public class SoRequireDtlParam
    {
        public double ItemId { get; set; }
        /// <summary>
        /// This is a decimal quantity, so fractional amounts are held exactly rather than as binary
        /// floating point.
        /// </summary>
        public decimal RequireQty { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public string LotCode { get; set; }
        public string ProductBatch { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string SoRequireNo { get; set; }
        public string SoRequireDtlNo { get; set; }
        public string OrderNo { get; set; }
        public string OrderLineNo { get; set; }
        public string SourceKey { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// It is nullable per line, so each requirement can point at a ship plan or not, separately
        /// from the header's ShippingPlanIds list.
        /// </summary>
        public double? ShipPlanId { get; set; }
        public string ErpKey { get; set; }
        public double? ErpWarehouseId { get; set; }
        public string Remark { get; set; }
        public string DtlRemark { get; set; }
        public string SaleUnitCode { get; set; }
        /// <summary>
        /// It is held as a string, unlike RequireQty, so no numeric format or range is enforced on
        /// it here.
        /// </summary>
        public string SaleQty { get; set; }
        public string ConsigneeName { get; set; }
        public string ETailerId { get; set; }
        public string ETailerName { get; set; }
        public string ETailerAddress { get; set; }
        public string Phone { get; set; }
        public string WorkNo { get; set; }
        public string ItemManagerName { get; set; }
        public string AddItemReson { get; set; }
        public int ProductType { get; set; }
        public string FParentRowId { get; set; }
        public string FRowId { get; set; }
        /// <summary>
        /// This is a nullable bool, so null is a third state distinct from false.
        /// </summary>
        public bool? IsGift { get; set; }
        public string SaleOrderNo { get; set; }
        public string FSaleOrderNo { get; set; }
        public string FSaleOrderEntryld { get; set; }
        public string FBomId { get; set; }
        public string FBomIdFNumber { get; set; }
        /// <summary>
        /// ProductType is a plain int that defaults to 0, while DeliveryType is nullable, so only
        /// the latter can be left genuinely unset.
        /// </summary>
        public int? DeliveryType { get; set; }
        /// <summary>生成的需求明细id</summary>
        public double CreateRequireId { get; set; }
    }
}
