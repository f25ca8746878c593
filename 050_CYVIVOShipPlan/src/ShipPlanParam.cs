/*
 * Carries the values needed to create one shipping (stock-preparation) plan line in a single
 * serializable object. Every member is an auto-property with no validation and no defaults beyond
 * its type's own, so callers must fill whatever the receiving code requires.
 */
using System;

namespace CYVIVO.ShipPlan
{
    /// <summary>
    /// 创建发货（备料）计划的参数
    /// </summary>
    [Serializable]
    public class ShipPlanParam
    {
        /// <summary>单据类型（OrderType 的值）</summary>
        public int OrderType { get; set; }
        /// <summary>业务类型</summary>
        public double? TransactionId { get; set; }
        public string ItemCode { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public DateTime? DeliveryDate { get; set; }
        /// <summary>来源单号/行号</summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// The source line number is a string while PlanDtlLineNo is an int, so the two are not
        /// interchangeable.
        /// </summary>
        public string OrderLineNo { get; set; }
        /// <summary>计划单号/行号</summary>
        public string PlanOrderNo { get; set; }
        public int PlanDtlLineNo { get; set; }
        public string SupplierCode { get; set; }
        /// <summary>发货仓库编码</summary>
        public string WarehouseCode { get; set; }
        /// <summary>目标仓库编码</summary>
        public string TargetWarehouseCode { get; set; }
        /// <summary>
        /// Nullable ids stay null when not given, unlike the non-nullable Qty and PlanDtlLineNo,
        /// which default to 0.
        /// </summary>
        public double? ErpWarehouseId { get; set; }
        public double? TargetErpWarehouseId { get; set; }
        /// <summary>货主编码</summary>
        public string StorerCode { get; set; }
        /// <summary>
        /// No range is enforced here; zero or negative values pass through unchanged.
        /// </summary>
        public decimal Qty { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public string LotCode { get; set; }
        public string ProductBatch { get; set; }
        public string ItemManagerName { get; set; }
        public string ErpKey { get; set; }
        /// <summary>委外备料单/行</summary>
        public double? OutSourceStockId { get; set; }
        public double? OutSourceStockDetailId { get; set; }
    }
}
