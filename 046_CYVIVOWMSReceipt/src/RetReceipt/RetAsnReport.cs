/*
 * Holds one row of a report as a serializable root entity with a double key: order number and
 * type, work order, item and lot, receive and put-away storage locations, inspection outcome and
 * quantities. Each column is a static Property descriptor registered once per type through
 * P<RetAsnReport>, and the instance properties read and write through GetProperty and SetProperty
 * with that descriptor. A reference is kept as a pair: an id descriptor from RegisterRefId and an
 * entity descriptor from RegisterRef bound to it, so both share one stored id. ItemName is the
 * only column derived rather than stored, projected from the referenced Item's Name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.WMS.Inspections;
using CYVIVO.Common;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.WMS.Receipt.RetReceipt
{
    /// <summary>
    /// Instances are keyed by a double id inherited from Entity&lt;double&gt;.
    /// ConditionQueryTypeAttribute ties condition queries over this type to
    /// RetAsnReportViewCriteria.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryTypeAttribute(typeof(RetAsnReportViewCriteria))]
    [Label("生产退料报表")]
    public class RetAsnReport : Entity<double>
    {
        #region 单号
        /// <summary>
        /// Each column follows the same shape: the attributes sit on the static descriptor, and the
        /// lambda passed to Register names the instance property that forwards to it. The order
        /// number is the only column here marked NotDuplicate, and it also carries Required and an
        /// 80-character cap.
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("单号")]
        [MaxLength(80)]
        public static readonly Property<string> NoProperty = P<RetAsnReport>.Register(e => e.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string No
        {
            // The value lives in the entity's property store behind NoProperty, not in a backing
            // field, so reading by descriptor and reading through this property see the same
            // value.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion

        #region 订单类型
        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        [Required]
        public static readonly Property<OrderType> OrderTypeProperty = P<RetAsnReport>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        #endregion

        #region 单据小类
        /// <summary>
        /// 单据小类标识
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<RetAsnReport>.RegisterRefId<double>(e => e.TransactionId);
        /// <summary>
        /// 单据小类标识
        /// </summary>
        public double? TransactionId
        {
            // The transaction link is optional: GetRefNullableId can yield no id, and the cast to
            // double? passes that through as null instead of failing. Assigning null through
            // SetRefNullableId stores no id.
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// Bound to TransactionIdProperty, so the Transaction entity is resolved from, and stored
        /// through, the same id that TransactionId exposes.
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<RetAsnReport>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 单据小类
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }
        #endregion

        #region 备货进度
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> PrepareStateProperty = P<RetAsnReport>.Register(e => e.PrepareState);
        /// <summary>
        /// 备货进度
        /// </summary>
        public GoodsPrepareState? PrepareState
        {
            // A nullable enum, so a row can carry no preparation state at all, which is distinct
            // from any defined GoodsPrepareState value.
            get { return GetProperty(PrepareStateProperty); }
            set { SetProperty(PrepareStateProperty, value); }
        }
        #endregion

        #region 工单
        /// <summary>
        /// 工单标识
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<RetAsnReport>.RegisterRefId<double>(e => e.WorkOrderId);
        /// <summary>
        /// 工单标识
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// Bound to WorkOrderIdProperty, so WorkOrder and WorkOrderId describe one reference rather
        /// than two independent values.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<RetAsnReport>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        /// <summary>
        /// 工单号(生产单号)
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<RetAsnReport>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// 工单号(生产单号)
        /// </summary>
        public string WorkOrderNo
        {
            // Registered with Register, not RegisterView, so the work order number is its own
            // stored column. It is set separately and is not read from the referenced WorkOrder.
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 收货仓库名称
        /// </summary>
        [Label("收货仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<RetAsnReport>.Register(p => p.WarehouseName);
        /// <summary>
        /// 收货仓库名称
        /// </summary>
        public string WarehouseName
        {
            // A plain stored string with no link to ReceiveStorageLocation or ToErpWarehouse. It
            // changes only when assigned directly.
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<RetAsnReport>.Register(p => p.EnterpriseName);
        /// <summary>
        /// 部门名称
        /// </summary>
        public string EnterpriseName
        {
            // Stored as text rather than as a reference, so no department entity is looked up from
            // it.
            get { return GetProperty(EnterpriseNameProperty); }
            set { SetProperty(EnterpriseNameProperty, value); }
        }

        #region 退料原因
        /// <summary>
        /// 退料原因
        /// </summary>
        [Label("退料原因")]
        public static readonly Property<string> ReasonProperty = P<RetAsnReport>.Register(e => e.Reason);
        /// <summary>
        /// 退料原因
        /// </summary>
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }
        #endregion

        #region 备注
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        [MaxLength(2000)]
        public static readonly Property<string> RemarkProperty = P<RetAsnReport>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region 创建时间
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<RetAsnReport>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // A non-nullable DateTime with a plain stored value. Nothing in this type assigns it,
            // so whoever creates the row supplies it.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region 行状态
        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<RetAsnReport>.Register(e => e.AsnState);
        /// <summary>
        /// 行状态
        /// </summary>
        public AsnState AsnState
        {
            // A non-nullable enum, unlike PrepareState and InspectionResult, so every row holds
            // some AsnState value.
            get { return GetProperty(AsnStateProperty); }
            set { SetProperty(AsnStateProperty, value); }
        }
        #endregion

        #region 物料
        /// <summary>
        /// 物料标识
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<RetAsnReport>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 物料标识
        /// </summary>
        public double ItemId
        {
            // Cast straight to double rather than double?, so the item reference is handled as
            // always present. TransactionId, ToErpWarehouseId and GroudingStorageLocationId, by
            // contrast, go through GetRefNullableId.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// ItemName's view path p.Item.Name runs through this reference, so changing ItemId changes
        /// what ItemName reports.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<RetAsnReport>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<RetAsnReport>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // There is no setter: RegisterView derives the value from Item.Name. To change it,
            // change the referenced Item or ItemId.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<RetAsnReport>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Unlike ItemName, ItemCode is a plain stored column. It must be filled explicitly and
            // can differ from the code on the referenced Item.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 单位(主)
        /// </summary>
        [Label("单位(主)")]
        public static readonly Property<string> ItemUnitNameProperty = P<RetAsnReport>.Register(p => p.ItemUnitName);
        /// <summary>
        /// 单位(主)
        /// </summary>
        public string ItemUnitName
        {
            // Stored text, independent of the Item reference. The same holds for the specification
            // column below.
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<RetAsnReport>.Register(p => p.ItemSpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        #region 物料批次号
        /// <summary>
        /// 物料批次号
        /// </summary>
        [Required]
        [Label("物料批次号")]
        [MaxLength(80)]
        public static readonly Property<string> LotProperty = P<RetAsnReport>.Register(e => e.Lot);
        /// <summary>
        /// 物料批次号
        /// </summary>
        public string Lot
        {
            // Required with an 80-character cap, the same length limit as the order number.
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }
        #endregion

        #region ERP子库
        /// <summary>
        /// ERP子库标识
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<RetAsnReport>.RegisterRefId<double>(e => e.ToErpWarehouseId);
        /// <summary>
        /// ERP子库标识
        /// </summary>
        public double? ToErpWarehouseId
        {
            // Optional link read through GetRefNullableId. A row with no ERP sub-warehouse returns
            // null here, and ToErpWarehouse then has no id to resolve.
            get { return (double?)GetRefNullableId(ToErpWarehouseIdProperty); }
            set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// Bound to ToErpWarehouseIdProperty, so assigning the entity or the id updates the same
        /// stored reference.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<RetAsnReport>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);
        /// <summary>
        /// ERP子库
        /// </summary>
        public ErpWarehouse ToErpWarehouse
        {
            get { return GetRefEntity(ToErpWarehouseProperty); }
            set { SetRefEntity(ToErpWarehouseProperty, value); }
        }
        #endregion

        #region 合格数量(主)
        /// <summary>
        /// 合格数量(主)
        /// </summary>
        [Label("合格数量(主)")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<RetAsnReport>.Register(e => e.QualifiedQty);
        /// <summary>
        /// 合格数量(主)
        /// </summary>
        public decimal? QualifiedQty
        {
            // Nullable, so a row can hold no qualified quantity at all, distinct from zero.
            // GroundingQty and UnGroundingQty are plain decimals and cannot be null.
            get { return GetProperty(QualifiedQtyProperty); }
            set { SetProperty(QualifiedQtyProperty, value); }
        }
        #endregion

        #region 不合格数(主)
        /// <summary>
        /// 不合格数(主)
        /// </summary>
        [Label("不合格数(主)")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<RetAsnReport>.Register(e => e.UnQualifiedQty);
        /// <summary>
        /// 不合格数(主)
        /// </summary>
        public decimal? UnQualifiedQty
        {
            // Like QualifiedQty this is nullable. The code stores it independently, and no sum or
            // check ties the two together.
            get { return GetProperty(UnQualifiedQtyProperty); }
            set { SetProperty(UnQualifiedQtyProperty, value); }
        }
        #endregion

        #region 已上架数(主)
        /// <summary>
        /// 已上架数(主)
        /// </summary>
        [Label("已上架数(主)")]
        public static readonly Property<decimal> GroundingQtyProperty = P<RetAsnReport>.Register(e => e.GroundingQty);
        /// <summary>
        /// 已上架数(主)
        /// </summary>
        public decimal GroundingQty
        {
            // Nothing here keeps GroundingQty, UnGroundingQty and the qualified quantities
            // consistent. Each setter stores only its own value; with 10 put away and 5 still
            // pending, both figures must be assigned separately.
            get { return GetProperty(GroundingQtyProperty); }
            set { SetProperty(GroundingQtyProperty, value); }
        }
        #endregion

        #region 未上架数(主)
        /// <summary>
        /// 未上架数(主)
        /// </summary>
        [Label("未上架数(主)")]
        public static readonly Property<decimal> UnGroundingQtyProperty = P<RetAsnReport>.Register(e => e.UnGroundingQty);
        /// <summary>
        /// 未上架数(主)
        /// </summary>
        public decimal UnGroundingQty
        {
            // A non-nullable decimal, so it reads as a number even when the quantity was never
            // set.
            get { return GetProperty(UnGroundingQtyProperty); }
            set { SetProperty(UnGroundingQtyProperty, value); }
        }
        #endregion

        #region 收货库位
        /// <summary>
        /// 收货库位标识
        /// </summary>
        [Label("收货库位")]
        public static readonly IRefIdProperty ReceiveStorageLocationIdProperty = P<RetAsnReport>.RegisterRefId<double>(e => e.ReceiveStorageLocationId);
        /// <summary>
        /// 收货库位标识
        /// </summary>
        public double ReceiveStorageLocationId
        {
            // Non-nullable like ItemId, cast straight to double, whereas the put-away location
            // below is nullable. A row has a receive location before it need have a put-away one.
            get { return (double)GetRefId(ReceiveStorageLocationIdProperty); }
            set { SetRefId(ReceiveStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Both storage location references use the StorageLocation type. Each is bound to its own
        /// id descriptor, so they are independent slots and setting one leaves the other unchanged.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> ReceiveStorageLocationProperty = P<RetAsnReport>.RegisterRef(e => e.ReceiveStorageLocation, ReceiveStorageLocationIdProperty);
        /// <summary>
        /// 收货库位
        /// </summary>
        public StorageLocation ReceiveStorageLocation
        {
            get { return GetRefEntity(ReceiveStorageLocationProperty); }
            set { SetRefEntity(ReceiveStorageLocationProperty, value); }
        }
        #endregion

        #region 上架库位
        /// <summary>
        /// 上架库位标识
        /// </summary>
        [Label("上架库位")]
        public static readonly IRefIdProperty GroudingStorageLocationIdProperty = P<RetAsnReport>.RegisterRefId<double>(e => e.GroudingStorageLocationId);
        /// <summary>
        /// 上架库位标识
        /// </summary>
        public double? GroudingStorageLocationId
        {
            // Read through GetRefNullableId and cast to double?, so a row with no put-away
            // location yet returns null here.
            get { return (double?)GetRefNullableId(GroudingStorageLocationIdProperty); }
            set { SetRefNullableId(GroudingStorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Resolved from GroudingStorageLocationIdProperty; spelled as it stands, and the
        /// descriptor and property names must match the lambda used here.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> GroudingStorageLocationProperty = P<RetAsnReport>.RegisterRef(e => e.GroudingStorageLocation, GroudingStorageLocationIdProperty);
        /// <summary>
        /// 上架库位
        /// </summary>
        public StorageLocation GroudingStorageLocation
        {
            get { return GetRefEntity(GroudingStorageLocationProperty); }
            set { SetRefEntity(GroudingStorageLocationProperty, value); }
        }
        #endregion

        #region 质检状态
        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState> QuaInspectionStateProperty = P<RetAsnReport>.Register(e => e.QuaInspectionState);
        /// <summary>
        /// 质检状态
        /// </summary>
        public QuaInspectionState QuaInspectionState
        {
            // Non-nullable, so every row has an inspection state. The result below is nullable and
            // may stay empty while the state holds a value.
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }
        #endregion

        #region 检验结果
        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<RetAsnReport>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // A null result is distinct from any InspectionResult value, so a row can show no
            // result at all.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        #endregion

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<RetAsnReport>.Register(p => p.ItemManagerName);
        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName
        {
            // Stored as a plain name string; no user or employee entity is referenced.
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        #region 序列号
        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SNProperty = P<RetAsnReport>.Register(e => e.SN);
        /// <summary>
        /// 序列号
        /// </summary>
        public string SN
        {
            // A free string column with no length cap or uniqueness attribute, unlike the order
            // number and lot.
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }
        #endregion

        #region 标签Id
        /// <summary>
        /// 标签Id
        /// </summary>
        [Label("标签Id")]
        public static readonly Property<double?> PackLabelExIdProperty = P<RetAsnReport>.Register(e => e.PackLabelExId);
        /// <summary>
        /// 标签Id
        /// </summary>
        public double? PackLabelExId
        {
            // Registered with Register, not RegisterRefId, so it holds a bare nullable id value.
            // No entity reference or lookup sits behind it.
            get { return GetProperty(PackLabelExIdProperty); }
            set { SetProperty(PackLabelExIdProperty, value); }
        }
        #endregion
    }
}
