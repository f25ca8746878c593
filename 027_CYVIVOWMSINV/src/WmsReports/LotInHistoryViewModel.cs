/*
 * Defines a read-only report row, keyed by a string, that ties a lot and its item to the source
 * documents and the receipt that brought it into stock. Each value lives in a registered static
 * Property, and its instance accessor reads and writes through GetProperty and SetProperty, so the
 * framework holds the data rather than fields of the class. The companion config class maps every
 * property onto a database view. The ConditionQueryType attribute binds queries for this report to
 * a separate criteria type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.WmsReports
{
    /// <summary>
    /// 批次履历报表：批次的来源单据（ASN、采购、销售、工单）与入库信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LotInHistoryViewModelCriteria))]
    [Label("批次履历报表")]
    public class LotInHistoryViewModel : Entity<string>
    {
        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<LotInHistoryViewModel>.Register(e => e.LotCode);
        /// <summary>
        /// Reads and writes go through LotCodeProperty, so the value sits in the framework's
        /// property store and not in a field of this class.
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<LotInHistoryViewModel>.Register(e => e.ProductBatch);
        /// <summary>
        /// A separate string from LotCode, and nothing here links or checks the two against each
        /// other.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LotInHistoryViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// Item code, name and specification are plain strings on the row, with no reference
        /// property to an item entity.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LotInHistoryViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<LotInHistoryViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<LotInHistoryViewModel>.Register(e => e.AsnNo);
        /// <summary>
        /// AsnNo, PoNo, SoNo and WorkOrderNo are independent strings, and this class does not
        /// require any of them to be set.
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<LotInHistoryViewModel>.Register(e => e.PoNo);
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 采购订单行号
        /// </summary>
        [Label("采购订单行号")]
        public static readonly Property<string> PoLineNoProperty = P<LotInHistoryViewModel>.Register(e => e.PoLineNo);
        /// <summary>
        /// The purchase order line number is held as text, not as a number.
        /// </summary>
        public string PoLineNo
        {
            get { return GetProperty(PoLineNoProperty); }
            set { SetProperty(PoLineNoProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<double?> SupplierIdProperty = P<LotInHistoryViewModel>.Register(e => e.SupplierId);
        /// <summary>
        /// Supplier, warehouse and ERP subinventory are stored as nullable double ids rather than
        /// names, so a row without a value reads as null instead of zero.
        /// </summary>
        public double? SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<LotInHistoryViewModel>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<LotInHistoryViewModel>.Register(e => e.ErpWarehouseId);
        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { SetProperty(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SoNoProperty = P<LotInHistoryViewModel>.Register(e => e.SoNo);
        public string SoNo
        {
            get { return GetProperty(SoNoProperty); }
            set { SetProperty(SoNoProperty, value); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<LotInHistoryViewModel>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 组织
        /// </summary>
        [Label("组织")]
        public static readonly Property<string> EnterpriseNameProperty = P<LotInHistoryViewModel>.Register(e => e.EnterpriseName);
        /// <summary>
        /// The organization is carried by name as a string, unlike the supplier and warehouse,
        /// which are ids.
        /// </summary>
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// 交易日期
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<LotInHistoryViewModel>.Register(e => e.TransactionDate);
        /// <summary>
        /// This property is not nullable, unlike the id properties, so every row carries some
        /// transaction date.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<LotInHistoryViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Quantity uses decimal, which keeps fractional amounts exact, and it cannot be null.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }

    /// <summary>
    /// This is the framework configuration for the entity and is visible only inside this assembly.
    /// </summary>
    internal class LotInHistoryViewModelConfig : EntityConfig<LotInHistoryViewModel>
    {
        /// <summary>
        /// This runs when the framework builds the entity's metadata, and the view mapping here
        /// decides what backs every property above.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 数据来自数据库视图，只读
            Meta.MapView("LOT_IN_HISTORY_VIEW").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
