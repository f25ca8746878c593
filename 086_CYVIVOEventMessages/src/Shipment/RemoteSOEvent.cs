/*
 * Header of an externally requested shipping order; RemoteWorkFeedSOEvent carries a list of these.
 * Enum-backed fields such as OrderType and PriorityType travel as plain int values, so the
 * receiver must convert them. Lines travel in DetailList, which starts empty.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 外部请求生成的发运单（表头）
    /// </summary>
    [Serializable]
    public class RemoteSOEvent
    {
        /// <summary>发运单号</summary>
        public string ShippingOrderNo { get; set; }
        /// <summary>单据类型（OrderType 的值）</summary>
        public int OrderType { get; set; }
        /// <summary>业务类型（单据小类名称）</summary>
        public string TransCode { get; set; }
        /// <summary>优先级（PriorityType 的值）</summary>
        public int PriorityType { get; set; }
        /// <summary>
        /// EnterpriseId, CustomerId and SupplierId are each nullable, so a sender may fill any
        /// subset of them.
        /// </summary>
        public double? EnterpriseId { get; set; }
        public double? CustomerId { get; set; }
        public double? SupplierId { get; set; }
        /// <summary>发货仓库；为空时按明细的分配规则确定</summary>
        public double? ShippingWareHouseId { get; set; }
        /// <summary>
        /// DeliveryDate and TransDate below are nullable, but PostingDate is not, so an unset
        /// PostingDate reads DateTime.MinValue.
        /// </summary>
        public DateTime? DeliveryDate { get; set; }
        /// <summary>过账日期</summary>
        public DateTime PostingDate { get; set; }
        /// <summary>事务日期</summary>
        public DateTime? TransDate { get; set; }
        /// <summary>
        /// WorkOrderId is nullable and independent of the IsWo and IsWoShip flags below.
        /// </summary>
        public double? WorkOrderId { get; set; }
        /// <summary>是否料转工单</summary>
        public bool IsWo { get; set; }
        /// <summary>是否产线制造领料</summary>
        public bool IsWoShip { get; set; }
        /// <summary>是否分批发货</summary>
        public bool IsPartShipping { get; set; }
        /// <summary>
        /// Like the other bool flags, IsItemPull reads false when the sender omits it.
        /// </summary>
        public bool IsItemPull { get; set; }
        /// <summary>货主编码</summary>
        public string ShipperCode { get; set; }
        /// <summary>
        /// Contact, address and transport fields are free strings with no format enforced here.
        /// </summary>
        public string Contacts { get; set; }
        public string ContactsNumber { get; set; }
        public string Address { get; set; }
        public string TransportCompany { get; set; }
        public string TransportNo { get; set; }
        /// <summary>需求单号</summary>
        public string RequireNo { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// ProcessSegment and PickingArea are strings with no format enforced here.
        /// </summary>
        public string ProcessSegment { get; set; }
        public string PickingArea { get; set; }
        /// <summary>检验结果（按检验结果选择发货库存）</summary>
        public CYVIVO.Common.InspectionResult? InspectionResult { get; set; }
        /// <summary>明细</summary>
        public List<RemoteSODTLEvent> DetailList { get; set; } = new List<RemoteSODTLEvent>();
    }
}
