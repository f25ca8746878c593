/*
 * Read-only report row for label history, one per record returned by the LABEL_HISTORY_VIEW
 * database view. Each row holds the bill and transaction the label appears in, item data, lot and
 * product batch, quantity, warehouse ids and creator name. Rows are searched through
 * LabelHistoryViewModelCriteria, named by the ConditionQueryType attribute. Every property is a
 * plain value with no navigation reference, so warehouse and creator come back only as ids or
 * names.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.WmsReports
{
    /// <summary>
    /// 标签历史记录：标签在各单据、交易中的记录
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LabelHistoryViewModelCriteria))]
    [Label("标签历史记录")]
    public class LabelHistoryViewModel : DataEntity
    {
        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelNoProperty = P<LabelHistoryViewModel>.Register(e => e.LabelNo);
        /// <summary>
        /// A plain string; no reference to a label entity is registered.
        /// </summary>
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<LabelHistoryViewModel>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<LabelHistoryViewModel>.Register(e => e.TransactionType);
        /// <summary>
        /// Non-nullable here, while the criteria holds a nullable TransactionType.
        /// </summary>
        public TransactionType TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<LabelHistoryViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// Non-nullable order type, in contrast to the nullable OrderType on the criteria.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<double?> TranscationIdProperty = P<LabelHistoryViewModel>.Register(e => e.TranscationId);
        /// <summary>
        /// The criteria property with the same label is named TransactionId and is a reference to
        /// Transaction; this one is a plain nullable double.
        /// </summary>
        public double? TranscationId
        {
            get { return GetProperty(TranscationIdProperty); }
            set { SetProperty(TranscationIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LabelHistoryViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LabelHistoryViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料管理员
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<LabelHistoryViewModel>.Register(e => e.ItemManagerName);
        /// <summary>
        /// The item manager is carried as a name string, not an id.
        /// </summary>
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<LabelHistoryViewModel>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<LabelHistoryViewModel>.Register(e => e.ProductBatch);
        /// <summary>
        /// Product batch is a separate column from the lot code; ChangeLot writes a lot's LotAtt04
        /// into a packing label's ProductBatch.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<LabelHistoryViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Decimal, unlike the double ids, so quantities keep exact fractional values.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<LabelHistoryViewModel>.Register(e => e.WarehouseId);
        /// <summary>
        /// A nullable plain id, so a row with no warehouse can still be returned; the criteria
        /// exposes the same field as a Warehouse reference.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<LabelHistoryViewModel>.Register(e => e.ErpWarehouseId);
        /// <summary>
        /// Same shape as WarehouseId, for the ERP subinventory.
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { SetProperty(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<LabelHistoryViewModel>.Register(e => e.CreateByName);
        /// <summary>
        /// The creator is a name string; the criteria also filters on the name.
        /// </summary>
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }
    }

    internal class LabelHistoryViewModelConfig : EntityConfig<LabelHistoryViewModel>
    {
        /// <summary>
        /// Maps to a view rather than a table, with every registered property as a column, so a
        /// property added to this class needs a matching view column.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 数据来自数据库视图，只读
            Meta.MapView("LABEL_HISTORY_VIEW").MapAllProperties();
            // Turns on the framework's phantom setting for this entity in addition to the view
            // mapping.
            Meta.EnablePhantoms();
        }
    }
}
