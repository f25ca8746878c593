/*
 * Holds the filter values for a batch production material return query and hands them to
 * BatchMtlRtnController.GetBatchMaterialReturns, which Fetch resolves from AppRuntime.Service and
 * calls with this object. Every value sits in the framework property store under a static
 * descriptor made by P<BatchMtlRtnCriteria>.Register, RegisterRefId or RegisterRef, not in a
 * backing field. Each reference filter (receiving warehouse, creator, updater) is a pair: a
 * nullable double id and the referenced entity, whose descriptor is registered with that id
 * descriptor. The creation and update filters are DateRange values, not single dates.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.MES.BatchMaterialReturns
{
    /// <summary>
    /// 批量退料查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("批量生产退料查询实体")]
    public class BatchMtlRtnCriteria : Criteria
    {
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<BatchMtlRtnCriteria>.Register<string>(e => e.WoNo);
        /// <summary>
        /// The work order number is read and written only through WoNoProperty, so a getter and
        /// setter must use the same descriptor or the value would be stored under one key and read
        /// from another.
        /// </summary>
        [Label("工单号")]
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { this.SetProperty(WoNoProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemCodeProperty = P<BatchMtlRtnCriteria>.Register<string>(e => e.ItemCode);
        [Label("物料")]
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BatchMtlRtnCriteria>.Register<string>(e => e.ItemName);
        [Label("物料名称")]
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<OrderState?> OrderStatusProperty = P<BatchMtlRtnCriteria>.Register<OrderState?>(e => e.OrderStatus);
        /// <summary>
        /// The status is a nullable OrderState, so this criterion can hold no status at all.
        /// </summary>
        [Label("状态")]
        public OrderState? OrderStatus
        {
            get { return GetProperty(OrderStatusProperty); }
            set { this.SetProperty(OrderStatusProperty, value); }
        }

        /// <summary>
        /// 收货仓库ID
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty RecWarehouseIdProperty = P<BatchMtlRtnCriteria>.RegisterRefId<double>(e => e.RecWarehouseId);

        /// <summary>
        /// 收货仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> RecWarehouseProperty = P<BatchMtlRtnCriteria>.RegisterRef<Warehouse>(e => e.RecWarehouse, RecWarehouseIdProperty);
        [Label("收货仓库")]
        public double? RecWarehouseId
        {
            // GetRefNullableId returns the stored id, which is cast to double? to match the
            // RegisterRefId<double> registration, so the result can be null.
            get { return (double?)GetRefNullableId(RecWarehouseIdProperty); }
            set { SetRefNullableId(RecWarehouseIdProperty, value); }
        }
        /// <summary>
        /// RecWarehouseProperty was registered with RecWarehouseIdProperty, so this entity and
        /// RecWarehouseId read and write one reference, not two separate values.
        /// </summary>
        public Warehouse RecWarehouse
        {
            get { return GetRefEntity(RecWarehouseProperty); }
            set { SetRefEntity(RecWarehouseProperty, value); }
        }

        /// <summary>
        /// 创建人ID
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<BatchMtlRtnCriteria>.RegisterRefId<double>(e => e.CreateById);

        /// <summary>
        /// 创建人
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<BatchMtlRtnCriteria>.RegisterRef<Employee>(e => e.CreateBy, CreateByIdProperty);
        [Label("创建人")]
        public double? CreateById
        {
            // Same pattern as RecWarehouseId: the creator id comes from CreateByIdProperty and is
            // cast to double?.
            get { return (double?)GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        /// <summary>
        /// Linked to CreateById through CreateByProperty, which was registered with
        /// CreateByIdProperty.
        /// </summary>
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<BatchMtlRtnCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// A DateRange, so the creation time filter can carry a span rather than one instant.
        /// </summary>
        [Label("创建时间")]
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 修改人ID
        /// </summary>
        [Label("修改人")]
        public static readonly IRefIdProperty UpdateByIdProperty = P<BatchMtlRtnCriteria>.RegisterRefId<double>(e => e.UpdateById);

        /// <summary>
        /// 修改人
        /// </summary>
        public static readonly RefEntityProperty<Employee> UpdateByProperty = P<BatchMtlRtnCriteria>.RegisterRef<Employee>(e => e.UpdateBy, UpdateByIdProperty);
        [Label("修改人")]
        public double? UpdateById
        {
            // The updater id follows the same nullable double pattern as the other reference ids.
            get { return (double?)GetRefNullableId(UpdateByIdProperty); }
            set { SetRefNullableId(UpdateByIdProperty, value); }
        }
        /// <summary>
        /// Linked to UpdateById through UpdateByProperty, which was registered with
        /// UpdateByIdProperty.
        /// </summary>
        public Employee UpdateBy
        {
            get { return GetRefEntity(UpdateByProperty); }
            set { SetRefEntity(UpdateByProperty, value); }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateRange> UpdateDateProperty = P<BatchMtlRtnCriteria>.Register<DateRange>(e => e.UpdateDate);
        /// <summary>
        /// Like CreateDate, the update time filter is a DateRange.
        /// </summary>
        [Label("修改时间")]
        public DateRange UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }
        /// <summary>
        /// Overrides the Criteria fetch step. On each call it resolves the controller from the
        /// service container again, passes this criteria object with all its current property
        /// values, and returns the controller's EntityList unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<BatchMtlRtnController>().GetBatchMaterialReturns(this);
        }
    }


}
