/*
 * Defines the stored node of a critical-event flow. Each node is a child of a CriticalEventFlow
 * through a master reference, points at one CriticalEvent, and can point at a following node of
 * the same type, so nodes link into a chain. Each property pairs a static registration, which
 * carries the validation and label attributes, with an instance accessor that reads and writes
 * through that registration. A node's owners are held in a child list, and the event name is
 * exposed as a read-only view of the referenced event. The config class maps the node to the
 * APS_CriticalEventFlowNode table and then adjusts a few columns.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.APS.CriticalEvents.Enums;
using System;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.MetaModel;
using static CYVIVO.MetaModel.MetaExtension;

namespace CYVIVO.APS.CriticalEvents
{
    /// <summary>
    /// 关键事件流程节点。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("关键事件流程节点")]
    public class CriticalEventFlowNode : DataEntity
    {
        #region 属性

        /// <summary>
        /// 节点编号，Readme:最大长度160,  。
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("节点编号")]
        public static readonly Property<string> CodeProperty = P<CriticalEventFlowNode>.Register(e => e.Code);

        /// <summary>
        /// A node code is required and marked NotDuplicate. Both accessors go through CodeProperty,
        /// so the attributes on that field are the ones that apply to this value.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 节点序号。
        /// </summary>
        [Label("节点序号")]
        public static readonly Property<int> NoProperty = P<CriticalEventFlowNode>.Register(e => e.No);

        /// <summary>
        /// Ordinal number set by callers. It is stored apart from the NextEventFlowNode link, so
        /// changing one does not update the other.
        /// </summary>
        public int No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 偏移时间(h)。
        /// </summary>
        [MinValue(0)]
        [Label("偏移时间(h)")]
        public static readonly Property<decimal> OffsetTimeProperty = P<CriticalEventFlowNode>.Register(e => e.OffsetTime);

        /// <summary>
        /// Offset in hours. MinValue(0) makes 0 the smallest accepted value; for example, 1.5 means
        /// one and a half hours.
        /// </summary>
        public decimal OffsetTime
        {
            get { return GetProperty(OffsetTimeProperty); }
            set { SetProperty(OffsetTimeProperty, value); }
        }

        /// <summary>
        /// 获取 或设置  关键事件ID。
        /// </summary>
        public static readonly IRefIdProperty CriticalEventIdProperty = P<CriticalEventFlowNode>.RegisterRefId<double>(e => e.CriticalEventId);

        /// <summary>
        /// Nullable id of the referenced event, where null means no event is linked. Both
        /// CriticalEvent and the CriticalEventName view are resolved from this key.
        /// </summary>
        public double? CriticalEventId
        {
            get { return GetRefNullableId(CriticalEventIdProperty); }
            set { SetRefNullableId(CriticalEventIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 关键事件。
        /// </summary>
        public static readonly RefEntityProperty<CriticalEvent> CriticalEventProperty = P<CriticalEventFlowNode>.RegisterRef(e => e.CriticalEvent, CriticalEventIdProperty);

        /// <summary>
        /// Registered over CriticalEventIdProperty, so this entity and CriticalEventId are two
        /// views of one reference.
        /// </summary>
        public CriticalEvent CriticalEvent
        {
            get { return GetRefEntity(CriticalEventProperty); }
            set { SetRefEntity(CriticalEventProperty, value); }
        }

        /// <summary>
        /// 获取节点负责人集合 不为空。
        /// </summary>
        public static readonly ListProperty<EntityList<CriticalEventFlowNodeOwner>> CriticalEventFlowNodeOwnerListProperty = P<CriticalEventFlowNode>.RegisterList(e => e.CriticalEventFlowNodeOwnerList);

        /// <summary>
        /// Child list of owners with no setter, so callers add to or remove from the returned list
        /// instead of replacing it. Each owner links back to this node through its master
        /// CriticalEventFlowNodeId.
        /// </summary>
        public EntityList<CriticalEventFlowNodeOwner> CriticalEventFlowNodeOwnerList
        {
            get { return GetLazyList(CriticalEventFlowNodeOwnerListProperty); }
        }

        /// <summary>
        /// 节点类型。
        /// </summary>
        [Label("节点类型")]
        public static readonly Property<CriticalNodeType> CriticalNodeTypeProperty = P<CriticalEventFlowNode>.Register(e => e.CriticalNodeType);

        /// <summary>
        /// Node kind taken from the CriticalNodeType enum and stored on the node itself.
        /// </summary>
        public CriticalNodeType CriticalNodeType
        {
            get { return GetProperty(CriticalNodeTypeProperty); }
            set { SetProperty(CriticalNodeTypeProperty, value); }
        }

        /// <summary>
        /// 获取 或设置  下一个关键事件流程节点ID。
        /// </summary>
        public static readonly IRefIdProperty NextEventFlowNodeIdProperty = P<CriticalEventFlowNode>.RegisterRefId<double>(e => e.NextEventFlowNodeId);

        /// <summary>
        /// Nullable id of the following node; null marks the end of the chain.
        /// </summary>
        public double? NextEventFlowNodeId
        {
            get { return GetRefNullableId(NextEventFlowNodeIdProperty); }
            set { SetRefNullableId(NextEventFlowNodeIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 下一个关键事件流程节点。
        /// </summary>
        public static readonly RefEntityProperty<CriticalEventFlowNode> NextEventFlowNodeProperty = P<CriticalEventFlowNode>.RegisterRef(e => e.NextEventFlowNode, NextEventFlowNodeIdProperty);

        /// <summary>
        /// Self-reference to another CriticalEventFlowNode. Following NextEventFlowNode repeatedly
        /// walks the chain until it reaches a node whose next id is null.
        /// </summary>
        public CriticalEventFlowNode NextEventFlowNode
        {
            get { return GetRefEntity(NextEventFlowNodeProperty); }
            set { SetRefEntity(NextEventFlowNodeProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 关键事件流程Id。
        /// </summary>
        public static readonly IRefIdProperty CriticalEventFlowIdProperty = P<CriticalEventFlowNode>.RegisterRefId<double>(e => e.CriticalEventFlowId, ReferenceType.Master);

        /// <summary>
        /// Master reference to the owning flow. It is typed double, not double?, so a node always
        /// carries a flow id, which is 0 until set.
        /// </summary>
        public double CriticalEventFlowId
        {
            get { return GetRefId(CriticalEventFlowIdProperty); }
            set { SetRefId(CriticalEventFlowIdProperty, value); }
        }

        /// <summary>
        /// 获取 或设置 关键事件流程。
        /// </summary>
        public static readonly RefEntityProperty<CriticalEventFlow> CriticalEventFlowProperty = P<CriticalEventFlowNode>.RegisterRef(e => e.CriticalEventFlow, CriticalEventFlowIdProperty);

        /// <summary>
        /// Navigation to the owning flow, registered over CriticalEventFlowIdProperty.
        /// </summary>
        public CriticalEventFlow CriticalEventFlow
        {
            get { return GetRefEntity(CriticalEventFlowProperty); }
            set { SetRefEntity(CriticalEventFlowProperty, value); }
        }

        /// <summary>
        /// 关键事件名称。
        /// </summary>
        [Label("关键事件名称")]
        public static readonly Property<string> CriticalEventNameProperty = P<CriticalEventFlowNode>.RegisterView(e => e.CriticalEventName,
              p => p.CriticalEvent.Name);

        /// <summary>
        /// Read-only view whose value comes from the path CriticalEvent.Name. It has no setter, so
        /// the name must be changed on the event itself. When CriticalEventId is null there is no
        /// event to read it from.
        /// </summary>
        public string CriticalEventName
        {
            get { return GetProperty(CriticalEventNameProperty); }
        }

        /// <summary>
        /// 获取 或设置 流程类型。
        /// </summary>
        [Label("流程类型")]
        public static readonly Property<CriticalEventFlowType> CriticalEventFlowTypeProperty = P<CriticalEventFlowNode>.Register(e => e.CriticalEventFlowType);

        /// <summary>
        /// Flow type held on the node. The config excludes it from column mapping, so it lives only
        /// on the loaded entity.
        /// </summary>
        public CriticalEventFlowType CriticalEventFlowType
        {
            get { return GetProperty(CriticalEventFlowTypeProperty); }
            set { SetProperty(CriticalEventFlowTypeProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Mapping for the node entity, applied through the ConfigMeta override.
    /// </summary>
    internal class CriticalEventFlowNodeConfig : EntityConfig<CriticalEventFlowNode>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property first, so the calls after it only
            // adjust single columns.
            Meta.MapTable("APS_CriticalEventFlowNode").MapAllProperties();
            Meta.Property(CriticalEventFlowNode.CodeProperty).ColumnMeta.HasLength(160);
            // The next-node column is made optional so the last node in a chain can hold null. The
            // following call also flags it to ignore its foreign key in the column metadata.
            Meta.Property(CriticalEventFlowNode.NextEventFlowNodeIdProperty).ColumnMeta.IsRequired = false;
            Meta.Property(CriticalEventFlowNode.NextEventFlowNodeIdProperty).ColumnMeta.IgnoreFK();
            // Removes CriticalEventFlowType from the mapping done above.
            Meta.Property(CriticalEventFlowNode.CriticalEventFlowTypeProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}
