/*
 * Holds the filter values for querying shipping OQC inspections and passes itself to
 * ShippingOrderService when fetched. Filters are managed properties kept by the base Criteria:
 * plain strings for the shipping order, related order, item and inspection numbers, a nullable
 * quality inspection state, three DateRange values, and id/entity reference pairs for the customer
 * and the creator. The constructor gives the two inspection date ranges a day-level,
 * less-than-or-equal default, while CreateDate gets no value there. Fetch hands the whole object
 * to GetShippingOqcInspection.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Inspections;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// OQC检验查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("OQC检验查询实体")]
    public class ShippingOqcInspectionCriteria : Criteria
    {
        public ShippingOqcInspectionCriteria()
            :base()
        {
            // Each date filter gets its own new DateRange instead of sharing one, so changing the
            // bounds of one does not change the other; both compare at day precision with
            // LessThanAndEqual as the range type.
            this.InspectDateTime = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.LessThanAndEqual };
            this.QuaInspectDateTime = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.LessThanAndEqual };
        }

        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.ShippingOrderNo);
        /// <summary>
        /// 发运单号
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.OrderNo);
        /// <summary>
        /// 相关单号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// Id half of the customer reference, registered with ReferenceType.Depend; CustomerId
        /// reads it through GetRefNullableId, so the getter can return null when no customer is
        /// set.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingOqcInspectionCriteria>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Depend);

        public double? CustomerId
        {
            get
            {
                return GetRefNullableId(CustomerIdProperty);
            }
            set
            {
                SetRefNullableId(CustomerIdProperty, value);
            }
        }

        /// <summary>
        /// Entity half of the customer reference, bound to CustomerIdProperty at registration,
        /// which is what links Customer to CustomerId.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingOqcInspectionCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);

        public Customer Customer
        {
            get
            {
                return GetRefEntity(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("检验单号")]
        public static readonly Property<string> InspectionNoProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.InspectionNo);
        /// <summary>
        /// 检验单号
        /// </summary>
        public string InspectionNo
        {
            get { return GetProperty(InspectionNoProperty); }
            set { SetProperty(InspectionNoProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unset inspection state is distinct from any member of
        /// QuaInspectionState.
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState?> QuaInspectionStateProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.QuaInspectionState);
        /// <summary>
        /// 质检状态
        /// </summary>
        public QuaInspectionState? QuaInspectionState
        {
            get { return GetProperty(QuaInspectionStateProperty); }
            set { SetProperty(QuaInspectionStateProperty, value); }
        }

        /// <summary>
        /// The registration metadata also sets day precision, matching the DateTimePart the
        /// constructor puts on the instance it creates.
        /// </summary>
        [Label("报检日期")]
        public static readonly Property<DateRange> InspectDateTimeProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.InspectDateTime, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Day });
        /// <summary>
        /// 报检日期
        /// </summary>
        public DateRange InspectDateTime
        {
            get { return GetProperty(InspectDateTimeProperty); }
            set { SetProperty(InspectDateTimeProperty, value); }
        }

        /// <summary>
        /// Registered with the same day-precision metadata as InspectDateTime and initialised the
        /// same way in the constructor.
        /// </summary>
        [Label("检验日期")]
        public static readonly Property<DateRange> QuaInspectDateTimeProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.QuaInspectDateTime, new PropertyMetadata<DateRange> { DateTimePart = DateTimePart.Day });
        /// <summary>
        /// 质检日期
        /// </summary>
        public DateRange QuaInspectDateTime
        {
            get { return GetProperty(QuaInspectDateTimeProperty); }
            set { SetProperty(QuaInspectDateTimeProperty, value); }
        }

        /// <summary>
        /// Registered without DateTimePart metadata, unlike the two inspection dates, and not
        /// initialised in the constructor.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ShippingOqcInspectionCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Id half of the creator reference to an Employee, built the same way as the customer
        /// reference.
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<ShippingOqcInspectionCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.Depend);

        public double? CreateById
        {
            get
            {
                return GetRefNullableId(CreateByIdProperty);
            }
            set
            {
                SetRefNullableId(CreateByIdProperty, value);
            }
        }

        /// <summary>
        /// Entity half of the creator reference, bound to CreateByIdProperty at registration.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<ShippingOqcInspectionCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);

        public Employee CreateBy
        {
            get
            {
                return GetRefEntity(CreateByProperty);
            }
            set
            {
                SetRefEntity(CreateByProperty, value);
            }
        }

        /// <summary>
        /// Resolves ShippingOrderService from AppRuntime.Service on each call and passes this
        /// object itself, so all filters must be set before Fetch runs.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOqcInspection(this);
        }
    }
}
