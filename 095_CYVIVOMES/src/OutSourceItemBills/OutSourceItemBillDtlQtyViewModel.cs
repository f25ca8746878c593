/*
 * Defines a read-model row for an outsourcing material bill detail with stock figures, mapped onto
 * a database view rather than a table. Stored columns hold quantities (requirement, buildable,
 * per-unit quota with its numerator and denominator, sets, issued, shipped, returned, on-hand and
 * backflush stock) and references to the parent bill, the item and an ERP sub-warehouse. View
 * properties are registered with path expressions, so codes, names, unit, consume mode and
 * supplier are taken through the referenced Item, ErpWarehouse or OutSourceItemBill. The config
 * class at the end binds the properties to the view and sets further metadata options.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
namespace CYVIVO.MES.OutSourceItemBills
{
    /// <summary>
    /// 委外用料清单明细即时库存视图
    /// </summary>
    [Serializable, RootEntity, Label("委外用料清单明细即时库存视图")]
    public class OutSourceItemBillDtlQtyViewModel : Entity<double>
    {
        #region 属性
        #region 委外用料清单
        /// <summary>
        /// 委外用料清单Id
        /// </summary>
        [Label("委外用料清单")]
        public static readonly IRefIdProperty OutSourceItemBillIdProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterRefId<double>(e => e.OutSourceItemBillId, ReferenceType.Parent);

        /// <summary>
        /// 委外用料清单Id
        /// </summary>
        public double OutSourceItemBillId
        {
            // Cast to a non-nullable double because the id is registered with
            // RegisterRefId<double> as a Parent reference, making the bill this row's owner; it is
            // the same id that OutSourceItemBillProperty resolves into the bill entity.
            get { return (double)GetRefId(OutSourceItemBillIdProperty); }
            // The id is tied to OutSourceItemBillProperty by its RegisterRef call, so the bill
            // returned below is the one this id points at.
            set { SetRefId(OutSourceItemBillIdProperty, value); }
        }

        /// <summary>
        /// 委外用料清单
        /// </summary>
        public static readonly RefEntityProperty<OutSourceItemBill> OutSourceItemBillProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterRef<OutSourceItemBill>(e => e.OutSourceItemBill, OutSourceItemBillIdProperty);

        /// <summary>
        /// 委外用料清单
        /// </summary>
        public OutSourceItemBill OutSourceItemBill
        {
            // Returns the bill behind OutSourceItemBillId; the SupplierId view path near the end
            // of the class reads through this same reference.
            get { return GetRefEntity<OutSourceItemBill>(OutSourceItemBillProperty); }
            set { SetRefEntity(OutSourceItemBillProperty, value); }
        }
        #endregion

        #region 物料
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // A plain (non-Parent) reference cast to non-nullable double; every Item-based view
            // column below (code, name, manager, type, specification, unit, consume mode) is
            // resolved through this id.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Returns the Item behind ItemId, the entity those view paths start from.
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region 需求数

        /// <summary>
        /// 需求数
        /// </summary>
        [Label("需求数")]
        public static readonly Property<decimal> RequireQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.RequireQty);

        /// <summary>
        /// 需求数
        /// </summary>  
        public decimal RequireQty
        {
            // Requirement quantity, a stored decimal; nothing in this class derives it from
            // SingleQty or BuildQty.
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }
        #endregion
        #region 可建单量

        /// <summary>
        /// 可建单数
        /// </summary>
        [Label("可建单数")]
        public static readonly Property<decimal> BuildQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.BuildQty);

        /// <summary>
        /// 可建单数
        /// </summary>  
        public decimal BuildQty
        {
            // Buildable quantity held as its own column; it is not computed from the other
            // quantities within this entity.
            get { return GetProperty(BuildQtyProperty); }
            set { SetProperty(BuildQtyProperty, value); }
        }
        #endregion
        #region 单机定额

        /// <summary>
        /// 单机定额
        /// </summary>
        [Label("单机定额")]
        public static readonly Property<decimal> SingleQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.SingleQty);

        /// <summary>
        /// 单机定额
        /// </summary>  
        public decimal SingleQty
        {
            // Per-unit quota as one decimal; FNumerator and FDenominator carry the fraction form
            // separately, and this class does not keep the three in step.
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }
        #endregion

        #region 可领套数

        /// <summary>
        /// 可领套数
        /// </summary>
        [Label("可领套数")]
        public static readonly Property<decimal> AvailableSetProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.AvailableSet);

        /// <summary>
        /// 可领套数
        /// </summary>  
        public decimal AvailableSet
        {
            // Available set count; being a non-nullable decimal, it cannot report a missing value
            // as null.
            get { return GetProperty(AvailableSetProperty); }
            set { SetProperty(AvailableSetProperty, value); }
        }
        #endregion

        #region 上线前已发数量

        /// <summary>
        /// 上线前已发数量
        /// </summary>
        [Label("上线前已发数量")]
        public static readonly Property<decimal> FirstIssuanceQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.FirstIssuanceQty);

        /// <summary>
        /// 上线前已发数量
        /// </summary>  
        public decimal FirstIssuanceQty
        {
            // Quantity issued before go-live, held apart from ShippingQty and ReturnQty so that
            // neither includes it here.
            get { return GetProperty(FirstIssuanceQtyProperty); }
            set { SetProperty(FirstIssuanceQtyProperty, value); }
        }
        #endregion

        #region 单机定额分子

        /// <summary>
        /// 单机定额分子
        /// </summary>
        [Label("单机定额分子")]
        public static readonly Property<decimal?> FNumeratorProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal?>(e => e.FNumerator);

        /// <summary>
        /// 单机定额分子
        /// </summary>  
        public decimal? FNumerator
        {
            // Numerator of the quota fraction; nullable, so a row without a fraction gives null
            // rather than 0.
            get { return GetProperty(FNumeratorProperty); }
            set { SetProperty(FNumeratorProperty, value); }
        }
        #endregion

        #region 单机定额分母

        /// <summary>
        /// 单机定额分母
        /// </summary>
        [Label("单机定额分母")]
        public static readonly Property<decimal?> FDenominatorProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal?>(e => e.FDenominator);

        /// <summary>
        /// 单机定额分母
        /// </summary>  
        public decimal? FDenominator
        {
            // Denominator of the quota fraction; a caller dividing FNumerator by it has to handle
            // both null and 0 itself, as the property applies no check.
            get { return GetProperty(FDenominatorProperty); }
            set { SetProperty(FDenominatorProperty, value); }
        }
        #endregion

        #region 子项类型

        /// <summary>
        /// 子项类型
        /// </summary>
        [Label("子项类型")]
        public static readonly Property<FMaterialTypeEnum?> FmaterialTypeProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<FMaterialTypeEnum?>(e => e.FmaterialType);

        /// <summary>
        /// 子项类型
        /// </summary>  
        public FMaterialTypeEnum? FmaterialType
        {
            // Child item type as a nullable enum; null means no type was supplied for the row.
            get { return GetProperty(FmaterialTypeProperty); }
            set { SetProperty(FmaterialTypeProperty, value); }
        }
        #endregion

        #region Erp子库

        /// <summary>
        /// Erp子库Id
        /// </summary>
        [Label("Erp子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterRefId<double>(e => e.ErpWarehouseId);

        /// <summary>
        /// Erp子库Id
        /// </summary>
        public double? ErpWarehouseId
        {
            // Unlike ItemId, this reference goes through the nullable id accessors, so a row with
            // no ERP sub-warehouse yields null; ErpWarehouseName depends on this reference.
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            // Assigning null clears the reference through SetRefNullableId instead of storing an
            // id.
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// Erp子库
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterRef<ErpWarehouse>(e => e.ErpWarehouse, ErpWarehouseIdProperty);

        /// <summary>
        /// Erp子库
        /// </summary>
        public ErpWarehouse ErpWarehouse
        {
            // Resolved from ErpWarehouseId and used as the start of the ErpWarehouseName view
            // path.
            get { return GetRefEntity<ErpWarehouse>(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }
        #endregion

        #region 发料类型

        /// <summary>
        /// 发料类型
        /// </summary>
        [Label("发料类型")]
        public static readonly Property<FIssueTypeEnum?> FIssueTypeEnumProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<FIssueTypeEnum?>(e => e.FIssueTypeEnum);

        /// <summary>
        /// 发料类型
        /// </summary>  
        public FIssueTypeEnum? FIssueTypeEnum
        {
            // Issue type as a nullable enum, null when the row carries none.
            get { return GetProperty(FIssueTypeEnumProperty); }
            set { SetProperty(FIssueTypeEnumProperty, value); }
        }
        #endregion
        #region 已发货数量

        /// <summary>
        /// 已发货数量
        /// </summary>
        [Label("已发货数量")]
        public static readonly Property<decimal> ShippingQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.ShippingQty);

        /// <summary>
        /// 已发货数量
        /// </summary>  
        public decimal ShippingQty
        {
            // Shipped quantity, stored separately from FirstIssuanceQty and ReturnQty; no net
            // figure is formed from them in this class.
            get { return GetProperty(ShippingQtyProperty); }
            set { SetProperty(ShippingQtyProperty, value); }
        }
        #endregion
        #region 退料数量

        /// <summary>
        /// 退料数量
        /// </summary>
        [Label("退料数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.ReturnQty);

        /// <summary>
        /// 退料数量
        /// </summary>  
        public decimal ReturnQty
        {
            // Returned material quantity, kept as its own column rather than subtracted from
            // ShippingQty here.
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }
        #endregion

        #region 来源主键

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<string>(e => e.SourceKey);

        /// <summary>
        /// 来源主键
        /// </summary>  
        public string SourceKey
        {
            // Key of the source record as free text; the property enforces no format or
            // uniqueness.
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }
        #endregion         

        #region 即时库存

        /// <summary>
        /// 即时库存
        /// </summary>
        [Label("即时库存")]
        public static readonly Property<decimal> AvailableQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.AvailableQty);

        /// <summary>
        /// 即时库存
        /// </summary>  
        public decimal AvailableQty
        {
            // On-hand stock for the item; like the other quantity columns it comes from the mapped
            // view, not from a calculation in this class.
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }
        #endregion

        #region 倒冲库存

        /// <summary>
        /// 倒冲库存
        /// </summary>
        [Label("倒冲库存")]
        public static readonly Property<decimal> DaoChongQtyProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.DaoChongQty);

        /// <summary>
        /// 倒冲库存
        /// </summary>  
        public decimal DaoChongQty
        {
            // Backflush stock, kept apart from AvailableQty so the two stock figures can differ
            // for the same item.
            get { return GetProperty(DaoChongQtyProperty); }
            set { SetProperty(DaoChongQtyProperty, value); }
        }
        #endregion

        #region 倒冲套数

        /// <summary>
        /// 倒冲套数
        /// </summary>
        [Label("倒冲套数")]
        public static readonly Property<decimal> DaoChongSetProperty = P<OutSourceItemBillDtlQtyViewModel>.Register<decimal>(e => e.DaoChongSet);

        /// <summary>
        /// 倒冲套数
        /// </summary>  
        public decimal DaoChongSet
        {
            // Set count based on backflush stock, the counterpart of AvailableSet; stored, not
            // derived here.
            get { return GetProperty(DaoChongSetProperty); }
            set { SetProperty(DaoChongSetProperty, value); }
        }
        #endregion

        #region 委外产品编码
        /// <summary>
        /// 委外产品编码
        /// </summary>
        [Label("委外产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 委外产品编码
        /// </summary>
        public string ItemCode => GetProperty(ItemCodeProperty);

        #endregion
        #region 委外产品名称
        /// <summary>
        /// 委外产品名称
        /// </summary>
        [Label("委外产品名称")]
        public static readonly Property<string> ItemNameProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 委外产品名称
        /// </summary>
        public string ItemName => GetProperty(ItemNameProperty);

        #endregion
        #region 物料负责人

        /// <summary>
        /// 物料负责人
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<string>(e => e.ItemManagerName, p => p.Item.ItemManager.Name);

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName => GetProperty(ItemManagerNameProperty);

        #endregion
        #region 物料负责人Id

        /// <summary>
        /// 物料负责人Id
        /// </summary>
        [Label("物料负责人Id")]
        public static readonly Property<double?> ItemManagerIdProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<double?>(e => e.ItemManagerId, p => p.Item.ItemManagerId);

        /// <summary>
        /// 物料负责人Id
        /// </summary>
        public double? ItemManagerId => GetProperty(ItemManagerIdProperty);

        #endregion
        #region 类型

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<ItemType> TypeProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<ItemType>(e => e.Type, e => e.Item.Type);

        /// <summary>
        /// 类型
        /// </summary>
        public ItemType Type
        {
            // Registered as a view property on the path Item.Type, so its value follows the
            // referenced Item.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }
        #endregion
        #region 规格型号

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<string>(e => e.SpecificationModel, p => p.Item.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            // Registered on the path Item.SpecificationModel, so the value comes from the
            // referenced item's specification.
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }
        #endregion
        #region 单位

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<string>(e => e.UnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName => GetProperty(UnitNameProperty);

        #endregion
        #region 消耗类型

        /// <summary>
        /// 物料消耗类型
        /// </summary>
        [Label("物料消耗类型")]
        public static readonly Property<ConsumeMode> ItemConsumeModeProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<ConsumeMode>(e => e.ItemConsumeMode, p => p.Item.ConsumeMode);

        /// <summary>
        /// 物料消耗类型
        /// </summary>
        public ConsumeMode ItemConsumeMode => GetProperty(ItemConsumeModeProperty);

        #endregion
        #region ERP子库名称

        /// <summary>
        /// ERP子库名称
        /// </summary>
        [Label("ERP子库名称")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<string>(e => e.ErpWarehouseName, p => p.ErpWarehouse.Name);

        /// <summary>
        /// ERP子库名称
        /// </summary>
        public string ErpWarehouseName => GetProperty(ErpWarehouseNameProperty);

        #endregion

        #region 供应商Id

        /// <summary>
        /// 供应商Id
        /// </summary>
        [Label("供应商Id")]
        public static readonly Property<double?> SupplierIdProperty = P<OutSourceItemBillDtlQtyViewModel>.RegisterView<double?>(e => e.SupplierId, p => p.OutSourceItemBill.SupplierId);

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId => GetProperty(SupplierIdProperty);

        #endregion
        #endregion
    }
    /// <summary>
    /// Entity configuration whose ConfigMeta supplies the storage mapping and metadata options for
    /// the view model.
    /// </summary>
    internal class OutSourceItemBillDtlQtyViewModelViewConfig : EntityConfig<OutSourceItemBillDtlQtyViewModel>
    {
        /// <summary>
        /// MapAllProperties is chained on the MapView result, binding the registered properties to
        /// the named view rather than to a table.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Name of the database view the rows are read from; the view's columns must match the
            // mapped property names.
            var viewName = "OS_ITEM_BILL_DTL_VIEW";
            Meta.MapView(viewName).MapAllProperties();
            Meta.EnableInvOrg();
            Meta.DisablePhantoms(); // 禁用虚拟对象
        }
    }
}
