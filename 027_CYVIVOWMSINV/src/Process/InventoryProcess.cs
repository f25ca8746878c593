/*
 * Defines the inventory processing order as a persisted root entity and maps it to the INV_PROCESS
 * table. Each scalar field is a registered managed property that is read and written through
 * GetProperty and SetProperty. Each reference is a pair of an id property and an entity property,
 * bound together by RegisterRef. Read-only view properties pull codes and names across those
 * references, and five child lists hold the input and output lines and serial numbers.
 * InventoryProcessConfig maps every property to a column except the two working fields LockLoc and
 * LessQty, and InventoryProcessCriteria is named as the query type for searching these orders.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// ConditionQueryType ties this root entity to InventoryProcessCriteria, so searches for orders
    /// are built from that criteria class, and EntityWithConfig names NoConfig as its settings
    /// type.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(InventoryProcessCriteria))]
    [Label("库内加工")]
    [EntityWithConfig(typeof(NoConfig))]
    public class InventoryProcess : DataEntity
    {
        /// <summary>
        /// 加工单号
        /// </summary>
        [NotDuplicate]
        [Required]
        [Label("加工单号")]
        public static readonly Property<string> NoProperty = P<InventoryProcess>.Register(e => e.No);
        /// <summary>
        /// The order number must be present, and the NotDuplicate rule on its property rejects a
        /// number already used by another order.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Required]
        [Label("单据状态")]
        public static readonly Property<ProcessState> ProcessStateProperty = P<InventoryProcess>.Register(e => e.ProcessState);
        public ProcessState ProcessState
        {
            get { return GetProperty(ProcessStateProperty); }
            set { SetProperty(ProcessStateProperty, value); }
        }

        /// <summary>
        /// 加工类型
        /// </summary>
        [Required]
        [Label("单据类型")]
        public static readonly Property<ProcessType> ProcessTypeProperty = P<InventoryProcess>.Register(e => e.ProcessType);
        public ProcessType ProcessType
        {
            get { return GetProperty(ProcessTypeProperty); }
            set { SetProperty(ProcessTypeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryProcess>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Declared as a non-nullable double and cast with (double), unlike ProcessSchemeId and
        /// ProcessLocationId, which cast to double? and can hold no value.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Bound to ItemIdProperty, so Item and ItemId are two sides of one reference. ItemCode,
        /// ItemName, ItemSpec, ItemUnitName and ItemEnableExtendProperty all read through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<InventoryProcess>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryProcess>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// ItemExtPropName and ItemExtProp below carry the same label, so a screen that shows only
        /// captions cannot tell them apart. Neither one has a length rule set here.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryProcess>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 加工方案
        /// </summary>
        [Label("加工方案")]
        public static readonly IRefIdProperty ProcessSchemeIdProperty = P<InventoryProcess>.RegisterRefId(e => e.ProcessSchemeId);
        /// <summary>
        /// Nullable, so an order can exist without a processing scheme. ProcessSchmeCode reads its
        /// value through this reference.
        /// </summary>
        public double? ProcessSchemeId
        {
            get { return (double?)GetRefId(ProcessSchemeIdProperty); }
            set { SetRefId(ProcessSchemeIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProcessScheme> ProcessSchemeProperty = P<InventoryProcess>.RegisterRef(e => e.ProcessScheme, ProcessSchemeIdProperty);
        public ProcessScheme ProcessScheme
        {
            get { return GetRefEntity(ProcessSchemeProperty); }
            set { SetRefEntity(ProcessSchemeProperty, value); }
        }

        /// <summary>
        /// 计划数量
        /// </summary>
        [Required]
        [MinValue(0)]
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty = P<InventoryProcess>.Register(e => e.PlanQty);
        /// <summary>
        /// Required, and MinValue(0) lets zero pass while rejecting any negative plan. ProcessQty
        /// below carries neither rule.
        /// </summary>
        public decimal PlanQty
        {
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        /// <summary>
        /// 加工数量
        /// </summary>
        [Label("加工数量")]
        public static readonly Property<decimal> ProcessQtyProperty = P<InventoryProcess>.Register(e => e.ProcessQty);
        public decimal ProcessQty
        {
            get { return GetProperty(ProcessQtyProperty); }
            set { SetProperty(ProcessQtyProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [MaxLength(80)]
        [Label("货主编码")]
        public static readonly Property<string> ShipperCodeProperty = P<InventoryProcess>.Register(e => e.ShipperCode);
        /// <summary>
        /// MaxLength(80) limits the shipper code. It is stored as plain text rather than as a
        /// reference to another entity.
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 作业仓库
        /// </summary>
        [Label("作业仓库")]
        public static readonly IRefIdProperty JobWhIdProperty = P<InventoryProcess>.RegisterRefId(e => e.JobWhId);
        /// <summary>
        /// Like ItemId, the warehouse id is a non-nullable double, while the processing location
        /// below is optional.
        /// </summary>
        public double JobWhId
        {
            get { return (double)GetRefId(JobWhIdProperty); }
            set { SetRefId(JobWhIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> JobWhProperty = P<InventoryProcess>.RegisterRef(e => e.JobWh, JobWhIdProperty);
        public Warehouse JobWh
        {
            get { return GetRefEntity(JobWhProperty); }
            set { SetRefEntity(JobWhProperty, value); }
        }

        /// <summary>
        /// 加工库位
        /// </summary>
        [Label("加工库位")]
        public static readonly IRefIdProperty ProcessLocationIdProperty = P<InventoryProcess>.RegisterRefId(e => e.ProcessLocationId);
        /// <summary>
        /// Optional location. LocCode reads the location's Code through this reference.
        /// </summary>
        public double? ProcessLocationId
        {
            get { return (double?)GetRefId(ProcessLocationIdProperty); }
            set { SetRefId(ProcessLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> ProcessLocationProperty = P<InventoryProcess>.RegisterRef(e => e.ProcessLocation, ProcessLocationIdProperty);
        public StorageLocation ProcessLocation
        {
            get { return GetRefEntity(ProcessLocationProperty); }
            set { SetRefEntity(ProcessLocationProperty, value); }
        }

        /// <summary>
        /// 正在加工
        /// </summary>
        [Label("正在加工")]
        public static readonly Property<bool> IsProcessProperty = P<InventoryProcess>.Register(e => e.IsProcess);
        public bool IsProcess
        {
            get { return GetProperty(IsProcessProperty); }
            set { SetProperty(IsProcessProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<InventoryProcess>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 关闭人
        /// </summary>
        [Label("关闭人")]
        public static readonly IRefIdProperty CloseByIdProperty = P<InventoryProcess>.RegisterRefId(e => e.CloseById);
        /// <summary>
        /// Unlike the other reference ids, this one uses GetRefNullableId and SetRefNullableId,
        /// matching its double? type. Together with CloseTime it records who closed the order and
        /// when.
        /// </summary>
        public double? CloseById
        {
            get { return (double?)GetRefNullableId(CloseByIdProperty); }
            set { SetRefNullableId(CloseByIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> CloseByProperty = P<InventoryProcess>.RegisterRef(e => e.CloseBy, CloseByIdProperty);
        public Employee CloseBy
        {
            get { return GetRefEntity(CloseByProperty); }
            set { SetRefEntity(CloseByProperty, value); }
        }

        /// <summary>
        /// 关闭日期
        /// </summary>
        [Label("关闭日期")]
        public static readonly Property<DateTime?> CloseTimeProperty = P<InventoryProcess>.Register(e => e.CloseTime);
        public DateTime? CloseTime
        {
            get { return GetProperty(CloseTimeProperty); }
            set { SetProperty(CloseTimeProperty, value); }
        }

        /// <summary>
        /// 加工要求
        /// </summary>
        public static readonly ListProperty<EntityList<InputRequirement>> InputRequirementListProperty = P<InventoryProcess>.RegisterList(e => e.InputRequirementList);
        /// <summary>
        /// Each child list exposes only a getter, so callers change lines by adding to or removing
        /// from the returned EntityList rather than by assigning a new list. The same holds for the
        /// input details, input serial numbers, output details and output serial numbers below.
        /// </summary>
        public EntityList<InputRequirement> InputRequirementList
        {
            get { return GetLazyList(InputRequirementListProperty); }
        }

        /// <summary>
        /// 投入明细
        /// </summary>
        public static readonly ListProperty<EntityList<InputDetail>> InputDetailListProperty = P<InventoryProcess>.RegisterList(e => e.InputDetailList);
        public EntityList<InputDetail> InputDetailList
        {
            get { return GetLazyList(InputDetailListProperty); }
        }

        /// <summary>
        /// 投入序列号
        /// </summary>
        public static readonly ListProperty<EntityList<InputSn>> InputSnListProperty = P<InventoryProcess>.RegisterList(e => e.InputSnList);
        public EntityList<InputSn> InputSnList
        {
            get { return GetLazyList(InputSnListProperty); }
        }

        /// <summary>
        /// 产出明细
        /// </summary>
        public static readonly ListProperty<EntityList<OutputDetail>> OutputDetailListProperty = P<InventoryProcess>.RegisterList(e => e.OutputDetailList);
        public EntityList<OutputDetail> OutputDetailList
        {
            get { return GetLazyList(OutputDetailListProperty); }
        }

        /// <summary>
        /// 产出序列号
        /// </summary>
        public static readonly ListProperty<EntityList<OutputSn>> OutputSnListProperty = P<InventoryProcess>.RegisterList(e => e.OutputSnList);
        public EntityList<OutputSn> OutputSnList
        {
            get { return GetLazyList(OutputSnListProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryProcess>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View properties are registered with RegisterView and a path from this entity, and they
        /// have no setter. Their values follow the referenced Item rather than being set on the
        /// order itself.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryProcess>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<InventoryProcess>.RegisterView(e => e.ItemSpec, p => p.Item.SpecificationModel);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
        }

        /// <summary>
        /// 物料单位
        /// </summary>
        [Label("物料单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryProcess>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Follows two references in turn, first Item and then that item's Unit, to reach the unit
        /// name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 物料是否扩展
        /// </summary>
        [Label("物料是否扩展")]
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<InventoryProcess>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// Mirrors the item's EnableExtendProperty flag, which sits beside the ItemExtPropName and
        /// ItemExtProp fields on this order.
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
        }

        /// <summary>
        /// 锁定库位栏位
        /// </summary>
        [Label("锁定库位栏位")]
        public static readonly Property<bool> LockLocProperty = P<InventoryProcess>.Register(e => e.LockLoc);
        /// <summary>
        /// LockLoc and LessQty have setters like stored fields, but the config removes them from
        /// the column mapping. Their values are therefore not saved with the order in INV_PROCESS.
        /// </summary>
        public bool LockLoc
        {
            get { return GetProperty(LockLocProperty); }
            set { SetProperty(LockLocProperty, value); }
        }

        /// <summary>
        /// 剩余计划数
        /// </summary>
        [Label("剩余计划数")]
        public static readonly Property<decimal> LessQtyProperty = P<InventoryProcess>.Register(e => e.LessQty);
        public decimal LessQty
        {
            get { return GetProperty(LessQtyProperty); }
            set { SetProperty(LessQtyProperty, value); }
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocCodeProperty = P<InventoryProcess>.RegisterView(e => e.LocCode, p => p.ProcessLocation.Code);
        /// <summary>
        /// Reads the Code of ProcessLocation, which is optional because ProcessLocationId is
        /// nullable.
        /// </summary>
        public string LocCode
        {
            get { return GetProperty(LocCodeProperty); }
        }
        /// <summary>
        /// 加工方案编码
        /// </summary>
        [Label("加工方案编码")]
        public static readonly Property<string> ProcessSchmeCodeProperty = P<InventoryProcess>.RegisterView(e => e.ProcessSchmeCode, p => p.ProcessScheme.Code);
        /// <summary>
        /// Reads the Code of the optional ProcessScheme reference and has no setter.
        /// </summary>
        public string ProcessSchmeCode
        {
            get { return GetProperty(ProcessSchmeCodeProperty); }
        }

    }



    /// <summary>
    /// Configures persistence for the entity. ConfigMeta first maps all properties and then narrows
    /// that mapping.
    /// </summary>
    internal class InventoryProcessConfig : EntityConfig<InventoryProcess>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties gives every registered property a column in INV_PROCESS. The lines
            // after it adjust or remove single mappings, so they must come after this call.
            Meta.MapTable("INV_PROCESS").MapAllProperties();

            // The Remark column is sized to 4000, which is set separately from the MaxLength(2000)
            // rule on the property.
            Meta.Property(InventoryProcess.RemarkProperty).ColumnMeta.HasLength(4000);

            // Takes LockLoc and LessQty back out of the mapping made above, so neither has a
            // column.
            Meta.Property(InventoryProcess.LockLocProperty).DontMapColumn();
            Meta.Property(InventoryProcess.LessQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
