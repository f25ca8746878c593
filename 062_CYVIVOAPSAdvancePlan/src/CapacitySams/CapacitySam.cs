/*
 * Defines a capacity standard record: a required time quota, plus an optional compensation time
 * and priority. It is keyed by a mandatory process tech and by optional factory, resource group,
 * product model and item references. Each reference is stored as an id property paired with an
 * entity property registered on that id, so both members read and write the same stored id. The
 * process tech name is a read-only view value taken from the referenced process tech. A config
 * class maps every registered property onto one table, and lists of records are queried through
 * the criteria type named in the class attributes.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Items;

namespace CYVIVO.APS.AdvancePlan.CapacitySams
{
    /// <summary>
    /// 产能定额设置。
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CapacitySamCriteria))]
    [Label("产能定额设置")]
    public class CapacitySam : DataEntity
    {
        #region Properties

        /// <summary>
        /// 工艺定额(秒/单位)。
        /// </summary>
        [Label("工艺定额(秒/单位)")]
        [Required]
        public static readonly Property<decimal> SAMProperty = P<CapacitySam>.Register(e => e.SAM);
        /// <summary>
        /// 工艺定额(秒/单位)。
        /// </summary>
        public decimal SAM
        {
            // The quota is a non-nullable decimal marked required, unlike the two optional
            // decimals below.
            get { return GetProperty(SAMProperty); }
            set { SetProperty(SAMProperty, value); }
        }

        /// <summary>
        /// 生产补偿时间。
        /// </summary>
        [Label("生产补偿时间")]
        public static readonly Property<decimal?> CompensationTimeProperty = P<CapacitySam>.Register(e => e.CompensationTime);
        /// <summary>
        /// 生产补偿时间。
        /// </summary>
        public decimal? CompensationTime
        {
            // Nullable, so a record may carry no compensation time at all, and readers must handle
            // null rather than assume zero.
            get { return GetProperty(CompensationTimeProperty); }
            set { SetProperty(CompensationTimeProperty, value); }
        }

        /// <summary>
        /// 优先级。
        /// </summary>
        [Label("优先级")]
        public static readonly Property<decimal?> PriorityProperty = P<CapacitySam>.Register(e => e.Priority);
        /// <summary>
        /// 优先级。
        /// </summary>
        public decimal? Priority
        {
            // Priority is a nullable decimal rather than an integer, so a record may carry no
            // priority value.
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 工厂Id。
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<CapacitySam>.RegisterRefId<double>(e => e.FactoryId);
        /// <summary>
        /// 工厂Id。
        /// </summary>
        public double? FactoryId
        {
            // The id is read as a nullable double, so a record with no factory has a null id; the
            // controller's factory-list query returns such records alongside those of the
            // requested factories.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        /// <summary>
        /// 工厂。
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<CapacitySam>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// 工厂。
        /// </summary>
        public Enterprise Factory
        {
            // Reads and writes the referenced enterprise through FactoryIdProperty, which it was
            // registered with, so assigning an entity here and setting FactoryId act on the same
            // stored id.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 资源组Id。
        /// </summary>
        [Label("资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<CapacitySam>.RegisterRefId<double>(e => e.ResourceGroupId);
        /// <summary>
        /// 资源组Id。
        /// </summary>
        public double? ResourceGroupId
        {
            // Nullable like the factory id; a null id leaves the record without a resource group,
            // and ExistsResourceGroup counts only records whose id equals the given group.
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        /// 资源组。
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<CapacitySam>.RegisterRef(e => e.ResourceGroup, ResourceGroupIdProperty);
        /// <summary>
        /// 资源组。
        /// </summary>
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        /// <summary>
        /// 制程工艺Id。
        /// </summary>
        [Label("制程工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<CapacitySam>.RegisterRefId<double>(e => e.ProcessTechId);
        /// <summary>
        /// 制程工艺Id。
        /// </summary>
        public double ProcessTechId
        {
            // Unlike the other references, this id is non-nullable and read through GetRefId, so
            // every record points at a process tech; the controller's predicates compare it
            // exactly, with no null alternative.
            get { return (double)GetRefId(ProcessTechIdProperty); }
            set { SetRefId(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺。
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<CapacitySam>.RegisterRef(r => r.ProcessTech,ProcessTechIdProperty);
        /// <summary>
        /// 制程工艺。
        /// </summary>
        public ProcessTech ProcessTech
        {
            get { return this.GetRefEntity(ProcessTechProperty); }
            set { this.SetRefEntity(ProcessTechProperty, value); }
        }

        /// <summary>
        /// 产品机型Id。
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<CapacitySam>.RegisterRefId<double>(e => e.ProductModelId);
        /// <summary>
        /// 产品机型Id。
        /// </summary>
        public double? ProductModelId
        {
            // Nullable; the controller's duplicate check and single-record lookup compare this id
            // together with the factory, resource group and process tech ids.
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { SetRefNullableId(ProductModelIdProperty, value); }
        }
        /// <summary>
        /// 产品机型。
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<CapacitySam>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        /// <summary>
        /// 产品机型。
        /// </summary>
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        /// <summary>
        /// 参考物料Id。
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CapacitySam>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 参考物料Id。
        /// </summary>
        public double? ItemId
        {
            // Nullable item reference; it is not compared by the controller's duplicate check, so
            // two records that differ only by item share the same key there.
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 参考物料。
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CapacitySam>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 参考物料。
        /// </summary>
        public Item Item
        {
            // Reaches the item entity through ItemIdProperty, so setting either member changes the
            // same stored id.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 制程名称。
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<CapacitySam>.RegisterView(e => e.ProcessTechName, p => p.ProcessTech.Name);
        /// <summary>
        /// 制程名称。
        /// </summary>
        public string ProcessTechName
        {
            // There is no setter: the value is registered as a view of ProcessTech.Name, and the
            // criteria list query requests view properties through its eager-load options.
            get { return GetProperty(ProcessTechNameProperty); }
        }
        #endregion Properties
    }

    /// <summary>
    /// Supplies the persistence metadata for the entity.
    /// </summary>
    internal class CapacitySamConfig : EntityConfig<CapacitySam>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property, the reference ids included, onto the one table, so
            // any newly registered property is mapped there as well.
            this.Meta.MapTable("APS_CAPACITY_SAM").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
