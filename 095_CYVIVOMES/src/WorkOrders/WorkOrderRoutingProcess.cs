/*
 * Defines one node of a work order's routing layout as a child entity. Each node holds references
 * to its owning work order, to a process, to two victory schemes and to the routing process it was
 * built from, plus layout fields (node, parent node, group), per-node flags and four lazily loaded
 * detail lists. Every value is registered statically through P<WorkOrderRoutingProcess>, and each
 * getter and setter only forwards to the managed-property store, so no state lives in ordinary C#
 * fields. TaskBomList is the only member with logic. Each time it is read, it queries the work
 * order's process BOM rows and projects them into new task process BOM entities.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工艺路线工序清单：工单按工艺路线布局生成的工序节点，表 WO_RT_PROC（映射见 WorkOrderRoutingProcessConfig）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序清单")]
    [DisplayMember(nameof(Name))]
    public class WorkOrderRoutingProcess : DataEntity
    {
        #region 引用

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkOrderRoutingProcess>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, so the work order owns this node as part of its
        /// aggregate. The getter casts the stored id straight to double rather than double?.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// Bound to WorkOrderIdProperty, so the navigable WorkOrder and the raw WorkOrderId are two
        /// views of the same reference.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkOrderRoutingProcess>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 工序（分组节点可无工序）
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderRoutingProcess>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Nullable so that group nodes can exist without a process. TaskBomList turns a null here
        /// into 0 through GetValueOrDefault.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// Navigable counterpart of ProcessIdProperty, with Process as its entity type.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<WorkOrderRoutingProcess>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 正常胜制方案
        /// </summary>
        [Label("正常胜制方案")]
        public static readonly IRefIdProperty NormalVictoryIdProperty = P<WorkOrderRoutingProcess>.RegisterRefId(e => e.NormalVictoryId, ReferenceType.Normal);
        /// <summary>
        /// Only the id is registered; no entity reference property is declared for the scheme, so
        /// code that needs the scheme itself must load it from this id.
        /// </summary>
        public double? NormalVictoryId
        {
            get { return (double?)GetRefNullableId(NormalVictoryIdProperty); }
            set { SetRefNullableId(NormalVictoryIdProperty, value); }
        }

        /// <summary>
        /// 维修胜制方案
        /// </summary>
        [Label("维修胜制方案")]
        public static readonly IRefIdProperty RepairVictoryIdProperty = P<WorkOrderRoutingProcess>.RegisterRefId(e => e.RepairVictoryId, ReferenceType.Normal);
        /// <summary>
        /// Like NormalVictoryId, this is an id without a navigable entity property.
        /// </summary>
        public double? RepairVictoryId
        {
            get { return (double?)GetRefNullableId(RepairVictoryIdProperty); }
            set { SetRefNullableId(RepairVictoryIdProperty, value); }
        }

        /// <summary>
        /// 工艺路线工序（生成工单工序时所依据的工艺路线工序）
        /// </summary>
        [Label("工艺路线工序")]
        public static readonly Property<double?> RoutingProcessIdProperty = P<WorkOrderRoutingProcess>.Register(e => e.RoutingProcessId);
        /// <summary>
        /// Registered with Register rather than RegisterRefId, so it is a plain nullable value with
        /// no reference navigation. TaskBomList does not read it; it matches BOM rows against this
        /// node's own Id.
        /// </summary>
        public double? RoutingProcessId
        {
            get { return GetProperty(RoutingProcessIdProperty); }
            set { SetProperty(RoutingProcessIdProperty, value); }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 工艺路线布局中的节点Id
        /// </summary>
        [Label("节点Id")]
        public static readonly Property<string> ActivityIdProperty = P<WorkOrderRoutingProcess>.Register(e => e.ActivityId);
        /// <summary>
        /// Kept as a string, not an entity id. ParentNodeId and GroupId below are also plain
        /// strings rather than registered references, so the framework tracks no reference between
        /// nodes.
        /// </summary>
        public string ActivityId
        {
            get { return GetProperty(ActivityIdProperty); }
            set { SetProperty(ActivityIdProperty, value); }
        }

        /// <summary>
        /// 父节点Id
        /// </summary>
        [Label("父节点Id")]
        public static readonly Property<string> ParentNodeIdProperty = P<WorkOrderRoutingProcess>.Register(e => e.ParentNodeId);
        public string ParentNodeId
        {
            get { return GetProperty(ParentNodeIdProperty); }
            set { SetProperty(ParentNodeIdProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WorkOrderRoutingProcess>.Register(e => e.Name);
        /// <summary>
        /// This is the property named by DisplayMember on the class, so it is the text shown for
        /// the node.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 工段
        /// </summary>
        [Label("工段")]
        public static readonly Property<double?> SegmentIdProperty = P<WorkOrderRoutingProcess>.Register(e => e.SegmentId);
        /// <summary>
        /// A plain nullable number; unlike the fields in the reference region, it is not registered
        /// as a reference.
        /// </summary>
        public double? SegmentId
        {
            get { return GetProperty(SegmentIdProperty); }
            set { SetProperty(SegmentIdProperty, value); }
        }

        /// <summary>
        /// 工序类型
        /// </summary>
        [Label("工序类型")]
        public static readonly Property<ProcessType> ProcessTypeProperty = P<WorkOrderRoutingProcess>.Register(e => e.ProcessType);
        public ProcessType ProcessType
        {
            get { return GetProperty(ProcessTypeProperty); }
            set { SetProperty(ProcessTypeProperty, value); }
        }

        /// <summary>
        /// 序号
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> IndexProperty = P<WorkOrderRoutingProcess>.Register(e => e.Index);
        /// <summary>
        /// Non-nullable int, so a node always reads some index, with no separate "unset" state.
        /// </summary>
        public int Index
        {
            get { return GetProperty(IndexProperty); }
            set { SetProperty(IndexProperty, value); }
        }

        /// <summary>
        /// 起止标记
        /// </summary>
        [Label("起止标记")]
        public static readonly Property<RoutingProcessSign> SignProperty = P<WorkOrderRoutingProcess>.Register(e => e.Sign);
        public RoutingProcessSign Sign
        {
            get { return GetProperty(SignProperty); }
            set { SetProperty(SignProperty, value); }
        }

        /// <summary>
        /// 是否可选
        /// </summary>
        [Label("是否可选")]
        public static readonly Property<bool> IsOptionalProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsOptional);
        /// <summary>
        /// The boolean flags from here down to IsUnBinding are non-nullable. Unlike
        /// EnableMoveInControl, they cannot express "not set".
        /// </summary>
        public bool IsOptional
        {
            get { return GetProperty(IsOptionalProperty); }
            set { SetProperty(IsOptionalProperty, value); }
        }

        /// <summary>
        /// 是否可重复
        /// </summary>
        [Label("是否可重复")]
        public static readonly Property<bool> IsRepeatProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsRepeat);
        public bool IsRepeat
        {
            get { return GetProperty(IsRepeatProperty); }
            set { SetProperty(IsRepeatProperty, value); }
        }

        /// <summary>
        /// 是否生成SKU
        /// </summary>
        [Label("是否生成SKU")]
        public static readonly Property<bool> CreateSkuProperty = P<WorkOrderRoutingProcess>.Register(e => e.CreateSku);
        public bool CreateSku
        {
            get { return GetProperty(CreateSkuProperty); }
            set { SetProperty(CreateSkuProperty, value); }
        }

        /// <summary>
        /// 是否计算
        /// </summary>
        [Label("是否计算")]
        public static readonly Property<bool> IsCalculateProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsCalculate);
        public bool IsCalculate
        {
            get { return GetProperty(IsCalculateProperty); }
            set { SetProperty(IsCalculateProperty, value); }
        }

        /// <summary>
        /// 是否生成派工单
        /// </summary>
        [Label("是否生成派工单")]
        public static readonly Property<bool> IsGenerateTaskProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsGenerateTask);
        public bool IsGenerateTask
        {
            get { return GetProperty(IsGenerateTaskProperty); }
            set { SetProperty(IsGenerateTaskProperty, value); }
        }

        /// <summary>
        /// 是否扣料
        /// </summary>
        [Label("是否扣料")]
        public static readonly Property<bool> IsBuckleMaterialProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsBuckleMaterial);
        public bool IsBuckleMaterial
        {
            get { return GetProperty(IsBuckleMaterialProperty); }
            set { SetProperty(IsBuckleMaterialProperty, value); }
        }

        /// <summary>
        /// 是否开工工序
        /// </summary>
        [Label("是否开工工序")]
        public static readonly Property<bool> StartProcessProperty = P<WorkOrderRoutingProcess>.Register(e => e.StartProcess);
        public bool StartProcess
        {
            get { return GetProperty(StartProcessProperty); }
            set { SetProperty(StartProcessProperty, value); }
        }

        /// <summary>
        /// 是否严格管控
        /// </summary>
        [Label("是否严格管控")]
        public static readonly Property<bool> IsStricterProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsStricter);
        public bool IsStricter
        {
            get { return GetProperty(IsStricterProperty); }
            set { SetProperty(IsStricterProperty, value); }
        }

        /// <summary>
        /// 超时时长
        /// </summary>
        [Label("超时时长")]
        public static readonly Property<decimal?> OvertimeProperty = P<WorkOrderRoutingProcess>.Register(e => e.Overtime);
        /// <summary>
        /// Nullable decimal, so a missing timeout is kept apart from a timeout of zero.
        /// </summary>
        public decimal? Overtime
        {
            get { return GetProperty(OvertimeProperty); }
            set { SetProperty(OvertimeProperty, value); }
        }

        /// <summary>
        /// 是否直通率工序
        /// </summary>
        [Label("是否直通率工序")]
        public static readonly Property<bool> IsPassRateProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsPassRate);
        public bool IsPassRate
        {
            get { return GetProperty(IsPassRateProperty); }
            set { SetProperty(IsPassRateProperty, value); }
        }

        /// <summary>
        /// 是否绑定
        /// </summary>
        [Label("是否绑定")]
        public static readonly Property<bool> IsBindingProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsBinding);
        public bool IsBinding
        {
            get { return GetProperty(IsBindingProperty); }
            set { SetProperty(IsBindingProperty, value); }
        }

        /// <summary>
        /// 是否解绑
        /// </summary>
        [Label("是否解绑")]
        public static readonly Property<bool> IsUnBindingProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsUnBinding);
        public bool IsUnBinding
        {
            get { return GetProperty(IsUnBindingProperty); }
            set { SetProperty(IsUnBindingProperty, value); }
        }

        /// <summary>
        /// 最大过站次数
        /// </summary>
        [Label("最大过站次数")]
        public static readonly Property<int?> MaxPassNumProperty = P<WorkOrderRoutingProcess>.Register(e => e.MaxPassNum);
        /// <summary>
        /// Nullable, so "no value" stays distinguishable from a maximum of 0.
        /// </summary>
        public int? MaxPassNum
        {
            get { return GetProperty(MaxPassNumProperty); }
            set { SetProperty(MaxPassNumProperty, value); }
        }

        /// <summary>
        /// 是否启用进站管控
        /// </summary>
        [Label("是否启用进站管控")]
        public static readonly Property<bool?> EnableMoveInControlProperty = P<WorkOrderRoutingProcess>.Register(e => e.EnableMoveInControl);
        /// <summary>
        /// The only tri-state flag on the node: true, false, or null when it was never set.
        /// </summary>
        public bool? EnableMoveInControl
        {
            get { return GetProperty(EnableMoveInControlProperty); }
            set { SetProperty(EnableMoveInControlProperty, value); }
        }

        /// <summary>
        /// 流转方式
        /// </summary>
        [Label("流转方式")]
        public static readonly Property<string> TransferTypeProperty = P<WorkOrderRoutingProcess>.Register(e => e.TransferType);
        /// <summary>
        /// Free text rather than an enum, so this class accepts any value and checks none.
        /// </summary>
        public string TransferType
        {
            get { return GetProperty(TransferTypeProperty); }
            set { SetProperty(TransferTypeProperty, value); }
        }

        /// <summary>
        /// 是否分组节点
        /// </summary>
        [Label("是否分组")]
        public static readonly Property<bool> IsGroupProperty = P<WorkOrderRoutingProcess>.Register(e => e.IsGroup);
        public bool IsGroup
        {
            get { return GetProperty(IsGroupProperty); }
            set { SetProperty(IsGroupProperty, value); }
        }

        /// <summary>
        /// 所属分组
        /// </summary>
        [Label("所属分组")]
        public static readonly Property<string> GroupIdProperty = P<WorkOrderRoutingProcess>.Register(e => e.GroupId);
        /// <summary>
        /// A string like ActivityId and ParentNodeId, not a reference.
        /// </summary>
        public string GroupId
        {
            get { return GetProperty(GroupIdProperty); }
            set { SetProperty(GroupIdProperty, value); }
        }

        #endregion

        #region 明细

        /// <summary>
        /// 工序物料
        /// </summary>
        public static readonly ListProperty<EntityList<WorkOrderRoutingProcessBom>> BomConfigListProperty = P<WorkOrderRoutingProcess>.RegisterList(e => e.BomConfigList);
        /// <summary>
        /// No setter. The list is loaded lazily on first access and is changed in place, not
        /// replaced. The three lists below follow the same pattern.
        /// </summary>
        public EntityList<WorkOrderRoutingProcessBom> BomConfigList
        {
            get { return GetLazyList(BomConfigListProperty); }
        }

        /// <summary>
        /// 采集步骤
        /// </summary>
        public static readonly ListProperty<EntityList<WorkOrderRoutingProcessCollectStep>> CollectStepListProperty = P<WorkOrderRoutingProcess>.RegisterList(e => e.CollectStepList);
        /// <summary>
        /// Lazily loaded, read-only list of collection steps, changed in place like BomConfigList.
        /// </summary>
        public EntityList<WorkOrderRoutingProcessCollectStep> CollectStepList
        {
            get { return GetLazyList(CollectStepListProperty); }
        }

        /// <summary>
        /// 不良现象
        /// </summary>
        public static readonly ListProperty<EntityList<WorkOrderRoutingProcessDefect>> DefectListProperty = P<WorkOrderRoutingProcess>.RegisterList(e => e.DefectList);
        /// <summary>
        /// Lazily loaded, read-only list of defects, changed in place like BomConfigList.
        /// </summary>
        public EntityList<WorkOrderRoutingProcessDefect> DefectList
        {
            get { return GetLazyList(DefectListProperty); }
        }

        /// <summary>
        /// 工序参数
        /// </summary>
        public static readonly ListProperty<EntityList<WorkOrderRoutingProcessParameter>> ParameterListProperty = P<WorkOrderRoutingProcess>.RegisterList(e => e.ParameterList);
        /// <summary>
        /// Holds this node's WorkOrderRoutingProcessParameter rows, whose NextProcess points at
        /// another node.
        /// </summary>
        public EntityList<WorkOrderRoutingProcessParameter> ParameterList
        {
            get { return GetLazyList(ParameterListProperty); }
        }

        /// <summary>
        /// 任务单工序BOM：本工单工序的工序BOM（物料、单位用量）转成的任务单工序BOM，未挂任务单，已用量为 0
        /// </summary>
        public EntityList<CYVIVO.MES.TaskManagement.Dispatchs.TaskProcessBom> TaskBomList
        {
            // Not a managed property and not cached. Every read runs a new repository query and
            // builds a new list, so a caller that iterates it more than once should keep the
            // result.
            get
            {
                var result = new EntityList<CYVIVO.MES.TaskManagement.Dispatchs.TaskProcessBom>();
                // For a group node with no process this yields 0. That 0 is used both as the
                // fallback match value in the query and as the ProcessId stamped on every result
                // row.
                var processId = this.ProcessId.GetValueOrDefault();
                // The node's own entity Id is the value compared with each BOM row's
                // RoutingProcessId. This node's RoutingProcessId field is not used.
                var routingProcessId = this.Id;
                // Copying these values into locals lets the query expression capture plain values
                // instead of member reads on this entity.
                var workOrderId = this.WorkOrderId;
                // Keeps rows of this work order that point at this node, or that point at no node
                // and share its process. For example, with work order 5, node Id 12 and process 3:
                // a row with RoutingProcessId 12 is kept, a row with null and ProcessId 3 is kept,
                // and a row with 20 and ProcessId 3 is dropped. The rows are sorted by Seq and
                // materialised by ToList at once.
                var boms = RepositoryFactory.Query<WorkOrderProcessBom>()
                    .Where(p => p.WorkOrderId == workOrderId && (p.RoutingProcessId == routingProcessId || (p.RoutingProcessId == null && p.ProcessId == processId)))
                    .OrderBy(p => p.Seq).ToList();
                // When no rows match, the loop is skipped and an empty list is returned.
                foreach (var bom in boms)
                {
                    // Only ItemId and SingleQty are taken from the BOM row. ProcessId comes from
                    // the node and UseQty always starts at 0.
                    result.Add(new CYVIVO.MES.TaskManagement.Dispatchs.TaskProcessBom
                    {
                        ItemId = bom.ItemId,
                        ProcessId = processId,
                        Qty = bom.SingleQty,
                        UseQty = 0,
                    });
                }
                return result;
            }
        }

        #endregion
    }
}
