/*
 * Holds one planned line under a parent PlanTask: quantities, standard minutes, efficiency, unit
 * usage, release and completion dates, the work order numbers produced on release, audit stamps,
 * and a list of PlanTaskDetailBom rows. Each value has a static descriptor registered through
 * P<PlanTaskDetail>, and an instance accessor that reads and writes through
 * GetProperty/SetProperty. Values therefore live in the entity's managed property store, not in
 * backing fields. References come in pairs: an id property, plus an entity property registered
 * against that id descriptor. The constructor stamps the audit fields before any caller sets other
 * values.
 */
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Core.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using LabelAttribute = CYVIVO.ObjectModel.LabelAttribute;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// Keyed by a string id (Entity&lt;string&gt;); the ChildEntity marking matches the Parent
    /// reference type used for PlanTaskId below.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("任务计划明细")]
    public class PlanTaskDetail : Entity<string>
    {
        #region 构造方法
        /// <summary>
        /// Every construction stamps both creator and updater with AppRuntime.IdentityId and both
        /// dates with the current time. Nothing in this class refreshes UpdateBy or UpdateDate on
        /// later changes, so whoever modifies the row must set them.
        /// </summary>
        public PlanTaskDetail()
        {
            CreateBy = AppRuntime.IdentityId;
            // DateTime.Now is local time, and it is read separately for CreateDate and UpdateDate,
            // so the two can differ by a few ticks on a new object.
            CreateDate = DateTime.Now;
            UpdateBy = AppRuntime.IdentityId;
            UpdateDate = DateTime.Now;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanAmountProperty =
            P<PlanTaskDetail>.Register<decimal>(e => e.PlanAmount);
        /// <summary>
        /// Plain decimal with no range check in this class, so zero or negative amounts are
        /// accepted as given.
        /// </summary>
        public decimal PlanAmount
        {
            get => GetProperty(PlanAmountProperty);
            set => SetProperty(PlanAmountProperty, value);
        }
        /// <summary>
        /// 标准工时
        /// </summary>
        [Label("工艺定额（标准工时SAM）")]
        public static readonly Property<decimal> SAMProperty =
            P<PlanTaskDetail>.Register<decimal>(e => e.SAM);
        /// <summary>
        /// Stored as entered; nothing here computes it from, or combines it with, PlanAmount, Eff
        /// or UnitQty.
        /// </summary>
        public decimal SAM
        {
            get => GetProperty(SAMProperty);
            set => SetProperty(SAMProperty, value);
        }
        /// <summary>
        /// 效率
        /// </summary>
        [Label("效率")]
        public static readonly Property<decimal> EffProperty =
            P<PlanTaskDetail>.Register<decimal>(e => e.Eff);
        public decimal Eff
        {
            get => GetProperty(EffProperty);
            set => SetProperty(EffProperty, value);
        }
        /// <summary>
        /// 单位投入
        /// </summary>
        [Label("单位用量")]
        public static readonly Property<decimal> UnitQtyProperty =
            P<PlanTaskDetail>.Register<decimal>(e => e.UnitQty);
        public decimal UnitQty
        {
            get => GetProperty(UnitQtyProperty);
            set => SetProperty(UnitQtyProperty, value);
        }
        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty =
            P<PlanTaskDetail>.Register<decimal>(e => e.OrderQty);
        public decimal OrderQty
        {
            get => GetProperty(OrderQtyProperty);
            set => SetProperty(OrderQtyProperty, value);
        }
        /// <summary>
        /// 是否主要项目
        /// </summary>
        [Label("是否主料")]
        public static readonly Property<bool> IsMainItemProperty =
            P<PlanTaskDetail>.Register<bool>(e => e.IsMainItem);
        /// <summary>
        /// Defaults to false when never set, because the descriptor is registered for a
        /// non-nullable bool.
        /// </summary>
        public bool IsMainItem
        {
            get => GetProperty(IsMainItemProperty);
            set => SetProperty(IsMainItemProperty, value);
        }
        /// <summary>
        /// 下达后生成的工单号
        /// </summary>
        [Label("下达后生成的工单号")]
        public static readonly Property<string> WorkOrderProperty =
            P<PlanTaskDetail>.Register<string>(e => e.WorkOrder);
        /// <summary>
        /// Left unset until something outside this class writes the generated number; the class
        /// itself never assigns it.
        /// </summary>
        public string WorkOrder
        {
            get => GetProperty(WorkOrderProperty);
            set => SetProperty(WorkOrderProperty, value);
        }
        /// <summary>
        /// 下达后生成的组合订单号
        /// </summary>
        [Label("下达后生成的组合订单号")]
        public static readonly Property<string> CombinedWrokCodeProperty =
            P<PlanTaskDetail>.Register<string>(e => e.CombinedWrokCode);
        /// <summary>
        /// The property name keeps its spelling (CombinedWrokCode) in both the descriptor and the
        /// accessor; renaming one without the other breaks the lambda registration.
        /// </summary>
        public string CombinedWrokCode
        {
            get => GetProperty(CombinedWrokCodeProperty);
            set => SetProperty(CombinedWrokCodeProperty, value);
        }
        /// <summary>
        /// 关键事件流程
        /// </summary>
        [Label("关键事件流程")]
        public static readonly Domain.IRefIdProperty CriticalEventFlowIdProperty =
            P<PlanTaskDetail>.RegisterRefId<double>(e => e.CriticalEventFlowId, ReferenceType.Normal);
        /// <summary>
        /// Nullable reference id: GetRefNullableId/SetRefNullableId let a detail exist with no
        /// critical event flow, read back as null.
        /// </summary>
        public double? CriticalEventFlowId
        {
            get => GetRefNullableId(CriticalEventFlowIdProperty);
            set => SetRefNullableId(CriticalEventFlowIdProperty, value);
        }

        /// <summary>
        /// Registered against CriticalEventFlowIdProperty, so this entity accessor and the nullable
        /// id above describe the same reference.
        /// </summary>
        public static readonly Domain.RefEntityProperty<CriticalEventFlow> CriticalEventFlowProperty =
            P<PlanTaskDetail>.RegisterRef(e => e.CriticalEventFlow, CriticalEventFlowIdProperty);
        public CriticalEventFlow CriticalEventFlow
        {
            get => GetRefEntity(CriticalEventFlowProperty);
            set => SetRefEntity(CriticalEventFlowProperty, value);
        }
        /// <summary>
        /// 下达的开始时间
        /// </summary>
        [Label("下达的开始时间")]
        public static readonly Property<DateTime?> ReleaseStartTimeProperty =
            P<PlanTaskDetail>.Register<DateTime?>(e => e.ReleaseStartTime);
        /// <summary>
        /// Nullable, and no ordering between ReleaseStartTime and ReleaseEndTime is enforced here;
        /// an end before the start is stored as is.
        /// </summary>
        public DateTime? ReleaseStartTime
        {
            get => GetProperty(ReleaseStartTimeProperty);
            set => SetProperty(ReleaseStartTimeProperty, value);
        }
        /// <summary>
        /// 下达的结束时间
        /// </summary>
        [Label("下达的结束时间")]
        public static readonly Property<DateTime?> ReleaseEndTimeProperty =
            P<PlanTaskDetail>.Register<DateTime?>(e => e.ReleaseEndTime);
        public DateTime? ReleaseEndTime
        {
            get => GetProperty(ReleaseEndTimeProperty);
            set => SetProperty(ReleaseEndTimeProperty, value);
        }
        /// <summary>
        /// 工单关键事件完成期(关键事件流程)
        /// </summary>
        [Label("工单关键事件完成期")]
        public static readonly Property<DateTime?> CruxCompleteDateProperty =
            P<PlanTaskDetail>.Register<DateTime?>(e => e.CruxCompleteDate);
        public DateTime? CruxCompleteDate
        {
            get => GetProperty(CruxCompleteDateProperty);
            set => SetProperty(CruxCompleteDateProperty, value);
        }
        [Label("制程工艺单")]
        public static readonly Domain.IRefIdProperty ProcessTechTaskIdProperty =
            P<PlanTaskDetail>.RegisterRefId<double>(e => e.ProcessTechTaskId, ReferenceType.Normal);
        /// <summary>
        /// Unlike CriticalEventFlowId this id is non-nullable (GetRefId&lt;double&gt;), so an unset
        /// reference cannot be recognised by null.
        /// </summary>
        public double ProcessTechTaskId
        {
            get => GetRefId<double>(ProcessTechTaskIdProperty);
            set => SetRefId(ProcessTechTaskIdProperty, value);
        }
        /// <summary>
        /// Paired with ProcessTechTaskIdProperty; the config indexes that id column for lookups by
        /// process tech order.
        /// </summary>
        public static readonly Domain.RefEntityProperty<ProcessTechOrder> ProcessTechTaskProperty =
            P<PlanTaskDetail>.RegisterRef(e => e.ProcessTechTask, ProcessTechTaskIdProperty);
        public ProcessTechOrder ProcessTechTask
        {
            get => GetRefEntity(ProcessTechTaskProperty);
            set => SetRefEntity(ProcessTechTaskProperty, value);
        }
        /// <summary>
        /// 计划任务ID
        /// </summary>
        [MaxLength(80)]
        public static readonly IRefIdProperty PlanTaskIdProperty =
            P<PlanTaskDetail>.RegisterRefId<string>(e => e.PlanTaskId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, making PlanTask the owner of this child row. The
        /// string id is capped by the MaxLength(80) attribute on its descriptor.
        /// </summary>
        public string PlanTaskId
        {
            get => GetRefId(PlanTaskIdProperty);
            set => SetRefId(PlanTaskIdProperty, value);
        }
        /// <summary>
        /// 计划任务
        /// </summary>
        public static readonly RefEntityProperty<PlanTask> PlanTaskProperty =
            P<PlanTaskDetail>.RegisterRef(e => e.PlanTask, PlanTaskIdProperty);
        /// <summary>
        /// Resolved through the same id descriptor as PlanTaskId, so assigning either side
        /// addresses the one parent link.
        /// </summary>
        public PlanTask PlanTask
        {
            get => GetRefEntity(PlanTaskProperty);
            set => SetRefEntity(PlanTaskProperty, value);
        }

        [Label("创建人")]
        public static readonly Property<double> CreateByProperty =
            P<PlanTaskDetail>.Register<double>(e => e.CreateBy);
        /// <summary>
        /// Declared as double to take the AppRuntime.IdentityId value the constructor assigns.
        /// </summary>
        public double CreateBy
        {
            get => GetProperty(CreateByProperty);
            set => SetProperty(CreateByProperty, value);
        }

        [Label("修改人")]
        public static readonly Property<double> UpdateByProperty =
            P<PlanTaskDetail>.Register<double>(e => e.UpdateBy);
        public double UpdateBy
        {
            get => GetProperty(UpdateByProperty);
            set => SetProperty(UpdateByProperty, value);
        }

        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty =
            P<PlanTaskDetail>.Register<DateTime>(e => e.CreateDate);
        /// <summary>
        /// Non-nullable, so it always carries a value; the constructor supplies one for new
        /// objects.
        /// </summary>
        public DateTime CreateDate
        {
            get => GetProperty(CreateDateProperty);
            set => SetProperty(CreateDateProperty, value);
        }

        [Label("更新日期")]
        public static readonly Property<DateTime> UpdateDateProperty =
            P<PlanTaskDetail>.Register<DateTime>(e => e.UpdateDate);
        public DateTime UpdateDate
        {
            get => GetProperty(UpdateDateProperty);
            set => SetProperty(UpdateDateProperty, value);
        }
        /// <summary>
        /// 工单类型
        /// </summary>
        public static readonly Property<WorkOrderType?> WorkOrderTypeProperty =
            P<PlanTaskDetail>.Register<WorkOrderType?>(e => e.WorkOrderType);
        /// <summary>
        /// Nullable enum; an unset type reads back as null rather than as the enum's first member.
        /// </summary>
        public WorkOrderType? WorkOrderType
        {
            get => GetProperty(WorkOrderTypeProperty);
            set => SetProperty(WorkOrderTypeProperty, value);
        }
        /// <summary>
        /// 计划发料日期
        /// </summary>
        public static readonly Property<DateTime?> PlanRawMaterialDateProperty =
            P<PlanTaskDetail>.Register<DateTime?>(e => e.PlanRawMaterialDate);
        /// <summary>
        /// Nullable date, left null until a caller assigns one; no relation to the release dates is
        /// checked here.
        /// </summary>
        public DateTime? PlanRawMaterialDate
        {
            get => GetProperty(PlanRawMaterialDateProperty);
            set => SetProperty(PlanRawMaterialDateProperty, value);
        }

        /// <summary>
        /// List descriptor for the PlanTaskDetailBom rows under this detail.
        /// </summary>
        public static readonly ListProperty<EntityList<PlanTaskDetailBom>> PlanTaskDetailBomListProperty =
           P<PlanTaskDetail>.RegisterList(e => e.PlanTaskDetailBomList);
        /// <summary>
        /// Get-only and fetched through GetLazyList on each access, so callers add to or remove
        /// from the returned list rather than replacing it.
        /// </summary>
        public EntityList<PlanTaskDetailBom> PlanTaskDetailBomList => GetLazyList(PlanTaskDetailBomListProperty);
        #endregion
    }
}
