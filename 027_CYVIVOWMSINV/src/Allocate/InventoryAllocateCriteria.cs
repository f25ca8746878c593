/*
 * Holds the filter values for a query over inventory allocation records, and runs that query. Each
 * filter is a static managed property registered through P<InventoryAllocateCriteria>, and its CLR
 * property reads and writes the value through the Criteria base class. Each reference to a
 * warehouse, employee, reason, item or ERP warehouse is a pair: a nullable double id property and
 * an entity property bound to it. The constructor presets only the transaction date range. Fetch
 * passes the whole criteria object to InventoryAllocateController, which produces the result list.
 */
using System;
using System.Collections;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// Marked serializable so the criteria object, with the values in its managed properties, can
    /// be serialized as a whole. The attributes let the framework treat it as a query entity with a
    /// display label.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [LabelAttribute("库存调拨查询实体")]
    public class InventoryAllocateCriteria : Criteria
    {
        /// <summary>
        /// Gives the transaction date filter a usable default, so a query run without user input is
        /// already limited by date.
        /// </summary>
        public InventoryAllocateCriteria()
            : base()
        {
            // A fresh DateRange is created for each criteria instance, so separate queries never
            // share one range object.
            TransDate = new DateRange();
            // Compares on the date part only.
            TransDate.DateTimePart = DateTimePart.Date;
            // With InThisYear, a new criteria object starts with the current year as its
            // transaction date window.
            TransDate.DateRangeType = DateRangeType.InThisYear;
        }

        /// <summary>
        /// A free-text filter; how it is matched is left to the controller that reads it.
        /// </summary>
        [LabelAttribute("单号")]
        public static readonly Property<string> NoProperty = P<InventoryAllocateCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Nullable, so the filter can hold no value at all, which is distinct from every
        /// AllocateState member.
        /// </summary>
        [LabelAttribute("单据状态")]
        public static readonly Property<AllocateState?> AllocateStateProperty = P<InventoryAllocateCriteria>.Register(e => e.AllocateState);
        public AllocateState? AllocateState
        {
            get { return GetProperty(AllocateStateProperty); }
            set { SetProperty(AllocateStateProperty, value); }
        }

        [LabelAttribute("来源仓库")]
        public static readonly IRefIdProperty SourceWHIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.SourceWHId, ReferenceType.Normal);
        /// <summary>
        /// Read and written through the nullable-id helpers, so a missing warehouse is held as null
        /// rather than a number.
        /// </summary>
        public double? SourceWHId
        {
            get { return GetRefNullableId(SourceWHIdProperty); }
            set { SetRefNullableId(SourceWHIdProperty, value); }
        }
        /// <summary>
        /// Registered with SourceWHIdProperty, which binds the Warehouse entity to that id; the
        /// entity does not get a separate stored key of its own.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> SourceWHProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.SourceWH, SourceWHIdProperty);
        public Warehouse SourceWH
        {
            get { return GetRefEntity(SourceWHProperty); }
            set { SetRefEntity(SourceWHProperty, value); }
        }

        /// <summary>
        /// The destination warehouse follows the same id-then-entity pattern as the source
        /// warehouse above.
        /// </summary>
        [LabelAttribute("目标仓库")]
        public static readonly IRefIdProperty TargetWHIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.TargetWHId, ReferenceType.Normal);
        public double? TargetWHId
        {
            get { return GetRefNullableId(TargetWHIdProperty); }
            set { SetRefNullableId(TargetWHIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> TargetWHProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.TargetWH, TargetWHIdProperty);
        public Warehouse TargetWH
        {
            get { return GetRefEntity(TargetWHProperty); }
            set { SetRefEntity(TargetWHProperty, value); }
        }

        [LabelAttribute("操作类型")]
        public static readonly Property<AllocateType?> AllocateTypeProperty = P<InventoryAllocateCriteria>.Register(e => e.AllocateType);
        public AllocateType? AllocateType
        {
            get { return GetProperty(AllocateTypeProperty); }
            set { SetProperty(AllocateTypeProperty, value); }
        }

        [LabelAttribute("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<InventoryAllocateCriteria>.Register(e => e.SourceNo);
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// Unlike TransDate, the constructor does not preset this range, so it keeps whatever
        /// default the property registration gives.
        /// </summary>
        [LabelAttribute("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InventoryAllocateCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [LabelAttribute("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.CreateById, ReferenceType.Normal);
        public double? CreateById
        {
            get { return GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }
        /// <summary>
        /// Bound to CreateByIdProperty, declared above, following the same ordering rule as the
        /// warehouse pairs.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// Preset by the constructor to the current year at date precision. Assigning a new
        /// DateRange replaces that default completely.
        /// </summary>
        [LabelAttribute("事务日期")]
        public static readonly Property<DateRange> TransDateProperty = P<InventoryAllocateCriteria>.Register(e => e.TransDate);
        public DateRange TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }

        /// <summary>
        /// The reason filter uses the same nullable id and entity pairing as the warehouses.
        /// </summary>
        [LabelAttribute("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.ReasonId, ReferenceType.Normal);
        public double? ReasonId
        {
            get { return GetRefNullableId(ReasonIdProperty); }
            set { SetRefNullableId(ReasonIdProperty, value); }
        }
        public static readonly RefEntityProperty<Reason> ReasonProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.Reason, ReasonIdProperty);
        public Reason Reason
        {
            get { return GetRefEntity(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }

        /// <summary>
        /// Item selection by reference. ItemName further down holds a free-text alternative under
        /// the same label.
        /// </summary>
        [LabelAttribute("物料编码/名称")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Registers the id for the source ERP warehouse.
        /// </summary>
        [LabelAttribute("ERP子库")]
        public static readonly IRefIdProperty SourceErpWarehouseIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.SourceErpWarehouseId, ReferenceType.Normal);
        public double? SourceErpWarehouseId
        {
            get { return GetRefNullableId(SourceErpWarehouseIdProperty); }
            set { SetRefNullableId(SourceErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// This field is named ErpWarehouseProperty, but it backs SourceErpWarehouse, tied to
        /// SourceErpWarehouseIdProperty. Code that looks it up must use this name as written.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.SourceErpWarehouse, SourceErpWarehouseIdProperty);
        public ErpWarehouse SourceErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// The destination ERP warehouse pair. Its label matches the source pair's label, so only
        /// the member names tell the two apart.
        /// </summary>
        [LabelAttribute("ERP子库")]
        public static readonly IRefIdProperty ToErpWarehouseIdProperty = P<InventoryAllocateCriteria>.RegisterRefId(e => e.ToErpWarehouseId, ReferenceType.Normal);
        public double? ToErpWarehouseId
        {
            get { return GetRefNullableId(ToErpWarehouseIdProperty); }
            set { SetRefNullableId(ToErpWarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpWarehouse> ToErpWarehouseProperty = P<InventoryAllocateCriteria>.RegisterRef(e => e.ToErpWarehouse, ToErpWarehouseIdProperty);
        public ErpWarehouse ToErpWarehouse
        {
            get { return GetRefEntity(ToErpWarehouseProperty); }
            set { SetRefEntity(ToErpWarehouseProperty, value); }
        }

        /// <summary>
        /// A plain string filter. Unlike Item, it holds no reference id.
        /// </summary>
        [LabelAttribute("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<InventoryAllocateCriteria>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }

        [LabelAttribute("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InventoryAllocateCriteria>.Register(e => e.ItemSpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        [LabelAttribute("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<InventoryAllocateCriteria>.Register(e => e.ErpNo);
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }

        /// <summary>
        /// Nullable YesNo, so the query can be left open and not forced to either answer.
        /// </summary>
        [LabelAttribute("是否已发货")]
        public static readonly Property<YesNo?> IsDeliveredProperty = P<InventoryAllocateCriteria>.Register(e => e.IsDelivered);
        public YesNo? IsDelivered
        {
            get { return GetProperty(IsDeliveredProperty); }
            set { SetProperty(IsDeliveredProperty, value); }
        }

        /// <summary>
        /// An untyped ArrayList, so nothing here limits what its elements are. Whoever fills it and
        /// the controller that reads it must agree on the element type.
        /// </summary>
        [LabelAttribute("订单状态")]
        public static readonly Property<ArrayList> StatesProperty = P<InventoryAllocateCriteria>.Register(e => e.States);
        public ArrayList States
        {
            get { return GetProperty(StatesProperty); }
            set { SetProperty(StatesProperty, value); }
        }

        /// <summary>
        /// A name-text filter kept alongside SourceErpWarehouseId. A criteria object can carry both
        /// the reference and a typed name at once.
        /// </summary>
        [LabelAttribute("调出ERP子库")]
        public static readonly Property<string> SourceErpWarehouseNameProperty = P<InventoryAllocateCriteria>.Register(e => e.SourceErpWarehouseName);
        public string SourceErpWarehouseName
        {
            get { return GetProperty(SourceErpWarehouseNameProperty); }
            set { SetProperty(SourceErpWarehouseNameProperty, value); }
        }

        /// <summary>
        /// The text counterpart of ToErpWarehouseId, for the destination side.
        /// </summary>
        [LabelAttribute("调入ERP子库")]
        public static readonly Property<string> ToErpWarehouseNameProperty = P<InventoryAllocateCriteria>.Register(e => e.ToErpWarehouseName);
        public string ToErpWarehouseName
        {
            get { return GetProperty(ToErpWarehouseNameProperty); }
            set { SetProperty(ToErpWarehouseNameProperty, value); }
        }

        /// <summary>
        /// A creator name as text, separate from the CreateById and CreateBy reference pair above.
        /// </summary>
        [LabelAttribute("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<InventoryAllocateCriteria>.Register(e => e.CreateByName);
        public string CreateByName
        {
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }

        [LabelAttribute("物料编码/名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryAllocateCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Called when the framework executes this criteria. Each call resolves the controller from
        /// AppRuntime.Service afresh and passes this instance in, so every filter set above reaches
        /// the query through this one object.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The returned EntityList comes straight from the controller, with no filtering or
            // post-processing done here.
            return AppRuntime.Service.Resolve<InventoryAllocateController>().GetInventoryAllocateData(this);
        }
    }
}
