/*
 * Holds the filters for a shipping-notice query: notice number, customer, completeness state, a
 * list of shipping states and a sales department. It runs the query through a controller. The
 * customer is stored as a reference pair, in which CustomerIdProperty keeps the nullable id and
 * CustomerProperty is registered against it. Fetch resolves ShippingNoticeController from the
 * application's service resolver and returns what its GetPager produces for this criteria
 * instance, so the filters have to be set before the fetch runs.
 */
using System;
using System.Collections;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.CSM.Customers;

using CYVIVO.ManagedProperty;
using CYVIVO.ShipPlan.ShippingNotices.Model;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.ShipPlan.ShippingNotices.Controllers;
using CYVIVO.Services;


namespace CYVIVO.ShipPlan.ShippingNotices
{
    /// <summary>
    /// The rows a query returns depend only on what GetPager does with this instance, since Fetch
    /// hands over the whole object.
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class ShippingNoticeCriteria : Criteria
    {
        /// <summary>
        /// 发货通知单
        /// </summary>
        [Label("发货通知单")]
        public static readonly Property<string> ErpNoticeNoProperty = P<ShippingNoticeCriteria>.Register(e => e.ErpNoticeNo);
        public string ErpNoticeNo
        {
            get { return this.GetProperty(ErpNoticeNoProperty); }
            set { this.SetProperty(ErpNoticeNoProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ShippingNoticeCriteria>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// The getter casts the stored id to double?, so an id that GetRefId reports as null reads
        /// as null here rather than as 0.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }
        /// <summary>
        /// CustomerProperty is registered with CustomerIdProperty as its key, so Customer and
        /// CustomerId describe one reference. CustomerIdProperty must stay declared above it,
        /// because static fields initialize in textual order and a later declaration would pass
        /// null here.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ShippingNoticeCriteria>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 齐套状态
        /// </summary>
        [Label("齐套状态")]
        public static readonly Property<CompleteState?> CompleteStateProperty = P<ShippingNoticeCriteria>.Register(e => e.CompleteState);
        /// <summary>
        /// CompleteState is nullable, so the criteria can leave completeness unset instead of
        /// forcing one enum value.
        /// </summary>
        public CompleteState? CompleteState
        {
            get { return GetProperty(CompleteStateProperty); }
            set { SetProperty(CompleteStateProperty, value); }
        }

        /// <summary>
        ///发货状态
        /// </summary>
        [Label("发货状态")]
        public static readonly Property<ArrayList> StatesProperty = P<ShippingNoticeCriteria>.Register(e => e.States);
        /// <summary>
        /// States is an untyped ArrayList, so the types of its elements are not checked at compile
        /// time.
        /// </summary>
        public ArrayList States
        {
            get { return GetProperty(StatesProperty); }
            set { SetProperty(StatesProperty, value); }
        }

        /// <summary>
        ///销售部门
        /// </summary>
        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<ShippingNoticeCriteria>.Register(e => e.SalesDepartment);
        public string SalesDepartment
        {
            get { return GetProperty(SalesDepartmentProperty); }
            set { SetProperty(SalesDepartmentProperty, value); }
        }

        /// <summary>
        /// The explicit cast to IServiceResolver throws InvalidCastException if AppRuntime.Service
        /// does not implement that interface. Any failure inside GetPager propagates to the caller
        /// unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<ShippingNoticeController>().GetPager(this);
        }
    }
}
