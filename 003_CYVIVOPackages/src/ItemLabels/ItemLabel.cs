/*
 * Defines the ItemLabel entity mapped to ITEM_LABEL, together with its query criteria and its
 * status and source enums. Most members pair a static descriptor with an accessor that forwards to
 * GetProperty/SetProperty. References come as an id descriptor plus a navigation descriptor, and
 * read-only view properties follow a reference path to show a code or name.
 * ItemLabelCriteria.Fetch builds a DB query from whichever criteria are set, joins Item and
 * WorkOrder only when their text filters are used, then sorts and pages. ItemLabelConfig maps all
 * properties except RequireQty and TransferData, skips foreign keys for two ids and indexes Label.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Inspections;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Core.WorkOrders;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Packages.Packings;
using CYVIVO.Items.ItemInbounds.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Warehouses;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 物料标签（ITEM_LABEL）：一个物料条码的数量、剩余数量、状态与来源，
    /// 以及生产（工序、机台、卷、重量）与检验信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ItemLabelCriteria))]
    [Label("物料标签")]
    [DisplayMember(nameof(Label))]
    public partial class ItemLabel : DataEntity
    {
        #region 属性

        /// <summary>
        /// Label is the DisplayMember and the column that ItemLabelConfig indexes.
        /// ItemLabelCriteria matches it by substring, not by equality, so a short fragment returns
        /// every label that contains it.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelProperty = P<ItemLabel>.Register(e => e.Label);
        /// <summary>
        /// 标签号
        /// </summary>
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// ItemId is read with GetRefId and cast to a non-nullable double, unlike the other
        /// references in this class, which use GetRefNullableId and double?. The criteria filter on
        /// it by exact id, and the Item join in Fetch goes through it.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemLabel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Navigation property behind ItemName, ProductType and ItemCode, which are views reading
        /// Name, ProductType and Code through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemLabel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// View property with a getter only, registered on the path p.Item.Name. Fetch requests
        /// view properties with LoadWithViewProperty, so labels from the criteria query come with
        /// it loaded.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemLabel>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Read-only view through Item, like ItemName. The label has no setter for it.
        /// </summary>
        [Label("产品类型")]
        public static readonly Property<string> ProductTypeProperty = P<ItemLabel>.RegisterView<string>(e => e.ProductType, p => p.Item.ProductType);
        /// <summary>
        /// 产品类型（物料的产品类型）
        /// </summary>
        public string ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
        }

        /// <summary>
        /// Specification is free text on the label itself. ItemLabelConfig caps its column length
        /// at 200.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationProperty = P<ItemLabel>.Register(e => e.Specification);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specification
        {
            get { return GetProperty(SpecificationProperty); }
            set { SetProperty(SpecificationProperty, value); }
        }

        /// <summary>
        /// ItemType is non-nullable on the entity, while ItemLabelCriteria.ItemType is nullable so
        /// that an unset criterion adds no filter.
        /// </summary>
        [Label("标签物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<ItemLabel>.Register(e => e.ItemType);
        /// <summary>
        /// 标签物料类型
        /// </summary>
        public ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// Nullable, so a label may carry no source type. Test it with HasValue before reading the
        /// value.
        /// </summary>
        [Label("物料来源类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<ItemLabel>.Register(e => e.ItemSourceType);
        /// <summary>
        /// 物料来源类型
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            get { return GetProperty(ItemSourceTypeProperty); }
            set { SetProperty(ItemSourceTypeProperty, value); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName are two independent strings. Nothing in this class keeps
        /// the name in step with the value.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ItemLabel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ItemLabel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// ItemGroupId is an id-only reference. No navigation property or view is declared for it.
        /// </summary>
        [Label("物料组")]
        public static readonly IRefIdProperty ItemGroupIdProperty = P<ItemLabel>.RegisterRefId(e => e.ItemGroupId, ReferenceType.Normal);
        public double? ItemGroupId
        {
            get { return GetRefNullableId(ItemGroupIdProperty); }
            set { SetRefNullableId(ItemGroupIdProperty, value); }
        }

        /// <summary>
        /// Qty and RemainQty are both non-nullable decimals and are set separately. The class does
        /// not derive RemainQty from Qty or check that it stays at or below Qty, so code that
        /// consumes or splits a label has to update both. For example, taking 30 from a label with
        /// Qty 100 and RemainQty 100 leaves Qty at 100 unless RemainQty is set to 70 explicitly.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ItemLabel>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("剩余数量")]
        public static readonly Property<decimal> RemainQtyProperty = P<ItemLabel>.Register(e => e.RemainQty);
        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal RemainQty
        {
            get { return GetProperty(RemainQtyProperty); }
            set { SetProperty(RemainQtyProperty, value); }
        }

        /// <summary>
        /// NgQty is nullable and can be left unset, while Qty and RemainQty always hold a number.
        /// </summary>
        [Label("不良数量")]
        public static readonly Property<decimal?> NgQtyProperty = P<ItemLabel>.Register(e => e.NgQty);
        /// <summary>
        /// 不良数量
        /// </summary>
        public decimal? NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        /// <summary>
        /// Nullable unit reference. UnitName follows it as a view.
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<ItemLabel>.RegisterRefId(e => e.UnitId, ReferenceType.Normal);
        public double? UnitId
        {
            get { return GetRefNullableId(UnitIdProperty); }
            set { SetRefNullableId(UnitIdProperty, value); }
        }

        public static readonly RefEntityProperty<Unit> UnitProperty = P<ItemLabel>.RegisterRef(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        [Label("单位名称")]
        public static readonly Property<string> UnitNameProperty = P<ItemLabel>.RegisterView<string>(e => e.UnitName, p => p.Unit.Name);
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        /// <summary>
        /// SourceType holds a LabelSource, declared at the end of this file. Its default C# value 0
        /// is OriginCreate. The criteria filter it by exact value.
        /// </summary>
        [Label("标签类型")]
        public static readonly Property<LabelSource> SourceTypeProperty = P<ItemLabel>.Register(e => e.SourceType);
        /// <summary>
        /// 标签类型
        /// </summary>
        public LabelSource SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// LabelStatus uses an enum in which several names share a value: Normal, Usable and Effect
        /// are 1; InventoryIn and OnStock are 4; Cancel and Canceled are 15. Equality tests treat
        /// those names as one state.
        /// </summary>
        [Label("物料标签状态")]
        public static readonly Property<LabelStatus> LabelStatusProperty = P<ItemLabel>.Register(e => e.LabelStatus);
        /// <summary>
        /// 物料标签状态
        /// </summary>
        public LabelStatus LabelStatus
        {
            get { return GetProperty(LabelStatusProperty); }
            set { SetProperty(LabelStatusProperty, value); }
        }

        /// <summary>
        /// IsQualified is a plain bool beside the nullable InspectionResult and the string
        /// QualityState. The class keeps no rule linking the three.
        /// </summary>
        [Label("是否合格")]
        public static readonly Property<bool> IsQualifiedProperty = P<ItemLabel>.Register(e => e.IsQualified);
        /// <summary>
        /// 是否合格
        /// </summary>
        public bool IsQualified
        {
            get { return GetProperty(IsQualifiedProperty); }
            set { SetProperty(IsQualifiedProperty, value); }
        }

        /// <summary>
        /// Nullable bool, so it has three states: true, false and not set.
        /// </summary>
        [Label("是否序列号管理")]
        public static readonly Property<bool?> IsSerialNumberProperty = P<ItemLabel>.Register(e => e.IsSerialNumber);
        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool? IsSerialNumber
        {
            get { return GetProperty(IsSerialNumberProperty); }
            set { SetProperty(IsSerialNumberProperty, value); }
        }

        /// <summary>
        /// OriginalLabel and ParentLabel hold label numbers as text. They are not references and
        /// have no navigation properties.
        /// </summary>
        [Label("原始标签")]
        public static readonly Property<string> OriginalLabelProperty = P<ItemLabel>.Register(e => e.OriginalLabel);
        /// <summary>
        /// 原始标签
        /// </summary>
        public string OriginalLabel
        {
            get { return GetProperty(OriginalLabelProperty); }
            set { SetProperty(OriginalLabelProperty, value); }
        }

        [Label("父标签")]
        public static readonly Property<string> ParentLabelProperty = P<ItemLabel>.Register(e => e.ParentLabel);
        /// <summary>
        /// 父标签
        /// </summary>
        public string ParentLabel
        {
            get { return GetProperty(ParentLabelProperty); }
            set { SetProperty(ParentLabelProperty, value); }
        }

        /// <summary>
        /// BaseSn, Lot and ProductBatch are separate strings with no rule linking them.
        /// </summary>
        [Label("基础序列号")]
        public static readonly Property<string> BaseSnProperty = P<ItemLabel>.Register(e => e.BaseSn);
        /// <summary>
        /// 基础序列号
        /// </summary>
        public string BaseSn
        {
            get { return GetProperty(BaseSnProperty); }
            set { SetProperty(BaseSnProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotProperty = P<ItemLabel>.Register(e => e.Lot);
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// Only this batch field has a criteria filter, matched by substring in Fetch. For example,
        /// B1 also finds B10 and AB1.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ItemLabel>.Register(e => e.ProductBatch);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// MixedBatchNo and MixedBatchNoRealy are two separate strings with no link between them in
        /// this class.
        /// </summary>
        [Label("混批号")]
        public static readonly Property<string> MixedBatchNoProperty = P<ItemLabel>.Register(e => e.MixedBatchNo);
        /// <summary>
        /// 混批号
        /// </summary>
        public string MixedBatchNo
        {
            get { return GetProperty(MixedBatchNoProperty); }
            set { SetProperty(MixedBatchNoProperty, value); }
        }

        [Label("实际混批号")]
        public static readonly Property<string> MixedBatchNoRealyProperty = P<ItemLabel>.Register(e => e.MixedBatchNoRealy);
        /// <summary>
        /// 实际混批号
        /// </summary>
        public string MixedBatchNoRealy
        {
            get { return GetProperty(MixedBatchNoRealyProperty); }
            set { SetProperty(MixedBatchNoRealyProperty, value); }
        }

        /// <summary>
        /// ProductionDate, ReceiveDate and DeliveryDate are nullable DateTime values.
        /// ItemLabelCriteria uses none of them and filters on CreateDate instead.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<ItemLabel>.Register(e => e.ProductionDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }

        [Label("接收日期")]
        public static readonly Property<DateTime?> ReceiveDateProperty = P<ItemLabel>.Register(e => e.ReceiveDate);
        /// <summary>
        /// 接收日期
        /// </summary>
        public DateTime? ReceiveDate
        {
            get { return GetProperty(ReceiveDateProperty); }
            set { SetProperty(ReceiveDateProperty, value); }
        }

        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<ItemLabel>.Register(e => e.DeliveryDate);
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }

        /// <summary>
        /// AsnNo is free text with no reference to another entity.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<ItemLabel>.Register(e => e.AsnNo);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// Supplier reference made of a nullable id plus a navigation property. No view exposes its
        /// code or name here.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<ItemLabel>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        public double? SupplierId
        {
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<ItemLabel>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// FactoryId references an Enterprise, and FactoryName is its view. AllocateFactory is a
        /// separate FactoryEnum value that is not tied to this id.
        /// </summary>
        [Label("所属工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<ItemLabel>.RegisterRefId(e => e.FactoryId, ReferenceType.Normal);
        public double? FactoryId
        {
            get { return GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<ItemLabel>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 所属工厂
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// Warehouse and StorageLocation are independent nullable references, each with a view for
        /// its code. The class does not check that the location belongs to the warehouse.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ItemLabel>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ItemLabel>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ItemLabel>.RegisterView<string>(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ItemLabel>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ItemLabel>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// WorkShopId is id-only, with no navigation property.
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<ItemLabel>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// Nullable work order reference. Fetch left-joins WorkOrder on this id when the
        /// WorkOrderNo criterion is set.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ItemLabel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ItemLabel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Read-only view of WorkOrder.No. The criteria's work order number filter goes through its
        /// own join, not through this view.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ItemLabel>.RegisterView<string>(e => e.WorkOrderNo, p => p.WorkOrder.No);
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// This is the only packing link with a navigation property. PackingLabelId and PackLabelNo
        /// below are further packing fields that stand alone.
        /// </summary>
        [Label("装箱关系")]
        public static readonly IRefIdProperty RelationIdProperty = P<ItemLabel>.RegisterRefId(e => e.RelationId, ReferenceType.Normal);
        public double? RelationId
        {
            get { return GetRefNullableId(RelationIdProperty); }
            set { SetRefNullableId(RelationIdProperty, value); }
        }

        public static readonly RefEntityProperty<PackingRelation> RelationProperty = P<ItemLabel>.RegisterRef(e => e.Relation, RelationIdProperty);
        /// <summary>
        /// 装箱关系
        /// </summary>
        public PackingRelation Relation
        {
            get { return GetRefEntity(RelationProperty); }
            set { SetRefEntity(RelationProperty, value); }
        }

        /// <summary>
        /// StockOrderSnId is id-only and, like RelationId, has IgnoreFK set in ItemLabelConfig.
        /// </summary>
        [Label("出入库单序列号")]
        public static readonly IRefIdProperty StockOrderSnIdProperty = P<ItemLabel>.RegisterRefId(e => e.StockOrderSnId, ReferenceType.Normal);
        public double? StockOrderSnId
        {
            get { return GetRefNullableId(StockOrderSnIdProperty); }
            set { SetRefNullableId(StockOrderSnIdProperty, value); }
        }

        /// <summary>
        /// PackingLabelId and PackLabelNo store the packing label both as an id and as a number.
        /// Nothing in this class keeps the two consistent, so set them together.
        /// </summary>
        [Label("包装标签")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<ItemLabel>.RegisterRefId(e => e.PackingLabelId, ReferenceType.Normal);
        public double? PackingLabelId
        {
            get { return GetRefNullableId(PackingLabelIdProperty); }
            set { SetRefNullableId(PackingLabelIdProperty, value); }
        }

        [Label("包装标签号")]
        public static readonly Property<string> PackLabelNoProperty = P<ItemLabel>.Register(e => e.PackLabelNo);
        /// <summary>
        /// 包装标签号
        /// </summary>
        public string PackLabelNo
        {
            get { return GetProperty(PackLabelNoProperty); }
            set { SetProperty(PackLabelNoProperty, value); }
        }

        /// <summary>
        /// Weight sits beside NetWeight, GrossWeight and TareWeight further down. The class
        /// computes none of these from the others.
        /// </summary>
        [Label("重量")]
        public static readonly Property<decimal?> WeightProperty = P<ItemLabel>.Register(e => e.Weight);
        /// <summary>
        /// 重量
        /// </summary>
        public decimal? Weight
        {
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }

        /// <summary>
        /// PnlHeight and PnlWidth are nullable decimals for the panel size. No unit is declared in
        /// this class.
        /// </summary>
        [Label("拼板高度")]
        public static readonly Property<decimal?> PnlHeightProperty = P<ItemLabel>.Register(e => e.PnlHeight);
        /// <summary>
        /// 拼板高度
        /// </summary>
        public decimal? PnlHeight
        {
            get { return GetProperty(PnlHeightProperty); }
            set { SetProperty(PnlHeightProperty, value); }
        }

        [Label("拼板宽度")]
        public static readonly Property<decimal?> PnlWidthProperty = P<ItemLabel>.Register(e => e.PnlWidth);
        /// <summary>
        /// 拼板宽度
        /// </summary>
        public decimal? PnlWidth
        {
            get { return GetProperty(PnlWidthProperty); }
            set { SetProperty(PnlWidthProperty, value); }
        }

        /// <summary>
        /// ContractNo, SaleOrderNo and SaleOrderLineNo are strings with no references to order
        /// entities. Line numbers are text too, so ordering by them puts 10 before 2.
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<ItemLabel>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty = P<ItemLabel>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
            set { SetProperty(SaleOrderNoProperty, value); }
        }

        [Label("销售订单行号")]
        public static readonly Property<string> SaleOrderLineNoProperty = P<ItemLabel>.Register(e => e.SaleOrderLineNo);
        /// <summary>
        /// 销售订单行号
        /// </summary>
        public string SaleOrderLineNo
        {
            get { return GetProperty(SaleOrderLineNoProperty); }
            set { SetProperty(SaleOrderLineNoProperty, value); }
        }

        /// <summary>
        /// The production note number and line number are likewise plain strings.
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ItemLabel>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        [Label("生产通知单行号")]
        public static readonly Property<string> ProductionNoteLineNoProperty = P<ItemLabel>.Register(e => e.ProductionNoteLineNo);
        /// <summary>
        /// 生产通知单行号
        /// </summary>
        public string ProductionNoteLineNo
        {
            get { return GetProperty(ProductionNoteLineNoProperty); }
            set { SetProperty(ProductionNoteLineNoProperty, value); }
        }

        /// <summary>
        /// Process reference. ProcessName and PrimaryNameView read Name and PrimaryName through it,
        /// while ProcessCode further down is a separately stored string.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ItemLabel>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<ItemLabel>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<ItemLabel>.RegisterView<string>(e => e.ProcessName, p => p.Process.Name);
        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }

        /// <summary>
        /// Typed as the non-nullable ProcessNameEnum, unlike most optional values on this entity.
        /// </summary>
        [Label("工序主名称")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty = P<ItemLabel>.RegisterView<ProcessNameEnum>(e => e.PrimaryNameView, p => p.Process.PrimaryName);
        /// <summary>
        /// 工序主名称
        /// </summary>
        public ProcessNameEnum PrimaryNameView
        {
            get { return GetProperty(PrimaryNameViewProperty); }
        }

        /// <summary>
        /// MachineId references a WipResource, and MachineCode is its view. WireMachineId and
        /// ReturnMachineId hold other machines.
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ItemLabel>.RegisterRefId(e => e.MachineId, ReferenceType.Normal);
        public double? MachineId
        {
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ItemLabel>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }

        [Label("机台编码")]
        public static readonly Property<string> MachineCodeProperty = P<ItemLabel>.RegisterView<string>(e => e.MachineCode, p => p.Machine.Code);
        /// <summary>
        /// 机台编码
        /// </summary>
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
        }

        /// <summary>
        /// WireMachineId is id-only. Unlike MachineId, it has no navigation or view property.
        /// </summary>
        [Label("拉丝机台")]
        public static readonly IRefIdProperty WireMachineIdProperty = P<ItemLabel>.RegisterRefId(e => e.WireMachineId, ReferenceType.Normal);
        public double? WireMachineId
        {
            get { return GetRefNullableId(WireMachineIdProperty); }
            set { SetRefNullableId(WireMachineIdProperty, value); }
        }

        /// <summary>
        /// WorkGroup is a reference, while PrintWorkGroup below is a WorkGroupEnum value. The two
        /// are set independently and can disagree.
        /// </summary>
        [Label("班组")]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<ItemLabel>.RegisterRefId(e => e.WorkGroupId, ReferenceType.Normal);
        public double? WorkGroupId
        {
            get { return GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<ItemLabel>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// 班组
        /// </summary>
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }

        [Label("打印班组")]
        public static readonly Property<WorkGroupEnum?> PrintWorkGroupProperty = P<ItemLabel>.Register(e => e.PrintWorkGroup);
        /// <summary>
        /// 打印班组
        /// </summary>
        public WorkGroupEnum? PrintWorkGroup
        {
            get { return GetProperty(PrintWorkGroupProperty); }
            set { SetProperty(PrintWorkGroupProperty, value); }
        }

        [Label("班次")]
        public static readonly Property<WorkShift?> WorkShiftProperty = P<ItemLabel>.Register(e => e.WorkShift);
        /// <summary>
        /// 班次
        /// </summary>
        public WorkShift? WorkShift
        {
            get { return GetProperty(WorkShiftProperty); }
            set { SetProperty(WorkShiftProperty, value); }
        }

        /// <summary>
        /// CostCenterId is id-only, with no navigation property.
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<ItemLabel>.RegisterRefId(e => e.CostCenterId, ReferenceType.Normal);
        public double? CostCenterId
        {
            get { return GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }

        /// <summary>
        /// ColorMasterBatch and ColorAddedValue are strings. IsColorMasterChange uses the
        /// non-nullable YesNo enum, so it cannot be null.
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<ItemLabel>.Register(e => e.ColorMasterBatch);
        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        [Label("色母附加值")]
        public static readonly Property<string> ColorAddedValueProperty = P<ItemLabel>.Register(e => e.ColorAddedValue);
        /// <summary>
        /// 色母附加值
        /// </summary>
        public string ColorAddedValue
        {
            get { return GetProperty(ColorAddedValueProperty); }
            set { SetProperty(ColorAddedValueProperty, value); }
        }

        [Label("色母是否变更")]
        public static readonly Property<YesNo> IsColorMasterChangeProperty = P<ItemLabel>.Register(e => e.IsColorMasterChange);
        /// <summary>
        /// 色母是否变更
        /// </summary>
        public YesNo IsColorMasterChange
        {
            get { return GetProperty(IsColorMasterChangeProperty); }
            set { SetProperty(IsColorMasterChangeProperty, value); }
        }

        /// <summary>
        /// VolumeNoSortie has the same Label text as VolumeNoSortieId further down. One holds the
        /// roll number as a string and the other as an id, and the class does not keep them in
        /// sync.
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<ItemLabel>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        /// <summary>
        /// The class does not compose VolumeNo from Prefix and VolumeSeqNo. Each of the three
        /// strings is set on its own.
        /// </summary>
        [Label("卷序号")]
        public static readonly Property<string> VolumeSeqNoProperty = P<ItemLabel>.Register(e => e.VolumeSeqNo);
        /// <summary>
        /// 卷序号
        /// </summary>
        public string VolumeSeqNo
        {
            get { return GetProperty(VolumeSeqNoProperty); }
            set { SetProperty(VolumeSeqNoProperty, value); }
        }

        [Label("卷号前缀")]
        public static readonly Property<string> PrefixProperty = P<ItemLabel>.Register(e => e.Prefix);
        /// <summary>
        /// 卷号前缀
        /// </summary>
        public string Prefix
        {
            get { return GetProperty(PrefixProperty); }
            set { SetProperty(PrefixProperty, value); }
        }

        [Label("生产卷号")]
        public static readonly Property<string> VolumeNoProperty = P<ItemLabel>.Register(e => e.VolumeNo);
        /// <summary>
        /// 生产卷号
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        /// <summary>
        /// VolumeId is id-only, a second link to the production roll beside the string VolumeNo.
        /// </summary>
        [Label("生产卷")]
        public static readonly IRefIdProperty VolumeIdProperty = P<ItemLabel>.RegisterRefId(e => e.VolumeId, ReferenceType.Normal);
        public double? VolumeId
        {
            get { return GetRefNullableId(VolumeIdProperty); }
            set { SetRefNullableId(VolumeIdProperty, value); }
        }

        /// <summary>
        /// VolumeQty, VolumeLong, VolumeWidth and the production and actual lengths are nullable
        /// decimals. None is computed from another here, and the Reporting part adds theoretical
        /// and total lengths beside them.
        /// </summary>
        [Label("卷数")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<ItemLabel>.Register(e => e.VolumeQty);
        /// <summary>
        /// 卷数
        /// </summary>
        public decimal? VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        [Label("卷长")]
        public static readonly Property<decimal?> VolumeLongProperty = P<ItemLabel>.Register(e => e.VolumeLong);
        /// <summary>
        /// 卷长
        /// </summary>
        public decimal? VolumeLong
        {
            get { return GetProperty(VolumeLongProperty); }
            set { SetProperty(VolumeLongProperty, value); }
        }

        [Label("卷宽")]
        public static readonly Property<decimal?> VolumeWidthProperty = P<ItemLabel>.Register(e => e.VolumeWidth);
        /// <summary>
        /// 卷宽
        /// </summary>
        public decimal? VolumeWidth
        {
            get { return GetProperty(VolumeWidthProperty); }
            set { SetProperty(VolumeWidthProperty, value); }
        }

        [Label("生产幅宽")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<ItemLabel>.Register(e => e.ProductionWidth);
        /// <summary>
        /// 生产幅宽
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
            set { SetProperty(ProductionWidthProperty, value); }
        }

        [Label("生产卷长")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<ItemLabel>.Register(e => e.ProductionVolumeLong);
        /// <summary>
        /// 生产卷长
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            get { return GetProperty(ProductionVolumeLongProperty); }
            set { SetProperty(ProductionVolumeLongProperty, value); }
        }

        /// <summary>
        /// ActualVolumeLong here and ActualTheoryVolumeLong in the Reporting part are distinct
        /// properties with distinct columns.
        /// </summary>
        [Label("实际卷长")]
        public static readonly Property<decimal?> ActualVolumeLongProperty = P<ItemLabel>.Register(e => e.ActualVolumeLong);
        /// <summary>
        /// 实际卷长
        /// </summary>
        public decimal? ActualVolumeLong
        {
            get { return GetProperty(ActualVolumeLongProperty); }
            set { SetProperty(ActualVolumeLongProperty, value); }
        }

        /// <summary>
        /// PreDiameter is a string rather than a number, so it cannot be compared or summed
        /// numerically without parsing.
        /// </summary>
        [Label("预估直径")]
        public static readonly Property<string> PreDiameterProperty = P<ItemLabel>.Register(e => e.PreDiameter);
        /// <summary>
        /// 预估直径
        /// </summary>
        public string PreDiameter
        {
            get { return GetProperty(PreDiameterProperty); }
            set { SetProperty(PreDiameterProperty, value); }
        }

        /// <summary>
        /// LayerQty is a non-nullable int, so it cannot express an unknown count other than through
        /// a value such as 0.
        /// </summary>
        [Label("层数")]
        public static readonly Property<int> LayerQtyProperty = P<ItemLabel>.Register(e => e.LayerQty);
        /// <summary>
        /// 层数
        /// </summary>
        public int LayerQty
        {
            get { return GetProperty(LayerQtyProperty); }
            set { SetProperty(LayerQtyProperty, value); }
        }

        /// <summary>
        /// SingleBoxQty and MinPkgStdQty are nullable decimals for packing sizes. The class does
        /// not divide Qty by them or validate them.
        /// </summary>
        [Label("单箱数量")]
        public static readonly Property<decimal?> SingleBoxQtyProperty = P<ItemLabel>.Register(e => e.SingleBoxQty);
        /// <summary>
        /// 单箱数量
        /// </summary>
        public decimal? SingleBoxQty
        {
            get { return GetProperty(SingleBoxQtyProperty); }
            set { SetProperty(SingleBoxQtyProperty, value); }
        }

        [Label("最小包装标准数量")]
        public static readonly Property<decimal?> MinPkgStdQtyProperty = P<ItemLabel>.Register(e => e.MinPkgStdQty);
        /// <summary>
        /// 最小包装标准数量
        /// </summary>
        public decimal? MinPkgStdQty
        {
            get { return GetProperty(MinPkgStdQtyProperty); }
            set { SetProperty(MinPkgStdQtyProperty, value); }
        }

        /// <summary>
        /// NetWeight, GrossWeight and TareWeight are stored independently. Code that relies on net
        /// equalling gross minus tare, such as 100 minus 12 giving 88, must set all three itself.
        /// </summary>
        [Label("净重")]
        public static readonly Property<decimal?> NetWeightProperty = P<ItemLabel>.Register(e => e.NetWeight);
        /// <summary>
        /// 净重
        /// </summary>
        public decimal? NetWeight
        {
            get { return GetProperty(NetWeightProperty); }
            set { SetProperty(NetWeightProperty, value); }
        }

        [Label("毛重")]
        public static readonly Property<decimal?> GrossWeightProperty = P<ItemLabel>.Register(e => e.GrossWeight);
        /// <summary>
        /// 毛重
        /// </summary>
        public decimal? GrossWeight
        {
            get { return GetProperty(GrossWeightProperty); }
            set { SetProperty(GrossWeightProperty, value); }
        }

        [Label("皮重")]
        public static readonly Property<decimal?> TareWeightProperty = P<ItemLabel>.Register(e => e.TareWeight);
        /// <summary>
        /// 皮重
        /// </summary>
        public decimal? TareWeight
        {
            get { return GetProperty(TareWeightProperty); }
            set { SetProperty(TareWeightProperty, value); }
        }

        /// <summary>
        /// BuckleWaterWeight is another separate nullable decimal that is not subtracted from any
        /// weight here.
        /// </summary>
        [Label("扣水重量")]
        public static readonly Property<decimal?> BuckleWaterWeightProperty = P<ItemLabel>.Register(e => e.BuckleWaterWeight);
        /// <summary>
        /// 扣水重量
        /// </summary>
        public decimal? BuckleWaterWeight
        {
            get { return GetProperty(BuckleWaterWeightProperty); }
            set { SetProperty(BuckleWaterWeightProperty, value); }
        }

        /// <summary>
        /// Packing materials come as a type string plus a weight decimal: fixture, ingot cylinder
        /// and partition. Stretch film has only a weight.
        /// </summary>
        [Label("托盘类型")]
        public static readonly Property<string> FixtureTypeProperty = P<ItemLabel>.Register(e => e.FixtureType);
        /// <summary>
        /// 托盘类型
        /// </summary>
        public string FixtureType
        {
            get { return GetProperty(FixtureTypeProperty); }
            set { SetProperty(FixtureTypeProperty, value); }
        }

        [Label("托盘重量")]
        public static readonly Property<decimal?> FixtureWeightProperty = P<ItemLabel>.Register(e => e.FixtureWeight);
        /// <summary>
        /// 托盘重量
        /// </summary>
        public decimal? FixtureWeight
        {
            get { return GetProperty(FixtureWeightProperty); }
            set { SetProperty(FixtureWeightProperty, value); }
        }

        [Label("锭筒类型")]
        public static readonly Property<string> IngotCylinderTypeProperty = P<ItemLabel>.Register(e => e.IngotCylinderType);
        /// <summary>
        /// 锭筒类型
        /// </summary>
        public string IngotCylinderType
        {
            get { return GetProperty(IngotCylinderTypeProperty); }
            set { SetProperty(IngotCylinderTypeProperty, value); }
        }

        [Label("锭筒重量")]
        public static readonly Property<decimal?> IngotCylinderWeightProperty = P<ItemLabel>.Register(e => e.IngotCylinderWeight);
        /// <summary>
        /// 锭筒重量
        /// </summary>
        public decimal? IngotCylinderWeight
        {
            get { return GetProperty(IngotCylinderWeightProperty); }
            set { SetProperty(IngotCylinderWeightProperty, value); }
        }

        [Label("隔板类型")]
        public static readonly Property<string> PartitionTypeProperty = P<ItemLabel>.Register(e => e.PartitionType);
        /// <summary>
        /// 隔板类型
        /// </summary>
        public string PartitionType
        {
            get { return GetProperty(PartitionTypeProperty); }
            set { SetProperty(PartitionTypeProperty, value); }
        }

        [Label("隔板重量")]
        public static readonly Property<decimal?> PartitionWeightProperty = P<ItemLabel>.Register(e => e.PartitionWeight);
        /// <summary>
        /// 隔板重量
        /// </summary>
        public decimal? PartitionWeight
        {
            get { return GetProperty(PartitionWeightProperty); }
            set { SetProperty(PartitionWeightProperty, value); }
        }

        [Label("缠绕膜重量")]
        public static readonly Property<decimal?> StretchFilmTypeWeightProperty = P<ItemLabel>.Register(e => e.StretchFilmTypeWeight);
        /// <summary>
        /// 缠绕膜重量
        /// </summary>
        public decimal? StretchFilmTypeWeight
        {
            get { return GetProperty(StretchFilmTypeWeightProperty); }
            set { SetProperty(StretchFilmTypeWeightProperty, value); }
        }

        /// <summary>
        /// InspectionResult is a nullable enum, so a label with no result is distinct from any
        /// result value. IsInspection is a separate bool.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<ItemLabel>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> HandleSchemeProperty = P<ItemLabel>.Register(e => e.HandleScheme);
        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? HandleScheme
        {
            get { return GetProperty(HandleSchemeProperty); }
            set { SetProperty(HandleSchemeProperty, value); }
        }

        /// <summary>
        /// ProductionUsagePlan reference with two views, ProductionSchemeCode and ProductionScheme,
        /// which read its Code and Name.
        /// </summary>
        [Label("生产使用方案")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<ItemLabel>.RegisterRefId(e => e.ProductionUsagePlanId, ReferenceType.Normal);
        public double? ProductionUsagePlanId
        {
            get { return GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty = P<ItemLabel>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        /// <summary>
        /// 生产使用方案
        /// </summary>
        public ProductionUsagePlan ProductionUsagePlan
        {
            get { return GetRefEntity(ProductionUsagePlanProperty); }
            set { SetRefEntity(ProductionUsagePlanProperty, value); }
        }

        [Label("生产使用方案编码")]
        public static readonly Property<string> ProductionSchemeCodeProperty = P<ItemLabel>.RegisterView<string>(e => e.ProductionSchemeCode, p => p.ProductionUsagePlan.Code);
        /// <summary>
        /// 生产使用方案编码
        /// </summary>
        public string ProductionSchemeCode
        {
            get { return GetProperty(ProductionSchemeCodeProperty); }
        }

        /// <summary>
        /// ProductionScheme has the same Label text as ProductionUsagePlanIdProperty, so the
        /// caption alone does not tell the two apart.
        /// </summary>
        [Label("生产使用方案")]
        public static readonly Property<string> ProductionSchemeProperty = P<ItemLabel>.RegisterView<string>(e => e.ProductionScheme, p => p.ProductionUsagePlan.Name);
        /// <summary>
        /// 生产使用方案
        /// </summary>
        public string ProductionScheme
        {
            get { return GetProperty(ProductionSchemeProperty); }
        }

        /// <summary>
        /// QualityGrade is a nullable QualityLevel enum, while QualityState is free text. Neither
        /// is derived from the other.
        /// </summary>
        [Label("质量等级")]
        public static readonly Property<QualityLevel?> QualityGradeProperty = P<ItemLabel>.Register(e => e.QualityGrade);
        /// <summary>
        /// 质量等级
        /// </summary>
        public QualityLevel? QualityGrade
        {
            get { return GetProperty(QualityGradeProperty); }
            set { SetProperty(QualityGradeProperty, value); }
        }

        [Label("质量状态")]
        public static readonly Property<string> QualityStateProperty = P<ItemLabel>.Register(e => e.QualityState);
        /// <summary>
        /// 质量状态
        /// </summary>
        public string QualityState
        {
            get { return GetProperty(QualityStateProperty); }
            set { SetProperty(QualityStateProperty, value); }
        }

        /// <summary>
        /// InspectionId is id-only, with no navigation property.
        /// </summary>
        [Label("检验人")]
        public static readonly IRefIdProperty InspectionIdProperty = P<ItemLabel>.RegisterRefId(e => e.InspectionId, ReferenceType.Normal);
        public double? InspectionId
        {
            get { return GetRefNullableId(InspectionIdProperty); }
            set { SetRefNullableId(InspectionIdProperty, value); }
        }

        [Label("检验日期")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<ItemLabel>.Register(e => e.InspectionDate);
        /// <summary>
        /// 检验日期
        /// </summary>
        public DateTime? InspectionDate
        {
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// DefectDescription is free text, independent of InspectionResult and QualityGrade.
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<ItemLabel>.Register(e => e.DefectDescription);
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// IsInspection is a non-nullable bool and IsCustomerBill a nullable one, so only the
        /// latter has an unset state.
        /// </summary>
        [Label("是否检验")]
        public static readonly Property<bool> IsInspectionProperty = P<ItemLabel>.Register(e => e.IsInspection);
        /// <summary>
        /// 是否检验
        /// </summary>
        public bool IsInspection
        {
            get { return GetProperty(IsInspectionProperty); }
            set { SetProperty(IsInspectionProperty, value); }
        }

        [Label("是否客户检验单")]
        public static readonly Property<bool?> IsCustomerBillProperty = P<ItemLabel>.Register(e => e.IsCustomerBill);
        /// <summary>
        /// 是否客户检验单
        /// </summary>
        public bool? IsCustomerBill
        {
            get { return GetProperty(IsCustomerBillProperty); }
            set { SetProperty(IsCustomerBillProperty, value); }
        }

        /// <summary>
        /// The return fields mirror the production ones. ReturnProcessId, ReturnMachineId and
        /// ReturnWorkOrderId each have a navigation property, and ReturnProcess also has a
        /// PrimaryName view.
        /// </summary>
        [Label("退料工序")]
        public static readonly IRefIdProperty ReturnProcessIdProperty = P<ItemLabel>.RegisterRefId(e => e.ReturnProcessId, ReferenceType.Normal);
        public double? ReturnProcessId
        {
            get { return GetRefNullableId(ReturnProcessIdProperty); }
            set { SetRefNullableId(ReturnProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ReturnProcessProperty = P<ItemLabel>.RegisterRef(e => e.ReturnProcess, ReturnProcessIdProperty);
        /// <summary>
        /// 退料工序
        /// </summary>
        public Process ReturnProcess
        {
            get { return GetRefEntity(ReturnProcessProperty); }
            set { SetRefEntity(ReturnProcessProperty, value); }
        }

        [Label("退料工序主名称")]
        public static readonly Property<ProcessNameEnum> RtnProcPrimaryNameViewProperty = P<ItemLabel>.RegisterView<ProcessNameEnum>(e => e.RtnProcPrimaryNameView, p => p.ReturnProcess.PrimaryName);
        /// <summary>
        /// 退料工序主名称
        /// </summary>
        public ProcessNameEnum RtnProcPrimaryNameView
        {
            get { return GetProperty(RtnProcPrimaryNameViewProperty); }
        }

        [Label("退料机台")]
        public static readonly IRefIdProperty ReturnMachineIdProperty = P<ItemLabel>.RegisterRefId(e => e.ReturnMachineId, ReferenceType.Normal);
        public double? ReturnMachineId
        {
            get { return GetRefNullableId(ReturnMachineIdProperty); }
            set { SetRefNullableId(ReturnMachineIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> ReturnMachineProperty = P<ItemLabel>.RegisterRef(e => e.ReturnMachine, ReturnMachineIdProperty);
        /// <summary>
        /// 退料机台
        /// </summary>
        public WipResource ReturnMachine
        {
            get { return GetRefEntity(ReturnMachineProperty); }
            set { SetRefEntity(ReturnMachineProperty, value); }
        }

        /// <summary>
        /// ReturnWorkOrderId is separate from WorkOrderId, so a label can keep its production work
        /// order and also carry a different return work order.
        /// </summary>
        [Label("退料工单")]
        public static readonly IRefIdProperty ReturnWorkOrderIdProperty = P<ItemLabel>.RegisterRefId(e => e.ReturnWorkOrderId, ReferenceType.Normal);
        public double? ReturnWorkOrderId
        {
            get { return GetRefNullableId(ReturnWorkOrderIdProperty); }
            set { SetRefNullableId(ReturnWorkOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<WorkOrder> ReturnWorkOrderProperty = P<ItemLabel>.RegisterRef(e => e.ReturnWorkOrder, ReturnWorkOrderIdProperty);
        /// <summary>
        /// 退料工单
        /// </summary>
        public WorkOrder ReturnWorkOrder
        {
            get { return GetRefEntity(ReturnWorkOrderProperty); }
            set { SetRefEntity(ReturnWorkOrderProperty, value); }
        }

        /// <summary>
        /// ReturnProdNoteNo is the text counterpart of ProductionNoteNo for the return.
        /// </summary>
        [Label("退料生产通知单号")]
        public static readonly Property<string> ReturnProdNoteNoProperty = P<ItemLabel>.Register(e => e.ReturnProdNoteNo);
        /// <summary>
        /// 退料生产通知单号
        /// </summary>
        public string ReturnProdNoteNo
        {
            get { return GetProperty(ReturnProdNoteNoProperty); }
            set { SetProperty(ReturnProdNoteNoProperty, value); }
        }

        /// <summary>
        /// Yes/no values use five types in this class: bool (IsReproduction), bool?
        /// (IsSerialNumber), YesNo (IsWhReturn), YesNo? (IsOpening) and string (IsOiling). Check
        /// each property's type before comparing it or assuming a default.
        /// </summary>
        [Label("是否仓库退回")]
        public static readonly Property<YesNo> IsWhReturnProperty = P<ItemLabel>.Register(e => e.IsWhReturn);
        /// <summary>
        /// 是否仓库退回
        /// </summary>
        public YesNo IsWhReturn
        {
            get { return GetProperty(IsWhReturnProperty); }
            set { SetProperty(IsWhReturnProperty, value); }
        }

        [Label("是否开包")]
        public static readonly Property<YesNo?> IsOpeningProperty = P<ItemLabel>.Register(e => e.IsOpening);
        /// <summary>
        /// 是否开包
        /// </summary>
        public YesNo? IsOpening
        {
            get { return GetProperty(IsOpeningProperty); }
            set { SetProperty(IsOpeningProperty, value); }
        }

        [Label("是否重造")]
        public static readonly Property<bool> IsReproductionProperty = P<ItemLabel>.Register(e => e.IsReproduction);
        /// <summary>
        /// 是否重造
        /// </summary>
        public bool IsReproduction
        {
            get { return GetProperty(IsReproductionProperty); }
            set { SetProperty(IsReproductionProperty, value); }
        }

        [Label("是否合卷")]
        public static readonly Property<bool> IsMergeVolumeProperty = P<ItemLabel>.Register(e => e.IsMergeVolume);
        /// <summary>
        /// 是否合卷
        /// </summary>
        public bool IsMergeVolume
        {
            get { return GetProperty(IsMergeVolumeProperty); }
            set { SetProperty(IsMergeVolumeProperty, value); }
        }

        [Label("是否加强水")]
        public static readonly Property<YesNo?> IsStrengthWaterProperty = P<ItemLabel>.Register(e => e.IsStrengthWater);
        /// <summary>
        /// 是否加强水
        /// </summary>
        public YesNo? IsStrengthWater
        {
            get { return GetProperty(IsStrengthWaterProperty); }
            set { SetProperty(IsStrengthWaterProperty, value); }
        }

        [Label("是否自动称重")]
        public static readonly Property<YesNo?> IsAutoWeightProperty = P<ItemLabel>.Register(e => e.IsAutoWeight);
        /// <summary>
        /// 是否自动称重
        /// </summary>
        public YesNo? IsAutoWeight
        {
            get { return GetProperty(IsAutoWeightProperty); }
            set { SetProperty(IsAutoWeightProperty, value); }
        }

        [Label("是否飞丝")]
        public static readonly Property<YesNo?> IsFlyerProperty = P<ItemLabel>.Register(e => e.IsFlyer);
        /// <summary>
        /// 是否飞丝
        /// </summary>
        public YesNo? IsFlyer
        {
            get { return GetProperty(IsFlyerProperty); }
            set { SetProperty(IsFlyerProperty, value); }
        }

        /// <summary>
        /// IsSprayWater is a bool, while the neighbouring IsStrengthWater is YesNo?. The two are
        /// not tied.
        /// </summary>
        [Label("是否喷水")]
        public static readonly Property<bool> IsSprayWaterProperty = P<ItemLabel>.Register(e => e.IsSprayWater);
        /// <summary>
        /// 是否喷水
        /// </summary>
        public bool IsSprayWater
        {
            get { return GetProperty(IsSprayWaterProperty); }
            set { SetProperty(IsSprayWaterProperty, value); }
        }

        /// <summary>
        /// IsOiling is typed as string despite its yes/no Label, so its values are whatever text
        /// callers store.
        /// </summary>
        [Label("是否上油")]
        public static readonly Property<string> IsOilingProperty = P<ItemLabel>.Register(e => e.IsOiling);
        /// <summary>
        /// 是否上油
        /// </summary>
        public string IsOiling
        {
            get { return GetProperty(IsOilingProperty); }
            set { SetProperty(IsOilingProperty, value); }
        }

        [Label("翻毯类型")]
        public static readonly Property<string> FlipCarpetTypeProperty = P<ItemLabel>.Register(e => e.FlipCarpetType);
        /// <summary>
        /// 翻毯类型
        /// </summary>
        public string FlipCarpetType
        {
            get { return GetProperty(FlipCarpetTypeProperty); }
            set { SetProperty(FlipCarpetTypeProperty, value); }
        }

        [Label("胶水类型")]
        public static readonly Property<string> GlueTypeProperty = P<ItemLabel>.Register(e => e.GlueType);
        /// <summary>
        /// 胶水类型
        /// </summary>
        public string GlueType
        {
            get { return GetProperty(GlueTypeProperty); }
            set { SetProperty(GlueTypeProperty, value); }
        }

        /// <summary>
        /// TwistDirection is a nullable enum, while FlipCarpetType and GlueType above are free
        /// strings.
        /// </summary>
        [Label("捻向")]
        public static readonly Property<TwistDirection?> TwistDirectionProperty = P<ItemLabel>.Register(e => e.TwistDirection);
        /// <summary>
        /// 捻向
        /// </summary>
        public TwistDirection? TwistDirection
        {
            get { return GetProperty(TwistDirectionProperty); }
            set { SetProperty(TwistDirectionProperty, value); }
        }

        /// <summary>
        /// SampleLabelType and SampleLabelNo are strings. The sample label is not a reference to
        /// another ItemLabel.
        /// </summary>
        [Label("样品标签类型")]
        public static readonly Property<string> SampleLabelTypeProperty = P<ItemLabel>.Register(e => e.SampleLabelType);
        /// <summary>
        /// 样品标签类型
        /// </summary>
        public string SampleLabelType
        {
            get { return GetProperty(SampleLabelTypeProperty); }
            set { SetProperty(SampleLabelTypeProperty, value); }
        }

        [Label("样品标签号")]
        public static readonly Property<string> SampleLabelNoProperty = P<ItemLabel>.Register(e => e.SampleLabelNo);
        /// <summary>
        /// 样品标签号
        /// </summary>
        public string SampleLabelNo
        {
            get { return GetProperty(SampleLabelNoProperty); }
            set { SetProperty(SampleLabelNoProperty, value); }
        }

        [Label("业务类型")]
        public static readonly Property<ItemLabelBusinessType?> BusinessTypeProperty = P<ItemLabel>.Register(e => e.BusinessType);
        /// <summary>
        /// 业务类型
        /// </summary>
        public ItemLabelBusinessType? BusinessType
        {
            get { return GetProperty(BusinessTypeProperty); }
            set { SetProperty(BusinessTypeProperty, value); }
        }

        /// <summary>
        /// Unlike BusinessType, InboundType cannot be null.
        /// </summary>
        [Label("入库类型")]
        public static readonly Property<InboundType> InboundTypeProperty = P<ItemLabel>.Register(e => e.InboundType);
        /// <summary>
        /// 入库类型
        /// </summary>
        public InboundType InboundType
        {
            get { return GetProperty(InboundTypeProperty); }
            set { SetProperty(InboundTypeProperty, value); }
        }

        [Label("库存类型")]
        public static readonly Property<ZennotiaInvType?> InvTypeProperty = P<ItemLabel>.Register(e => e.InvType);
        /// <summary>
        /// 库存类型
        /// </summary>
        public ZennotiaInvType? InvType
        {
            get { return GetProperty(InvTypeProperty); }
            set { SetProperty(InvTypeProperty, value); }
        }

        [Label("库存备注")]
        public static readonly Property<string> InvRemarkProperty = P<ItemLabel>.Register(e => e.InvRemark);
        /// <summary>
        /// 库存备注
        /// </summary>
        public string InvRemark
        {
            get { return GetProperty(InvRemarkProperty); }
            set { SetProperty(InvRemarkProperty, value); }
        }

        /// <summary>
        /// WeavingTypeNotMap is a normally registered property. ItemLabelConfig excludes only
        /// RequireQty and TransferData from column mapping, not this one.
        /// </summary>
        [Label("织造类型")]
        public static readonly Property<string> WeavingTypeNotMapProperty = P<ItemLabel>.Register(e => e.WeavingTypeNotMap);
        /// <summary>
        /// 织造类型
        /// </summary>
        public string WeavingTypeNotMap
        {
            get { return GetProperty(WeavingTypeNotMapProperty); }
            set { SetProperty(WeavingTypeNotMapProperty, value); }
        }

        /// <summary>
        /// AllocateFactory is an enum value, independent of FactoryId and FactoryName.
        /// </summary>
        [Label("分配工厂")]
        public static readonly Property<FactoryEnum?> AllocateFactoryProperty = P<ItemLabel>.Register(e => e.AllocateFactory);
        /// <summary>
        /// 分配工厂
        /// </summary>
        public FactoryEnum? AllocateFactory
        {
            get { return GetProperty(AllocateFactoryProperty); }
            set { SetProperty(AllocateFactoryProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ItemLabel>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Operator is a free string, not an employee reference.
        /// </summary>
        [Label("操作人")]
        public static readonly Property<string> OperatorProperty = P<ItemLabel>.Register(e => e.Operator);
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator
        {
            get { return GetProperty(OperatorProperty); }
            set { SetProperty(OperatorProperty, value); }
        }

        [Label("超市草规格")]
        public static readonly Property<string> SupermarketGrassProperty = P<ItemLabel>.Register(e => e.SupermarketGrass);
        /// <summary>
        /// 超市草规格
        /// </summary>
        public string SupermarketGrass
        {
            get { return GetProperty(SupermarketGrassProperty); }
            set { SetProperty(SupermarketGrassProperty, value); }
        }

        /// <summary>
        /// VolumeNoSortieId is the id form of the roll number whose text form is VolumeNoSortie.
        /// </summary>
        [Label("卷号")]
        public static readonly IRefIdProperty VolumeNoSortieIdProperty = P<ItemLabel>.RegisterRefId(e => e.VolumeNoSortieId, ReferenceType.Normal);
        public double? VolumeNoSortieId
        {
            get { return GetRefNullableId(VolumeNoSortieIdProperty); }
            set { SetRefNullableId(VolumeNoSortieIdProperty, value); }
        }

        /// <summary>
        /// ProcessCode is stored text set directly, not a view of Process.Code, so it can differ
        /// from the referenced process.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<ItemLabel>.Register(e => e.ProcessCode);
        /// <summary>
        /// 工序编码
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
            set { SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// InspectionType is non-nullable, so every label carries a value, in contrast to the
        /// nullable InspectionResult.
        /// </summary>
        [Label("检验类型")]
        public static readonly Property<InspectionType> InspectionTypeProperty = P<ItemLabel>.Register(e => e.InspectionType);
        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// Item code view. Together with ItemName and ProductType, it is one of three views over
        /// the Item reference.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemLabel>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("所属工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<ItemLabel>.RegisterView<string>(e => e.FactoryName, p => p.Factory.Name);
        /// <summary>
        /// 所属工厂名称
        /// </summary>
        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
        }

        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<ItemLabel>.RegisterView<string>(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// 库位编码
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// Setting RequireQty changes only the loaded entity. It is not part of what is written to
        /// ITEM_LABEL.
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal?> RequireQtyProperty = P<ItemLabel>.Register(e => e.RequireQty);
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal? RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        /// TransferData has no Label attribute and no column, because of DontMapColumn in
        /// ItemLabelConfig. SetTransferData fills it with Json.NET output: an object with A = 1
        /// becomes {"A":1}, and a null argument becomes the text null.
        /// </summary>
        public static readonly Property<string> TransferDataProperty = P<ItemLabel>.Register(e => e.TransferData);
        /// <summary>
        /// 对接传递数据（Json，不存库）
        /// </summary>
        public string TransferData
        {
            get { return GetProperty(TransferDataProperty); }
            set { SetProperty(TransferDataProperty, value); }
        }

        /// <summary>
        /// 设置对接传递数据
        /// </summary>
        public void SetTransferData(object data) => TransferData = Newtonsoft.Json.JsonConvert.SerializeObject(data);

        #endregion

        /// <summary>
        /// PropertyValueList is read through GetLazyList and has no setter, so callers work with
        /// the list object it returns.
        /// </summary>
        public static readonly ListProperty<EntityList<LabelPropertyValue>> PropertyValueListProperty = P<ItemLabel>.RegisterList(e => e.PropertyValueList);
        /// <summary>
        /// 标签属性值
        /// </summary>
        public EntityList<LabelPropertyValue> PropertyValueList
        {
            get { return GetLazyList(PropertyValueListProperty); }
        }
    }

    /// <summary>
    /// 物料标签查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("物料标签查询")]
    public class ItemLabelCriteria : Criteria<ItemLabel>
    {
        /// <summary>
        /// These properties are the filter inputs for Fetch. String criteria apply only when
        /// non-empty and typed ones only when they hold a value, so a blank criteria object lists
        /// every label, sorted and paged.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> LabelProperty = P<ItemLabelCriteria>.Register(e => e.Label);
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// Matched by substring on WorkOrder.No through a join, so W01 also finds W010 and AW01.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ItemLabelCriteria>.Register(e => e.WorkOrderNo);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        [Label("ERP工单号")]
        public static readonly Property<string> ErpWorkOrderNoProperty = P<ItemLabelCriteria>.Register(e => e.ErpWorkOrderNo);
        public string ErpWorkOrderNo
        {
            get { return GetProperty(ErpWorkOrderNoProperty); }
            set { SetProperty(ErpWorkOrderNoProperty, value); }
        }

        [Label("ERP工单行号")]
        public static readonly Property<string> ErpWorkOrderLineNoProperty = P<ItemLabelCriteria>.Register(e => e.ErpWorkOrderLineNo);
        public string ErpWorkOrderLineNo
        {
            get { return GetProperty(ErpWorkOrderLineNoProperty); }
            set { SetProperty(ErpWorkOrderLineNoProperty, value); }
        }

        /// <summary>
        /// ItemId here is a plain double?, matched exactly against ItemLabel.ItemId.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<ItemLabelCriteria>.Register(e => e.ItemId);
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemLabelCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Nullable so that null means no filter. Setting Created (0) filters to Created labels
        /// only, which differs from leaving it null.
        /// </summary>
        [Label("标签物料类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<ItemLabelCriteria>.Register(e => e.ItemType);
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        [Label("物料标签状态")]
        public static readonly Property<LabelStatus?> LabelStatusProperty = P<ItemLabelCriteria>.Register(e => e.LabelStatus);
        public LabelStatus? LabelStatus
        {
            get { return GetProperty(LabelStatusProperty); }
            set { SetProperty(LabelStatusProperty, value); }
        }

        [Label("标签类型")]
        public static readonly Property<LabelSource?> SourceTypeProperty = P<ItemLabelCriteria>.Register(e => e.SourceType);
        public LabelSource? SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ItemLabelCriteria>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// CreateDate is a DateRange, and Fetch applies each bound only when that bound has a
        /// value.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ItemLabelCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 按已填的条件查询物料标签（标签号、物料名称、工单号模糊匹配），按分页与排序返回
        /// </summary>
        protected override EntityList Fetch()
        {
            // Starts from DB.Query<ItemLabel>(). Each following if adds one condition, so all of
            // the set criteria must hold together.
            var query = DB.Query<ItemLabel>();
            // Substring match on the label number. A null or empty Label adds no condition.
            if (!this.Label.IsNullOrEmpty())
                query.Where(p => p.Label.Contains(this.Label));
            if (this.ItemId.HasValue)
                query.Where(p => p.ItemId == this.ItemId.Value);
            // Item is left-joined under the alias item only when ItemName is set, then filtered by
            // name substring. Leaving ItemName empty avoids the join.
            if (!this.ItemName.IsNullOrEmpty())
                query.LeftJoin<Item>("item", (l, item) => l.ItemId == item.Id).Where<Item>((l, item) => item.Name.Contains(this.ItemName));
            // Same pattern for the work order: WorkOrder is joined as wo on WorkOrderId and
            // filtered by a No substring.
            if (!this.WorkOrderNo.IsNullOrEmpty())
                query.LeftJoin<WorkOrder>("wo", (l, wo) => l.WorkOrderId == wo.Id).Where<WorkOrder>((l, wo) => wo.No.Contains(this.WorkOrderNo));
            if (this.ItemType.HasValue)
                query.Where(p => p.ItemType == this.ItemType.Value);
            if (this.LabelStatus.HasValue)
                query.Where(p => p.LabelStatus == this.LabelStatus.Value);
            if (this.SourceType.HasValue)
                query.Where(p => p.SourceType == this.SourceType.Value);
            if (!this.ProductBatch.IsNullOrEmpty())
                query.Where(p => p.ProductBatch.Contains(this.ProductBatch));
            // Both bounds are inclusive and independent. BeginValue alone gives CreateDate >=
            // begin, and EndValue alone gives CreateDate <= end. If EndValue is a date at
            // midnight, labels created later that day fall outside.
            if (this.CreateDate != null && this.CreateDate.BeginValue.HasValue)
                query.Where(p => p.CreateDate >= this.CreateDate.BeginValue.Value);
            if (this.CreateDate != null && this.CreateDate.EndValue.HasValue)
                query.Where(p => p.CreateDate <= this.CreateDate.EndValue.Value);
            // Ordering comes from OrderInfoList and is applied before paging, so page contents
            // follow the requested sort.
            query.OrderBy(this.OrderInfoList);
            // Paging and eager loading of view properties are applied in one call, so returned
            // labels carry ItemName, WorkOrderNo and the other views.
            return query.ToList(this.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }

    /// <summary>
    /// 物料标签状态
    /// </summary>
    public enum LabelStatus
    {
        /// <summary>
        /// Created is 0, so default(LabelStatus) is Created.
        /// </summary>
        [Label("已创建")]
        Created = 0,
        /// <summary>
        /// Normal shares the value 1 with Usable and Effect. A stored 1 equals all three, and
        /// Enum.ToString may show any one of these names.
        /// </summary>
        [Label("正常")]
        Normal = 1,
        /// <summary>可用（同正常）</summary>
        Usable = 1,
        /// <summary>有效（同正常）</summary>
        Effect = 1,
        /// <summary>
        /// From Received onward the values run consecutively from 2 to 17. Give any new member its
        /// own explicit value so that stored numbers keep their meaning.
        /// </summary>
        [Label("已接收")]
        Received = 2,
        [Label("接收入库")]
        ReceiveIn = 3,
        [Label("已入库")]
        InventoryIn = 4,
        /// <summary>
        /// OnStock is another name for 4 (InventoryIn) and has no Label of its own.
        /// </summary>
        OnStock = 4,
        [Label("已装箱")]
        Packed = 5,
        [Label("已分配")]
        Allocated = 6,
        [Label("已使用")]
        Used = 7,
        [Label("已消耗")]
        Consume = 8,
        [Label("作业完成")]
        OperateFinished = 9,
        [Label("已拆分")]
        Splited = 10,
        [Label("已退回")]
        Withdrawal = 11,
        [Label("已退料")]
        Return = 12,
        [Label("已报废")]
        Scrapped = 13,
        [Label("已作废")]
        Invalid = 14,
        /// <summary>
        /// Cancel and Canceled are both 15.
        /// </summary>
        [Label("已取消")]
        Cancel = 15,
        /// <summary>已取消（同 Cancel）</summary>
        Canceled = 15,
        [Label("已签收发货")]
        SignDeliver = 16,
        [Label("调拨")]
        DB = 17,
    }

    /// <summary>
    /// 标签来源类型
    /// </summary>
    public enum LabelSource
    {
        /// <summary>
        /// LabelSource values run from 0 to 2 with no aliases. OriginCreate is the default value 0.
        /// </summary>
        [Label("原始创建")]
        OriginCreate = 0,
        [Label("作业生成")]
        Operation = 1,
        [Label("平台")]
        Plat = 2,
    }

    internal class ItemLabelConfig : EntityConfig<ItemLabel>
    {
        protected override void ConfigMeta()
        {
            // Maps ItemLabel to ITEM_LABEL. This also covers the properties declared in the
            // Reporting part, since both parts make up the same class.
            Meta.MapTable("ITEM_LABEL").MapAllProperties();
            // 装箱关系、出入库序列号只存Id，不建外键
            Meta.Property(ItemLabel.RelationIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(ItemLabel.StockOrderSnIdProperty).ColumnMeta.IgnoreFK();
            // Specification gets a column length of 200, so longer text does not fit the column.
            Meta.Property(ItemLabel.SpecificationProperty).ColumnMeta.HasLength(200);
            // Indexes Label, the DisplayMember and the main lookup key.
            Meta.Property(ItemLabel.LabelProperty).ColumnMeta.HasIndex();
            // 需求数量只在标签查询时由工单BOM填写，不存库
            Meta.Property(ItemLabel.RequireQtyProperty).DontMapColumn();
            // TransferData, like RequireQty, is excluded from mapping, so a value set through
            // SetTransferData is not stored in ITEM_LABEL.
            Meta.Property(ItemLabel.TransferDataProperty).DontMapColumn();
            // Phantoms are enabled here, as for TurnoverBox and TurnoverBoxModel.
            Meta.EnablePhantoms();
        }
    }
}
