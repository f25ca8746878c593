using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// 装箱需求单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity, Label("装箱清单查询实体")]
    public class PackingRequireBillCriteria : Criteria
    {
        [Label("装箱需求单号")]
        public static readonly Property<string> NoProperty = P<PackingRequireBillCriteria>.Register(e => e.No);
        public string No { get { return this.GetProperty(NoProperty); } set { this.SetProperty(NoProperty, value); } }

        [Label("箱码号")]
        public static readonly Property<string> BoxNoProperty = P<PackingRequireBillCriteria>.Register(e => e.BoxNo);
        public string BoxNo { get { return this.GetProperty(BoxNoProperty); } set { this.SetProperty(BoxNoProperty, value); } }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<PackingRequireBillCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// Nullable so the criteria can leave the customer unset; the id is stored through
        /// CustomerIdProperty, which CustomerProperty below is bound to.
        /// </summary>
        public double? CustomerId { get { return (double?)this.GetRefNullableId(CustomerIdProperty); } set { this.SetRefNullableId(CustomerIdProperty, value); } }
        /// <summary>
        /// Registered against CustomerIdProperty, so the referenced Customer and CustomerId stay
        /// one reference: setting either one sets the stored id.
        /// </summary>
        public static readonly RefEntityProperty<CSM.Customers.Customer> CustomerProperty = P<PackingRequireBillCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public CSM.Customers.Customer Customer { get { return GetRefEntity(CustomerProperty); } set { this.SetRefEntity(CustomerProperty, value); } }


        /// <summary>
        /// Nullable so that no packing state can be chosen.
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<PackingState?> PackingStateProperty = P<PackingRequireBillCriteria>.Register(e => e.PackingState);
        public PackingState? PackingState { get { return this.GetProperty(PackingStateProperty); } set { this.SetProperty(PackingStateProperty, value); } }


        /// <summary>
        /// Carries the same label as the nullable PackingState above, but holds the state as plain
        /// text beside it.
        /// </summary>
        [Label("装箱状态")]
        public static readonly Property<string> PackingStateTextProperty = P<PackingRequireBillCriteria>.Register(e => e.PackingStateText);
        public string PackingStateText { get { return this.GetProperty(PackingStateTextProperty); } set { this.SetProperty(PackingStateTextProperty, value); } }



        [Label("箱状态")]
        public static readonly Property<string> BoxStateProperty = P<PackingRequireBillCriteria>.Register(e => e.BoxState);
        public string BoxState { get { return this.GetProperty(BoxStateProperty); } set { this.SetProperty(BoxStateProperty, value); } }

        [Label("装箱计划单号")]
        public static readonly Property<string> InterPackingPlanNoProperty = P<PackingRequireBillCriteria>.Register(e => e.InterPackingPlanNo);
        public string InterPackingPlanNo { get { return this.GetProperty(InterPackingPlanNoProperty); } set { this.SetProperty(InterPackingPlanNoProperty, value); } }


        protected override EntityList Fetch()
        {
            // Runs the search by resolving the controller at each call and handing over this whole
            // criteria object, so every property set on it travels with the request.
            return AppRuntime.Service.Resolve<PackingRequireBillController>().GetPacingLists(this);
        }
    }
}
