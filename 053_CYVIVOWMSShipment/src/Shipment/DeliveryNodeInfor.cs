using System;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Items;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.InvReservations;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Common;
using CYVIVO.CSM.Common;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 出货单信息
    /// </summary>
    [Serializable]
    public class DeliveryNoteInfor
    {
        /// <summary>
        /// Starts with an empty scanned-label list so callers can add scans without a null check;
        /// the car-number and wait-detail lists are not initialised and stay null until assigned.
        /// </summary>
        public DeliveryNoteInfor() {
            SelectLabelDatas = new List<SelectLabelData>();
        }
        /// <summary>
        /// 出货单ID
        /// </summary>
        public double DeliveryNoteId { get; set; }
        /// <summary>
        /// 出货单编号
        /// </summary>
        public string DeliveryNoteNo { get; set; }
        /// <summary>
        /// 最终客户
        /// </summary>
        public string FinalCustomer { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public List<SelectEntruckingInfoDetail> CarNum { get; set; }
        /// <summary>
        /// 待扫描明细
        /// </summary>
        public List<DeliveryNoteInforWaitDetail> WaitDetails { get; set; }
        /// <summary>
        /// 已扫描装车数据
        /// </summary>
        public List<SelectLabelData> SelectLabelDatas { get; set; }
    }
    /// <summary>
    /// 车牌号
    /// </summary>
    [Serializable]
    public class SelectEntruckingInfoDetail
    {
        /// <summary>
        /// 装车单行ID
        /// </summary>
        public double EntruckingInfoDetailId { get; set; }
        /// <summary>
        /// 车牌
        /// </summary>
        public string CarNum { get; set; }
        /// <summary>
        /// 箱号
        /// </summary>
        public string BoxNumber { get; set; }
    }

    /// <summary>
    /// 已经选择装车数据
    /// </summary>
    public class SelectLabelData
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 是否整箱
        /// </summary>
        public bool IsPackageNo { get; set; }
        /// <summary>
        /// 包装箱ID
        /// </summary>
        public double PackingLabelId { get; set; }
        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 车牌
        /// </summary>
        public string CarNum { get; set; }
        /// <summary>
        /// 箱号
        /// </summary>
        public string BoxNumber { get; set; }
        /// <summary>
        /// 行号列表
        /// </summary>
        public List<BaseTypeDouble> LineNoList { get; set; } // 行号，只有拆箱需要
        /// <summary>
        /// 合同明细
        /// </summary>
        public List<WaitContractTransDetail> WaitContractTransDetails { get; set; }
        /// <summary>
        /// Both lists start empty, so a whole-box scan can leave the line numbers empty and still
        /// be serialized without nulls.
        /// </summary>
        public SelectLabelData() {
            LineNoList = new List<BaseTypeDouble>();
            WaitContractTransDetails = new List<WaitContractTransDetail>();
        }
    }

    /// <summary>
    /// Holds the delivery-note and customer-order keys carried by one scanned label, keyed back to
    /// the label through PackingLabelSnId and LabelNo.
    /// </summary>
    [Serializable]
    public class WaitContractTransDetail
    {
        /// <summary>
        /// 物料
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 出货单号
        /// </summary>
        public string Delivery { get; set; }
        /// <summary>
        /// 出货单行号
        /// </summary>
        public string DeliveryNo { get; set; }
        /// <summary>
        /// 出货单行号
        /// </summary>
        public string DeliveryLineNo { get; set; }
        /// <summary>
        /// 客户订单
        /// </summary>
        public string Order { get; set; }
        /// <summary>
        /// 客户订单
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 客户订单行号
        /// </summary>
        public string OrderLineNo { get; set; }
        //多小标还是单小标，标识ID
        public double PackingLabelSnId { get; set; }
        //标签条码
        public string LabelNo { get; set; } 
    }

    /// <summary>
    /// 出货单待扫描明细
    /// </summary>
    [Serializable]
    public class DeliveryNoteInforWaitDetail {
        /// <summary>
        /// 物料
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AssignQty { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal ExpectQty { get; set; }
        /// <summary>
        /// 客户订单
        /// </summary>
        public string SaleOrderNo { get; set; }
        /// <summary>
        /// 客户订单行号
        /// </summary>
        public string SaleOrderLineNo { get; set; }
        /// <summary>
        /// 出货单号
        /// </summary>
        public string DeliveryNoteNo { get; set; }
        /// <summary>
        /// 出货单行号
        /// </summary>
        public string DeliveryNoteLineNo { get; set; }
        /// <summary>
        /// 厂内来料
        /// </summary>
        public string IsSpecial { get; set; }
        /// <summary>
        /// 领料库存组织
        /// </summary>
        public string PostingInvOrg { get; set; }
        /// <summary>
        /// 组织
        /// </summary>
        public string InvOrg { get; set; }
    }

    /// <summary>
    /// 已完成明细返回
    /// </summary>
    [Serializable]
    public class AlreadyDeliveryNoteInforDetail
    {
        /// <summary>
        /// Starts with an empty serial list so a completed line with no serials still returns a
        /// usable collection.
        /// </summary>
        public AlreadyDeliveryNoteInforDetail() {
            SnDetail = new List<ViewShippingOrderSn>();
        }
        /// <summary>
        /// 出货单明细ID 用于修改数量
        /// </summary>
        public double ShippingOrderAssignId { get; set; }
        /// <summary>
        /// 物料
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AssignQty { get; set; }
        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal ExpectQty { get; set; }
        /// <summary>
        /// 客户订单
        /// </summary>
        public string SaleOrderNo { get; set; }
        /// <summary>
        /// 客户订单行号
        /// </summary>
        public string SaleOrderLineNo { get; set; }
        /// <summary>
        /// 出货单号
        /// </summary>
        public string DeliveryNoteNo { get; set; }
        /// <summary>
        /// 出货单行号
        /// </summary>
        public string DeliveryNoteLineNo { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public List<ViewShippingOrderSn> SnDetail { get; set; }
    }
}
