/*
 * Defines the row type of the serial-number transaction report; each row is one SN line joined to
 * the inventory transaction that recorded it. Every member pairs a static registered property with
 * an instance accessor. The accessor reads and writes through the framework's property store
 * (GetProperty/SetProperty, or the GetRef/SetRef helpers for references) rather than through
 * fields. Stored properties are filled from the union query in the config part. Reference ids for
 * item, warehouses, sluggish reason, cost center, supplier and customer are paired with reference
 * properties, and RegisterView properties read codes and names along those references. Queries use
 * SnTransactionReportCriteria, named in the ConditionQueryType attribute.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.SluggishStocks;
using CYVIVO.Core.Enums;
using CYVIVO.ManagedProperty;
using RFC = System.ComponentModel.DataAnnotations;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.WMS.Statistics.SnTransaction
{
    /// <summary>
    /// 标签事务交易报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SnTransactionReportCriteria))]
    [Label("标签事务交易报表")]
    public partial class SnTransactionReport : Entity<double>
    {
        /// <summary>
        /// 交易日期
        /// </summary>
        [Label("交易日期")]
        public static readonly Property<DateTime> TransactionDateProperty = P<SnTransactionReport>.Register(e => e.TransactionDate);
        /// <summary>
        /// Filled from T3.TRANSACTION_DATE, the date of the single inventory transaction chosen for
        /// the SN row, not a date on the SN or bill rows. It can be non-nullable because CROSS
        /// APPLY never yields a row without a transaction.
        /// </summary>
        public DateTime TransactionDate
        {
            // Like every accessor here, this reads from the property store keyed by the static
            // registration, so there is no backing field to initialise.
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }
        /// <summary>
        /// 单据号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<String> BillNoProperty = P<SnTransactionReport>.Register(e => e.BillNo);
        /// <summary>
        /// Comes from T3.BILL_NO. In the shipping branch it equals the header NO, because that is
        /// the value the CROSS APPLY matched on.
        /// </summary>
        public String BillNo
        {
            get { return GetProperty(BillNoProperty); }
            set { SetProperty(BillNoProperty, value); }
        }
        /// <summary>
        /// 单据明细号
        /// </summary>
        [Label("单据明细号")]
        public static readonly Property<String> BillDtlNoProperty = P<SnTransactionReport>.Register(e => e.BillDtlNo);
        /// <summary>
        /// T3.BILL_DTL_NO, the detail number recorded on the chosen inventory transaction.
        /// </summary>
        public String BillDtlNo
        {
            get { return GetProperty(BillDtlNoProperty); }
            set { SetProperty(BillDtlNoProperty, value); }
        }
        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<SnTransactionReport>.Register(e => e.OrderType);
        /// <summary>
        /// Enum read from T3.ORDER_TYPE. The query does not filter on it; rows are selected only by
        /// transaction type and header state.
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
        public static readonly Property<String> TransactionNameProperty = P<SnTransactionReport>.Register(e => e.TransactionName);
        /// <summary>
        /// TRANS_TRANSACTION.NAME. In the first four branches it is looked up from the bill header,
        /// and names matching the NOT LIKE pattern are dropped. The process input and output
        /// branches look it up from the inventory transaction with no name filter, so those rows
        /// can carry any name, or null.
        /// </summary>
        public String TransactionName
        {
            get { return GetProperty(TransactionNameProperty); }
            set { SetProperty(TransactionNameProperty, value); }
        }
        /// <summary>
        /// 移动类型
        /// </summary>
        [Label("移动类型")]
        public static readonly Property<String> RfcProcessNameProperty = P<SnTransactionReport>.Register(e => e.RfcProcessName);
        /// <summary>
        /// Taken from the same TRANS_TRANSACTION row as TransactionName. The row can be missing
        /// only in the two process branches, because the other four drop rows whose name is null.
        /// </summary>
        public String RfcProcessName
        {
            get { return GetProperty(RfcProcessNameProperty); }
            set { SetProperty(RfcProcessNameProperty, value); }
        }
        /// <summary>
        /// SAP凭证
        /// </summary>
        [Label("SAP凭证")]
        public static readonly Property<String> SapVoucherProperty = P<SnTransactionReport>.Register(e => e.SapVoucher);
        /// <summary>
        /// The detail row's SAP_VOUCHER in the ASN, shipping, allocation and adjustment branches.
        /// For process input and output rows it is an empty string, not null.
        /// </summary>
        public String SapVoucher
        {
            get { return GetProperty(SapVoucherProperty); }
            set { SetProperty(SapVoucherProperty, value); }
        }
        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        [MaxLength(80)]
		public static readonly Property<String> PackageNoProperty = P<SnTransactionReport>.Register(e => e.PackageNo);
        /// <summary>
        /// PACK_LABEL.PACKAGE_NO, found by matching the serial to the label NO within the same
        /// INV_ORG_ID. It is null when the serial is not a non-phantom PACK_LABEL number.
        /// </summary>
        public String PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }
        /// <summary>
        /// SN
        /// </summary>
        [Required]
        [Label("SN")]
        [MaxLength(80)]
		public static readonly Property<String> SNProperty = P<SnTransactionReport>.Register(e => e.SN);
        /// <summary>
        /// Required, up to 80 characters. Every branch supplies it from T0.SN except the on-hand
        /// adjustment branch, which aliases T0.NO as SN.
        /// </summary>
        public String SN
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id from T3.ITEM_ID. The Item reference follows this key, and so do the ItemCode
        /// through ItemUnitName view properties.
        /// </summary>
        public double? ItemId
        {
            // Reads the id through the reference helper that pairs it with ItemProperty. The
            // double? type lets a missing ITEM_ID come back as null.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SnTransactionReport>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Referenced entity tied to ItemIdProperty. Assigning it goes through SetRefEntity instead
        /// of writing the id directly.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 机台编号
        /// </summary>
        [Label("机台编号")]
        public static readonly Property<String> MainchineNoProperty = P<SnTransactionReport>.Register(e => e.MainchineNo);
        /// <summary>
        /// Only the allocation branch gives a value: RES_WIP_SCHE.CODE through WIP_RESOURCE_ID,
        /// which is null if no schedule row matches. The other five branches return an empty
        /// string.
        /// </summary>
        public String MainchineNo
        {
            get { return GetProperty(MainchineNoProperty); }
            set { SetProperty(MainchineNoProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<SnTransactionReport>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View property that follows Item to its Code. It has no column in the union and is
        /// derived from the reference, not read from a column.
        /// </summary>
        public String ItemCode
        {
            // There is no setter, because the value comes from the Item path and cannot be
            // assigned on the report row.
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<SnTransactionReport>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 物料组编码
        /// </summary>
        [Label("物料组编码")]
        public static readonly Property<String> ItemGroupCodeProperty = P<SnTransactionReport>.RegisterView(e => e.ItemGroupCode, p => p.Item.ItemGroup.Code);
        /// <summary>
        /// Two-hop view path, from Item to ItemGroup to Code; ItemGroupName below follows the same
        /// path to Name.
        /// </summary>
        public String ItemGroupCode
        {
            get { return GetProperty(ItemGroupCodeProperty); }
        }
        /// <summary>
        /// 物料组名称
        /// </summary>
        [Label("物料组名称")]
        public static readonly Property<String> ItemGroupNameProperty = P<SnTransactionReport>.RegisterView(e => e.ItemGroupName, p => p.Item.ItemGroup.Name);
        public String ItemGroupName
        {
            get { return GetProperty(ItemGroupNameProperty); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<SnTransactionReport>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public String ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<String> ItemUnitNameProperty = P<SnTransactionReport>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Derived through Item.Unit.Name. This is the only unit information in the report; Qty has
        /// no unit column of its own.
        /// </summary>
        public String ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
        /// <summary>
        /// 数量(主)
        /// </summary>
        [Required]
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<SnTransactionReport>.Register(e => e.Qty);
        /// <summary>
        /// Quantity of the SN row (T0.QTY), not of the inventory transaction. Every SN line under
        /// one bill detail meets the same transaction match, yet each row still shows its own
        /// serial's quantity.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly Property<String> VolumeNoProperty = P<SnTransactionReport>.Register(e => e.VolumeNo);
        /// <summary>
        /// PACK_LABEL column. This field and the label fields through LotAtt07, plus Remark, are
        /// null when the serial has no PACK_LABEL row in the same INV_ORG_ID.
        /// </summary>
        public String VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }
        /// <summary>
        /// 卷号/架次
        /// </summary>
        [Label("卷号/架次")]
        public static readonly Property<String> VolumeNoSortieProperty = P<SnTransactionReport>.Register(e => e.VolumeNoSortie);
        public String VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<String> ColorMasterBatchProperty = P<SnTransactionReport>.Register(e => e.ColorMasterBatch);
        public String ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }
        /// <summary>
        /// WMS批次号
        /// </summary>
        [Label("WMS批次号")]
        public static readonly Property<String> LotProperty = P<SnTransactionReport>.Register(e => e.Lot);
        public String Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<String> ProductBatchProperty = P<SnTransactionReport>.Register(e => e.ProductBatch);
        public String ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }
        /// <summary>
        /// SAP批次号
        /// </summary>
        [Label("SAP批次号")]
        public static readonly Property<String> LotAtt07Property = P<SnTransactionReport>.Register(e => e.LotAtt07);
        /// <summary>
        /// Read from T4.LOT_ATT07, the same PACK_LABEL row as Lot and ProductBatch.
        /// </summary>
        public String LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { SetProperty(LotAtt07Property, value); }
        }
        /// <summary>
        /// 自仓库
        /// </summary>
        [Label("自仓库")]
        public static readonly IRefIdProperty FromWarehouseIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.FromWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// T3.FROM_WAREHOUSE_ID on the chosen inventory transaction. It backs FromWarehouse and the
        /// FromWarehouseCode and FromWarehouseName view properties.
        /// </summary>
        public double? FromWarehouseId
        {
            get { return GetRefNullableId(FromWarehouseIdProperty); }
            set { SetRefNullableId(FromWarehouseIdProperty, value); }
        }
        /// <summary>
        /// 自仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> FromWarehouseProperty = P<SnTransactionReport>.RegisterRef(e => e.FromWarehouse, FromWarehouseIdProperty);
        public Warehouse FromWarehouse
        {
            get { return GetRefEntity(FromWarehouseProperty); }
            set { SetRefEntity(FromWarehouseProperty, value); }
        }
        /// <summary>
        /// 自仓库编码
        /// </summary>
        [Label("自仓库编码")]
        public static readonly Property<String> FromWarehouseCodeProperty = P<SnTransactionReport>.RegisterView(e => e.FromWarehouseCode, p => p.FromWarehouse.Code);
        public String FromWarehouseCode
        {
            get { return GetProperty(FromWarehouseCodeProperty); }
        }
        /// <summary>
        /// 自仓库名称
        /// </summary>
        [Label("自仓库名称")]
        public static readonly Property<String> FromWarehouseNameProperty = P<SnTransactionReport>.RegisterView(e => e.FromWarehouseName, p => p.FromWarehouse.Name);
        public String FromWarehouseName
        {
            get { return GetProperty(FromWarehouseNameProperty); }
            set { SetProperty(FromWarehouseNameProperty, value); }
        }
        /// <summary>
        /// 自库位编码
        /// </summary>
        [Label("自库位编码")]
        public static readonly Property<String> FromLocationCodeProperty = P<SnTransactionReport>.Register(e => e.FromLocationCode);
        /// <summary>
        /// A stored column, not a view property: WH_LOCATION.CODE joined on T3.FROM_LOCATION_ID. It
        /// is null when the transaction has no source location or the id has no WH_LOCATION row.
        /// </summary>
        public String FromLocationCode
        {
            get { return GetProperty(FromLocationCodeProperty); }
            set { SetProperty(FromLocationCodeProperty, value); }
        }
        /// <summary>
        /// 自库位名称
        /// </summary>
        [Label("自库位名称")]
        public static readonly Property<String> FromLocationNameProperty = P<SnTransactionReport>.Register(e => e.FromLocationName);
        /// <summary>
        /// WH_LOCATION.NAME from the same T9 join as FromLocationCode.
        /// </summary>
        public String FromLocationName
        {
            get { return GetProperty(FromLocationNameProperty); }
            set { SetProperty(FromLocationNameProperty, value); }
        }
        /// <summary>
        /// 至仓库
        /// </summary>
        [Label("至仓库")]
        public static readonly IRefIdProperty ToWarehouseIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.ToWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// T3.TO_WAREHOUSE_ID, the destination-side counterpart of FromWarehouseId.
        /// </summary>
        public double? ToWarehouseId
        {
            get { return GetRefNullableId(ToWarehouseIdProperty); }
            set { SetRefNullableId(ToWarehouseIdProperty, value); }
        }
        /// <summary>
        /// 至仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ToWarehouseProperty = P<SnTransactionReport>.RegisterRef(e => e.ToWarehouse, ToWarehouseIdProperty);
        public Warehouse ToWarehouse
        {
            get { return GetRefEntity(ToWarehouseProperty); }
            set { SetRefEntity(ToWarehouseProperty, value); }
        }
        /// <summary>
        /// 至仓库编码
        /// </summary>
        [Label("至仓库编码")]
        public static readonly Property<String> ToWarehouseCodeProperty = P<SnTransactionReport>.RegisterView(e => e.ToWarehouseCode, p => p.ToWarehouse.Code);
        public String ToWarehouseCode
        {
            get { return GetProperty(ToWarehouseCodeProperty); }
        }
        /// <summary>
        /// 至仓库名称
        /// </summary>
        [Label("至仓库名称")]
        public static readonly Property<String> ToWarehouseNameProperty = P<SnTransactionReport>.RegisterView(e => e.ToWarehouseName, p => p.ToWarehouse.Name);
        public String ToWarehouseName
        {
            get { return GetProperty(ToWarehouseNameProperty); }
        }
        /// <summary>
        /// 至库位编码
        /// </summary>
        [Label("至库位编码")]
        public static readonly Property<String> ToLocationCodeProperty = P<SnTransactionReport>.Register(e => e.ToLocationCode);
        /// <summary>
        /// From the second WH_LOCATION join (T10) on T3.TO_LOCATION_ID. It is null under the same
        /// conditions as FromLocationCode.
        /// </summary>
        public String ToLocationCode
        {
            get { return GetProperty(ToLocationCodeProperty); }
            set { SetProperty(ToLocationCodeProperty, value); }
        }
        /// <summary>
        /// 至库位名称
        /// </summary>
        [Label("至库位名称")]
        public static readonly Property<String> ToLocationNameProperty = P<SnTransactionReport>.Register(e => e.ToLocationName);
        public String ToLocationName
        {
            get { return GetProperty(ToLocationNameProperty); }
            set { SetProperty(ToLocationNameProperty, value); }
        }
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<String> ProjectNoProperty = P<SnTransactionReport>.Register(e => e.ProjectNo);
        /// <summary>
        /// T3.PROJECT_NO. This is the mapped column under the label it shares with SaleOrderCode,
        /// which the config part excludes from the mapping.
        /// </summary>
        public String ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<String> TaskNoProperty = P<SnTransactionReport>.Register(e => e.TaskNo);
        /// <summary>
        /// T3.Task_No from the inventory transaction.
        /// </summary>
        public String TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<SnTransactionReport>.Register(e => e.Remark);
        /// <summary>
        /// PACK_LABEL.Remark, not a bill or transaction remark, so it is null for serials without a
        /// PACK_LABEL row.
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<String> OrderNoProperty = P<SnTransactionReport>.Register(e => e.OrderNo);
        /// <summary>
        /// T3.ORDER_NO, a separate column from BillNo, which is T3.BILL_NO.
        /// </summary>
        public String OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }
        /// <summary>
        /// 呆滞原因
        /// </summary>
        [Label("呆滞原因")]
        public static readonly IRefIdProperty SluggishReasonIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.SluggishReasonId, ReferenceType.Normal);
        /// <summary>
        /// Reached through two left joins: PACK_LABEL_SN, then WMS_Sluggish_Stock on
        /// PACKING_LABEL_SN_ID. It is null unless both match, and the same holds for SluggishDate,
        /// SluggishDays and PriceSale.
        /// </summary>
        public double? SluggishReasonId
        {
            get { return GetRefNullableId(SluggishReasonIdProperty); }
            set { SetRefNullableId(SluggishReasonIdProperty, value); }
        }
        /// <summary>
        /// 呆滞原因
        /// </summary>
        public static readonly RefEntityProperty<SluggishReason> SluggishReasonProperty = P<SnTransactionReport>.RegisterRef(e => e.SluggishReason, SluggishReasonIdProperty);
        public SluggishReason SluggishReason
        {
            get { return GetRefEntity(SluggishReasonProperty); }
            set { SetRefEntity(SluggishReasonProperty, value); }
        }
        /// <summary>
        /// 呆滞时间
        /// </summary>
        [Label("呆滞时间")]
        public static readonly Property<DateTime?> SluggishDateProperty = P<SnTransactionReport>.Register(e => e.SluggishDate);
        public DateTime? SluggishDate
        {
            get { return GetProperty(SluggishDateProperty); }
            set { SetProperty(SluggishDateProperty, value); }
        }
        /// <summary>
        /// 呆滞库龄
        /// </summary>
        [Label("呆滞库龄")]
        public static readonly Property<int?> SluggishDaysProperty = P<SnTransactionReport>.Register(e => e.SluggishDays);
        /// <summary>
        /// Copied as stored in WMS_Sluggish_Stock.Sluggish_Days; nothing here computes it from
        /// SluggishDate.
        /// </summary>
        public int? SluggishDays
        {
            get { return GetProperty(SluggishDaysProperty); }
            set { SetProperty(SluggishDaysProperty, value); }
        }
        /// <summary>
        /// 销售价格
        /// </summary>
        [Label("销售价格")]
        public static readonly Property<decimal?> PriceSaleProperty = P<SnTransactionReport>.Register(e => e.PriceSale);
        public decimal? PriceSale
        {
            get { return GetProperty(PriceSaleProperty); }
            set { SetProperty(PriceSaleProperty, value); }
        }
        /// <summary>
        /// 质量状态
        /// </summary>
        [Label("质量状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<SnTransactionReport>.Register(e => e.OnhandState);
        /// <summary>
        /// Nullable enum from PACK_LABEL_SN.Onhand_State. It is null when the serial has no
        /// non-phantom PACK_LABEL_SN row in the same INV_ORG_ID.
        /// </summary>
        public OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }
        /// <summary>
        /// 成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.CostCenterId, ReferenceType.Normal);
        /// <summary>
        /// Comes from the detail row's Cost_Center_ID in the ASN and shipping branches. The
        /// allocation, adjustment and process branches select null, so CostCenter, CostCenterCode
        /// and CostCenterName have nothing to follow for those rows.
        /// </summary>
        public double? CostCenterId
        {
            get { return GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }
        /// <summary>
        /// 成本中心
        /// </summary>
        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<SnTransactionReport>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        public CostCenter CostCenter
        {
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }
        /// <summary>
        /// 成本中心编码
        /// </summary>
        [Label("成本中心编码")]
        public static readonly Property<String> CostCenterCodeProperty = P<SnTransactionReport>.RegisterView(e => e.CostCenterCode, p => p.CostCenter.Code);
        public String CostCenterCode
        {
            get { return GetProperty(CostCenterCodeProperty); }
        }
        /// <summary>
        /// 成本中心名称
        /// </summary>
        [Label("成本中心名称")]
        public static readonly Property<String> CostCenterNameProperty = P<SnTransactionReport>.RegisterView(e => e.CostCenterName, p => p.CostCenter.Name);
        public String CostCenterName
        {
            get { return GetProperty(CostCenterNameProperty); }
        }
        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<String> SaleOrderCodeProperty = P<SnTransactionReport>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// Excluded from the view mapping in the config part, so rows read from the union do not
        /// set it.
        /// </summary>
        public String SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }
        /// <summary>
        /// 销售办事处
        /// </summary>
        [Label("销售办事处")]
        public static readonly Property<String> BranchProperty = P<SnTransactionReport>.Register(e => e.Branch);
        /// <summary>
        /// Unmapped like BranchDesc, CustomerName and DeliveryPartyDesc: none of the union's
        /// branches returns a column for these properties.
        /// </summary>
        public String Branch
        {
            get { return GetProperty(BranchProperty); }
            set { SetProperty(BranchProperty, value); }
        }
        /// <summary>
        /// 销售办事处描述
        /// </summary>
        [Label("销售办事处描述")]
        public static readonly Property<String> BranchDescProperty = P<SnTransactionReport>.Register(e => e.BranchDesc);
        public String BranchDesc
        {
            get { return GetProperty(BranchDescProperty); }
            set { SetProperty(BranchDescProperty, value); }
        }
        /// <summary>
        /// 最终客户名称
        /// </summary>
        [Label("最终客户名称")]
        public static readonly Property<String> CustomerNameProperty = P<SnTransactionReport>.Register(e => e.CustomerName);
        /// <summary>
        /// Unmapped. The data-backed customer name is CustomerName2, read through CustomerId.
        /// </summary>
        public String CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<String> DeliveryPartyDescProperty = P<SnTransactionReport>.Register(e => e.DeliveryPartyDesc);
        public String DeliveryPartyDesc
        {
            get { return GetProperty(DeliveryPartyDescProperty); }
            set { SetProperty(DeliveryPartyDescProperty, value); }
        }
        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<int> InvOrgIdProperty = P<SnTransactionReport>.Register(e => e.InvOrgId);
        /// <summary>
        /// T0.INV_ORG_ID of the SN row. The same value scopes the PACK_LABEL and PACK_LABEL_SN
        /// joins, so label data always comes from the row's own organisation.
        /// </summary>
        public int InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }
        /// <summary>
        /// 交易类型
        /// </summary>
        [Label("交易类型")]
        public static readonly Property<TransactionType> TransactionTypeProperty = P<SnTransactionReport>.Register(e => e.TransactionType);
        /// <summary>
        /// T3.Transaction_Type. Each CROSS APPLY filters by literal types, so values are limited to
        /// 2, 50, 60, 75, 40, 114 and 115. Each value is tied to the branch that selects it: 2 or
        /// 50 from ASN, 60 from shipping, and so on.
        /// </summary>
        public TransactionType TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }
        /// <summary>
        /// 操作用户
        /// </summary>
        [Label("操作用户")]
        public static readonly Property<String> UpdateNameProperty = P<SnTransactionReport>.Register(e => e.UpdateName);
        /// <summary>
        /// Name of the RES_EMP row matching the SN row's UPDATE_BY, not the transaction's or the
        /// bill's. It is null when no employee matches.
        /// </summary>
        public String UpdateName
        {
            get { return GetProperty(UpdateNameProperty); }
            set { SetProperty(UpdateNameProperty, value); }
        }
        /// <summary>
        /// 冲销凭证
        /// </summary>
        [Label("冲销凭证")]
        public static readonly Property<String> UnPostingSapVoucherProperty = P<SnTransactionReport>.Register(e => e.UnPostingSapVoucher);
        /// <summary>
        /// The detail row's Un_Posting_Sap_Voucher in four branches. For process input and output
        /// rows it is an empty string, as with SapVoucher.
        /// </summary>
        public String UnPostingSapVoucher
        {
            get { return GetProperty(UnPostingSapVoucherProperty); }
            set { SetProperty(UnPostingSapVoucherProperty, value); }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// T3.SUPPLIER_ID of the matched transaction; it backs the Supplier reference.
        /// </summary>
        public double? SupplierId
        {
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SnTransactionReport>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }
        /// <summary>
        /// 采购单号
        /// </summary>
        [Label("采购单号")]
        public static readonly Property<String> PoNoProperty = P<SnTransactionReport>.Register(e => e.PoNo);
        /// <summary>
        /// T3.Po_No from the matched inventory transaction.
        /// </summary>
        public String PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<SnTransactionReport>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// T3.CUSTOMER_ID. It is the only path to a customer in the report, and CustomerName2 reads
        /// through it.
        /// </summary>
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<SnTransactionReport>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<String> CustomerName2Property = P<SnTransactionReport>.RegisterView(e => e.CustomerName2, e => e.Customer.Name);
        /// <summary>
        /// View property over Customer.Name with no setter. It shares its label with
        /// DeliveryPartyDesc, which has no column.
        /// </summary>
        public String CustomerName2
        {
            get { return GetProperty(CustomerName2Property); }
        }
    }
}
