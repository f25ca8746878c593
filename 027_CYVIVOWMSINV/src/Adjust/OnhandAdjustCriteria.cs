/*
 * Query criteria entity for on-hand adjustment documents. It holds the filter values (number,
 * state, operation type, reason, warehouse, source bill number, item, owner code, stock state,
 * creation time, creator and transaction date) as framework-registered properties. Fetch resolves
 * the adjustment controller from the service locator and passes this object to it to get the
 * matching list. Each reference filter is a nullable double id property paired with an entity
 * property registered against that id. The constructor gives the transaction date a default range.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 属性变更查询实体
    /// </summary>
    [Serializable]
    [QueryEntityAttribute]
    [LabelAttribute("属性变更查询实体")]
    public class OnhandAdjustCriteria : Criteria
    {
        /// <summary>
        /// Only the transaction date gets a starting value here; every other filter keeps the
        /// framework's default until a caller sets it.
        /// </summary>
        public OnhandAdjustCriteria()
        {
            TransDate = new DateRange();
            // AbsoluteDate together with CurrentMonth makes a freshly created criteria's
            // transaction-date filter cover the current month.
            TransDate.DateTimePart = DateTimePart.AbsoluteDate;
            TransDate.DateRangeType = DateRangeType.CurrentMonth;
        }
        #region  属性

        /// <summary>
        /// 单号
        /// </summary>
        [LabelAttribute("单号")]
        public static readonly Property<string> NoProperty = P<OnhandAdjustCriteria>.Register<string>(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [LabelAttribute("状态")]
        public static readonly Property<OnhandAdjustState?> StateProperty = P<OnhandAdjustCriteria>.Register<OnhandAdjustState?>(e => e.State);
        /// <summary>
        /// Declared nullable, so the criteria can carry no state selection as well as a specific
        /// adjustment state.
        /// </summary>
        public OnhandAdjustState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// OrderType
        /// </summary>
        [LabelAttribute("操作类型")]
        public static readonly Property<CYVIVO.Core.Enums.OrderType?> OrderTypeProperty = P<OnhandAdjustCriteria>.Register<CYVIVO.Core.Enums.OrderType?>(e => e.OrderType);
        /// <summary>
        /// Fully qualified because the class also defines a property named OrderType, which would
        /// otherwise hide the enum type name.
        /// </summary>
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 操作原因主键
        /// </summary>
        [Label("操作原因")]
        public static readonly IRefIdProperty ReasonIdProperty = P<OnhandAdjustCriteria>.RegisterRefId<double>(e => e.ReasonId);
        /// <summary>
        /// Registered with RegisterRefId&lt;double&gt; but exposed as double?, so the object
        /// returned by GetRefId is cast to double? here, and null is a possible value.
        /// </summary>
        public double? ReasonId
        {
            get { return (double?)GetRefId(ReasonIdProperty); }
            set { SetRefId(ReasonIdProperty, value); }
        }

        /// <summary>
        /// Registered with ReasonIdProperty as its id, so this entity property and ReasonId
        /// describe the same reference through GetRefEntity and SetRefEntity.
        /// </summary>
        public static readonly RefEntityProperty<Reason> ReasonProperty = P<OnhandAdjustCriteria>.RegisterRef<Reason>(e => e.Reason, ReasonIdProperty);
        public Reason Reason
        {
            get { return GetRefEntity(ReasonProperty); }
            set { SetRefEntity(ReasonProperty, value); }
        }

        /// <summary>
        /// 仓库主键
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<OnhandAdjustCriteria>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// Same id/entity pattern as the reason filter: the nullable double is the stored key, and
        /// the Warehouse property below is registered against it.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OnhandAdjustCriteria>.RegisterRef<Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceBillNoProperty = P<OnhandAdjustCriteria>.Register<string>(e => e.SourceBillNo);
        public string SourceBillNo
        {
            get { return GetProperty(SourceBillNoProperty); }
            set { SetProperty(SourceBillNoProperty, value); }
        }

        /// <summary>
        /// 相关物料主键
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<OnhandAdjustCriteria>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Item id paired with the Item entity property below; the type is written as Items.Item,
        /// resolved relative to the enclosing namespaces.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Items.Item> ItemProperty = P<OnhandAdjustCriteria>.RegisterRef<Items.Item>(e => e.Item, ItemIdProperty);
        public Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 货主
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<OnhandAdjustCriteria>.Register<string>(e => e.StorerCode);
        /// <summary>
        /// The owner is filtered by a plain string code, not through an id and entity pair like
        /// warehouse, item or creator.
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<CYVIVO.Inventory.Onhands.OnhandState?> OnhandStateProperty = P<OnhandAdjustCriteria>.Register<CYVIVO.Inventory.Onhands.OnhandState?>(e => e.OnhandState);
        /// <summary>
        /// Nullable stock-state enum from the on-hand inventory namespace, separate from the
        /// adjustment document's own State.
        /// </summary>
        public CYVIVO.Inventory.Onhands.OnhandState? OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<OnhandAdjustCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// Unlike TransDate, the constructor does not initialise this range, so it holds whatever
        /// the framework default is until assigned.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// 创建人主键
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<OnhandAdjustCriteria>.RegisterRefId<double>(e => e.CreateById);
        /// <summary>
        /// Creator id paired with the CreateBy employee entity property below, following the same
        /// RegisterRefId/RegisterRef pattern.
        /// </summary>
        public double? CreateById
        {
            get { return (double?)GetRefId(CreateByIdProperty); }
            set { SetRefId(CreateByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Resources.Employees.Employee> CreateByProperty = P<OnhandAdjustCriteria>.RegisterRef<Resources.Employees.Employee>(e => e.CreateBy, CreateByIdProperty);
        public Resources.Employees.Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }
        /// <summary>
        /// 事务日期
        /// </summary>
        [Label("事务日期")]
        public static readonly Property<DateRange> TransDateProperty = P<OnhandAdjustCriteria>.Register<DateRange>(e => e.TransDate);
        public DateRange TransDate
        {
            get { return GetProperty(TransDateProperty); }
            set { SetProperty(TransDateProperty, value); }
        }
        #endregion
        #region  基本方法
        /// <summary>
        /// Resolves OnhandAdjustController through AppRuntime.Service on each call and hands it
        /// this criteria, so the controller can read every filter property above; the EntityList it
        /// returns is passed straight back.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OnhandAdjustController>().GetOnhandAdjusts(this);
        }
        #endregion
    }
}
