/*
 * Holds the filter values for querying packing require bills and runs that query. Each filter is a
 * managed property: a static Property registered through P<PackingRequireBillCriteria>, then read
 * and written through GetProperty and SetProperty rather than a backing field. The customer filter
 * is stored two ways, as a nullable id and as a Customer reference bound to that id. Fetch hands
 * the whole criteria object to PackingRequireBillController, resolved at call time from
 * AppRuntime.Service.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Domain.Validation;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    [Serializable]
    [QueryEntity]
    [Label("装箱清单查询实体")]
    public class PackingRequireBillCriteria : Criteria
    {
        /// <summary>
        /// 装箱需求单号
        /// </summary>
        [Label("装箱需求单号")]
        public static readonly Property<string> NoProperty = P<PackingRequireBillCriteria>.Register(e => e.No);

        /// <summary>
        /// 装箱需求单号
        /// </summary>
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 箱码号
        /// </summary>
        [Label("箱码号")]
        public static readonly Property<string> BoxNoProperty = P<PackingRequireBillCriteria>.Register(e => e.BoxNo);

        /// <summary>
        /// 箱码号
        /// </summary>
        public string BoxNo
        {
            get { return this.GetProperty(BoxNoProperty); }
            set { this.SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<PackingRequireBillCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Default);


        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // The id is a nullable double, so "no customer selected" is null rather than zero. It
            // goes through the ref-id accessors, not the plain GetProperty and SetProperty.
            get { return this.GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Registered against CustomerIdProperty, so this reference and CustomerId are two views of
        /// one stored link. CustomerIdProperty must be declared above this field: static
        /// initializers run in text order, and it would otherwise still be null here.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<PackingRequireBillCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);


        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }



        /// <summary>
        /// 装箱状态 
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<PackingState?> PackingStateProperty = P<PackingRequireBillCriteria>.Register(e => e.PackingState);


        /// <summary>
        /// 装箱状态 
        /// </summary>
        public PackingState? PackingState
        {
            // Nullable, so the packing state filter can be left unset. PackingStateText below is a
            // separate string property with the same label, and nothing here derives it from this
            // value.
            get { return this.GetProperty(PackingStateProperty); }
            set { this.SetProperty(PackingStateProperty, value); }
        }

        /// <summary>
        /// 装箱状态 
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<string> PackingStateTextProperty = P<PackingRequireBillCriteria>.Register(e => e.PackingStateText);

        /// <summary>
        /// 装箱状态 
        /// </summary>
        public string PackingStateText
        {
            get { return this.GetProperty(PackingStateTextProperty); }
            set { this.SetProperty(PackingStateTextProperty, value); }
        }

        /// <summary>
        /// 箱状态 
        /// </summary>
        [Label("箱状态")]
        public static readonly Property<string> BoxStateProperty = P<PackingRequireBillCriteria>.Register(e => e.BoxState);

        /// <summary>
        /// 箱状态 
        /// </summary>
        public string BoxState
        {
            get { return this.GetProperty(BoxStateProperty); }
            set { this.SetProperty(BoxStateProperty, value); }
        }

        /// <summary>
        /// 装箱计划单号
        /// </summary>
        [Label("装箱计划单号")]
        public static readonly Property<string> InterPackingPlanNoProperty = P<PackingRequireBillCriteria>.Register(e => e.InterPackingPlanNo);

        /// <summary>
        /// 装箱计划单号
        /// </summary>
        public string InterPackingPlanNo
        {
            get { return this.GetProperty(InterPackingPlanNoProperty); }
            set { this.SetProperty(InterPackingPlanNoProperty, value); }
        }


        /// <summary>
        /// Returns the EntityList that the controller's GetPacingLists builds from this criteria.
        /// The controller is resolved from AppRuntime.Service on every call rather than held by the
        /// criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PackingRequireBillController>().GetPacingLists(this);
        }
    }
}
