/*
 * Holds the search conditions for wave rules: code, name, wave type, order type, warehouse,
 * customer, creation date range and creator. Each condition is a registered managed property.
 * Plain values are read and written through GetProperty/SetProperty, and references through the
 * nullable reference id helpers, so an unset reference stays null. When the query runs, Fetch
 * hands the whole object to WaveRuleController.GetWaveRuleDatas and returns the list it gets back.
 * The constructor seeds the creation date range, so a fresh query starts with a date condition
 * already filled in.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;
using CYVIVO.Core.Enums;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [QueryEntity]
    [Label("波次规则查询实体")]
    public class WaveRuleCriteria : Criteria
    {
        /// <summary>
        /// Each instance gets its own DateRange instead of a null CreateDate. DateTimePart is set
        /// to Date here on the instance as well as in the property metadata below. The range type
        /// starts as TodayToNextDay, so a default search carries a date condition unless the caller
        /// replaces or changes it.
        /// </summary>
        public WaveRuleCriteria()
        {
            CreateDate = new DateRange();
            CreateDate.DateTimePart = DateTimePart.Date;
            CreateDate.DateRangeType = DateRangeType.TodayToNextDay;
        }

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WaveRuleCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WaveRuleCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// This condition and ShippingOrderType use the same nullable OrderType enum, so null means
        /// the condition was not chosen; only their labels tell the wave type from the shipping
        /// order type.
        /// </summary>
        [Label("波次类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<WaveRuleCriteria>.Register(e => e.OrderType);
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        [Label("订单类型")]
        public static readonly Property<OrderType?> ShippingOrderTypeProperty = P<WaveRuleCriteria>.Register(e => e.ShippingOrderType);
        public OrderType? ShippingOrderType
        {
            get { return GetProperty(ShippingOrderTypeProperty); }
            set { SetProperty(ShippingOrderTypeProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<WaveRuleCriteria>.RegisterRefId<double>(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WaveRuleCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// The id is kept through the nullable reference helpers and cast to double?, so a cleared
        /// warehouse reads as null rather than zero, and Warehouse resolves the entity from the
        /// same id property. The customer and creator pairs below work the same way.
        /// </summary>
        public double? WarehouseId
        {
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<WaveRuleCriteria>.RegisterRefId<double>(e => e.CustomerId);
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<WaveRuleCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<WaveRuleCriteria>.Register(e => e.CreateDate, new PropertyMetadata<DateRange>{
            DateTimePart = DateTimePart.Date
        });
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<WaveRuleCriteria>.RegisterRefId<double>(e => e.CreateById);
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<WaveRuleCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public double? CreateById
        {
            get { return (double?)GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// Resolves WaveRuleController from AppRuntime.Service through IServiceResolver and passes
        /// this criteria object, with every condition set above, to GetWaveRuleDatas; its list is
        /// returned unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<WaveRuleController>().GetWaveRuleDatas(this);
        }
    }
}
