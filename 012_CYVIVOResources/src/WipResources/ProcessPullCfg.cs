/*
 * Defines a child row of WipResource that records which item is pulled for which process, and with
 * what pull type, stored in MES_PROCESS_PULL_CFG. The parent link uses ReferenceType.Parent, and
 * Item and Process are id-plus-ref pairs with non-nullable ids. Three read-only view properties
 * copy the item's name, specification model and code for display. The config declares one
 * composite index on ItemId and ProcessId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


using CYVIVO.Core.Items;
using CYVIVO.Resources.Processes;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 物料工序拉动备料实体
    /// </summary>
    [ChildEntity, Label("工序触发备料")]
    [Serializable]
    public class ProcessPullCfg : DataEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProcessPullCfg() { }

        /// <summary>
        /// 生产资源属性
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<ProcessPullCfg>.RegisterRefId<double>(e => e.WipResourceId,ReferenceType.Parent);

        /// <summary>
        /// 生产资源标识
        /// </summary>
        public double WipResourceId
        {
            // Parent key; the Parent reference type registered on WipResourceIdProperty makes this
            // row belong to the WipResource it names.
            get { return GetRefId(WipResourceIdProperty); }
            set { SetRefId(WipResourceIdProperty, value); }
        }

        /// <summary>
        /// 生产资源属性
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<ProcessPullCfg>.RegisterRef<WipResource>(e => e.WipResource, WipResourceIdProperty);

        /// <summary>
        /// 生产资源
        /// </summary>
        public WipResource WipResource
        {
            // Navigates from the configuration row back to its owning WipResource.
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }

        /// <summary>
        /// 物料属性
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessPullCfg>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料标识
        /// </summary>
        public double ItemId
        {
            // A non-nullable item id read through GetRefId; it is the first column of the
            // composite index declared in the config.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料属性
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessPullCfg>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Typed as the core Item rather than ItemExt; ItemName, SpecificationModel and
            // ItemCode all read from it.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 工序属性
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessPullCfg>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 工序标识
        /// </summary>
        public double ProcessId
        {
            // Supplies the second column of the composite ItemId plus ProcessId index.
            get { return GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序属性
        /// </summary>
        public static readonly RefEntityProperty<ProcessExt> ProcessProperty = P<ProcessPullCfg>.RegisterRef<ProcessExt>(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序
        /// </summary>
        public ProcessExt Process
        {
            // Resolves the ProcessExt row from ProcessId.
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 领料类型属性
        /// </summary>
        [Label("领料类型")]
        public static readonly Property<PullType> PullTypeProperty = P<ProcessPullCfg>.Register(e => e.PullType);

        /// <summary>
        /// 领料类型
        /// </summary>
        public PullType PullType
        {
            // An enum value chosen per row; nothing in this entity restricts which PullType values
            // are allowed.
            get { return this.GetProperty(PullTypeProperty); }
            set { this.SetProperty(PullTypeProperty, value); }
        }

        /// <summary>
        /// 物料名称属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProcessPullCfg>.RegisterView(e => e.ItemName, (p => p.Item.Name));

        /// <summary>
        /// 物料名称属性
        /// </summary>
        public string ItemName
        {
            // Getter only; derived from Item.Name, so it changes only when ItemId points to
            // another item.
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号属性
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ProcessPullCfg>.RegisterView(e => e.SpecificationModel, (p => p.Item.SpecificationModel));

        /// <summary>
        /// 规格型号属性
        /// </summary>
        public string SpecificationModel
        {
            // Getter only; derived from Item.SpecificationModel.
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// 物料编码属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProcessPullCfg>.RegisterView(e => e.ItemCode, (p => p.Item.Code));

        /// <summary>
        /// 物料编码属性
        /// </summary>
        public string ItemCode
        {
            // Getter only; derived from Item.Code.
            get { return GetProperty(ItemCodeProperty); }
        }

    }
    /// <summary>
    /// 物料工序拉动备料的配置类型
    /// </summary>
    internal class ItemPullCfgEntityConfig : EntityConfig<ProcessPullCfg>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // The config class's name differs from the entity's name, but its generic argument
            // binds it to ProcessPullCfg.
            Meta.MapTable("MES_PROCESS_PULL_CFG").MapAllProperties();

            // Creates one index grouped over ItemId and then ProcessId, which serves lookups by
            // item and process together; it is declared as an index group, not as unique.
            Meta.IndexGroupOnProperties(ProcessPullCfg.ItemIdProperty, ProcessPullCfg.ProcessIdProperty);

            // Enables phantoms last, after the mapping and indexing steps.
            Meta.EnablePhantoms();
        }
    }
}
