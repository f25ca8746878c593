using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.PO;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// The counts are int and drop fractions; PickingQty here is int, while picking quantities
    /// elsewhere in this file are decimal.
    /// </summary>
    [Serializable]
    public class SaleOrderModel
    {
        /// <summary>
        /// Ids are double; whole values stay exact only up to 2^53.
        /// </summary>
        public double SaleOrderId { get; set; }
        public string No { get; set; }
        public string Name { get; set; }
        public int DetailCount { get; set; }
        public int PickingQty { get; set; }
        public Boolean IsAllowOut { get; set; }

        public string OrderType { get; set; }

        /// <summary>
        /// If absent from the input, CreateDate keeps the default DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime CreateDate { get; set; }

        public string OrderState { get; set; }
    }

    /// <summary>
    /// Adds the assigned location and assigned quantity to the inherited detail fields.
    /// </summary>
    [Serializable]
    public class SaleOrderDtlModel : PickingOrderDetailData
    {
        public string AssignLocCode { get; set; }
        public Decimal AssignQty { get; set; }
    }

    [Serializable]
    public class SaleOrderAssignModel
    {
        /// <summary>
        /// Id is a double and AssignId a string; they are separate fields.
        /// </summary>
        public double Id { get; set; }
        public double ShippingOrderId { get; set; }
        public double ShippingOrderDetailId { get; set; }
        public string AssignId { get; set; }
        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string ItemSpecificationModel { get; set; }

        public string ItemManagerName { get; set; }
        /// <summary>
        /// PickingQty is nullable, so null means no quantity was given, which is different from 0.
        /// </summary>
        public decimal? PickingQty { get; set; }

        public string ItemUnitName { get; set; }

        public decimal RidCount { get; set; }
    }

    /// <summary>
    /// Details and Assigns start empty, so callers can add to them without a null check; SaleOrder
    /// starts null.
    /// </summary>
    [Serializable]
    public class SparePartsStockModel
    {
        public SaleOrderModel SaleOrder { get; set; }

        public List<SaleOrderDtlModel> Details { get; set; } = new List<SaleOrderDtlModel>();

        public List<SaleOrderAssignModel> Assigns { get; set; } = new List<SaleOrderAssignModel>();
    }



    /// <summary>
    /// ItemId and LocId are nullable, so a label may carry no item or location. The package and
    /// packing-type ids are not nullable and read 0 when absent.
    /// </summary>
    public class SaleOrderScanLabelModel
    {
        /// <summary>
        /// 标签ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 标签编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 标签序列号
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料包装id
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 包装类型id
        /// </summary>
        public double PackingTypeId { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        ///用做存储物料属性 
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 货位id
        /// </summary>
        public double? LocId { get; set; }

        /// <summary>
        /// 货位编码
        /// </summary>
        public string LocCode { get; set; }

        /// <summary>
        /// 容器编码
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务单号
        /// </summary>
        public string TaskNo { get; set; }


        /// <summary>
        /// 库存状态
        /// </summary>
        public string OnhandState { get; set; }

        /// <summary>
        /// 物料单位名称
        /// </summary>
        public string ItemUnitName { get; set; }

    }

    /// <summary>
    /// Groups assign rows under one Lpn; the list starts empty.
    /// </summary>
    public class ShipmentAssignLpnData
    {
        /// <summary>
        /// 容器号
        /// </summary>
        public string Lpn { get; set; }

        public List<ShipmentAssignList> ShipmentAssignList { get; set; } = new List<ShipmentAssignList>();
    }

    /// <summary>
    /// Id and AssignId are both described as the assign id but differ in type, double and string.
    /// Qty is nullable while the ShipDtl quantities are not, and UpdateDate reads DateTime.MinValue
    /// when absent.
    /// </summary>
    public class ShipmentAssignList
    {
        /// <summary>
        /// 分配单ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 出车间单明细ID
        /// </summary>
        public double ShippingOrderDtlId { get; set; }

        /// <summary>
        /// 出车间单ID
        /// </summary>
        public double ShippingOrderId { get; set; }

        /// <summary>
        /// 出车间单号
        /// </summary>
        public string ShippingOrderNo { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 物料Code 料号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        ///用做存储物料属性 
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物料属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 出车间单明细预期数量
        /// </summary>
        public decimal ShipDtlExpectQty { get; set; }
        /// <summary>
        /// 出车间单明细取货数量
        /// </summary>
        public decimal ShipDtlPickingQty { get; set; }
        /// <summary>
        /// 出车间单明细出库数量
        /// </summary>
        public decimal ShipDtlShippingQty { get; set; }


        /// <summary>
        /// 数量
        /// </summary>
        public decimal? Qty { get; set; }
        /// <summary>
        /// 分配单ID
        /// </summary>
        public string AssignId { get; set; }
    }


    /// <summary>
    /// 出库单分配单提交
    /// </summary>
    public class SubmitDeliveryLpnData
    {
        /// <summary>
        /// SubmitOrderList is not initialised, unlike the assign lists inside it, so it is null
        /// when omitted.
        /// </summary>
        public double WareHouseId { get; set; }
        public List<SubmitOrderListData> SubmitOrderList { get; set; }
    }

    public class SubmitOrderListData
    {
        /// <summary>
        /// 出车间单号
        /// </summary>
        public string ShipmentOrderNo { get; set; }

        /// <summary>
        /// OrderId and ShipmentOrderNo both name the order; nothing here checks that they agree.
        /// </summary>
        public double OrderId { get; set; }

        public List<SubmitDeliveryAssignData> ShipmentAssignList { get; set; } = new List<SubmitDeliveryAssignData>();
    }

    /// <summary>
    /// LPN is upper-case here but Lpn elsewhere; Newtonsoft matches names case-insensitively when
    /// reading but writes them as declared.
    /// </summary>
    public class SparePartLabelModel
    {
        /// <summary>
        /// 标签ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// sn
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 物料单位名称
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 物料包装Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 物料包装类型Id
        /// </summary>
        public double PackingTypeId { get; set; }

        /// <summary>
        /// 库存表ID
        /// </summary>
        public double OnhandId { get; set; }

        /// <summary>
        /// 货位编码
        /// </summary>
        public string StorageLocCode { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string LPN { get; set; }
    }


    /// <summary>
    /// One onhand row, location and LPN are shared by every label in LabelNos; the list is null
    /// until set.
    /// </summary>
    public class LabelOnhandData
    {
        /// <summary>
        /// 标签编号
        /// </summary>
        public List<string> LabelNos { get; set; }


        /// <summary>
        /// 库存表ID
        /// </summary>
        public double OnhandId { get; set; }

        /// <summary>
        /// 货位编码
        /// </summary>
        public string StorageLocCode { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        public string LPN { get; set; }
    }

    /// <summary>
    /// Onhands is a public field, not a property. Newtonsoft still reads and writes it, but code
    /// that reflects over properties only will miss it.
    /// </summary>
    public class SparePartModelPickModel
    {
        /// <summary>
        /// 销售单
        /// </summary>
        public double SoId { get; set; }

        /// <summary>
        /// 销售单明细
        /// </summary>
        public double SoDtlId { get; set; }

        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickingQty { get; set; }

        /// <summary>
        /// 拣货库存
        /// </summary>
        public List<SubmitSparePartOnhandData> Onhands = new List<SubmitSparePartOnhandData>();

        /// <summary>
        /// 扫过的标签
        /// </summary>
        public List<SubmitSparePartLabelData> SubmitLabels { get; set; } = new List<SubmitSparePartLabelData>();
    }
}
