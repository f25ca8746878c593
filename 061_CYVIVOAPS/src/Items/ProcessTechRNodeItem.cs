/*
 * Stores one link between a plan record, an item, a process route, a node of that route and the
 * process tech item placed on that node. It is a root entity saved in table
 * APS_PROTECH_RNODE_ITEM. Each reference is registered twice, as an id property and as an entity
 * property bound to it. ProcessTechItemName and ExExtPropName are view properties projected from
 * other entities. Both duplicate rules key on ItemPlanExId, so uniqueness is checked per plan
 * record.
 */
using System;

using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

using CYVIVO.APS.ProcessTechRoutes;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 制程工艺节点物料关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("制程工艺节点物料关系表")]
    public class ProcessTechRNodeItem : DataEntity
    {
        #region 属性定义
        /// <summary>
        /// 计划资料
        /// </summary>
        [Label("计划资料")]
        public static readonly IRefIdProperty ItemPlanExIdProperty = P<ProcessTechRNodeItem>.RegisterRefId<Double>(e => e.ItemPlanExId, ReferenceType.Association);
        /// <summary>
        /// 计划资料
        /// </summary>
        public double ItemPlanExId
        {
            // The stored id is cast to a non-nullable double, so this reference is read as a plain
            // number.
            get { return (double)GetRefId(ItemPlanExIdProperty); }
            // ItemPlanExIdProperty is registered with ReferenceType.Association, while the other
            // references here pass no reference type.
            set { SetRefId(ItemPlanExIdProperty, value); }
        }
        /// <summary>
        /// 计划资料
        /// </summary>
        public static readonly RefEntityProperty<ItemPlanEx> ItemPlanExProperty = P<ProcessTechRNodeItem>.RegisterRef(e => e.ItemPlanEx, ItemPlanExIdProperty);
        /// <summary>
        /// 计划资料
        /// </summary>
        public ItemPlanEx ItemPlanEx
        {
            // Reads the plan record bound to ItemPlanExId; ExExtPropName is projected through this
            // same reference.
            get { return GetRefEntity(ItemPlanExProperty); }
            set { SetRefEntity(ItemPlanExProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessTechRNodeItem>.RegisterRefId<Double>(e => e.ItemId);
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // Set on its own; the entity does not derive the item id from ItemPlanExId.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessTechRNodeItem>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Bound to ItemIdProperty, so assigning an item updates the same stored id.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 制程工艺物料
        /// </summary>
        [Label("制程工艺物料")]
        [Required]
        public static readonly IRefIdProperty ProcessTechItemIdProperty = P<ProcessTechRNodeItem>.RegisterRefId<Double>(e => e.ProcessTechItemId);
        /// <summary>
        /// 制程工艺物料
        /// </summary>
        public double ProcessTechItemId
        {
            // Marked [Required] on its id property; together with ItemPlanExId it forms the key
            // checked by ProcessTechItemNotDuplicateRule.
            get { return (double)GetRefId(ProcessTechItemIdProperty); }
            set { SetRefId(ProcessTechItemIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ProcessTechItemProperty = P<ProcessTechRNodeItem>.RegisterRef(e => e.ProcessTechItem, ProcessTechItemIdProperty);
        /// <summary>
        /// 制程工艺物料
        /// </summary>
        public Item ProcessTechItem
        {
            // Its Name feeds ProcessTechItemName, and its Code feeds
            // ProcessTechItemNotDuplicateRule's message.
            get { return GetRefEntity(ProcessTechItemProperty); }
            set { SetRefEntity(ProcessTechItemProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProcessTechRNodeItem>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // Held as a plain string; this entity does not parse the extension property text.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProcessTechRNodeItem>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            // The link's own extension value, separate from ExExtPropName, which is read from the
            // plan record.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 制程工艺路线节点
        /// </summary>
        [Label("制程工艺路线节点")]
        [Required]
        public static readonly IRefIdProperty ProcessTechRouteNodeIdProperty = P<ProcessTechRNodeItem>.RegisterRefId<Double>(e => e.ProcessTechRouteNodeId);
        /// <summary>
        /// 制程工艺路线节点
        /// </summary>
        public double ProcessTechRouteNodeId
        {
            // Required like ProcessTechItemId; TechRouteNodeNotDuplicateRule pairs it with
            // ItemPlanExId.
            get { return (double)GetRefId(ProcessTechRouteNodeIdProperty); }
            set { SetRefId(ProcessTechRouteNodeIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺路线节点
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRouteNode> ProcessTechRouteNodeProperty = P<ProcessTechRNodeItem>.RegisterRef(e => e.ProcessTechRouteNode, ProcessTechRouteNodeIdProperty);
        /// <summary>
        /// 制程工艺路线节点
        /// </summary>
        public ProcessTechRouteNode ProcessTechRouteNode
        {
            // Its Code appears in TechRouteNodeNotDuplicateRule's message.
            get { return GetRefEntity(ProcessTechRouteNodeProperty); }
            set { SetRefEntity(ProcessTechRouteNodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺路线
        /// </summary>
        [Label("制程工艺路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ProcessTechRNodeItem>.RegisterRefId<Double>(e => e.ProcessTechRouteId);
        /// <summary>
        /// 制程工艺路线
        /// </summary>
        public double ProcessTechRouteId
        {
            // The route id is stored directly rather than derived from ProcessTechRouteNode, so
            // the two are set independently.
            get { return (double)GetRefId(ProcessTechRouteIdProperty); }
            set { SetRefId(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// 制程工艺路线
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<ProcessTechRNodeItem>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// 制程工艺路线
        /// </summary>
        public ProcessTechRoute ProcessTechRoute
        {
            // Route entity bound to ProcessTechRouteIdProperty.
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }

        /// <summary>
        /// 制程编号
        /// </summary>
        [Label("制程编号")]
        public static readonly Property<string> ProcessTechCodeProperty = P<ProcessTechRNodeItem>.Register(e => e.ProcessTechCode);
        /// <summary>
        /// 制程编号
        /// </summary>
        public string ProcessTechCode
        {
            // Process code and name are held as plain strings, not as references.
            get { return GetProperty(ProcessTechCodeProperty); }
            set { SetProperty(ProcessTechCodeProperty, value); }
        }

        /// <summary>
        /// 制程名称
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<ProcessTechRNodeItem>.Register(e => e.ProcessTechName);
        /// <summary>
        /// 制程名称
        /// </summary>
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }

        /// <summary>
        /// 制程工艺物料的视图名字
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<ProcessTechRNodeItem>.RegisterView(e => e.ProcessTechItemName, p => p.ProcessTechItem.Name);
        /// <summary>
        /// 制程工艺物料的视图名字
        /// </summary>
        public string ProcessTechItemName
        {
            // Reads the value the view registration projects from ProcessTechItem.Name; the setter
            // writes to the same managed property.
            get { return GetProperty(ProcessTechItemNameProperty); }
            set { SetProperty(ProcessTechItemNameProperty, value); }
        }

        /// <summary>
        /// 计划资料的扩展属性值
        /// </summary>
        [Label("计划资料的扩展属性值")]
        public static readonly Property<string> ExExtPropNameProperty = P<ProcessTechRNodeItem>.RegisterView(e => e.ExExtPropName, p => p.ItemPlanEx.ItemExtPropName);
        /// <summary>
        /// 计划资料的扩展属性值
        /// </summary>
        public string ExExtPropName
        {
            // Getter only: the value comes from ItemPlanEx.ItemExtPropName through the view
            // registration and cannot be assigned here.
            get { return GetProperty(ExExtPropNameProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Configuration the framework reads for ProcessTechRNodeItem's metadata.
    /// </summary>
    internal class ProcessTechRNodeItemConfig : EntityConfig<ProcessTechRNodeItem>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of APS_PROTECH_RNODE_ITEM, then calls
            // DisablePhantoms on the mapping.
            Meta.MapTable("APS_PROTECH_RNODE_ITEM").MapAllProperties()
                .DisablePhantoms();
        }
    }
}
