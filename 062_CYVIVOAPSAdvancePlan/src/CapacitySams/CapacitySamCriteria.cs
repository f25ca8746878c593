/*
 * Holds the filter values for listing capacity standard records and runs the list query when
 * fetched. Fetch resolves CapacitySamController from the application services and passes this
 * object to its criteria list method. That method reads each id here, plus the paging info that
 * comes from the base criteria. Each filter is an id property paired with an entity reference
 * registered on it, mirroring the entity's references. All ids are nullable, and a null id adds no
 * condition for that field.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Items;

namespace CYVIVO.APS.AdvancePlan.CapacitySams
{

    /// <summary>
    /// 产能定额设置查询。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("产能定额设置查询")]
    public class CapacitySamCriteria : Criteria
    {
        #region Fetch

        /// <summary>
        /// Overrides the base fetch step; the returned list is exactly what GetCapacitySamList
        /// builds from this object's ids and paging info.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller at call time rather than holding one, so the criteria object
            // carries only its filter values.
            return AppRuntime.Service.Resolve<CapacitySamController>().GetCapacitySamList(this);
        }

        #endregion Fetch
        #region Properties

        /// <summary>
        /// 工厂Id。
        /// </summary>
        [Label("工厂Id")]
        public static readonly IRefIdProperty FactoryIdProperty = P<CapacitySamCriteria>.RegisterRefId<double>(e => e.FactoryId);
        /// <summary>
        /// 工厂Id。
        /// </summary>
        public double? FactoryId
        {
            // A non-null value makes the controller add a predicate accepting this factory or
            // records with no factory.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        /// <summary>
        /// 工厂。
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CapacitySamCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂。
        /// </summary>
        public Enterprise Factory
        {
            // Registered on FactoryIdProperty, so choosing an enterprise here also sets FactoryId
            // and the factory filter.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 资源组Id。
        /// </summary>
        [Label("资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacitySamCriteria>.RegisterRefId<double>(e => e.ResourceGroupId);
        /// <summary>
        /// 资源组Id。
        /// </summary>
        public double? ResourceGroupId
        {
            // Null skips the resource group condition; a value also admits records that have no
            // resource group.
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        /// 资源组。
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<CapacitySamCriteria>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        /// <summary>
        /// 资源组。
        /// </summary>
        public ResourceGroup ResourceGroup
        {
            // Shares ResourceGroupIdProperty with the id above, so picking a group here drives the
            // same filter.
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        /// <summary>
        /// 制程工艺Id。
        /// </summary>
        [Label("制程工艺Id")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<CapacitySamCriteria>.RegisterRefId<double>(e => e.ProcessTechId);
        /// <summary>
        /// 制程工艺Id。
        /// </summary>
        public double? ProcessTechId
        {
            // Nullable here although the entity's process tech id is required, so a list query can
            // run without a process tech; a given value is compared exactly, with no null
            // alternative.
            get { return (double?)GetRefNullableId(ProcessTechIdProperty); }
            set { SetRefNullableId(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺。
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<CapacitySamCriteria>.RegisterRef(r => r.ProcessTech, ProcessTechIdProperty);
        /// <summary>
        /// 制程工艺。
        /// </summary>
        public ProcessTech ProcessTech
        {
            // Registered on ProcessTechIdProperty, so selecting a process tech sets the id that
            // the controller compares.
            get { return this.GetRefEntity(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// 产品机型Id。
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<CapacitySamCriteria>.RegisterRefId<double>(e => e.ProductModelId);
        /// <summary>
        /// 产品机型Id。
        /// </summary>
        public double? ProductModelId
        {
            // Null skips the product model condition; a value also admits records with no product
            // model.
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { SetRefNullableId(ProductModelIdProperty, value); }
        }
        /// <summary>
        /// 产品机型。
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<CapacitySamCriteria>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        /// <summary>
        /// 产品机型。
        /// </summary>
        public ProductModel ProductModel
        {
            // Shares ProductModelIdProperty, so choosing a model here sets the filtered id.
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        /// <summary>
        /// 参考物料Id。
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CapacitySamCriteria>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 参考物料Id。
        /// </summary>
        public double? ItemId
        {
            // A non-null value makes the controller add a predicate accepting this item or records
            // with no item.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 参考物料。
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CapacitySamCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 参考物料。
        /// </summary>
        public Item Item
        {
            // Registered on ItemIdProperty, so assigning an item also sets the id used by the item
            // condition.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #endregion Properties
    }
}
