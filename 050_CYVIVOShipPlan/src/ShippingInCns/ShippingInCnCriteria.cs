/*
 * Holds the filter values for a ShippingInCn query and runs that query through
 * ShippingInCnController. Each filter is a registered framework property, so its value is held in
 * the entity's property store and read or written through GetProperty and SetProperty. A new
 * instance starts with the requirement-date range set to this month. Fetch passes this object to
 * the controller's GetPager, and that controller decides how each filter value is used.
 */
#region

using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ShipPlan.ShippingNoticePlans;

#endregion

namespace CYVIVO.ShipPlan.ShippingInCns
{
    [Serializable, QueryEntity]
    public class ShippingInCnCriteria : CYVIVO.Domain.Criteria
    {
        #region 构造函数

        public ShippingInCnCriteria()
        {
            // Defaults the requirement-date filter to this month, so an unchanged criteria object
            // carries a this-month range rather than no range; assign another DateRange to query
            // other periods.
            this.RequireDateRange = new DateRange { DateRangeType = DateRangeType.ThisMonth };
        }

        #endregion

        #region 属性

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty =
          P<ShippingInCnCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Unlimit);
        /// <summary>
        /// Null means no customer is chosen. The Customer reference below is registered against
        /// this id property, so both name the same stored id.
        /// </summary>
        public double? CustomerId
        {
            get { return this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<Customer> CustomerProperty =
          P<ShippingInCnCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 需求时间
        /// </summary>
        [Label("需求时间")]
        public static readonly Property<DateRange> RequireDateRangeProperty =
          P<ShippingInCnCriteria>.Register(e => e.RequireDateRange);
        public DateRange RequireDateRange
        {
            get
            {
                return this.GetProperty(RequireDateRangeProperty);
            }
            set
            {
                this.SetProperty(RequireDateRangeProperty, value);
            }
        }

        /// <summary>
        /// 是否齐套
        /// </summary>
        [Label("是否齐套")]
        public static readonly Property<CompleteState?> CompleteStateProperty =
          P<ShippingInCnCriteria>.Register(e => e.CompleteState);
        public CompleteState? CompleteState
        {
            get
            {
                return this.GetProperty(CompleteStateProperty);
            }
            set
            {
                this.SetProperty(CompleteStateProperty, value);
            }
        }

        /// <summary>
        /// 是否齐套
        /// </summary>
        [Label("是否齐套")]
        public static readonly Property<CompleteState?> IsKittingProperty =
          P<ShippingInCnCriteria>.Register(e => e.IsKitting);
        /// <summary>
        /// Registered as its own property, so it is stored apart from CompleteState even though
        /// both have the same type and label; setting one leaves the other unchanged.
        /// </summary>
        public CompleteState? IsKitting
        {
            get
            {
                return this.GetProperty(IsKittingProperty);
            }
            set
            {
                this.SetProperty(IsKittingProperty, value);
            }
        }

        /// <summary>
        /// 发货状态
        /// </summary>
        [Label("发货状态")]
        public static readonly Property<ShippingState?> ShippingStateProperty =
          P<ShippingInCnCriteria>.Register(e => e.ShippingState);
        public ShippingState? ShippingState
        {
            get
            {
                return this.GetProperty(ShippingStateProperty);
            }
            set
            {
                this.SetProperty(ShippingStateProperty, value);
            }
        }

        /// <summary>
        /// 发货通知单
        /// </summary>
        [Label("发货通知单")]
        public static readonly Property<string> PlanNoProperty =
          P<ShippingInCnCriteria>.Register(e => e.PlanNo);
        /// <summary>
        /// Plain string value, unlike Customer, which is held by id; how it is matched is decided
        /// in the controller.
        /// </summary>
        public string PlanNo
        {
            get
            {
                return this.GetProperty(PlanNoProperty);
            }
            set
            {
                this.SetProperty(PlanNoProperty, value);
            }
        }


        #endregion

        #region

        /// <summary>
        /// Override through which this criteria runs its query. It resolves ShippingInCnController
        /// from AppRuntime.Service on each call and returns that controller's GetPager result,
        /// built from this object's current property values.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ShippingInCnController>().GetPager(this);
        }

        #endregion
    }
}
