/*
 * Query criteria for inventory moves, holding filters for document number, reason, transaction
 * date, warehouse, operation type, document state, creation time, creator and item. Each filter is
 * a registered framework property. Each reference filter pairs a Double id property with an entity
 * property bound to that id, so both describe one link. The constructor defaults the transaction
 * date to yesterday. Fetch hands the whole criteria object to InventoryMoveController, which
 * produces the result list.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;

namespace CYVIVO.WMS.INV.Move
{
    /// <summary>
    /// 库存移动查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库存移动查询实体")]
    public class InventoryMoveCriteria : Criteria
    {
        /// <summary>
        /// Only TransDate gets a default here, so a fresh criteria starts with a yesterday date
        /// filter while CreateDate starts with no value assigned.
        /// </summary>
        public InventoryMoveCriteria()
        {
            // The new DateRange is stored first, and the next two lines then set its parts through
            // the getter, so they change the stored instance.
            this.TransDate = new DateRange();
            // Date granularity combined with Yesterday gives a range of the previous calendar day.
            this.TransDate.DateTimePart = DateTimePart.Date;
            this.TransDate.DateRangeType = DateRangeType.Yesterday;
        }

        [Label("单号")]
        public static readonly Property<String> NoProperty = P<InventoryMoveCriteria>.Register(e => e.No);

        public String No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty = P<InventoryMoveCriteria>.RegisterRefId<Double>(e => e.ReasonId);

        /// <summary>
        /// The id is read and written through the nullable-id accessors and cast to Double?, so an
        /// unset reason comes back as null.
        /// </summary>
        public Double? ReasonId
        {
            get { return (Double?)GetRefNullableId(ReasonIdProperty); }
            set { SetRefNullableId(ReasonIdProperty, value); }
        }

        public static readonly RefEntityProperty<Reason> ReasonProperty = P<InventoryMoveCriteria>.RegisterRef(e => e.Reason, ReasonIdProperty);

        public Reason Reason
        {
            get { return GetRefEntity(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }

        [Label("事务日期")]
        public static readonly Property<DateRange> TransDateProperty = P<InventoryMoveCriteria>.Register(e => e.TransDate);

        public DateRange TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryMoveCriteria>.RegisterRefId<Double>(e => e.WarehouseId);

        /// <summary>
        /// Unlike ReasonId and ItemId, this id goes through GetRefId/SetRefId, and the result is
        /// then cast to Double?.
        /// </summary>
        public Double? WarehouseId
        {
            get { return (Double?)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryMoveCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("操作类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<InventoryMoveCriteria>.Register(e => e.OrderType);

        /// <summary>
        /// Nullable enum; null leaves the operation type unset.
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        [Label("单据状态")]
        public static readonly Property<InvState?> InvStateProperty = P<InventoryMoveCriteria>.Register(e => e.InvState);

        public InvState? InvState
        {
            get { return GetProperty(InvStateProperty); }
            set { SetProperty(InvStateProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<InventoryMoveCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// No default is set in the constructor, unlike TransDate.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<InventoryMoveCriteria>.RegisterRefId<Double>(e => e.CreateById);

        /// <summary>
        /// Uses the same GetRefId/SetRefId pair as WarehouseId.
        /// </summary>
        public Double? CreateById
        {
            get { return (Double?)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> CreateByProperty = P<InventoryMoveCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);

        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryMoveCriteria>.RegisterRefId<Double>(e => e.ItemId);

        public Double? ItemId
        {
            // Same nullable-id accessor pair as ReasonId.
            get { return (Double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<InventoryMoveCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from AppRuntime.Service on every call. This criteria and the
        /// flag false are passed to GetInventoryMoveData, and its EntityList is returned directly.
        /// </summary>
        protected override EntityList Fetch()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<InventoryMoveController>().GetInventoryMoveData(this, false);
        }
    }
}
