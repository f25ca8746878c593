/*
 * Plain serializable carriers for packing outbound bills, with no logic of their own.
 * InterOutCollectData describes one box on a bill: CollectingData holds the lines still being
 * gathered and CollectedData holds the per-item totals. The scan result types describe a scanned
 * carton or a scanned label, and BoxDetailLabelData describes one item line inside a box. Ids are
 * doubles throughout. Nested lists are filled by whoever builds the object.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Datas
{
    /// <summary>
    /// 出库装箱单采集的物料参数
    /// </summary>
    [Serializable]
    public class InterOutCollectData
    {
        /// <summary>
        /// BoxId/BoxNo and BillId identify the box and its bill; the customer id, name and code are
        /// carried as flat values beside them.
        /// </summary>
        public double BoxId { get; set; }

        public string BoxNo { get; set; }

        public double BillId { get; set; }

        public double CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string CustomerCode { get; set; }

        /// <summary>
        /// 外箱编码
        /// </summary>
        public string CartonCode { get; set; }

        /// <summary>
        /// 外箱名称
        /// </summary>
        public string CartonName { get; set; }

        /// <summary>
        /// 外箱Id
        /// </summary>
        public double CartonId { get; set; }

        /// <summary>
        /// This list has no initializer and stays null until the producer assigns it, so consumers
        /// must check before iterating.
        /// </summary>
        public List<CollectingData> CollectingDataList { get; set; }

        /// <summary>
        /// This list also starts null. Each row pairs RequireQty with CollectedQty, and both are
        /// nullable, so a missing value is null rather than 0.
        /// </summary>
        public List<CollectedData> CollectedDataList { get; set; }
    }

    [Serializable]
    public class CollectingData
    {
        public double Id { get; set; }

        /// <summary>
        /// IsOutBox is a separate flag from IsFromOutBox below; both default to false.
        /// </summary>
        public bool IsOutBox { get; set; }
        public string Sn { get; set; }
        public string PackageNo { get; set; }
        /// <summary>
        /// PackageQty cannot be null and defaults to 0, while Qty is nullable, so only Qty can tell
        /// "not set" apart from zero.
        /// </summary>
        public decimal PackageQty { get; set; }
        public double ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string UnitCode { get; set; }
        public decimal? Qty { get; set; }
        /// <summary>
        /// ShippingOrderId links the line to the shipping order its item belongs to.
        /// </summary>
        public double ShippingOrderId { get; set; }
        public string SpecificationModel { get; set; }
        /// <summary>
        /// LotAtt08 holds the lot; ScanLabelNoData and BoxDetailLabelData use the same name for the
        /// same value.
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 是否从箱明细中反算的，本次装箱箱明细的SODV000001-D011-009-1517表示内此SN反算的记录
        /// </summary>
        public bool IsFromOutBox { get; set; } = false;

        /// <summary>
        /// 包装类型
        /// </summary>
        public double? PackingTypeId { get; set; }

        /// <summary>
        /// 物料装箱方式
        /// </summary>
        public double? ItemPackageRuleId { get; set; }

        /// <summary>
        /// 子借出发运单SODV000001-F002-001-0921
        /// </summary>
        public List<double> ChildSoSnIdList { get; set; } = new List<double>();

        /// <summary>
        /// Unlike ChildSoSnIdList, which starts as an empty list, BoxDtls has no initializer and is
        /// null until set; it holds PackingRequireBoxDetail entities rather than plain values.
        /// </summary>
        public List<PackingRequireBoxDetail> BoxDtls { get; set; }
    }

    [Serializable]
    public class CollectedData
    {
        /// <summary>
        /// A per-item total row; BomNumber is the only field here that CollectingData does not
        /// have.
        /// </summary>
        public double ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string UnitCode { get; set; }
        /// <summary>
        /// RequireQty is the quantity needed and CollectedQty is the quantity gathered so far. For
        /// example, 10 against 6 leaves 4 still to collect, a difference that consumers work out
        /// themselves.
        /// </summary>
        public decimal? RequireQty { get; set; }
        public decimal? CollectedQty { get; set; }
        public string SpecificationModel { get; set; }
        public string BomNumber { get; set; }
    }

    [Serializable]
    public class QueryBoxLabelData
    {
        /// <summary>
        /// A row for one box label: an item quantity tied to its box number, bill number and lot.
        /// Qty cannot be null and defaults to 0.
        /// </summary>
        public double Id { get; set; }

        public string No { get; set; }

        public double ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string UnitCode { get; set; }
        public string BoxNo { get; set; }
        public string BillNo { get; set; }
        public decimal Qty { get; set; }
        public string Lot { get; set; }
        
    }

    [Serializable]
    public class IOCS_BillData
    {
        /// <summary>
        /// The bill header slice, carrying the same customer id, name and code that
        /// InterOutCollectData carries for each box.
        /// </summary>
        public double BillId { get; set; }
        public string BillNo { get; set; }
        public double CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerCode { get; set; }
    }

    [Serializable]
    public class IOCS_BoxData
    {
        /// <summary>
        /// A box summary with two separate decimals, Qty and PackingQty. Its carton code and name
        /// mirror InterOutCollectData, but it has a carton specification model in place of a carton
        /// id.
        /// </summary>
        public double BoxId { get; set; }
        public string BoxNo { get; set; }
        public decimal Qty { get; set; }
        public string MarkNo { get; set; }

        /// <summary>
        /// 外箱编码
        /// </summary>
        public string CartonCode { get; set; }

        /// <summary>
        /// 外箱名称
        /// </summary>
        public string CartonName { get; set; }

        public string CartonSpecificationModel { get; set; }

        public decimal PackingQty { get; set; }
    }

    /// <summary>
    /// 配装需求单扫描条码号的返回的箱数据
    /// </summary>
    [Serializable]
    public class ScanCartonNoData
    {
        /// <summary>
        /// RequireDetailId ties the scanned box to a requirement detail line, and BillId ties it to
        /// the bill, so both must be set for the result to point at a line.
        /// </summary>
        public double BoxId { get; set; }
        public double RequireDetailId { get; set; }
        public string BoxNo { get; set; }
        /// <summary>
        /// 唛头号
        /// </summary>
        public string MarkNo { get; set; }
        /// <summary>
        /// BoxQty cannot be null, so a box with no quantity reads as 0.
        /// </summary>
        public decimal BoxQty { get; set; }
        /// <summary>
        /// 装箱需求单Id
        /// </summary>
        public double BillId { get; set; }
        /// <summary>
        /// 外箱编码
        /// </summary>
        public string CartonCode { get; set; }
        /// <summary>
        /// 外箱名称
        /// </summary>
        public string CartonName { get; set; }
        /// <summary>
        /// 外箱Id
        /// </summary>
        public double CartonId { get; set; }
        /// <summary>
        /// 新增箱的话,此值为TRUE
        /// </summary>
        public bool IsNew { get; set; } = false;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 配装需求单号
        /// </summary>
        public string BillNo { get; set; }
    }

    /// <summary>
    /// 配装需求单扫描条码号的返回的包装数据
    /// </summary>
    [Serializable]
    public class ScanLabelNoData
    {
        /// <summary>
        /// Has the same fields as CollectingData except IsFromOutBox and BoxDtls, so a scanned
        /// label maps onto a collecting line field by field.
        /// </summary>
        public double Id { get; set; }
        public bool IsOutBox { get; set; }
        public string Sn { get; set; }
        /// <summary>
        /// 源单包装标签Id
        /// </summary>
        public string PackageNo { get; set; }
        /// <summary>
        /// 包装数量2(转化主单位数)
        /// </summary>
        public decimal PackageQty { get; set; }
        public double ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string UnitCode { get; set; }
        /// <summary>
        /// Qty is nullable here, as on CollectingData, while PackageQty above always has a value.
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 物料所属发运单Id
        /// </summary>
        public double ShippingOrderId { get; set; }

        /// <summary>
        /// 物料规格
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 子销售订单Id列表(如果是借出发运需求单按  SODV000001-F002-001-0926)
        /// </summary>
        public List<double> ChildSoSnIdList { get; set; } = new List<double>();

        /// <summary>
        /// 批号
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 包装类型
        /// </summary>
        public double? PackingTypeId { get; set; }

        /// <summary>
        /// 物料装箱方式
        /// </summary>
        public double? ItemPackageRuleId { get; set; }
    }


    /// <summary>
    /// 配装箱单号的的物料明细数据
    /// </summary>
    [Serializable]
    public class BoxDetailLabelData
    {
        /// <summary>
        /// Links one serial to both the requirement detail and the box detail, so the same Sn can
        /// be traced from either side.
        /// </summary>
        public double Id { get; set; }
        public string Sn { get; set; }

        /// <summary>
        /// 配装箱需求单明细Id
        /// </summary>
        public double RequireDetailId { get; set; }
        /// <summary>
        /// 配装箱明细Id
        /// </summary>
        public double BoxDetailId { get; set; }
        /// <summary>
        /// PackageQty and Qty are separate non-nullable decimals that default to 0 when not set.
        /// </summary>
        public decimal PackageQty { get; set; }
        public double ItemId { get; set; }
        /// <summary>
        /// 包装标签的总数量,从置信单的剩余数量来
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 需求单中的批次,从置信单的批次来
        /// </summary>
        public string LotAtt08 { get; set; }
    }

}
