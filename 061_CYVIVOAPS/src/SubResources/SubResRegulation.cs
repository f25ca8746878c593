/*
 * Describes a sub-resource regulation row, stored in table APS_SUBRES_REGULATION, that ties a
 * process technique and optionally an item, WIP resource or resource group, plus a free-text
 * resource type, to a sub-resource strategy. Each reference is a pair: an Id property registered
 * with RegisterRefId and an entity property registered with RegisterRef against that same Id
 * property, so the number and the navigation property read and write one stored value. The
 * extension block adds read-only view properties that pull names through those references. Queries
 * for this entity go through SubResRegulationCriteria, and the config class at the end supplies
 * the table mapping.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Items;
using CYVIVO.Resources.WipResources;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.SubResStrategys;

namespace CYVIVO.APS.SubResources
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SubResRegulationCriteria))]
    [Label("副资源规则表")]
    public class SubResRegulation : DataEntity
    {
        [Label("制程工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<SubResRegulation>.RegisterRefId(e => e.ProcessTechId);
        /// <summary>
        /// Non-nullable, unlike the item, resource and group ids, so every regulation carries a
        /// process technique id.
        /// </summary>
        public double ProcessTechId
        {
            get { return (double)GetRefId(ProcessTechIdProperty); }
            set { SetRefId(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// Bound to ProcessTechIdProperty; assigning ProcessTech and assigning ProcessTechId go
        /// through the same stored id.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<SubResRegulation>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        public ProcessTech ProcessTech
        {
            get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<SubResRegulation>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// Nullable: GetRefNullableId lets the row exist with no item, in which case ItemId is
        /// null.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<SubResRegulation>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("生产资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<SubResRegulation>.RegisterRefId(e => e.WipResourceId);
        /// <summary>
        /// Also nullable, so a regulation need not name a specific WIP resource.
        /// </summary>
        public double? WipResourceId
        {
            get { return (double?)GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<SubResRegulation>.RegisterRef(e => e.WipResource, WipResourceIdProperty);
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        [Label("生产资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<SubResRegulation>.RegisterRefId(e => e.ResourceGroupId);
        /// <summary>
        /// Nullable resource group id; a regulation may name a group, a single WIP resource, both
        /// or neither, as nothing here enforces a choice.
        /// </summary>
        public double? ResourceGroupId
        {
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<SubResRegulation>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        [Label("资源类型")]
        public static readonly Property<string> ResourceTypeProperty = P<SubResRegulation>.Register(e => e.ResourceType);
        public string ResourceType
        {
            get { return GetProperty(ResourceTypeProperty); }
            set { SetProperty(ResourceTypeProperty, value); }
        }

        [Label("副资源策略")]
        public static readonly IRefIdProperty SubResStrategyIdProperty = P<SubResRegulation>.RegisterRefId(e => e.SubResStrategyId);
        /// <summary>
        /// Non-nullable like ProcessTechId, so each regulation points at one sub-resource strategy.
        /// </summary>
        public double SubResStrategyId
        {
            get { return (double)GetRefId(SubResStrategyIdProperty); }
            set { SetRefId(SubResStrategyIdProperty, value); }
        }
        public static readonly RefEntityProperty<SubResStrategy> SubResStrategyProperty = P<SubResRegulation>.RegisterRef(e => e.SubResStrategy, SubResStrategyIdProperty);
        public SubResStrategy SubResStrategy
        {
            get { return GetRefEntity(SubResStrategyProperty); }
            set { SetRefEntity(SubResStrategyProperty, value); }
        }

        #region 扩展属性
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SubResRegulation>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("制程工艺名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<SubResRegulation>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
        }

        [Label("生产资源名称")]
        public static readonly Property<string> WipResourceNameProperty = P<SubResRegulation>.RegisterView(e => e.WipResourceName, p => p.WipResource.Name);
        public string WipResourceName
        {
            get { return GetProperty(WipResourceNameProperty); }
        }

        [Label("副资源策略名称")]
        public static readonly Property<string> SubResStrategyNameProperty = P<SubResRegulation>.RegisterView(e => e.SubResStrategyName, p => p.SubResStrategy.Name);
        public string SubResStrategyName
        {
            get { return GetProperty(SubResStrategyNameProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Keeps table mapping out of the entity class; it is internal, so only this assembly sees it.
    /// </summary>
    internal class SubResRegulationConfig : EntityConfig<SubResRegulation>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to APS_SUBRES_REGULATION and takes in every registered property,
            // including the ones above.
            Meta.MapTable("APS_SUBRES_REGULATION").MapAllProperties();
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }
}
