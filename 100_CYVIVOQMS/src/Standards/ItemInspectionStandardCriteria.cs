/*
 * Defines the query object behind the item inspection standard search. It holds optional filters
 * for inspection type, customer, state, name, model and item code. It then hands itself to the
 * standards controller, which performs the actual lookup and returns the entity list.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.QMS.Standards
{
    [Serializable]
    [QueryEntity]
    public class ItemInspectionStandardCriteria : Criteria
    {
        [Label("检验类型")]
        public new static readonly Property<InspectionType?> InspectionTypeProperty = P<ItemInspectionStandardCriteria>.Register(e => e.InspectionType);
        /// <summary>
        /// This member is declared with new, so code that holds a base Criteria reference reaches
        /// the base member, not this nullable one.
        /// </summary>
        public new InspectionType? InspectionType { get { return GetProperty(InspectionTypeProperty); } set { this.SetProperty(InspectionTypeProperty, value); } }
        [CYVIVO.ObjectModel.Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ItemInspectionStandardCriteria>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Logic);
        /// <summary>
        /// The customer filter is a logic reference by id; the criteria has no item reference, only
        /// the item code text below.
        /// </summary>
        public double? CustomerId { get { return GetRefNullableId(CustomerIdProperty); } set { SetRefNullableId(CustomerIdProperty, value); } }
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ItemInspectionStandardCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer { get { return GetRefEntity(CustomerProperty); } set { SetRefEntity(CustomerProperty, value); } }
        [CYVIVO.ObjectModel.Label("状态")]
        public static readonly Property<State?> StateProperty = P<ItemInspectionStandardCriteria>.Register(e => e.State);
        public State? State { get { return GetProperty(StateProperty); } set { this.SetProperty(StateProperty, value); } }
        [CYVIVO.ObjectModel.Label("检验标准名称")]
        public static readonly Property<string> NameProperty = P<ItemInspectionStandardCriteria>.Register(e => e.Name);
        public new string Name { get { return GetProperty(NameProperty); } set { this.SetProperty(NameProperty, value); } }

        [CYVIVO.ObjectModel.Label("产品型号")]
        public static readonly Property<string> ModelProperty = P<ItemInspectionStandardCriteria>.Register(e => e.Model);
        public string Model { get { return GetProperty(ModelProperty); } set { this.SetProperty(ModelProperty, value); } }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemInspectionStandardCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// Item code is plain text, not an item reference, so how codes are matched is left to the
        /// controller.
        /// </summary>
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { this.SetProperty(ItemCodeProperty, value); } }

        public ItemInspectionStandardCriteria() { }
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on each call and receives this
            // whole object, so all filters must be set before the query runs.
            var results = AppRuntime.Service.Resolve<StandardsController>().GetItemInspectionStandards(this);
            return results;
        }
    }



}
