using System;
using System.Collections.Generic;
using CYVIVO.Common;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// IQC检验结果事件：检验单提交或审核后发布，WMS据此回写收货报检单
    /// </summary>
    [Serializable]
    public class IqcBillEvent
    {
        /// <summary>各报检单的检验结果</summary>
        public List<IqcEvent> IqcBillEventList { get; set; } = new List<IqcEvent>();
    }

    /// <summary>
    /// 一张报检单的检验结果
    /// </summary>
    [Serializable]
    public class IqcEvent
    {
        /// <summary>报检单据Id</summary>
        public double? InspectionId { get; set; }
        /// <summary>检验结果</summary>
        public InspectionResult? Result { get; set; }
        /// <summary>检验人</summary>
        public double? InspectionBy { get; set; }
        /// <summary>检验日期</summary>
        public DateTime? InspectionDate { get; set; }
        /// <summary>审核人</summary>
        public double? AuditBy { get; set; }
        /// <summary>审核日期</summary>
        public DateTime? AuditDate { get; set; }
        /// <summary>合格数量</summary>
        public decimal? PassQty { get; set; }
        /// <summary>不合格数量</summary>
        public decimal? FailQty { get; set; }
        /// <summary>处理方式</summary>
        public ProcessMode? ProcessMode { get; set; }
        /// <summary>检验的序列号</summary>
        public List<RidModel> Rid { get; set; } = new List<RidModel>();
    }

    /// <summary>
    /// 检验的序列号及其结果
    /// </summary>
    [Serializable]
    public class RidModel
    {
        /// <summary>序列号</summary>
        public string Rid { get; set; }
        /// <summary>检验结果</summary>
        public InspectionResult InspResult { get; set; }
        /// <summary>是否破坏性检验</summary>
        public bool IsBrokenInsp { get; set; }
    }
}

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 收货报检事件：WMS收货后发布，IQC据此生成来料检验单
    /// </summary>
    [Serializable]
    public class ReceiveGoodsEvent
    {
        /// <summary>报检单据Id</summary>
        public double InspectionId { get; set; }
        /// <summary>ASN Id</summary>
        public double AsnId { get; set; }
        /// <summary>ASN明细Id</summary>
        public double AsnDtlId { get; set; }
        /// <summary>ASN单号</summary>
        public string AsnNo { get; set; }
        /// <summary>采购订单Id</summary>
        public double? PoId { get; set; }
        /// <summary>采购订单号</summary>
        public string PoNo { get; set; }
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }
        /// <summary>批次</summary>
        public string Lot { get; set; }
        /// <summary>生产批次</summary>
        public string BatchNo { get; set; }
        /// <summary>报检数量</summary>
        public decimal Qty { get; set; }
        /// <summary>供应商Id</summary>
        public double SupplierId { get; set; }
        /// <summary>仓库Id</summary>
        public double WarehouseId { get; set; }
        /// <summary>是否紧急</summary>
        public bool IsUrgent { get; set; }
        /// <summary>收货类型</summary>
        public ReceiveGoodType ReceiveGoodType { get; set; }
    }

    /// <summary>
    /// 收货类型
    /// </summary>
    public enum ReceiveGoodType
    {
        /// <summary>正常收货</summary>
        [CYVIVO.ObjectModel.Label("正常收货")]
        NormalReceive = 0,
        /// <summary>退料收货</summary>
        [CYVIVO.ObjectModel.Label("退料收货")]
        ReturnMaterial = 1,
    }
}
