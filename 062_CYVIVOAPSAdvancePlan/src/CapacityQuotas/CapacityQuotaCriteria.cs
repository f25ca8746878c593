/*
 * Holds the filter fields for the capacity quota query and passes itself to
 * CapacityQuotaController when the framework calls Fetch. Each of the five dimensions (factory,
 * resource group, process tech, customer and item) is registered as a nullable reference id. Each
 * also has a reference entity property registered against that id property. An id left null means
 * the controller adds no filter for that dimension. When an id is set, the controller keeps quotas
 * with that id, and for every dimension except process tech it also keeps quotas where that field
 * is empty.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.AdvancePlan.CapacityQuotas
{
    [Serializable]
    [QueryEntity]
    [Label("产能额度规则查询")]
    public class CapacityQuotaCriteria : Criteria
    {
        /// <summary>
        /// 工厂Id
        /// </summary>
        [Label("工厂Id")]
        public static readonly IRefIdProperty FactoryIdProperty = P<CapacityQuotaCriteria>.RegisterRefId(e => e.FactoryId);

        /// <summary>
        /// 工厂Id
        /// </summary>
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工厂(引用型)
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CapacityQuotaCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);

        /// <summary>
        /// 工厂(引用型)
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity<Enterprise>(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 制资源组Id
        /// </summary>
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacityQuotaCriteria>.RegisterRefId(e => e.ResourceGroupId);

        /// <summary>
        /// 制资源组Id
        /// </summary>
        public double? ResourceGroupId
        {
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// 制资源组(引用型)
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<CapacityQuotaCriteria>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);

        /// <summary>
        /// 制资源组(引用型)
        /// </summary>
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity<ResourceGroup>(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        /// <summary>
        /// 制程工艺Id
        /// </summary>
        [Label("制程工艺Id")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<CapacityQuotaCriteria>.RegisterRefId(e => e.ProcessTechId);

        /// <summary>
        /// 制程工艺Id
        /// </summary>
        public double? ProcessTechId
        {
            get { return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set { SetRefNullableId(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// 制程工艺(引用型)
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<CapacityQuotaCriteria>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);

        /// <summary>
        /// 制程工艺(引用型)
        /// </summary>
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity<ProcessTech>(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        public static readonly IRefIdProperty CustomerIdProperty = P<CapacityQuotaCriteria>.RegisterRefId(e => e.CustomerId);

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户(引用型)
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CapacityQuotaCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户(引用型)
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity<Customer>(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<CapacityQuotaCriteria>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料(引用型)
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CapacityQuotaCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料(引用型)
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 获取查询结果
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container and receives the whole
            // criteria object, so every id and the PagingInfo reach the query together.
            return ServiceResolver.Resolve<CapacityQuotaController>().GetCapacityQuotaList(this);
        }
    }
}
