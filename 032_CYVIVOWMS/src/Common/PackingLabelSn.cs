/*
 * Stores one serial-number record as a persisted root entity: the serial, its state, the packing
 * label it belongs to, an optional warehouse and storage location, the item, and owner, project
 * and task codes. Each value pairs a static registration with an instance accessor, and the
 * accessor reads and writes only through that registration. Reference links pair an id
 * registration with an entity registration built on that id. Most of the read-only values are view
 * registrations that follow a path from this row into PackingLabel, Warehouse, StorageLocation or
 * Item, so they show the linked row's data rather than anything stored here. The
 * ConditionQueryType attribute names PackingLabelSnCriteria as the query type for this entity.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Security.Principal;
using CYVIVO.ManagedProperty;
using P = System.Linq.Expressions.Expression;
using Cyvivo = CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.Packages;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 序列号表。单序列条码或增加的序列号记录成ERP系统需要的序列号
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PackingLabelSnCriteria))]
    [Label("序列号状态表")]
    public partial class PackingLabelSn : DataEntity
    {
        /// <summary>
        /// A new instance gets "*" in StorerCode, ProjectNo and TaskNo, so these three codes start
        /// as "*" instead of null unless the caller overwrites them after construction.
        /// </summary>
        public PackingLabelSn()
        {
            // The defaults go through the ordinary property setters, so they are assigned values
            // on the instance, exactly as if a caller had set them, not defaults declared on the
            // registrations.
            StorerCode = "*";
            ProjectNo = "*";
            TaskNo = "*";
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        [NotDuplicate]
        public static readonly Property<string> SnProperty = P<PackingLabelSn>.Register(e => e.Sn);
        /// <summary>
        /// The registration carries NotDuplicate, but the getter and setter do no checking
        /// themselves, so any uniqueness rule on the serial is applied outside this accessor.
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 序列号状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<SNState> SNStateProperty = P<PackingLabelSn>.Register(e => e.SNState);
        /// <summary>
        /// SNState is stored on this row and is separate from OnhandState below; neither setter
        /// touches the other, so code that changes one state must set the other itself if both
        /// should move.
        /// </summary>
        public SNState SNState
        {
            get { return GetProperty(SNStateProperty); }
            set { SetProperty(SNStateProperty, value); }
        }

        /// <summary>
        /// 装载序列号TP标签
        /// </summary>
        [Label("标签条码")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<PackingLabelSn>.RegisterRefId<double>(e => e.PackingLabelId, ReferenceType.Default);
        /// <summary>
        /// The label id is read and written with GetRefId/SetRefId and typed as a plain double,
        /// unlike the warehouse and location ids, which use the nullable helpers; every view
        /// property below whose path starts with PackingLabel resolves through this id.
        /// </summary>
        public double PackingLabelId
        {
            get { return GetRefId(PackingLabelIdProperty); }
            set { SetRefId(PackingLabelIdProperty, value); }
        }
        public static readonly RefEntityProperty<PackingLabelEx> PackingLabelProperty = P<PackingLabelSn>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
        /// <summary>
        /// The entity side is registered against PackingLabelIdProperty, so this property and
        /// PackingLabelId describe the same link, typed as PackingLabelEx.
        /// </summary>
        public PackingLabelEx PackingLabel
        {
            get { return GetRefEntity(PackingLabelProperty); }
            set { SetRefEntity(PackingLabelProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<PackingLabelSn>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Default);
        /// <summary>
        /// Registered with RegisterRefId&lt;double&gt; like the label id, but accessed through
        /// GetRefNullableId/SetRefNullableId, so it surfaces as double? and null means no warehouse
        /// is linked; WarehouseCode and WarehouseName read through this link.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<PackingLabelSn>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Entity side of the WarehouseId link, registered against WarehouseIdProperty.
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<PackingLabelSn>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Default);
        /// <summary>
        /// Nullable in the same way as WarehouseId; ErpWarehouseCode, ErpWarehouseName,
        /// StorageLocationCode, StorageLocationName, IsAllowManualGrounding and AreaId all read
        /// through this link.
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<PackingLabelSn>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// Entity side of the StorageLocationId link, registered against StorageLocationIdProperty.
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// LPN
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<PackingLabelSn>.Register(e => e.Lpn);
        /// <summary>
        /// Stored directly on this row as a string; it has no reference registration and no tie to
        /// the label's fields.
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<PackingLabelSn>.Register(e => e.Remark);
        /// <summary>
        /// Stored on this row; it is distinct from LotAtt07 further down, which is also described
        /// as a remark but is read from the linked label.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<PackingLabelSn>.Register(e => e.StorerCode);
        /// <summary>
        /// Starts as "*" from the constructor; a caller that never sets it saves "*" for this
        /// record.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ProjectNoProperty = P<PackingLabelSn>.Register(e => e.ProjectNo);
        /// <summary>
        /// Starts as "*" from the constructor, in the same way as StorerCode and TaskNo.
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<PackingLabelSn>.Register(e => e.TaskNo);
        /// <summary>
        /// Starts as "*" from the constructor; stored as a plain string with no lookup registered.
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingLabelSn>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Default);
        /// <summary>
        /// The item id uses the non-nullable GetRefId/SetRefId pair, like PackingLabelId; ItemCode,
        /// ItemName, ItemSpecificationModel, ItemUnitName, ItemSourceType and ItemManagerName all
        /// resolve through this link.
        /// </summary>
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingLabelSn>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Entity side of the ItemId link, registered against ItemIdProperty.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PackingLabelSn>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Stored on this row rather than read from the label or the item, so it can differ from
        /// both.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Carries the same label text as ItemExtProp, so the two cannot be told apart by label;
        /// they are stored separately and nothing here keeps them in step.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PackingLabelSn>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 序列号出库时间
        /// </summary>
        [Label("出库时间")]
        public static readonly Property<DateTime?> OutStorageDateProperty = P<PackingLabelSn>.Register(e => e.OutStorageDate);
        /// <summary>
        /// Nullable and stored on this row; nothing in this class assigns it, so it stays null
        /// until a caller sets it.
        /// </summary>
        public DateTime? OutStorageDate
        {
            get { return GetProperty(OutStorageDateProperty); }
            set { SetProperty(OutStorageDateProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<PackingLabelSn>.Register(e => e.OnhandState);
        /// <summary>
        /// Stored on this row, not derived from the label or any linked stock record.
        /// </summary>
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<CYVIVO.ZENNOTIA.BaseData.Enums.LabelProcessMode?> HandleSchemeProperty = P<PackingLabelSn>.Register(e => e.HandleScheme);
        /// <summary>
        /// Nullable enum stored on this row; null means no handling scheme has been assigned.
        /// </summary>
        public CYVIVO.ZENNOTIA.BaseData.Enums.LabelProcessMode? HandleScheme
        {
            get { return GetProperty(HandleSchemeProperty); }
            set { SetProperty(HandleSchemeProperty, value); }
        }

        /// <summary>
        /// 修正标识
        /// </summary>
        [Label("修正记录")]
        public static readonly Property<string> RepairMarkProperty = P<PackingLabelSn>.Register(e => e.RepairMark);
        /// <summary>
        /// Stored as a free string; no format or allowed values are enforced by this accessor.
        /// </summary>
        public string RepairMark
        {
            get { return GetProperty(RepairMarkProperty); }

            set { SetProperty(RepairMarkProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> FKHProperty = P<PackingLabelSn>.Register(e => e.FKH);
        /// <summary>
        /// Stored on this row as a plain string; no reference or lookup registration exists for it.
        /// </summary>
        public string FKH
        {
            get { return GetProperty(FKHProperty); }
            set { SetProperty(FKHProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackingLabelPackageNoProperty = P<PackingLabelSn>.RegisterView(e => e.PackingLabelPackageNo, p => p.PackingLabel.PackageNo);
        /// <summary>
        /// First of the view properties: RegisterView with a path through PackingLabel, getter
        /// only, so the value comes from the linked label and changes only when the label changes.
        /// </summary>
        public string PackingLabelPackageNo
        {
            get { return GetProperty(PackingLabelPackageNoProperty); }
        }

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> PackingLabelNoProperty = P<PackingLabelSn>.RegisterView(e => e.PackingLabelNo, p => p.PackingLabel.No);
        /// <summary>
        /// Reads the linked label's No through the PackingLabel link.
        /// </summary>
        public string PackingLabelNo
        {
            get { return GetProperty(PackingLabelNoProperty); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> PackingTypeNameProperty = P<PackingLabelSn>.RegisterView(e => e.PackingTypeName, p => p.PackingLabel.PackingType.Name);
        /// <summary>
        /// Two hops: the label's PackingType, then its Name.
        /// </summary>
        public string PackingTypeName
        {
            get { return GetProperty(PackingTypeNameProperty); }
        }

        /// <summary>
        /// 物料包装规则
        /// </summary>
        [Label("物料包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PackingLabelSn>.RegisterView(e => e.ItemPackageRuleCode, p => p.PackingLabel.ItemPackageRule.Code);
        /// <summary>
        /// The rule comes from the label's ItemPackageRule, not from the Item link, so two serials
        /// of one item can show different rules if their labels differ.
        /// </summary>
        public string ItemPackageRuleCode { get { return GetProperty(ItemPackageRuleCodeProperty); } }

        /// <summary>
        /// 物料包装规则名称
        /// </summary>
        [Label("物料包装规则名称")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<PackingLabelSn>.RegisterView(e => e.ItemPackageRuleName, p => p.PackingLabel.ItemPackageRule.Name);
        /// <summary>
        /// Same two-hop path as ItemPackageRuleCode, ending in the rule's Name.
        /// </summary>
        public string ItemPackageRuleName { get { return GetProperty(ItemPackageRuleNameProperty); } }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<Decimal> QtyProperty = P<PackingLabelSn>.RegisterView(e => e.Qty, p => p.PackingLabel.Qty);
        /// <summary>
        /// Registered as a view of the label's Qty, so every serial on one label shows the label
        /// total: ten serial rows on a label with Qty 10 each read 10, and summing Qty over them
        /// gives 100, not 10. Unlike most views here, it also exposes a setter that calls
        /// SetProperty on the same registration.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 是否报废
        /// </summary>
        [Label("是否报废")]
        public static readonly Property<bool> IsScrappedProperty = P<PackingLabelSn>.RegisterView(e => e.IsScrapped, p => p.PackingLabel.IsScrapped);
        /// <summary>
        /// Read from the label, so all serials sharing one label report the same scrapped flag.
        /// </summary>
        public bool IsScrapped
        {
            get { return GetProperty(IsScrappedProperty); }
        }

        /// <summary>
        /// View of the label's ColorMasterBatch; getter only.
        /// </summary>
        [Label("色母批次")]
        public static readonly Property<string> ColorMasterBatchProperty = P<PackingLabelSn>.RegisterView(e => e.ColorMasterBatch, p => p.PackingLabel.ColorMasterBatch);
        /// <summary>
        /// 色母批次
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
        }

        /// <summary>
        /// View of the label's ColorAddedValue; getter only.
        /// </summary>
        [Label("色母添加值")]
        public static readonly Property<string> ColorAddedValueProperty = P<PackingLabelSn>.RegisterView(e => e.ColorAddedValue, p => p.PackingLabel.ColorAddedValue);
        /// <summary>
        /// 色母添加值
        /// </summary>
        public string ColorAddedValue
        {
            get { return GetProperty(ColorAddedValueProperty); }
        }

        /// <summary>
        /// View of the label's VolumeNoSortie; getter only.
        /// </summary>
        [Label("出库卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<PackingLabelSn>.RegisterView(e => e.VolumeNoSortie, p => p.PackingLabel.VolumeNoSortie);
        /// <summary>
        /// 出库卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
        }

        /// <summary>
        /// 物料批次号
        /// </summary>
        [Label("物料批次号")]
        public static readonly Property<string> LotProperty = P<PackingLabelSn>.RegisterView(e => e.Lot, p => p.PackingLabel.Lot);
        /// <summary>
        /// The lot is the label's, so every serial linked to one label shows the same lot.
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<PackingLabelSn>.RegisterView(e => e.ProductionDate, p => p.PackingLabel.ProductionDate);
        /// <summary>
        /// View of the label's ProductionDate, nullable as on the label.
        /// </summary>
        public DateTime? ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> InvalidDateProperty = P<PackingLabelSn>.RegisterView(e => e.InvalidDate, p => p.PackingLabel.InvalidDate);
        /// <summary>
        /// View of the label's InvalidDate, nullable as on the label.
        /// </summary>
        public DateTime? InvalidDate
        {
            get { return GetProperty(InvalidDateProperty); }
        }

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty = P<PackingLabelSn>.RegisterView(e => e.CollectDate, p => p.PackingLabel.CollectTime);
        /// <summary>
        /// The path reads CollectTime on the label, so searching the label for CollectDate will not
        /// find the source field.
        /// </summary>
        public DateTime? CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PackingLabelSn>.RegisterView(e => e.ProductBatch, p => p.PackingLabel.ProductBatch);
        /// <summary>
        /// View of the label's ProductBatch; getter only.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<PackingLabelSn>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// Reads Code through the nullable Warehouse link.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<PackingLabelSn>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        /// <summary>
        /// Reads Name through the nullable Warehouse link.
        /// </summary>
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// ERP子库代码
        /// </summary>
        [Label("ERP子库代码")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<PackingLabelSn>.RegisterView(e => e.ErpWarehouseCode, p => p.StorageLocation.ErpWarehouse.Code);
        /// <summary>
        /// Two hops through StorageLocation.ErpWarehouse, not through Warehouse, so this value
        /// depends on StorageLocationId alone.
        /// </summary>
        public string ErpWarehouseCode
        {
            get { return GetProperty(ErpWarehouseCodeProperty); }
        }

        /// <summary>
        /// ERP子库名称
        /// </summary>
        [Label("ERP子库名称")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<PackingLabelSn>.RegisterView(e => e.ErpWarehouseName, p => p.StorageLocation.ErpWarehouse.Name);
        /// <summary>
        /// Same path as ErpWarehouseCode, ending in the ERP warehouse's Name.
        /// </summary>
        public string ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
        }
        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> StorageLocationCodeProperty = P<PackingLabelSn>.RegisterView(e => e.StorageLocationCode, p => p.StorageLocation.Code);
        /// <summary>
        /// Reads Code through the nullable StorageLocation link.
        /// </summary>
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        /// <summary>
        /// 库位名称
        /// </summary>
        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty = P<PackingLabelSn>.RegisterView(e => e.StorageLocationName, p => p.StorageLocation.Name);
        /// <summary>
        /// Reads Name through the nullable StorageLocation link.
        /// </summary>
        public string StorageLocationName
        {
            get { return GetProperty(StorageLocationNameProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Reads Code through the Item link.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelSn>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Reads Name through the Item link.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<PackingLabelSn>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Reads SpecificationModel through the Item link.
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 主单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<PackingLabelSn>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Two hops: the item's Unit, then its Name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 包装类型
        /// </summary>
        [Label("包装类型")]
        public static readonly Property<PackageUnitType> PackageUnitTypeProperty = P<PackingLabelSn>.RegisterView(e => e.PackageUnitType, p => p.PackingLabel.PackingType.PackageUnitType);
        /// <summary>
        /// Same path as PackingTypeName through the label's PackingType, ending in PackageUnitType
        /// instead of Name.
        /// </summary>
        public PackageUnitType PackageUnitType
        {
            get { return GetProperty(PackageUnitTypeProperty); }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingLabelSn>.RegisterView(e => e.AsnNo, p => p.PackingLabel.AsnNo);
        /// <summary>
        /// View of the label's AsnNo; getter only.
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }

        /// <summary>
        /// 明细行号
        /// </summary>
        [Label("明细行号")]
        public static readonly Property<string> DetailLineNoProperty = P<PackingLabelSn>.RegisterView(e => e.DetailLineNo, p => p.PackingLabel.SourceData);
        /// <summary>
        /// The path reads the label's SourceData, so the value is whatever the label stores there,
        /// not a field named for a line number.
        /// </summary>
        public string DetailLineNo
        {
            get { return GetProperty(DetailLineNoProperty); }
        }

        /// <summary>
        ///复检次数
        /// </summary>
        [Label("复检次数")]
        public static readonly Property<decimal?> LotAtt05Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt05, p => p.PackingLabel.LotAtt05);
        /// <summary>
        /// Nullable decimal read from the label's LotAtt05.
        /// </summary>
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
        }

        /// <summary>
        /// 批次属性06
        /// </summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt06, p => p.PackingLabel.LotAtt06);
        /// <summary>
        /// View of the label's LotAtt06 string.
        /// </summary>
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
        }

        /// <summary>
        ///  备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> LotAtt07Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt07, p => p.PackingLabel.LotAtt07);
        /// <summary>
        /// View of the label's LotAtt07; this is not the Remark stored on this row.
        /// </summary>
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
        }

        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt08, p => p.PackingLabel.LotAtt08);
        /// <summary>
        /// View of the label's LotAtt08 string.
        /// </summary>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
        }

        /// <summary>
        /// 批次属性09
        /// </summary>
        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt09, p => p.PackingLabel.LotAtt09);
        /// <summary>
        /// View of the label's LotAtt09 string.
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
        }

        /// <summary>
        /// 批次属性10
        /// </summary>
        [Label("批次属性10")]
        public static readonly Property<string> LotAtt10Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt10, p => p.PackingLabel.LotAtt10);
        /// <summary>
        /// View of the label's LotAtt10 string.
        /// </summary>
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
        }

        /// <summary>
        /// 批次属性11
        /// </summary>
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt11, p => p.PackingLabel.LotAtt11);
        /// <summary>
        /// View of the label's LotAtt11 string.
        /// </summary>
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
        }

        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<PackingLabelSn>.RegisterView(e => e.LotAtt12, p => p.PackingLabel.LotAtt12);
        /// <summary>
        /// LotAtt12 is the only lot attribute here typed as a nullable date; it is read from the
        /// label.
        /// </summary>
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
        }

        /// <summary>
        /// 是否打印
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<bool> IsPrintProperty = P<PackingLabelSn>.RegisterView(e => e.IsPrint, p => p.PackingLabel.IsPrinted);
        /// <summary>
        /// The path reads IsPrinted on the label; the name differs here.
        /// </summary>
        public bool IsPrint
        {
            get { return GetProperty(IsPrintProperty); }
        }

        /// <summary>
        /// 打印次数
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<Int32> PrintCountProperty = P<PackingLabelSn>.RegisterView(e => e.PrintCount, p => p.PackingLabel.PrintTimes);
        /// <summary>
        /// The path reads PrintTimes on the label, so the count is per label and every serial on
        /// that label reports the same number.
        /// </summary>
        public int PrintCount
        {
            get { return GetProperty(PrintCountProperty); }
        }

        /// <summary>
        /// 是否序列
        /// </summary>
        [Label("是否序列")]
        public static readonly Property<Boolean> IsSequenceProperty = P<PackingLabelSn>.RegisterView(e => e.IsSequence, p => p.PackingLabel.IsSequence);
        /// <summary>
        /// View of the label's IsSequence flag.
        /// </summary>
        public bool IsSequence
        {
            get { return GetProperty(IsSequenceProperty); }
        }

        /// <summary>
        /// 数量SET
        /// </summary>
        [Label("数量SET")]
        public static readonly Property<Int32> SetQtyProperty = P<PackingLabelSn>.RegisterView(e => e.SetQty, p => p.PackingLabel.SetQty);
        /// <summary>
        /// View of the label's SetQty; int, getter only.
        /// </summary>
        public int SetQty
        {
            get { return GetProperty(SetQtyProperty); }
        }

        /// <summary>
        /// 叉板数
        /// </summary>
        [Label("叉板数")]
        public static readonly Property<Int32> XPlateQtyProperty = P<PackingLabelSn>.RegisterView(e => e.XPlateQty, p => p.PackingLabel.XPlateQty);
        /// <summary>
        /// View of the label's XPlateQty; int, getter only.
        /// </summary>
        public int XPlateQty
        {
            get { return GetProperty(XPlateQtyProperty); }
        }

        /// <summary>
        /// 是否允许人工上架
        /// </summary>
        [Label("是否允许人工上架")]
        public static readonly Property<bool?> IsAllowManualGroundingProperty = P<PackingLabelSn>.RegisterView(e => e.IsAllowManualGrounding, p => p.StorageLocation.Area.IsAllowManualGrounding);
        /// <summary>
        /// Two hops through StorageLocation.Area; typed bool?, so callers must handle null rather
        /// than treat the value as a plain bool.
        /// </summary>
        public bool? IsAllowManualGrounding	
        {
            get { return GetProperty(IsAllowManualGroundingProperty); }
        }

        /// <summary>
        /// Reads the location's own AreaId field instead of a path into Area, unlike
        /// IsAllowManualGrounding.
        /// </summary>
        [Label("库区ID")]
        public static readonly Property<double> AreaIdProperty = P<PackingLabelSn>.RegisterView(e => e.AreaId, p => p.StorageLocation.AreaId);
        public double AreaId
        {
            get { return GetProperty(AreaIdProperty); }
        }

        /// <summary>
        /// Nullable enum read through the Item link.
        /// </summary>
        [Label("物料来源类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<PackingLabelSn>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        public ItemSourceType? ItemSourceType
        { get { return GetProperty(ItemSourceTypeProperty); } }


        /// <summary>
        /// Two hops: the item's ItemManager, then its Name.
        /// </summary>
        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<PackingLabelSn>.RegisterView(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        public string ItemManagerName
        { get { return GetProperty(ItemManagerNameProperty); } }

        /// <summary>
        /// Shares its label text with ItemPackageRuleCode; this one is the label's
        /// ItemPackageRuleId, nullable.
        /// </summary>
        [Label("物料包装规则")]
        public static readonly Property<double?> ItemPackageRuleIdProperty = P<PackingLabelSn>.RegisterView(e => e.ItemPackageRuleId, p => p.PackingLabel.ItemPackageRuleId);
        public double? ItemPackageRuleId
        { get { return GetProperty(ItemPackageRuleIdProperty); } }

        /// <summary>
        /// The label's PackingTypeId, nullable; the matching name is PackingTypeName.
        /// </summary>
        [Label("包装单位")]
        public static readonly Property<double?> PackingTypeIdProperty = P<PackingLabelSn>.RegisterView(e => e.PackingTypeId, p => p.PackingLabel.PackingTypeId);
        public double? PackingTypeId
        { get { return GetProperty(PackingTypeIdProperty); } }

        /// <summary>
        /// 序列号备注
        /// </summary>
        [Label("序列号备注")]
        public static readonly Property<string> FSerialNoteProperty = P<PackingLabelSn>.RegisterView(e => e.FSerialNote, p => p.PackingLabel.FSerialNote);
        /// <summary>
        /// Read from the label's FSerialNote, so every serial on that label shows the same note.
        /// </summary>
        public string FSerialNote
        {
            get { return GetProperty(FSerialNoteProperty); }
        }

        /// <summary>
        /// 根节点Id
        /// </summary>
        [Label("根节点Id")]
        public static readonly Property<double> RootIdProperty = P<PackingLabelSn>.RegisterView(e => e.RootId, p => p.PackingLabel.RootId);
        /// <summary>
        /// View of the label's RootId; like Qty, it also has a setter that writes through
        /// SetProperty on the view registration.
        /// </summary>
        public double RootId
        {
            get { return GetProperty(RootIdProperty); }
            set { SetProperty(RootIdProperty, value); }
        }

        /// <summary>
        ///托码
        /// </summary>
        [Label("托码")]
        public static readonly Property<string> PalletCodeProperty = P<PackingLabelSn>.Register(e => e.PalletCode);
        /// <summary>
        /// Registered with Register rather than as a view, so the pallet code is stored on this row
        /// and can differ from anything on the label.
        /// </summary>
        public string PalletCode
        {
            get { return GetProperty(PalletCodeProperty); }
            set { SetProperty(PalletCodeProperty, value); }
        }
    }
}
