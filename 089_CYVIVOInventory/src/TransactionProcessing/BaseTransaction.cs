/*
 * Abstract base for inventory transaction records: each one describes a quantity of one item
 * moving from a source side to a target side. Each side has its own warehouse, storage location,
 * LPN and onhand state, and all of these may be empty because their ids and states are nullable.
 * Besides the movement itself, the record keeps the bill and bill line, the source bill ids, the
 * transaction and order types, the date, and plain-text context such as operator, storer, project
 * and task numbers. A view region adds read-only values taken through the Item, Lot and warehouse
 * references, exposed as properties of the transaction itself.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存交易记录基类：一笔从/到的库存变动
    /// </summary>
    [Serializable]
    public abstract class BaseTransaction : DataEntity
    {
        #region Property

        /// <summary>
        /// Item is the only reference here registered as Normal; the lot, the transaction and all
        /// four warehouse and location references use ReferenceType.None. The id is a non-nullable
        /// double read back by casting GetRefId, so in code the item reference has no empty state.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BaseTransaction>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// The lot id goes through GetRefNullableId and SetRefNullableId, so a transaction without
        /// a lot holds null, not a number. LotCode further down keeps the lot code as separate
        /// text.
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<BaseTransaction>.RegisterRefId(e => e.LotId, ReferenceType.None);
        public double? LotId
        {
            get { return GetRefNullableId(LotIdProperty); }
            set { SetRefNullableId(LotIdProperty, value); }
        }

        /// <summary>
        /// Optional link to a Transaction entity. The TransactionType enum below is a separate
        /// value stored on this record.
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<BaseTransaction>.RegisterRefId(e => e.TransactionId, ReferenceType.None);
        public double? TransactionId
        {
            get { return GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Each navigation is registered with its id property as the second argument, so Item, Lot
        /// and Transaction are read and set through ItemId, LotId and TransactionId.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BaseTransaction>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        public static readonly RefEntityProperty<Lot> LotProperty = P<BaseTransaction>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// Transaction reads through the nullable TransactionId, the same way Lot reads through
        /// LotId.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<BaseTransaction>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// TransactionType and OrderType are enum values stored directly on the row. Together with
        /// TransactionDate they classify and date the movement.
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<BaseTransaction>.Register(e => e.TransactionType);
        public TransactionType TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<BaseTransaction>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<BaseTransaction>.Register(e => e.TransactionDate);
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        [Label("单据号")]
        public static readonly Property<string> BillNoProperty = P<BaseTransaction>.Register(e => e.BillNo);
        public string BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }

        /// <summary>
        /// BillId and BillDtlId are nullable doubles, the same numeric type as the reference ids.
        /// BillNo and BillDtlNo above are text, so both the number and the id of a bill and its
        /// line can be kept side by side.
        /// </summary>
        [Label("单据ID")]
        public static readonly Property<double?> BillIdProperty = P<BaseTransaction>.Register(e => e.BillId);
        public double? BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        [Label("单据行号")]
        public static readonly Property<string> BillDtlNoProperty = P<BaseTransaction>.Register(e => e.BillDtlNo);
        public string BillDtlNo
        {
            get { return GetProperty(BillDtlNoProperty); }
            set { SetProperty(BillDtlNoProperty, value); }
        }

        [Label("单据明细ID")]
        public static readonly Property<double?> BillDtlIdProperty = P<BaseTransaction>.Register(e => e.BillDtlId);
        public double? BillDtlId
        {
            get { return GetProperty(BillDtlIdProperty); }
            set { SetProperty(BillDtlIdProperty, value); }
        }

        /// <summary>
        /// The source bill and line ids are strings, not doubles like BillId and BillDtlId, so they
        /// accept values that are not numeric.
        /// </summary>
        [Label("来源单据ID")]
        public static readonly Property<string> SourceBillIdProperty = P<BaseTransaction>.Register(e => e.SourceBillId);
        public string SourceBillId
        {
            get { return GetProperty(SourceBillIdProperty); }
            set { SetProperty(SourceBillIdProperty, value); }
        }

        [Label("来源单据明细ID")]
        public static readonly Property<string> SourceBillDtlIdProperty = P<BaseTransaction>.Register(e => e.SourceBillDtlId);
        public string SourceBillDtlId
        {
            get { return GetProperty(SourceBillDtlIdProperty); }
            set { SetProperty(SourceBillDtlIdProperty, value); }
        }

        /// <summary>
        /// Operator, storer, project and task are stored as plain codes, not references, so nothing
        /// links them to other entities.
        /// </summary>
        [Label("操作人")]
        public static readonly Property<string> EmployeeNoProperty = P<BaseTransaction>.Register(e => e.EmployeeNo);
        public string EmployeeNo
        {
            get { return GetProperty(EmployeeNoProperty); }
            set { SetProperty(EmployeeNoProperty, value); }
        }

        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<BaseTransaction>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<BaseTransaction>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<BaseTransaction>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// LotCode is text kept beside the nullable LotId, so a record can carry a lot code while
        /// LotId is null, or the reverse.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<BaseTransaction>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName are two independent strings; nothing in this class keeps
        /// them consistent with each other or with the Item.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<BaseTransaction>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<BaseTransaction>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Source side of the movement: the LPN and onhand state are here, and the warehouse and
        /// location come further down. FromOnhandState is a nullable OnhandState, so the source
        /// state may be left unset.
        /// </summary>
        [Label("来源LPN")]
        public static readonly Property<string> FromLpnProperty = P<BaseTransaction>.Register(e => e.FromLpn);
        public string FromLpn
        {
            get { return GetProperty(FromLpnProperty); }
            set { SetProperty(FromLpnProperty, value); }
        }

        [Label("来源库存状态")]
        public static readonly Property<OnhandState?> FromOnhandStateProperty = P<BaseTransaction>.Register(e => e.FromOnhandState);
        public OnhandState? FromOnhandState
        {
            get { return GetProperty(FromOnhandStateProperty); }
            set { SetProperty(FromOnhandStateProperty, value); }
        }

        /// <summary>
        /// Target side, matching the source fields one for one. Either side's LPN or state can be
        /// null without affecting the other.
        /// </summary>
        [Label("目标LPN")]
        public static readonly Property<string> ToLpnProperty = P<BaseTransaction>.Register(e => e.ToLpn);
        public string ToLpn
        {
            get { return GetProperty(ToLpnProperty); }
            set { SetProperty(ToLpnProperty, value); }
        }

        [Label("目标库存状态")]
        public static readonly Property<OnhandState?> ToOnhandStateProperty = P<BaseTransaction>.Register(e => e.ToOnhandState);
        public OnhandState? ToOnhandState
        {
            get { return GetProperty(ToOnhandStateProperty); }
            set { SetProperty(ToOnhandStateProperty, value); }
        }

        /// <summary>
        /// Quantity is a decimal, so fractional amounts keep their exact value. This class sets no
        /// sign or range limit on it.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<BaseTransaction>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Free-text remark with no length or content rule at this level.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<BaseTransaction>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// All four warehouse and location ids on both sides are nullable and registered with
        /// ReferenceType.None, so each can be null on its own.
        /// </summary>
        [Label("来源仓库")]
        public static readonly IRefIdProperty FromWarehouseIdProperty = P<BaseTransaction>.RegisterRefId(e => e.FromWarehouseId, ReferenceType.None);
        public double? FromWarehouseId
        {
            get { return GetRefNullableId(FromWarehouseIdProperty); }
            set { SetRefNullableId(FromWarehouseIdProperty, value); }
        }
        /// <summary>
        /// FromWarehouse and ToWarehouse both point to Warehouse. The view names FromWarehouseName
        /// and ToWarehouseName below are read through these two navigations.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> FromWarehouseProperty = P<BaseTransaction>.RegisterRef(e => e.FromWarehouse, FromWarehouseIdProperty);
        public Warehouse FromWarehouse
        {
            get { return GetRefEntity(FromWarehouseProperty); }
            set { SetRefEntity(FromWarehouseProperty, value); }
        }

        /// <summary>
        /// FromLocation and ToLocation both point to StorageLocation. Their ids are independent of
        /// the warehouse ids, so nothing here checks that a location belongs to the warehouse on
        /// the same side.
        /// </summary>
        [Label("来源库位")]
        public static readonly IRefIdProperty FromLocationIdProperty = P<BaseTransaction>.RegisterRefId(e => e.FromLocationId, ReferenceType.None);
        public double? FromLocationId
        {
            get { return GetRefNullableId(FromLocationIdProperty); }
            set { SetRefNullableId(FromLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> FromLocationProperty = P<BaseTransaction>.RegisterRef(e => e.FromLocation, FromLocationIdProperty);
        public StorageLocation FromLocation
        {
            get { return GetRefEntity(FromLocationProperty); }
            set { SetRefEntity(FromLocationProperty, value); }
        }

        [Label("目标仓库")]
        public static readonly IRefIdProperty ToWarehouseIdProperty = P<BaseTransaction>.RegisterRefId(e => e.ToWarehouseId, ReferenceType.None);
        public double? ToWarehouseId
        {
            get { return GetRefNullableId(ToWarehouseIdProperty); }
            set { SetRefNullableId(ToWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> ToWarehouseProperty = P<BaseTransaction>.RegisterRef(e => e.ToWarehouse, ToWarehouseIdProperty);
        public Warehouse ToWarehouse
        {
            get { return GetRefEntity(ToWarehouseProperty); }
            set { SetRefEntity(ToWarehouseProperty, value); }
        }

        [Label("目标库位")]
        public static readonly IRefIdProperty ToLocationIdProperty = P<BaseTransaction>.RegisterRefId(e => e.ToLocationId, ReferenceType.None);
        public double? ToLocationId
        {
            get { return GetRefNullableId(ToLocationIdProperty); }
            set { SetRefNullableId(ToLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> ToLocationProperty = P<BaseTransaction>.RegisterRef(e => e.ToLocation, ToLocationIdProperty);
        public StorageLocation ToLocation
        {
            get { return GetRefEntity(ToLocationProperty); }
            set { SetRefEntity(ToLocationProperty, value); }
        }

        #endregion

        #region 视图属性

        /// <summary>
        /// View properties are registered with a path through a reference, here Item then Code, not
        /// as stored values. Their setter uses LoadProperty, while every stored field above uses
        /// SetProperty.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BaseTransaction>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { LoadProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BaseTransaction>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { LoadProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// ItemType, ProductBatch and the two warehouse names have only getters, so unlike ItemCode
        /// and ItemName they cannot be assigned from outside.
        /// </summary>
        [Label("物料类型")]
        public static readonly Property<CYVIVO.Items.ItemType> ItemTypeProperty = P<BaseTransaction>.RegisterView(e => e.ItemType, p => p.Item.Type);
        public CYVIVO.Items.ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
        }

        /// <summary>
        /// ProductBatch is read from LotAtt04 on the linked Lot, so it follows LotId and not the
        /// LotCode text on this record.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<BaseTransaction>.RegisterView(e => e.ProductBatch, p => p.Lot.LotAtt04);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
        }

        /// <summary>
        /// The warehouse name views follow FromWarehouse and ToWarehouse, so each name depends on
        /// the matching nullable warehouse id.
        /// </summary>
        [Label("来源仓库名称")]
        public static readonly Property<string> FromWarehouseNameProperty = P<BaseTransaction>.RegisterView(e => e.FromWarehouseName, p => p.FromWarehouse.Name);
        public string FromWarehouseName
        {
            get { return GetProperty(FromWarehouseNameProperty); }
        }

        [Label("目标仓库名称")]
        public static readonly Property<string> ToWarehouseNameProperty = P<BaseTransaction>.RegisterView(e => e.ToWarehouseName, p => p.ToWarehouse.Name);
        public string ToWarehouseName
        {
            get { return GetProperty(ToWarehouseNameProperty); }
        }

        #endregion
    }
}
