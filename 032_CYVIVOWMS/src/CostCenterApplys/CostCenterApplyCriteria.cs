/*
 * Defines a serializable query object that holds search values for cost-center requisition orders:
 * order number, related order number, order state, item, warehouse, storage area, item batch,
 * creating employee and creation date range. Every value is held in a statically registered
 * property and read or written through the base class's accessors rather than through fields. Each
 * reference is registered as an id property plus an entity property bound to that id. Fetch hands
 * the whole object to CostCenterApplyController, whose GetCostCenterApplyList builds the returned
 * EntityList from these values.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.WMS.CostCenterApplys.Enums;

namespace CYVIVO.WMS.CostCenterApplys
{
    /// <summary>
    /// The Serializable attribute lets instances, together with their property values, be
    /// serialized by .NET serialization.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("成本中心领料")]
    public class CostCenterApplyCriteria : Criteria
    {
        /// <summary>
        /// The static Property object is the key under which the value is stored, so the getter and
        /// setter only forward to GetProperty and SetProperty.
        /// </summary>
        [Label("单号")]
        public static readonly Property<String> NOProperty = P<CostCenterApplyCriteria>.Register(e => e.NO);
        public String NO
        {
            get { return GetProperty(NOProperty); }
            set { SetProperty(NOProperty, value); }
        }

        [Label("相关单号")]
        public static readonly Property<String> RelevantOrderNoProperty = P<CostCenterApplyCriteria>.Register(e => e.RelevantOrderNo);
        public String RelevantOrderNo
        {
            get { return GetProperty(RelevantOrderNoProperty); }
            set { SetProperty(RelevantOrderNoProperty, value); }
        }

        [Label("订单状态")]
        public static readonly Property<CostCenterOrderState?> OrderStateProperty = P<CostCenterApplyCriteria>.Register(e => e.OrderState);
        public CostCenterOrderState? OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        #region Item


        /// <summary>
        /// The id is registered with RegisterRefId&lt;double&gt; and ReferenceType.Entity and
        /// exposed as Double?, so an empty reference reads as null.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CostCenterApplyCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Entity);
        public Double? ItemId
        {
            get { return (Double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// The entity property is registered against ItemIdProperty, which makes Item and ItemId
        /// two views of one reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CostCenterApplyCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #endregion

        #region Warehouse


        [Label("发货仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<CostCenterApplyCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Entity);
        public Double? WarehouseId
        {
            // Unlike ItemId, this id goes through GetRefNullableId and SetRefNullableId.
            get { return (Double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// The entity property is bound to WarehouseIdProperty, pairing it with WarehouseId in the
        /// same way as Item and ItemId.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<CostCenterApplyCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion

        #region StorageArea


        [Label("领料货区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<CostCenterApplyCriteria>.RegisterRefId<double>(e => e.StorageAreaId, ReferenceType.Entity);
        public Double? StorageAreaId
        {
            get { return (Double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }

        /// <summary>
        /// The entity property is bound to StorageAreaIdProperty and pairs with StorageAreaId.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageArea> StorageAreaProperty = P<CostCenterApplyCriteria>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public CYVIVO.Warehouses.StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        #endregion

        /// <summary>
        /// The batch is a plain string value, not a reference to another entity.
        /// </summary>
        [Label("物料批次")]
        public static readonly Property<String> ItemBatchProperty = P<CostCenterApplyCriteria>.Register(e => e.ItemBatch);
        public String ItemBatch
        {
            get { return GetProperty(ItemBatchProperty); }
            set { SetProperty(ItemBatchProperty, value); }
        }

        #region Employee

        [Label("创建人")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<CostCenterApplyCriteria>.RegisterRefId<double>(e => e.EmployeeId, ReferenceType.Entity);
        public Double? EmployeeId
        {
            get { return (Double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// The entity property is bound to EmployeeIdProperty, so Employee and EmployeeId describe
        /// the same creator reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<CostCenterApplyCriteria>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        #endregion

        /// <summary>
        /// A DateRange holds a span rather than one date, so a single criterion can cover several
        /// creation dates.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<CostCenterApplyCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from AppRuntime.Service on every call, and this instance is
        /// passed as it stands, so all criteria must be set before Fetch runs.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<CostCenterApplyController>().GetCostCenterApplyList(this);
        }
    }
}
