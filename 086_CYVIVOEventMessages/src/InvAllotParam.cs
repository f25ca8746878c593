/*
 * Carries shipment-plan demand into IAllocate.CreateInvAllocateByShipPlan, with one InvAllotParam
 * per group and its demand lines nested under it. Group and line share fields such as project,
 * task, lot and delivery date.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 根据发货计划生成库存分配单的参数（按合并创单规则分组）
    /// </summary>
    public class InvAllotParam
    {
        /// <summary>单据类型</summary>
        public int OrderType { get; set; }
        /// <summary>来源仓库</summary>
        public double WarehouseId { get; set; }
        /// <summary>目标仓库</summary>
        public double TargetWarehouseId { get; set; }
        public string StorerCode { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public string LotCode { get; set; }
        public string ProductBatch { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string SaleOrderNo { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// These flags sit on the group, not on the lines, so every line in one InvAllotParam is
        /// handled under the same setting.
        /// </summary>
        public bool IsSameDeliveryDate { get; set; }
        public bool IsSameOrderNo { get; set; }
        public bool IsSameNo { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new group has no null list unless a caller assigns null.
        /// </summary>
        public List<InvAllotReqDtlParam> InvAllotReqDtlParams { get; set; } = new List<InvAllotReqDtlParam>();
    }

    /// <summary>
    /// 库存分配需求明细参数
    /// </summary>
    public class InvAllotReqDtlParam
    {
        public double ItemId { get; set; }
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
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// Nullable, so a line need not point at a shipment plan.
        /// </summary>
        public double? ShipPlanId { get; set; }
        /// <summary>生成的分配需求明细id</summary>
        public double RequireDetailId { get; set; }
    }
}
