using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.OQC
{
    /// <summary>
    /// 基于线体的出库单扫描实体类
    /// </summary>
    [Serializable]
    public class OutboundBillEvent
    {
        /// <summary>
        /// Ids are carried as double throughout these messages, so a consumer must compare them as
        /// exact values and not round them through another numeric type.
        /// </summary>
        public double CustomerId { get; set; }
        public string ProductionNoteNo { get; set; }//工单编号
        public double InventoryInspectionId { get; set; }
        /// <summary>
        /// This carries the original inspection number, unlike OutboundBillAndDetailEvent, which
        /// carries InventoryInspectionNo; producers must fill the field that each event type
        /// actually declares.
        /// </summary>
        public string InventoryInspectionNoOriginal { get; set; } //出库检验编号
        public string OaNo { get; set; }//OA单号
    }

    /// <summary>
    /// 基于线体的出库单扫描实体类
    /// </summary>
    [Serializable]
    public class OutboundBillAndDetailEvent
    {
        /// <summary>
        /// 出库检验编号
        /// </summary>
        public string InventoryInspectionNo { get; set; }

        /// <summary>
        /// 出库检验id
        /// </summary>
        public double InventoryInspectionId { get; set; }
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 是否超抽取批
        /// </summary>
        public bool? IsExtraPumping { get; set; }

        /// <summary>
        /// 是否滞留
        /// </summary>
        public bool? IsDetention { get; set; }

        /// <summary>
        /// 是否客户超抽批
        /// </summary>
        public bool? IsCustExtraPumping { get; set; }

        /// <summary>
        /// The list may be null if the sender leaves it unset, so consumers should treat null and
        /// an empty list alike before iterating.
        /// </summary>
        public List<OutboundBillDetail> DetailList { get; set; }
    }

    /// <summary>
    /// 基于线体的出库单扫描实体类
    /// </summary>
    [Serializable]
    public class OutboundBillAndDetail2Event
    {
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }
        
        /// <summary>
        /// This event has no inspection id or number, so the detail rows are tied back only through
        /// the contract number, customer and production note number.
        /// </summary>
        public List<OutboundBillDetail> DetailList { get; set; }
    }

    /// <summary>
    /// 出库单单据否超抽实体类
    /// </summary>
    [Serializable]
    public class OutboundBillIsExtraPumpingEvent
    {
        /// <summary>
        /// 出库检验id
        /// </summary>
        public double InventoryInspectionId { get; set; }

        /// <summary>
        /// 出库检验编号
        /// </summary>
        public string InventoryInspectionNoOriginal { get; set; }

        /// <summary>
        /// 客户id
        /// </summary>
        public double CustomerId { get; set; }

        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// OA编号
        /// </summary>
        public string OaNo { get; set; }

        /// <summary>
        /// 单据明细
        /// </summary>
        public List<OutboundBillDetail> DetailList { get; set; }

        /// <summary>
        /// 来源单据类型：放行客户WMS
        /// </summary>
        public string billType { get; set; }
    }

    /// <summary>
    /// A detail row is shared by the outbound, state-change and return ASN events, so a change to
    /// any field alters all of those contracts at once.
    /// </summary>
    [Serializable]
    public class OutboundBillDetail
    {
        /// <summary>
        /// 压花机
        /// </summary>
        public string TuftingMachine { get; set; }

        /// <summary>
        /// id
        /// </summary>
        public double GlueLineId { get; set; }

        /// <summary>
        /// 丝条id
        /// </summary>
        public double? ProductionVolumeId { get; set; }

        /// <summary>
        /// 丝条编号
        /// </summary>
        public string VolumeNoSortie { get; set; }

        /// <summary>
        /// 物料规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 产品Id
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 标签号
        /// </summary>
        public string Labels { get; set; }
    }

    /// <summary>
    /// 出库检验状态变化事件
    /// </summary>
    [Serializable]
    public class SetOutboundBillStateEvent
    {
        /// <summary>
        /// 出库检验id
        /// </summary>
        public double InventoryInspectionId { get; set; }

        /// <summary>
        /// 出库检验编号
        /// </summary>
        public string billNo { get; set; }

        /// <summary>
        /// 出库检验编号
        /// </summary>
        public string InventoryInspectionNoOriginal { get; set; }

        /// <summary>
        /// 单据明细
        /// </summary>
        public List<OutboundBillDetail> DetailList { get; set; }
    }

    /// <summary>
    /// 客户退货Asn
    /// </summary>
    [Serializable]
    public class OutboundBillSaleRetAsnEvent
    {
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// AsnDtlIds is a single string rather than a list, so the sender and receiver must agree
        /// on how several ids are packed into it.
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// This stays a plain string even when it names several detail rows; parse it only in the
        /// way the producer writes it.
        /// </summary>
        public string AsnDtlIds { get; set; }

        /// <summary>
        /// Return ASN details reuse OutboundBillDetail, so fields such as GlueLineId are present
        /// even where the return side does not use them.
        /// </summary>
        public List<OutboundBillDetail> DetailList { get; set; }
    }
}
